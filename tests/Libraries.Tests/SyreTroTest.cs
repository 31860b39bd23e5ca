/*
 * Tests SyreTro helpers one at a time: ini parsing, line and folder lists, date formats, Benchmark
 * text, and MariaDB access through MySqlOc, MySqlCollFile and MySql3, with stubs/ first on PATH
 * from Helper.Db.
 */
using System;
using System.Collections;
using System.IO;
using SyreTro;
using Xunit;

public class SyreTroTest {
	[Fact]
	public void IniReportsWrongLinesAndKeepsTheFirstOfTwoKeys() {
		string file = Path.Combine(Helper.Temp("ini"), "a.txt");
		// A comment, a duplicate key, a line without '=', one with two, a non-number and an empty
		// line.
		File.WriteAllLines(file, new string[] { "# note", "a = 1", "a=2", "no separator", "b=c=d", "n=abc", "" });
		string error = Ini.Init(file);
		// The error text quotes each malformed line.
		Assert.Contains("'no separator'", error);
		Assert.Contains("'b=c=d'", error);
		Assert.Equal("1", Ini.GetString("a"));
		Assert.Equal(1, Ini.GetInt("a"));
		// GetInt gives -1 both for a value that is no number and for a missing key.
		Assert.Equal(-1, Ini.GetInt("n"));
		Assert.Equal(-1, Ini.GetInt("missing"));
		Assert.False(Ini.GetBool("missing"));
	}

	[Fact]
	public void File2ArrayListFiltersEmptyAndCommentLines() {
		string file = Path.Combine(Helper.Temp("lines"), "l.txt");
		File.WriteAllLines(file, new string[] { "a", "", "#b", "c" });
		// True drops empty and comment lines; with false, the third argument drops only comment
		// lines, and without it only empty lines go.
		Assert.Equal(new object[] { "a", "c" }, InOut.File2ArrayList(file, true).ToArray());
		Assert.Equal(new object[] { "a", "", "c" }, InOut.File2ArrayList(file, false, true).ToArray());
		Assert.Equal(new object[] { "a", "#b", "c" }, InOut.File2ArrayList(file, false).ToArray());
	}

	[Fact]
	public void SpecialFoldersAreLeftOutOfTheFolderList() {
		string dir = Helper.Temp("special");
		foreach (string d in new string[] { "b", "a", "page_dateien", "Page-Dateien", "dateien" })
			Directory.CreateDirectory(Path.Combine(dir, d));
		ArrayList al = InOut.DirectoryFoldersSorted(false, dir);
		// With false the page_dateien and Page-Dateien folders are left out whatever their case,
		// while dateien stays; the rest come sorted.
		Assert.Equal(new object[] { dir + "/a", dir + "/b", dir + "/dateien" }, al.ToArray());
		Assert.Equal(5, InOut.DirectoryFoldersSorted(true, dir).Count);
		Assert.True(InOut.SpecialFolder("/x/page_dateien/img"));
	}

	[Fact]
	public void KalenderFormats() {
		DateTime dt = new DateTime(2006, 6, 2, 7, 5, 3, 578);
		Assert.Equal("2006-6-2", Kalender.DateTime2MySqlDate(dt));
		// The MySQL forms leave numbers unpadded; the file stamp pads them and adds milliseconds.
		Assert.Equal("2006-6-2 7:5:3", Kalender.DateTime2MySqlDateTime(dt));
		Assert.Equal("2006-06-02_07;05;03_578", Kalender.DateTimeToFileStamp(dt));
	}

	[Fact]
	public void BenchmarkDetailsShowEverySmallerUnitOnceALargerOneIsShown() {
		Benchmark b = new Benchmark();
		Assert.Equal("0s", b.Details(false));
		// Puts a span into the private field tsp by reflection, so no time has to pass.
		typeof(Benchmark).GetField("tsp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.SetValue(b, new TimeSpan(1, 0, 5, 3, 250));
		// 0h shows because a larger unit is shown; milliseconds only with true.
		Assert.Equal("1d 0h 5m 3s", b.Details(false));
		Assert.Equal("1d 0h 5m 3s 250ms", b.Details(true));
	}

	[Fact]
	public void MySqlOcConnectsOnTheFirstExecAndReadsBack() {
		string[] db = Helper.Db();
		MySqlOc oc = new MySqlOc("mysql", db[2], db[0], db[1]);
		oc.Exec("DROP DATABASE IF EXISTS syretro_test");
		// An empty error means the first Exec connected and ran.
		Assert.Equal("", oc.error);
		oc.Exec("CREATE DATABASE syretro_test");
		oc.ChangeDatabase("syretro_test");
		oc.Exec("CREATE TABLE t(id INT, name TEXT)");
		Assert.Equal(2, oc.Exec("INSERT INTO t VALUES(1,'one'),(2,'two')"));
		// The first Exec of a new MySqlOc connects and still gives the rows it changed.
		Assert.Equal(1, new MySqlOc("syretro_test", db[2], db[0], db[1]).Exec("DELETE FROM t WHERE id=1"));
		oc.ExecReader("SELECT name FROM t WHERE id=2");
		Assert.True(oc.r.Read());
		Assert.Equal("two", oc.r["name"]);
		oc.CloseReader();
		oc.Exec("DROP DATABASE syretro_test");
		oc.CloseConn();
	}

	[Fact]
	public void MySqlCollFileIsRunByTheMysqlClient() {
		string[] db = Helper.Db();
		// MySql3 below queries database mv, so it must exist.
		new MySqlOc("mysql", db[2], db[0], db[1]).Exec("CREATE DATABASE IF NOT EXISTS mv");
		string dir = Helper.Temp("coll");
		// The opener run by Show logs its call here.
		Environment.SetEnvironmentVariable("STUB_LOG", dir + "/calls.log");
		MySqlCollFile mcf = new MySqlCollFile(dir + "/coll.sql");
		mcf.Add("DROP TABLE IF EXISTS syretro_coll;");
		mcf.Add("CREATE TABLE syretro_coll(id INT);");
		mcf.Add("INSERT INTO syretro_coll VALUES(1),(2),(3);");
		mcf.CloseFile();
		mcf.ExecuteFile(db[2], "mysql", db[1]);
		// Results gives the row count, and -1 for a query that fails.
		Assert.Equal(3, MySql3.Results("mv", db[2], db[0], db[1], "SELECT id FROM syretro_coll"));
		Assert.Equal(-1, MySql3.Results("mv", db[2], db[0], db[1], "SELECT nope FROM syretro_coll"));
		Assert.Equal("", MySql3.Exec("mv", db[2], db[0], db[1], "DROP TABLE syretro_coll"));
		// Dropping again fails, and the error text names the table.
		Assert.Contains("syretro_coll", MySql3.Exec("mv", db[2], db[0], db[1], "DROP TABLE syretro_coll"));
		mcf.Show();
		// Gives the opener time to write its log.
		System.Threading.Thread.Sleep(500);
		Assert.Contains("xdg-open " + dir + "/coll.sql", File.ReadAllText(dir + "/calls.log"));
	}
}
