using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SyreTro;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Makes the working folder before a test method that reads the program's settings is compiled.
/// </summary>
public class FymTest {
	public FymTest() {
		Fym.Ready();
	}
}

/// <summary>
/// A working folder with a copy of fymdat/ (its ini pointed at the database fym_test), the music
/// folders Rock (two albums, one marked ";-(") and Jazz (one album), the stand-ins first on PATH,
/// and the program's window, made once as Gui.Start makes it.
/// </summary>
static class Fym {
	internal static string Root, Dir, Music, Log;
	internal static string AlbumA, AlbumB, AlbumJazz;

	static Fym() {
		Root = AppDomain.CurrentDomain.BaseDirectory;
		while (!Directory.Exists(Path.Combine(Root, "FindYourMedia")))
			Root = Path.GetDirectoryName(Root);
		Dir = Path.Combine(Path.GetTempPath(), "fym-test-" + Guid.NewGuid().ToString("N"));
		Music = Dir + "/music";
		Log = Dir + "/calls.log";
		Copy(Root + "/FindYourMedia/fymdat", Dir + "/fymdat");
		string ini = Dir + "/fymdat/inilin.txt";
		File.WriteAllText(ini, File.ReadAllText(ini).Replace("MySQL-Database=fym", "MySQL-Database=fym_test")
			.Replace("StartWithGui=1", "StartWithGui=0").Replace("UseBetaFeatures=0", "UseBetaFeatures=1")
			.Replace("SaveOnExit=1", "SaveOnExit=0"));
		Directory.SetCurrentDirectory(Dir);
		Environment.SetEnvironmentVariable("PATH", Root + "/stubs:" + Environment.GetEnvironmentVariable("PATH"));
		Environment.SetEnvironmentVariable("STUB_LOG", Log);
		Ini.Init(SysInfo.IniFile(SysInfo.IniFilePart));
		AlbumA = Music + "/Rock/Band A - First (1999)";
		AlbumB = Music + "/Rock/Band B - Second ;-(";
		AlbumJazz = Music + "/Jazz/Trio - Blue";
		Fresh();
		Window();
	}

	/// <summary>
	/// Apart from the constructor, so that Mono initialises Gui only once the ini is read.
	/// </summary>
	static void Window() {
		Gtk.Application.Init();
		Gui.gui = new Gui();
		Gui.gui.ShowAll();
		Pump();
	}

	internal static void Ready() {
	}

	static void Copy(string from, string to) {
		Directory.CreateDirectory(to);
		foreach (string f in Directory.GetFiles(from))
			File.Copy(f, to + "/" + Path.GetFileName(f));
		foreach (string d in Directory.GetDirectories(from))
			Copy(d, to + "/" + Path.GetFileName(d));
	}

	static void Picture(string file, uint rgba) {
		Gdk.Pixbuf p = new Gdk.Pixbuf(Gdk.Colorspace.Rgb, true, 8, 120, 90);
		p.Fill(rgba);
		p.Save(file, "png");
	}

	static void Song(string album, int nr, int size) {
		File.WriteAllBytes(album + "/0" + nr + " Song_" + nr + ".mp3", new byte[size]);
	}

	/// <summary>
	/// Makes the music folders anew and a new database of both main folders.
	/// </summary>
	internal static void Fresh() {
		if (Directory.Exists(Music))
			Directory.Delete(Music, true);
		foreach (string d in new string[] { AlbumA, AlbumB, AlbumJazz })
			Directory.CreateDirectory(d);
		Picture(AlbumA + "/folder.jpg", 0xcc0000ff);
		Picture(AlbumJazz + "/folder.jpg", 0x0000ccff);
		Picture(AlbumJazz + "/back.jpg", 0x00cc00ff);
		File.WriteAllText(AlbumJazz + "/info.txt", new string('i', 500));
		Song(AlbumA, 1, 1000); Song(AlbumA, 2, 2000); Song(AlbumA, 3, 3000);
		Song(AlbumB, 1, 1000); Song(AlbumB, 2, 2000);
		Song(AlbumJazz, 1, 1000); Song(AlbumJazz, 2, 2000);
		File.WriteAllLines(Dir + "/fymdat/dirlin.txt", new string[] { Music + "/Rock", Music + "/Jazz" });
		Database.Drop(false);
		Database.Create();
		Assert.Equal("", Database.UpdateFromArrayList(Folders(Music + "/Rock", Music + "/Jazz"), false, true));
	}

	internal static ArrayList Folders(params string[] dirs) {
		return new ArrayList(dirs);
	}

	internal static int Count(string query) {
		return MySql3.Results(Mvar.db, Mvar.pw, Mvar.server, Mvar.user, query);
	}

	internal static void Pump() {
		for (int i = 0; i < 5; i++) {
			while (Gtk.Application.EventsPending())
				Gtk.Application.RunIteration();
			System.Threading.Thread.Sleep(20);
		}
	}

	/// <summary>
	/// The stand-ins' log once it holds text, which the player gets a moment to write.
	/// </summary>
	internal static string Calls(string text) {
		for (int i = 0; i < 50; i++) {
			if (File.Exists(Log) && File.ReadAllText(Log).Contains(text))
				break;
			System.Threading.Thread.Sleep(100);
		}
		return File.Exists(Log) ? File.ReadAllText(Log) : "";
	}

	internal static void ClearCalls() {
		File.Delete(Log);
	}

	/// <summary>
	/// Runs act on the first visible window of type T once a nested main loop shows it, e.g. to
	/// answer a window that blocks in Run.
	/// </summary>
	internal static void When<T>(Action<T> act) where T : Gtk.Window {
		int tries = 0;
		GLib.Timeout.Add(100, delegate {
			foreach (Gtk.Window w in Gtk.Window.ListToplevels()) {
				if (w is T && w.Visible) {
					act((T)w);
					return false;
				}
			}
			return ++tries < 100;
		});
	}

	/// <summary>
	/// Selects the folder in the chooser and answers it once the selection stands.
	/// </summary>
	internal static void Choose(Gtk.FileChooserDialog d, string folder) {
		d.SetFilename(folder);
		GLib.Timeout.Add(100, delegate {
			if (d.Filename != folder)
				return true;
			d.Respond(Gtk.ResponseType.Ok);
			return false;
		});
	}

	internal static List<T> Find<T>(Gtk.Widget w) where T : Gtk.Widget {
		List<T> found = new List<T>();
		if (w is T)
			found.Add((T)w);
		if (w is Gtk.Container)
			foreach (Gtk.Widget c in ((Gtk.Container)w).Children)
				found.AddRange(Find<T>(c));
		return found;
	}

	/// <summary>
	/// Activates the item of the window's menu bar whose label is given.
	/// </summary>
	internal static void Menu(string label) {
		foreach (Gtk.MenuItem top in Gui.gui.mb.Children)
			foreach (Gtk.MenuItem item in ((Gtk.Menu)top.Submenu).Children)
				if (((Gtk.Label)item.Child).Text == label) {
					item.Activate();
					return;
				}
		throw new Exception("no menu item " + label);
	}

	/// <summary>
	/// Runs a text prompt command with the given lines as its further input and returns the output.
	/// </summary>
	internal static string Prompt(string cmd, string input) {
		TextWriter stdout = Console.Out;
		StringWriter sw = new StringWriter();
		Console.SetIn(new StringReader(input));
		Console.SetOut(sw);
		try {
			Input.Exec(cmd);
		} finally {
			Console.SetOut(stdout);
		}
		return sw.ToString();
	}
}
