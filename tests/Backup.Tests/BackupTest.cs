/*
 * Drives the Backup program's GTK windows through xUnit in one temp working folder per run. The
 * static constructor makes that folder with alldat/, makes it current, puts stubs/ first on PATH
 * with STUB_LOG at calls.log, and initialises GTK; each test instance then rebuilds src/ and dst/.
 * A clicked button blocks in a nested main loop while its dialog runs, so the helpers queue GLib
 * timeouts that find and answer the dialog before the click. The tests share the folder, the
 * current directory and MainForm.mf, so parallel runs are turned off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Gtk;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the Backup window in a working folder with alldat/, the stand-ins first on PATH; a source
/// with new, changed and removed files and folders is checked against an older target copy.
/// </summary>
public class BackupTest {
	static string dir = Path.Combine(Path.GetTempPath(), "backup-test-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Both end in '/', so file names append directly and Explorer.Folder is compared with the
	/// slash.
	/// </summary>
	string src = dir + "/src/", dst = dir + "/dst/";

	/// <summary>
	/// Makes raw GDK events for ProcessEvent and DoEvent, so the test needs this X11 GDK 2 library.
	/// </summary>
	[DllImport("libgdk-x11-2.0.so.0")]
	static extern IntPtr gdk_event_new(int type);

	static BackupTest() {
		Directory.CreateDirectory(dir + "/alldat");
		// The program writes to the relative alldat/, so its log and sizes files land under dir,
		// where Text reads them.
		Directory.SetCurrentDirectory(dir);
		string root = AppDomain.CurrentDomain.BaseDirectory;
		// Walks up from the test binary's folder to the first one holding stubs/.
		while (!Directory.Exists(Path.Combine(root, "stubs")))
			root = Path.GetDirectoryName(root);
		// Unix PATH separator; programs in stubs/ are found first and log their calls to STUB_LOG.
		Environment.SetEnvironmentVariable("PATH", root + "/stubs:" + Environment.GetEnvironmentVariable("PATH"));
		Environment.SetEnvironmentVariable("STUB_LOG", dir + "/calls.log");
		Application.Init();
	}

	/// <summary>
	/// xUnit makes a new instance for each test, so each test starts from the same src/ and dst/.
	/// </summary>
	public BackupTest() {
		if (Directory.Exists(dir + "/src"))
			Directory.Delete(dir + "/src", true);
		if (Directory.Exists(dir + "/dst"))
			Directory.Delete(dir + "/dst", true);
		// same.txt is equal on both sides, changed.txt differs, new.txt, NewSub and the Music main
		// folder exist only in the source, and old.txt and OldSub only in the target.
		Write("src/Docs/same.txt", "same");
		Write("src/Docs/changed.txt", "new text");
		Write("src/Docs/new.txt", "new");
		Write("src/Docs/NewSub/x.txt", "x");
		Write("src/Music/m.mp3", "m");
		Write("dst/Docs/same.txt", "same");
		Write("dst/Docs/changed.txt", "old");
		Write("dst/Docs/old.txt", "old");
		Write("dst/Docs/OldSub/y.txt", "y");
		// Equal write times keep same.txt out of the log; the target's changed.txt is made older
		// than the source copy.
		File.SetLastWriteTime(src + "Docs/same.txt", new DateTime(2021, 1, 1));
		File.SetLastWriteTime(dst + "Docs/same.txt", new DateTime(2021, 1, 1));
		File.SetLastWriteTime(dst + "Docs/changed.txt", new DateTime(2020, 1, 1));
		// Clears the call log so each test reads only its own calls.
		File.Delete(dir + "/calls.log");
	}

	static void Write(string file, string text) {
		Directory.CreateDirectory(Path.GetDirectoryName(dir + "/" + file));
		File.WriteAllText(dir + "/" + file, text);
	}

	/// <summary>
	/// Runs act on the first visible window of type T once a nested main loop shows it.
	/// </summary>
	static void When<T>(Action<T> act) where T : Window {
		// At 100 ms a tick, the timeout gives up after about 10 s if no such window shows.
		int tries = 0;
		// The timeout fires only while a main loop iterates, such as the one a dialog's Run enters
		// after the click.
		GLib.Timeout.Add(100, delegate {
			foreach (Window w in Window.ListToplevels())
				if (w is T && w.Visible) {
					act((T)w);
					return false;
				}
			return ++tries < 100;
		});
	}

	static string message;

	/// <summary>
	/// Answers the next message and keeps its text in message; hidden at once, so a second answer
	/// waits for the next one.
	/// </summary>
	static void Answer() {
		// Null until a message is answered, so a test can assert that none came.
		message = null;
		// Hiding at once keeps this dialog out of the visible toplevels that a later tick or
		// Answer scans.
		When<MessageDialog>(m => { message = m.Text; m.Respond(ResponseType.Close); m.Hide(); });
	}

	/// <summary>
	/// Answers every message while act runs and returns their texts.
	/// </summary>
	static List<string> Answering(System.Action act) {
		List<string> texts = new List<string>();
		// Returning true keeps the timeout; each tick answers every visible message dialog until
		// act returns.
		uint id = GLib.Timeout.Add(100, delegate {
			foreach (Window w in Window.ListToplevels())
				if (w is MessageDialog && w.Visible) {
					texts.Add(((MessageDialog)w).Text);
					((MessageDialog)w).Respond(ResponseType.Close);
					w.Hide();
				}
			return true;
		});
		try {
			act();
		} finally {
			// Removed even when act throws, or it would go on answering the dialogs of later
			// tests.
			GLib.Source.Remove(id);
		}
		return texts;
	}

	/// <summary>
	/// Depth-first search that checks w itself first and returns the first match, or null when none
	/// matches.
	/// </summary>
	static T Find<T>(Widget w, Predicate<T> match) where T : Widget {
		if (w is T && match((T)w))
			return (T)w;
		if (w is Container)
			foreach (Widget c in ((Container)w).Children) {
				T found = Find<T>(c, match);
				if (found != null)
					return found;
			}
		return null;
	}

	/// <summary>
	/// Matches the widget Name, which can differ from the visible label.
	/// </summary>
	static Button Button(Widget w, string name) {
		return Find<Button>(w, b => b.Name == name);
	}

	static void Choose(string label, string folder) {
		When<FileChooserDialog>(d => {
			d.SetFilename(folder.TrimEnd('/'));
			// Waits until Filename reports the folder before answering OK, so OK does not answer
			// with an earlier selection.
			GLib.Timeout.Add(100, delegate {
				if (d.Filename != folder.TrimEnd('/'))
					return true;
				d.Respond(ResponseType.Ok);
				return false;
			});
		});
		// Clicked last: the dialog runs inside Click, so the When timeout must already be queued.
		Find<Button>(MainForm.mf, b => b.Label == label).Click();
	}

	/// <summary>
	/// The main window with source and target chosen and every source folder ticked.
	/// </summary>
	MainForm Chosen() {
		MainForm.mf = new MainForm();
		MainForm.mf.ShowAll();
		Choose("Source", src);
		Choose("Target", dst);
		Find<CheckButton>(MainForm.mf, c => c.Label == "all").Active = true;
		return MainForm.mf;
	}

	static string Text(string file) {
		return File.ReadAllText(dir + "/alldat/" + file);
	}

	/// <summary>
	/// Clicks Check and answers its message; the check window is left open.
	/// </summary>
	ImageForm Check(MainForm mf) {
		// Queued before the click, since Click returns only once the message is answered.
		Answer();
		Button(mf, "Test").Click();
		Assert.Equal("The folders and files have been checked.", message);
		ImageForm form = null;
		foreach (Window w in Window.ListToplevels())
			if (w is ImageForm && w.Visible)
				form = (ImageForm)w;
		return form;
	}

	[Fact]
	public void MainWindowOpens() {
		MainForm.mf = new MainForm();
		MainForm.mf.ShowAll();
		Assert.True(MainForm.mf.Visible);
		Assert.Equal("Backup", MainForm.mf.Title);
		MainForm.mf.Destroy();
	}

	[Fact]
	public void CancelOrOkWithNoFolderKeepsTheSourceAndChoosingItAgainReplacesItsFolderList() {
		MainForm mf = Chosen();
		Explorer source = Find<Explorer>(mf, e => Find<Button>(e, b => b.Label == "Source") != null);
		// Cancel, then OK in "Recently Used" with the location typed and wiped, which has no folder.
		foreach (Action<FileChooserDialog> answer in new Action<FileChooserDialog>[] {
			d => d.Respond(ResponseType.Cancel),
			d => {
				Widget chooser = Find<Widget>(d, w => w.Name == "GtkFileChooserDefault");
				GLib.Signal.Emit(chooser, "recent-shortcut");
				GLib.Signal.Emit(chooser, "location-popup", "");
				d.Respond(ResponseType.Ok);
			} }) {
			// T is inferred from answer, so the dialog is answered while the Source click below
			// runs it.
			When(answer);
			Find<Button>(mf, b => b.Label == "Source").Click();
			Assert.Equal(src, source.Folder);
			Assert.NotNull(Find<CheckButton>(source, c => c.Label == "Music"));
		}
		Choose("Source", dst);
		Assert.Equal(dst, source.Folder);
		Assert.NotNull(Find<CheckButton>(source, c => c.Label == "Docs"));
		Assert.Null(Find<CheckButton>(source, c => c.Label == "Music"));
		mf.Destroy();
	}

	[Fact]
	public void CheckFindsEveryKindOfDifferenceAndHandsLogAndSizesToTheOpener() {
		MainForm mf = Chosen();
		Assert.Equal(src, ((Explorer)Find<Explorer>(mf, e => true)).Folder);
		ImageForm form = Check(mf);
		string log = Text("Backup-Log.txt");
		Assert.Contains("updated file: " + src + "Docs/changed.txt", log);
		Assert.Contains("new file: " + src + "Docs/new.txt", log);
		Assert.Contains("new folder: " + src + "Docs/NewSub", log);
		Assert.Contains("old file: " + dst + "Docs/old.txt", log);
		Assert.Contains("old folder: " + dst + "Docs/OldSub", log);
		Assert.Contains("The main folder \"" + dst + "Music\" does not exist yet", log);
		Assert.DoesNotContain("same.txt", log);
		// Gives the opener in stubs/ time to write its calls.
		System.Threading.Thread.Sleep(500);
		string calls = File.ReadAllText(dir + "/calls.log");
		Assert.Contains("xdg-open alldat/Backup-Log.txt\n", calls);
		Assert.Contains("xdg-open alldat/Backup-Sizes.txt\n", calls);
		form.Destroy();
		mf.Destroy();
	}

	[Fact]
	public void RealImageEndsAtNoAndOnYesMakesTheTargetEqualAndReportsACopyThatFails() {
		MainForm mf = Chosen();
		ImageForm form = Check(mf);
		// Checked but now gone, so copying new.txt must fail.
		File.Delete(src + "Docs/new.txt");
		// A new folder that appeared at the target after the check holds a file of the same name.
		Write("dst/Docs/NewSub/x.txt", "x");
		Answer();
		When<MiBibGtk.DialogForm>(d => d.Respond(ResponseType.No));
		Button(form, "Start").Click();
		Assert.Null(message);
		Assert.True(File.Exists(dst + "Docs/old.txt"));
		string question = null;
		When<MiBibGtk.DialogForm>(d => { question = Find<Label>(d, l => l.Text.StartsWith("Creating")).Text; d.Respond(ResponseType.Yes); });
		Button(form, "Start").Click();
		// The counts of the check: Music, OldSub, old.txt, NewSub, and changed.txt with new.txt.
		Assert.Contains("copy 1 main folder\ndelete 1 folder\ndelete 1 file\ncopy 1 folder\ncopy 2 files", question);
		Assert.StartsWith("Errors occurred:", message);
		Assert.Contains("new.txt", message);
		Assert.Contains("NewSub", message);
		foreach (string f in new string[] { "Docs/same.txt", "Docs/NewSub/x.txt", "Music/m.mp3" })
			Assert.Equal(File.ReadAllText(src + f), File.ReadAllText(dst + f));
		Assert.Equal("new text", File.ReadAllText(dst + "Docs/changed.txt"));
		Assert.False(File.Exists(dst + "Docs/old.txt"));
		Assert.False(Directory.Exists(dst + "Docs/OldSub"));
		form.Destroy();
		mf.Destroy();
	}

	/// <summary>
	/// During a run, closing the main window and a second Check do nothing, closing warns and keeps
	/// the window and Cancel ends the run; afterwards the close is left to Gtk, which takes the window
	/// away, and the main loop goes on.
	/// </summary>
	[Fact]
	public void DuringARunOnlyTheCloseWarningAndCancelAreHeardAfterItClosingLeavesTheProgram() {
		MainForm mf = Chosen();
		ImageForm form = Check(mf);
		bool kept = false;
		Button cancel = Button(form, "Cancel");
		// Runs once the Test click below has the check under way and its loop pumping events.
		GLib.Idle.Add(delegate {
			// A delete event for the main window, handed on as the main loop does.
			IntPtr close = gdk_event_new(0);
			// Puts the main window's handle in the event's window field, which follows the type
			// field at pointer alignment.
			Marshal.WriteIntPtr(close, IntPtr.Size, mf.GdkWindow.Handle);
			Gtk.Main.DoEvent(new Gdk.Event(close));
			Button(form, "Test").Click();
			// A delete event for the check window; true means the handler kept it open.
			kept = form.ProcessEvent(new Gdk.Event(gdk_event_new(0)));
			cancel.Click();
			return false;
		});
		// The second Test click's warning comes first, then the canceled check's own message.
		Assert.Equal(new string[] { "The test is still running ...", "The folders and files have been checked." },
			Answering(() => Button(form, "Test").Click()));
		Assert.True(kept);
		Assert.True(mf.Visible);
		Assert.Contains("# Canceled at", Text("Backup-Log.txt"));
		bool closed = false, stillRunning = false;
		// With no run, the delete is not handled, so Gtk's default handling closes the window.
		GLib.Idle.Add(delegate { closed = !form.ProcessEvent(new Gdk.Event(gdk_event_new(0))); return false; });
		// Application.Run returns only through this Quit; reaching it shows the close did not end
		// the main loop.
		GLib.Timeout.Add(300, delegate { stillRunning = true; Application.Quit(); return false; });
		Application.Run();
		Assert.True(closed);
		Assert.True(stillRunning);
		form.Destroy();
		mf.Destroy();
	}

	/// <summary>
	/// Cancel, heard as the log reaches the first entry of each list, stops before that entry is done.
	/// </summary>
	[Fact]
	public void CancelStopsARealImageBeforeTheEntryItCameAt() {
		MainForm mf = Chosen();
		ImageForm form = Check(mf);
		Button cancel = Button(form, "Cancel");
		// The progress line is the first label outside the buttons and check buttons.
		Label line = Find<Label>(form, l => !(l.Parent is Button) && !(l.Parent is CheckButton));
		// The four lists in run order; each Start carries on from where the last canceled run left
		// the target.
		foreach (string at in new string[] { "  Delete file:", "Delete folder:", "    Copy file:", "  Copy folder:" }) {
			bool canceled = false;
			// Fires on each new label text; canceled keeps it to one Cancel click per run.
			GLib.NotifyHandler onLine = delegate {
				if (!canceled && line.Text.StartsWith(at)) { canceled = true; cancel.Click(); }
			};
			line.AddNotification("label", onLine);
			When<MiBibGtk.DialogForm>(d => d.Respond(ResponseType.Yes));
			Answering(() => Button(form, "Start").Click());
			// Removed so it does not cancel the next run.
			line.RemoveNotification("label", onLine);
			Assert.Contains("# Canceled at", Text("Backup-Log.txt"));
			// old.txt stays only in the first run, OldSub through both delete runs, and the file
			// copies happen only before the Copy folder cancel.
			Assert.Equal(at == "  Delete file:", File.Exists(dst + "Docs/old.txt"));
			Assert.Equal(at.Contains("Delete"), Directory.Exists(dst + "Docs/OldSub"));
			Assert.Equal(at == "  Copy folder:", File.Exists(dst + "Docs/new.txt"));
			Assert.Equal(at == "  Copy folder:", File.ReadAllText(dst + "Docs/changed.txt") == "new text");
			Assert.False(Directory.Exists(dst + "Docs/NewSub") || Directory.Exists(dst + "Music"));
		}
		form.Destroy();
		mf.Destroy();
	}

	[Fact]
	public void SupervisionShowsEachLineOnlyWhenTickedAndACheckReportsOnce() {
		MainForm mf = Chosen();
		ImageForm form = Check(mf);
		Label line = Find<Label>(form, l => !(l.Parent is Button) && !(l.Parent is CheckButton));
		int shown = 0;
		line.AddNotification("label", (o, args) => shown++);
		Assert.Single(Answering(() => Button(form, "Test").Click()));
		Assert.True(shown > 10);
		Find<CheckButton>(form, c => c.Label == "Supervision").Active = false;
		shown = 0;
		Answer();
		Button(form, "Test").Click();
		Assert.Equal(0, shown);
		form.Destroy();
		mf.Destroy();
	}

	[Fact]
	public void EmptyAndRealImageOfTheMainWindowAnswerWithTheirWarning() {
		MainForm.mf = new MainForm();
		Answer();
		Button(MainForm.mf, "Leer").Click();
		Assert.Equal("Source and target should be choosen.", message);
		MainForm mf = Chosen();
		foreach (string name in new string[] { "Leer", "Start" }) {
			Answer();
			Button(mf, name).Click();
			Assert.Equal("This function should be checked in detail first.", message);
		}
		mf.Destroy();
	}

	[Fact]
	public void SizeSorterFilesSizesIntoItsLevels() {
		SizeSorter s = new SizeSorter();
		s.Add(20 * Mvar.mb, "small", "new file");
		s.Add(50 * Mvar.mb, "b", "new file");
		s.Add(150 * Mvar.mb, "c", "new file");
		s.Add(300 * Mvar.mb, "d", "old file");
		s.Add(700 * Mvar.mb, "f", "new file");
		s.Add(2 * Mvar.gb, "e", "new folder");
		s.Show();
		string[] lines = File.ReadAllLines(dir + "/alldat/Backup-Sizes.txt");
		// Skips the file's first line; levels run from largest down, each a heading, its entries
		// and a blank line, and the 20 MB entry is under none.
		Assert.Equal(new string[] {
			"MEHR ALS 1024 MB:", "2.0 GB new folder e", "",
			"BIS ZU 1024 MB:", "700 MB new file f", "",
			"BIS ZU 500 MB:", "300 MB old file d", "",
			"BIS ZU 200 MB:", "150 MB new file c", "",
			"BIS ZU 100 MB:", "50 MB new file b", "" }, System.Linq.Enumerable.Skip(lines, 1));
	}
}
