using System;
using SyreTro;

/// <summary>
/// Reads the MariaDB settings of the ini file it is given, writes a table of database mv through
/// MySqlOc and MySqlCollFile, reads it back and tells how long that took.
/// </summary>
class Example {
	static void Main(string[] args) {
		Benchmark b = new Benchmark();
		Console.WriteLine("Ini.Init: '" + Ini.Init(args[0]) + "'");
		string pw = Ini.GetString("MySQL");
		string user = Ini.GetString("MySQL-User");

		MySqlOc oc = new MySqlOc("mysql", pw, Ini.GetString("MySQL-Server"), user);
		oc.Exec("CREATE DATABASE IF NOT EXISTS mv");
		oc.ChangeDatabase("mv");
		oc.Exec("DROP TABLE IF EXISTS example");
		oc.Exec("CREATE TABLE example(id INT, name TEXT)");
		Console.WriteLine("MySqlOc inserted " + oc.Exec("INSERT INTO example VALUES(1,'Ini'),(2,'MySqlOc')") + " rows");

		MySqlCollFile mcf = new MySqlCollFile(System.IO.Path.GetTempPath() + "example.sql");
		mcf.Add("INSERT INTO example VALUES(3,'MySqlCollFile');");
		mcf.CloseFile();
		mcf.ExecuteFile(pw, "mysql", user);

		oc.ExecReader("SELECT id,name FROM example ORDER BY id");
		while (oc.r.Read())
			Console.WriteLine(oc.r["id"] + " " + oc.r["name"]);
		oc.CloseReader();
		oc.CloseConn();

		b.Stop();
		Console.WriteLine("Benchmark: " + b.Details(true));
	}
}
