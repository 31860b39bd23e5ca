/*
 * Tests Rnd, which draws random albums or songs from the random pools. Check strips a trailing
 * marker from a name and returns false only for the ";-(" marker. Each draw test starts from a
 * fresh fixture and checks that the marked Band B never appears and that songs are not repeated.
 */
using System.Collections;
using Xunit;

public class RndTest : FymTest {
	[Fact]
	public void CheckTakesTheMarkerOutOfTheName() {
		string name = "Band ;-(";
		Assert.False(Rnd.Check(ref name));
		Assert.Equal("Band", name);
		name = "Band ;-)";
		Assert.True(Rnd.Check(ref name));
		Assert.Equal("Band", name);
		name = "Band";
		Assert.True(Rnd.Check(ref name));
		Assert.Equal("Band", name);
	}

	[Fact]
	public void AMarkedAlbumStaysOutOfThePoolsAndEveryDraw() {
		Fym.Fresh();
		Assert.Equal(2, Fym.Count("SELECT id FROM random_album"));
		Assert.Equal(5, Fym.Count("SELECT id FROM random_sing"));
		// A draw is random, so it is repeated ten times to make an occasional slip likely to show.
		for (int i = 0; i < 10; i++) {
			ArrayList albums = new Rnd(true, 10).alPath;
			// Sorted so the comparison does not depend on the order of the draw.
			albums.Sort();
			Assert.Equal(new object[] { Fym.AlbumJazz, Fym.AlbumA }, albums.ToArray());
			ArrayList songs = new Rnd(false, false, 3).alPath;
			Assert.Equal(3, songs.Count);
			foreach (string song in songs) {
				Assert.DoesNotContain("Band B", song);
				// A song whose first and last index are equal occurs only once in the draw.
				Assert.Equal(songs.IndexOf(song), songs.LastIndexOf(song));
			}
		}
	}

	[Fact]
	public void AlbumModeWithASearchGivesTheTracksOfOneMatchingAlbum() {
		Fym.Fresh();
		Assert.Equal(new object[] { Fym.AlbumA + "/01 Song_1.mp3", Fym.AlbumA + "/02 Song_2.mp3", Fym.AlbumA + "/03 Song_3.mp3" },
			new Rnd(true, false, 5, "Band").alPath.ToArray());
	}
}
