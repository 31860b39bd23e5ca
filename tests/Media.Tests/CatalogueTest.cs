/*
 * Checks the catalogue in database fym_test against the music folders Fym.Fresh makes; FymTest's
 * constructor sets that working folder up first. Folder finds a dir row by its path and loads it
 * as a Dir.
 */
using System.IO;
using SyreTro;
using Xunit;

public class CatalogueTest : FymTest {
	static Dir Folder(string path) {
		return new Dir(MySql3.Id(Mvar.db, Mvar.pw, Mvar.server, Mvar.user, "dir", "path", path));
	}

	[Fact]
	public void AScanWritesTheCountsAndSizesOfEachFolder() {
		Fym.Fresh();
		Dir rock = Folder(Fym.Music + "/Rock");
		Assert.Equal(2, rock.albums);
		// Every file counts as a sing, the picture too: Band A has three songs and folder.jpg,
		// Band B two songs.
		Assert.Equal(6, rock.sings);
		Assert.Equal(1, Folder(Fym.Music + "/Jazz").albums);
		Assert.Equal(1, Fym.Count("SELECT id FROM sing WHERE size=3000"));
		Assert.Equal(3, Fym.Count("SELECT id FROM sing WHERE size=1000"));
	}

	[Fact]
	public void UpdatingCataloguedFoldersKeepsThemAsTheyAreOnDisk() {
		Fym.Fresh();
		File.Delete(Fym.AlbumA + "/03 Song_3.mp3");
		Assert.Equal("", Database.UpdateFromArrayList(Fym.Folders(Fym.Music + "/Rock", Fym.Music + "/Jazz"), false, false));
		Assert.Equal(2, Fym.Count("SELECT id FROM dir"));
		Assert.Equal(3, Fym.Count("SELECT id FROM album"));
		// Eleven files less the deleted song.
		Assert.Equal(10, Fym.Count("SELECT id FROM sing"));
		Assert.Equal(5, Folder(Fym.Music + "/Rock").sings);
	}

	[Fact]
	public void DbMenuRemovesAddsAndUpdatesOneFolder() {
		Fym.Fresh();
		// q answers the menu's next prompt; removing Jazz leaves Rock's six files.
		Fym.Prompt("db r Jazz", "q\n");
		Assert.Equal(1, Fym.Count("SELECT id FROM dir"));
		Assert.Equal(6, Fym.Count("SELECT id FROM sing"));
		Fym.Prompt("db a " + Fym.Music + "/Jazz", "q\n");
		Assert.Equal(5, Folder(Fym.Music + "/Jazz").sings);
		File.WriteAllBytes(Fym.AlbumJazz + "/03 Song_3.mp3", new byte[10]);
		Fym.Prompt("db ud " + Folder(Fym.Music + "/Jazz").id, "q\n");
		Assert.Equal(6, Folder(Fym.Music + "/Jazz").sings);
		Assert.Equal(12, Fym.Count("SELECT id FROM sing"));
	}

	[Fact]
	public void DbMenuDropsWithThePasswordAndCreatesFromTheFolderList() {
		Fym.Fresh();
		string pw = Ini.GetString("MySQL");
		Fym.Prompt("db d", "wrong\nq\n");
		Assert.Equal(2, Fym.Count("SELECT id FROM dir"));
		Fym.Prompt("db d", pw + "\nq\n");
		// -1: after the drop the query fails.
		Assert.Equal(-1, Fym.Count("SELECT id FROM dir"));
		Fym.Prompt("db cdb", "q\n");
		Assert.Equal(0, Fym.Count("SELECT id FROM dir"));
		// Builds from dirlin.txt, which Fresh wrote with Rock and Jazz.
		Fym.Prompt("db cdbff", pw + "\nq\n");
		Assert.Equal(3, Fym.Count("SELECT id FROM album"));
		Fym.Prompt("db udff", pw + "\nq\n");
		Assert.Equal(3, Fym.Count("SELECT id FROM album"));
		Assert.Equal(11, Fym.Count("SELECT id FROM sing"));
	}
}
