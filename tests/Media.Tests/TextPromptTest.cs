/*
 * Sends commands to the text prompt through Fym.Prompt and checks the printed output, the command
 * lines recorded for the player and the files those commands write or rename. Song ids are looked
 * up in the sing table by path, so the commands work on a fresh fixture whatever ids it gets.
 */
using System.IO;
using SyreTro;
using Xunit;

public class TextPromptTest : FymTest {
	static int SingId(string path) {
		return MySql3.Id(Mvar.db, Mvar.pw, Mvar.server, Mvar.user, "sing", "path", path);
	}

	static string Playlist(string call, string option) {
		// Takes the text after the last "option " up to the next newline; for "totem --play
		// /t/p.m3u\n" and "--play" it gives "/t/p.m3u".
		int i = call.LastIndexOf(option + " ") + option.Length + 1;
		return call.Substring(i, call.IndexOf('\n', i) - i);
	}

	[Fact]
	public void PlayerCommandsReachThePlayer() {
		Fym.Fresh();
		Fym.ClearCalls();
		// A bare id plays that song, and "e" followed by ids enqueues each of them.
		Fym.Prompt("" + SingId(Fym.AlbumA + "/01 Song_1.mp3"), "");
		Fym.Prompt("e " + SingId(Fym.AlbumA + "/02 Song_2.mp3") + " " + SingId(Fym.AlbumJazz + "/01 Song_1.mp3"), "");
		foreach (string cmd in new string[] { "pn", "pp", "pb", "pf", "pause", "+" })
			Fym.Prompt(cmd, "");
		string calls = Fym.Calls("--volume-up");
		Assert.Contains("totem " + Fym.AlbumA + "/01 Song_1.mp3\n", calls);
		Assert.Contains("totem --enqueue " + Fym.AlbumA + "/02 Song_2.mp3\n", calls);
		Assert.Contains("totem --enqueue " + Fym.AlbumJazz + "/01 Song_1.mp3\n", calls);
		foreach (string option in new string[] { "--next", "--previous", "--seek-bwd", "--seek-fwd", "--play-pause" })
			Assert.Contains("totem " + option + "\n", calls);
		// The "+" command gives a single call with six volume-up options.
		Assert.Contains("totem --volume-up --volume-up --volume-up --volume-up --volume-up --volume-up\n", calls);
		Assert.Contains("pn = next", Fym.Prompt("p", ""));
	}

	[Fact]
	public void SearchPrintsThePathsOfTheMatchingSongs() {
		Fym.Fresh();
		// Only the audio files of the matching album are printed, not its text file.
		string output = Fym.Prompt("s Trio song", "");
		Assert.Contains(Fym.AlbumJazz + "/01 Song_1.mp3", output);
		Assert.Contains(Fym.AlbumJazz + "/02 Song_2.mp3", output);
		Assert.DoesNotContain(Fym.AlbumJazz + "/info.txt", output);
		Assert.DoesNotContain(Fym.AlbumA, output);
	}

	[Fact]
	public void RandomPlaysAPlaylistOfSongsThatAreNotMarked() {
		Fym.Fresh();
		Fym.ClearCalls();
		Fym.Prompt("r", "");
		// The playlist file named after --play holds the drawn songs, one per line.
		string[] songs = File.ReadAllLines(Playlist(Fym.Calls("totem --play"), "--play"));
		Assert.Equal(5, songs.Length);
		foreach (string song in songs)
			Assert.DoesNotContain("Band B", song);
	}

	[Fact]
	public void XRenameReplacesTheTextInFolderFileAndSubfolderNames() {
		// The parent's name holds the text too and stays as it is.
		string dir = Fym.Dir + "/old/x old";
		Directory.CreateDirectory(dir + "/sub old");
		File.WriteAllText(dir + "/a old.mp3", "");
		File.WriteAllText(dir + "/sub old/b_old.txt", "");
		string output = Fym.Prompt("x \"" + dir + "\" old \"new\"", "");
		Assert.True(File.Exists(Fym.Dir + "/old/x new/a new.mp3"));
		Assert.True(File.Exists(Fym.Dir + "/old/x new/sub new/b_new.txt"));
		Assert.False(Directory.Exists(dir));
		Assert.Contains("temp.txt", output);
	}
}
