/*
 * Runs the program as a separate mono process and feeds its text prompt through standard input,
 * and also checks that the g command opens a new main window and that the shipped ini file is
 * read. A run counts only when it ends within the time limit with exit code 0 and nothing on
 * standard error.
 */
using System.Diagnostics;
using SyreTro;
using Xunit;

public class StartTest : FymTest {
	/// <summary>
	/// Runs the program with the given input and returns its output once it ended cleanly.
	/// </summary>
	static string Run(string input) {
		// The path is quoted, as the base directory may contain spaces.
		ProcessStartInfo si = new ProcessStartInfo("mono", "\"" + System.AppDomain.CurrentDomain.BaseDirectory + "/FindYourMedia.exe\"");
		si.WorkingDirectory = Fym.Dir;
		si.UseShellExecute = false;
		si.RedirectStandardInput = true;
		si.RedirectStandardOutput = true;
		si.RedirectStandardError = true;
		Process p = Process.Start(si);
		p.StandardInput.Write(input);
		// Closing input gives the program an end of input, which the run without q relies on to
		// stop.
		p.StandardInput.Close();
		string output = p.StandardOutput.ReadToEnd();
		// Waits at most 30 seconds for the program to end.
		Assert.True(p.WaitForExit(30000));
		Assert.Equal("", p.StandardError.ReadToEnd());
		Assert.Equal(0, p.ExitCode);
		return output;
	}

	[Fact]
	public void TextPromptAnswersHelpAndEndsOnQuitOrAtTheEndOfInput() {
		string output = Run("h\nc\nq\n");
		Assert.Contains("h = help", output);
		Assert.Contains("q = quit", output);
		Assert.Contains("h = help", Run("h\n"));
		// Statements such as those of cdb leave no connection open for the end of the program.
		Assert.Contains("cdb\tcreate database", Run("db\ncdb\nq\nq\n"));
	}

	[Fact]
	public void GStartsTheWindow() {
		// The current window is hidden and put back afterwards, as the g command replaces Gui.gui.
		Gui old = Gui.gui;
		Gui shown = null;
		old.Hide();
		Fym.When<Gui>(g => { shown = g; g.This_Delete(null, null); });
		Fym.Prompt("g", "");
		Gui.gui = old;
		old.ShowAll();
		Assert.NotNull(shown);
		Assert.NotSame(old, shown);
	}

	[Fact]
	public void ShippedIniIsRead() {
		string file = Fym.Root + "/FindYourMedia/fymdat/inilin.txt";
		try {
			// Init returns an empty string when the file was read.
			Assert.Equal("", Ini.Init(file));
			Assert.True(Ini.GetBool("StartWithGui"));
			Assert.Equal(1, Ini.GetInt("Player"));
			Assert.Equal("FreeDesktop", Ini.GetString("Desktop"));
			Assert.Equal("fym", Ini.GetString("program_image_play"));
			IniMini im = new IniMini(file);
			Assert.Equal("", im.Load());
			Assert.Contains("CoverName=folder.jpg", im.val.ToArray());
		} finally {
			// The usual ini is read again so later tests see their settings.
			Ini.Init(SysInfo.IniFile(SysInfo.IniFilePart));
		}
	}
}
