/*
 * Drives the main window through Gui.gui: it searches by setting the search text and calling the
 * search handler, clicks covers and buttons, and then pumps pending Gtk events so the view is
 * rebuilt before it is checked. Covers are the ImageButtons of the view, and buttons in the
 * control panels are found by their Name. History is static state, so its test resets the private
 * fields by reflection. Tests that change shared widgets or the ini put them back in finally
 * blocks.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SyreTro;
using Xunit;

public class WindowTest : FymTest {
	static List<ImageButton> Covers() {
		return Fym.Find<ImageButton>(Gui.gui.view);
	}

	/// <summary>
	/// Sorted, as Gtk gives the children of a table in reverse order.
	/// </summary>
	static string[] Names<T>(List<T> widgets) where T : Gtk.Widget {
		List<string> names = widgets.ConvertAll(w => w.Name);
		// Ordinal sorting makes the comparison independent of culture and of the widget order.
		names.Sort(System.StringComparer.Ordinal);
		return names.ToArray();
	}

	static void Search(string text) {
		Gui.gui.sc.ntrSearch.Text = text;
		Gui.gui.sc.Search_Clicked(null, null);
		// Handles pending events so the search results are built before they are read.
		Fym.Pump();
	}

	static Gtk.Button Button(Gtk.Widget w, string name) {
		return Fym.Find<Gtk.Button>(w).Find(b => b.Name == name);
	}

	[Fact]
	public void SearchShowsTheCoversAndTheNameOfAFolderWithoutCover() {
		Fym.Fresh();
		Search("Band");
		List<ImageButton> covers = Covers();
		Assert.Equal(new string[] { Fym.AlbumA, Fym.AlbumB }, Names(covers));
		// A folder with a cover shows an image, while one without a cover shows its name, marker
		// included.
		Assert.IsType<Gtk.Image>(covers.Find(c => c.Name == Fym.AlbumA).Child);
		Assert.Equal("Band B - Second ;-(", ((Gtk.Label)covers.Find(c => c.Name == Fym.AlbumB).Child).Text);
	}

	[Fact]
	public void ClickOnACoverBrowsesItsFolderWithItsPicturesBeside() {
		Fym.Fresh();
		Search("Trio");
		Covers()[0].Click();
		Fym.Pump();
		Assert.Equal(Fym.AlbumJazz, Gui.gui.entry.Text);
		Assert.Contains(Fym.AlbumJazz + "/02 Song_2.mp3", Names(Fym.Find<ButtonPlus>(Gui.gui.view)));
		// The pictures of the opened folder go to the side panel, not the main view.
		Assert.Equal(new string[] { Fym.AlbumJazz + "/back.jpg", Fym.AlbumJazz + "/folder.jpg" }, Names(Fym.Find<ImageButton>(Gui.gui.fi)));
	}

	[Fact]
	public void TheFolderPicturesFitTheirColumnAndTheWindowSettles() {
		Fym.Fresh();
		Search("Trio");
		Covers()[0].Click();
		Gtk.Expander keyboard = Fym.Find<Gtk.Expander>(Gui.gui.sc)[0];
		try {
			// Toggling the expander changes the layout, and the loop then lets the window settle.
			// It stops when no events are pending, so i < 1000 holds only if events ran out before
			// a thousandth iteration.
			keyboard.Expanded = !keyboard.Expanded;
			int i = 0;
			while (Gtk.Application.EventsPending() && i++ < 1000)
				Gtk.Application.RunIteration();
			Assert.True(i < 1000);
			Gtk.ScrolledWindow sw = Fym.Find<Gtk.ScrolledWindow>(Gui.gui.fi)[0];
			// Without a horizontal scrollbar the pictures fit the width of their column.
			Assert.False(sw.HScrollbar.Visible);
		} finally {
			// The expander and the mode settings are put back so later tests start from the same
			// window.
			keyboard.Expanded = !keyboard.Expanded;
			Fym.Pump();
		}
	}

	[Fact]
	public void APictureIsShownInsideAndNoResultsSaySo() {
		// Playing a picture shows it in the main view as a cover named after its folder.
		ProcessStart.Execute(ProcessStart.Actions.play, Fym.AlbumJazz + "/back.jpg");
		Fym.Pump();
		Assert.Equal(Fym.AlbumJazz, Covers()[0].Name);
		Assert.IsType<Gtk.Image>(Covers()[0].Child);
		Search("nothing like this");
		Assert.Contains("no results", Gui.gui.entry.Text);
		// The empty result shows one of two texts.
		Assert.Contains(((Gtk.Label)Covers()[0].Child).Text, new string[] { "Nope, nothing...", "No, nuttin'..." });
	}

	[Fact]
	public void TrackModeListsTheSongsOfATypeAsText() {
		Fym.Fresh();
		Gtk.RadioButton track = Fym.Find<Gtk.RadioButton>(Gui.gui.sc).Find(r => r.Label == di.track[1]);
		Gtk.ComboBox type = Fym.Find<Gtk.ComboBox>(Gui.gui.sc)[0];
		try {
			track.Active = true;
			// The enum value is used as the index of the type combo.
			type.Active = (int)Ext.Typen.audio;
			Search("Trio");
			Assert.Equal(new string[] { Fym.AlbumJazz + "/01 Song_1.mp3", Fym.AlbumJazz + "/02 Song_2.mp3" }, Names(Fym.Find<ButtonPlus>(Gui.gui.view)));
		} finally {
			// Album mode and the first type are set again so later searches behave as before.
			Gui.gui.sc.album.Active = true;
			type.Active = 0;
		}
	}

	[Fact]
	public void KeyboardButtonsWriteTheSearchText() {
		Gui.gui.sc.ntrSearch.Text = "";
		foreach (string key in new string[] { "t", "r", "i", "o", " " })
			Button(Gui.gui.sc, key).Click();
		Assert.Equal("trio ", Gui.gui.sc.ntrSearch.Text);
		Fym.Find<Gtk.Button>(Gui.gui.sc).Find(b => b.Label == "<-").Click();
		Assert.Equal("trio", Gui.gui.sc.ntrSearch.Text);
	}

	[Fact]
	public void EnqueueFolderFromItsMenuGivesThePlayerAPlaylistOfTheAudioFiles() {
		Fym.Fresh();
		Fym.ClearCalls();
		Gtk.Menu menu = Menus.Folder(Fym.AlbumA, Img.Cover(Fym.AlbumA));
		Fym.Find<Gtk.MenuItem>(menu).Find(i => ((Gtk.Label)i.Child).Text == di.enq_folder[1]).Activate();
		string call = Fym.Calls("totem --enqueue");
		// The playlist path begins right after "--enqueue ", which is 10 characters long.
		string playlist = call.Substring(call.IndexOf("--enqueue ") + 10).Trim();
		Assert.Equal(new string[] { Fym.AlbumA + "/01 Song_1.mp3", Fym.AlbumA + "/02 Song_2.mp3", Fym.AlbumA + "/03 Song_3.mp3" },
			File.ReadAllLines(playlist));
	}

	[Fact]
	public void PlayerButtonsAndMenuReachThePlayer() {
		Fym.ClearCalls();
		Button(Gui.gui.pc, di.play[0]).Click();
		Assert.Contains("totem --play\n", Fym.Calls("totem --play"));
		Fym.ClearCalls();
		Fym.Menu("Play");
		Assert.Contains("totem --play\n", Fym.Calls("totem --play"));
		Gtk.Button next = Button(Gui.gui.pc, di.playnext[0]);
		// The next button is triggered by press and release rather than by a click.
		next.Press();
		next.Release();
		Assert.Contains("totem --next\n", Fym.Calls("totem --next"));
	}

	[Fact]
	public void HistoryButtonsGoBackAndForward() {
		Fym.Fresh();
		Search("Band");
		Search("Trio");
		Gtk.Button back = Button(Gui.gui.pc, di.historyBwd[0]);
		Gtk.Button forward = Button(Gui.gui.pc, di.historyFwd[0]);
		back.Press();
		Fym.Pump();
		Assert.Equal(new string[] { Fym.AlbumA, Fym.AlbumB }, Names(Covers()));
		forward.Press();
		Fym.Pump();
		Assert.Equal(new string[] { Fym.AlbumJazz }, Names(Covers()));
	}

	static HistoryItem Item(string path) {
		return new HistoryItem(false, false, 0, null, path);
	}

	[Fact]
	public void HistoryStepsOneViewStaysAtEitherEndAndInsertsAfterTheCurrent() {
		BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
		((ArrayList)typeof(History).GetField("al", flags).GetValue(null)).Clear();
		typeof(History).GetField("pointer", flags).SetValue(null, 0);
		// On an empty history, stepping back gives null.
		Assert.Null(History.Backwards());
		HistoryItem a = Item("a"), b = Item("b"), c = Item("c"), d = Item("d");
		History.Insert(a);
		History.Insert(b);
		History.Insert(c);
		Assert.Same(b, History.Backwards());
		Assert.Same(a, History.Backwards());
		// At the first entry, stepping back stays on that entry.
		Assert.Same(a, History.Backwards());
		Assert.Same(b, History.Forwards());
		// After a, b, c and two steps back plus one forward, d is inserted after b, giving a, b,
		// d, c with d current.
		History.Insert(d);
		Assert.Same(d, History.Current());
		Assert.Same(b, History.Backwards());
		Assert.Same(d, History.Forwards());
		Assert.Same(c, History.Forwards());
		// At the last entry, stepping forward stays on that entry.
		Assert.Same(c, History.Forwards());
	}

	[Fact]
	public void RandomPlaysAnAlbumAndTheQuizListsItsTracks() {
		Fym.Fresh();
		Fym.ClearCalls();
		Gui.gui.sc.ntrSearch.Text = "Trio";
		int tracks = -1;
		// The quiz window shows one entry per track of the drawn album, and it is closed so the
		// click can return.
		Fym.When<QuizForm>(q => { tracks = Fym.Find<Gtk.Entry>(q).Count; q.This_Delete(null, null); });
		Fym.Find<Gtk.Button>(Gui.gui.sc).Find(b => b.Label == di.rnd[1]).Click();
		Assert.Equal(2, tracks);
		string call = Fym.Calls("totem --play");
		// The playlist path begins right after "--play ", which is 7 characters long.
		string playlist = call.Substring(call.IndexOf("--play ") + 7).Trim();
		Assert.Equal(new string[] { Fym.AlbumJazz + "/01 Song_1.mp3", Fym.AlbumJazz + "/02 Song_2.mp3" }, File.ReadAllLines(playlist));
	}

	[Fact]
	public void IniEditSavesWhatWasTypedAndTheIniIsReadAgain() {
		string ini = SysInfo.IniFile(SysInfo.IniFilePart);
		string before = File.ReadAllText(ini);
		try {
			Fym.When<EditForm>(f => {
				Gtk.TextView tv = Fym.Find<Gtk.TextView>(f)[0];
				// The first button of the editor saves the changed text.
				tv.Buffer.Text = tv.Buffer.Text.Replace("DefaultWidth=1000", "DefaultWidth=1234");
				Fym.Find<Gtk.Button>(f)[0].Click();
				f.This_Delete(null, null);
			});
			Fym.Menu("Ini Edit");
			Assert.Contains("DefaultWidth=1234\n", File.ReadAllText(ini));
			Assert.Equal(1234, Ini.GetInt("DefaultWidth"));
		} finally {
			// The earlier ini text is written back and read again so later tests keep their
			// settings.
			File.WriteAllText(ini, before);
			Ini.Init(ini);
		}
	}

	[Fact]
	public void InfoShowsTheVersion() {
		string text = "";
		Fym.When<InfoWindow>(w => {
			foreach (Gtk.Label l in Fym.Find<Gtk.Label>(w))
				text += l.Text + "\n";
			w.This_Delete(null, null);
		});
		Fym.Menu("Information");
		Assert.Contains(Mvar.Version, text);
		Assert.Contains(Var.contactEmail, text);
	}
}
