/*
 * Drives the settings windows by finding their buttons by label and clicking them, each test on a
 * fresh fixture. Results are checked in the files the windows write, in the database through
 * Fym.Count, and in the command lines recorded by Fym.Calls. A callback for a window that an
 * action opens is registered with Fym.When before that action, so the test can read or answer the
 * window.
 */
using System;
using System.IO;
using SyreTro;
using Xunit;

public class SettingsTest : FymTest {
	/// <summary>
	/// The true argument lets Activator build the form even when its parameterless constructor is
	/// not public.
	/// </summary>
	static T Open<T>() {
		return (T)Activator.CreateInstance(typeof(T), true);
	}

	static Gtk.Button Button(Gtk.Widget w, string label) {
		// List.Find gives the first button with that label, or null when none matches.
		return Fym.Find<Gtk.Button>(w).Find(b => b.Label == label);
	}

	/// <summary>
	/// Clicks the report's button and returns the first column of its rows.
	/// </summary>
	static string Report(ReportsForm rf, string name) {
		string rows = "";
		// Registered before the click, so it can read and close the query window that the click
		// opens.
		Fym.When<MySqlQueryForm>(q => {
			Gtk.TreeModel model = Fym.Find<Gtk.TreeView>(q)[0].Model;
			// Returning false keeps Foreach going through every row; two rows Jazz and Rock give
			// "Jazz;Rock;".
			model.Foreach((m, path, iter) => { rows += m.GetValue(iter, 0) + ";"; return false; });
			q.This_Delete(null, null);
		});
		Button(rf, name).Click();
		return rows;
	}

	[Fact]
	public void ReportsCountFoldersSongsAlbumsAndTheRandomPools() {
		Fym.Fresh();
		ReportsForm rf = Open<ReportsForm>();
		// The two folders can come back in either order, so one order is rewritten to the other
		// before comparing.
		Assert.Equal("Jazz;Rock;", Report(rf, "Verzeichnisse").Replace("Rock;Jazz;", "Jazz;Rock;"));
		Assert.Equal("11;", Report(rf, "Sings"));
		Assert.Equal("5;", Report(rf, "Sings RND"));
		Assert.Equal("3;", Report(rf, "Albums"));
		Assert.Equal("2;", Report(rf, "Albums RND"));
		rf.Destroy();
	}

	[Fact]
	public void ListsWriteAlbumsSongsMissingCoversAndSameSizes() {
		Fym.Fresh();
		Fym.ClearCalls();
		ListsForm lf = Open<ListsForm>();
		Button(lf, "Liste aller Titel").Click();
		string sings = File.ReadAllText(Var.strPathDat + "/sings.txt");
		// The list gives an album header line, then one "- " line per track, with spaces where the
		// file names have underscores.
		Assert.Contains("Band A - First (1999)\n- 01 Song 1.mp3\n- 02 Song 2.mp3\n- 03 Song 3.mp3\n", sings);
		Button(lf, "fehlende Cover (relevante)").Click();
		Assert.Contains(Fym.Music + "/Rock/Band B - Second", File.ReadAllText(Var.strPathDat + "/missing_cover_(relevant).txt"));
		Button(lf, "fehlende Cover (zufalls-relevante)").Click();
		Assert.DoesNotContain(Fym.Music, File.ReadAllText(Var.strPathDat + "/missing_cover_(random-relevant).txt"));
		Button(lf, "gleiche Größe").Click();
		string size = File.ReadAllText(Var.strPathDat + "/size.txt");
		// The size list gives a size line followed by every path of that size; here the three
		// first tracks share 1000 bytes.
		Assert.Contains("1000\n" + Fym.AlbumJazz + "/01 Song_1.mp3\n" + Fym.AlbumA + "/01 Song_1.mp3\n" + Fym.AlbumB + "/01 Song_1.mp3\n", size);
		Assert.Contains("2000\n", size);
		Assert.Contains(Fym.AlbumJazz + "/back.jpg\n", size);
		Assert.Contains("xdg-open " + Var.strPathDat + "/size.txt", Fym.Calls("size.txt"));
		lf.Destroy();
	}

	[Fact]
	public void DatabaseWindowAddsSavesLoadsAndUpdatesTheFolderList() {
		Fym.Fresh();
		Fym.ClearCalls();
		// The folder list file that Save list writes and Load list reads.
		string list = SysInfo.IniFile(SysInfo.DirFilePart);
		DatabaseForm df = Open<DatabaseForm>();
		Gtk.CheckButton jazz = Fym.Find<Gtk.CheckButton>(df).Find(c => c.Label == Fym.Music + "/Jazz");
		jazz.Active = false;
		Button(df, "Save list").Click();
		// An unchecked folder is saved with a leading "# ", a checked one as the bare path.
		Assert.Equal(new string[] { Fym.Music + "/Rock", "# " + Fym.Music + "/Jazz" }, File.ReadAllLines(list));
		Button(df, "Load list").Click();
		Assert.False(Fym.Find<Gtk.CheckButton>(df).Find(c => c.Label == Fym.Music + "/Jazz").Active);
		// A newly opened window reads the saved list, so the unchecked state carries over.
		DatabaseForm opened = Open<DatabaseForm>();
		Assert.False(Fym.Find<Gtk.CheckButton>(opened).Find(c => c.Label == Fym.Music + "/Jazz").Active);
		opened.Destroy();
		// The file chooser is answered with the Jazz album folder, which then appears checked.
		Fym.When<Gtk.FileChooserDialog>(d => Fym.Choose(d, Fym.AlbumJazz));
		Button(df, "Add folder").Click();
		Assert.True(Fym.Find<Gtk.CheckButton>(df).Find(c => c.Label == Fym.AlbumJazz).Active);
		Button(df, "Edit list").Click();
		Assert.Contains("xdg-open " + list, Fym.Calls("dirlin"));

		// A song is deleted so that the update has a change on disk to pick up.
		File.Delete(Fym.AlbumA + "/03 Song_3.mp3");
		string message = "";
		// The confirmation is answered Yes, and the final message is captured and closed so the
		// click returns.
		Fym.When<MiBibGtk.DialogForm>(d => d.Respond(Gtk.ResponseType.Yes));
		Fym.When<Gtk.MessageDialog>(m => { message = m.Text; m.Respond(Gtk.ResponseType.Close); });
		Button(df, "Update database").Click();
		Assert.Equal("done", message);
		Assert.Equal(15, Fym.Count("SELECT id FROM sing"));
		Assert.Equal(1, Fym.Count("SELECT id FROM dir WHERE name='Rock' AND sings=5"));

		Fym.When<MiBibGtk.DialogForm>(d => d.Respond(Gtk.ResponseType.Yes));
		Fym.When<Gtk.MessageDialog>(m => { message = m.Text; m.Respond(Gtk.ResponseType.Close); });
		Button(df, "Create database").Click();
		// After creating, only Rock and the added album folder have rows, as Jazz is unchecked.
		Assert.Equal(1, Fym.Count("SELECT id FROM dir WHERE name='Rock'"));
		Assert.Equal(1, Fym.Count("SELECT id FROM dir WHERE name='Trio - Blue'"));
		Assert.Equal(2, Fym.Count("SELECT id FROM dir"));
		df.Destroy();
	}

	[Fact]
	public void SongEditRenamesTheFileAndItsRow() {
		Fym.Fresh();
		Gui.gui.sc.ntrSearch.Text = "";
		// The id is turned into a string to compare it with the text of the window's entries.
		string id = "" + MySql3.Id(Mvar.db, Mvar.pw, Mvar.server, Mvar.user, "sing", "path", Fym.AlbumA + "/02 Song_2.mp3");
		bool idShown = false;
		Fym.When<SingEditWindow>(w => {
			idShown = Fym.Find<Gtk.Entry>(w).Exists(e => e.Text == id);
			Fym.Find<Gtk.Entry>(w).Find(e => e.Text == "02 Song_2.mp3").Text = "02 Other.mp3";
			Button(w, "_rename and exit").Click();
		});
		// The edit action opens the edit window, where the registered callback renames the file.
		ProcessStart.Execute(ProcessStart.Actions.edit, Fym.AlbumA + "/02 Song_2.mp3");
		Assert.True(idShown);
		Assert.True(File.Exists(Fym.AlbumA + "/02 Other.mp3"));
		// The row keeps its size of 2000 and takes the new path.
		Assert.Equal(1, Fym.Count("SELECT id FROM sing WHERE size=2000 AND path='" + Fym.AlbumA + "/02 Other.mp3'"));
	}

	[Fact]
	public void FolderEditRenamesTheFolderAndItsRows() {
		Fym.Fresh();
		Fym.When<DirEditWindow>(w => {
			Fym.Find<Gtk.Entry>(w).Find(e => e.Text == "Trio - Blue").Text = "Trio - Green";
			Button(w, "_rename and exit").Click();
		});
		ProcessStart.Execute(ProcessStart.Actions.edit, Fym.AlbumJazz);
		string green = Fym.Music + "/Jazz/Trio - Green";
		// A file under the new folder name shows that the folder itself was moved.
		Assert.True(File.Exists(green + "/01 Song_1.mp3"));
		Assert.Equal(1, Fym.Count("SELECT id FROM album WHERE path='" + green + "'"));
		Assert.Equal(1, Fym.Count("SELECT id FROM sing WHERE path='" + green + "/01 Song_1.mp3'"));
	}
}
