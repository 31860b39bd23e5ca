/*
 * Shared helpers for timing runs, reading simple settings files, file and folder input and output,
 * date strings for MySQL and file names, logging and MySQL access. Problems are mostly reported on
 * the console through Message.Show, and callers get sentinel values or error strings rather than
 * exceptions. Ini and IniMini read their files through InOut.File2ArrayList. MySql3 opens and
 * closes a new connection for every call, while MySqlOc keeps one connection and opens it lazily
 * on the first failed command. MySqlCollArray sends a batch of statements over one connection, and
 * MySqlCollFile writes them to a script that is run by an external MySQL client.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using MySql.Data.MySqlClient;

namespace SyreTro
{
	public class Benchmark
	{

		// global field defintions

		// PRIVATE

		System.DateTime start;
		/// <summary>
		/// Set by Stop; until Stop runs, tsp keeps its default of zero and Details reports "0s".
		/// </summary>
		System.DateTime stop;
		System.TimeSpan tsp;

		// constructor 

		public Benchmark ()
		{
			// startpoint
			start = System.DateTime.Now;
		}

		// access methods

		public void Stop ()
		{
			// endpoint
			stop = System.DateTime.Now;
			
			// difference
			tsp = stop -start;
		}

		/// <summary>
		/// Once a larger unit has been printed, every smaller unit follows even when it is zero, so
		/// 26 hours and 5 seconds gives "1d 2h 0m 5s" and 5.25 seconds gives "5s" or "5s 250ms".
		/// </summary>
		public string Details (bool showMilliseconds)
		{
			string result = "";

			if (tsp.Days != 0) {
				result += tsp.Days + "d ";
			}

			if ((result != "") || (tsp.Hours != 0)) {
				result += tsp.Hours + "h ";
			}

			if ((result != "") || (tsp.Minutes != 0)) {
				result += tsp.Minutes + "m ";
			}

			result += tsp.Seconds + "s";

			if (showMilliseconds) {
				result += " " + tsp.Milliseconds + "ms";
			}

			return result;
		}

	}

	public class Ini
	{
		/// <summary>
		/// Each line must contain exactly one separator, so a value that itself holds '=' is
		/// rejected by Init.
		/// </summary>
		private static char sep = '=';
		/// <summary>
		/// Parallel lists shared by all callers; index i of keys belongs to index i of values, and
		/// both exist only after Init has run.
		/// </summary>
		private static ArrayList keys;
		private static ArrayList values;

		private static void Error (string error, string key, string header)
		{
			Message.Show ("key: '" + key + "'\n" + error, "SyreTro:Ini." + header);
		}

		public static bool GetBool (string key)
		{
			string val = GetString (key);

			// The match is exact and case-sensitive, so "True" or "yes" gives false, and so does a
			// missing key, which also shows an error.
			return val == "1" || val == "true";
		}

		public static int GetInt (string key)
		{
			string val = GetString (key);
			int result = -1;

			try {
				// A missing key yields "", which int.Parse rejects, so the caller gets -1 and two
				// messages, one from GetString and one from here.
				result = int.Parse (val);
			} catch (Exception e) {
				Error (e.ToString (), key, "GetInt");
			}

			return result;
		}

		public static string GetString (string key)
		{
			// Linear search that returns the first match, so a key repeated in the file keeps its
			// earliest value.
			for (int i=0; i<keys.Count; i++) {
				if ((string)keys [i] == key) {
					return (string)values [i];
				}
			}

			Error ("no value found", key, "GetString");

			return "";
		}

		public static string Init (string file)
		{
			string error = "";

			// Blank lines and lines that begin with '#' are already dropped here, so the checks
			// below mostly guard against lines that could not be split.
			ArrayList tArrayList = InOut.File2ArrayList (file, true);

			// Calling Init again discards every key from the previous file.
			keys = new ArrayList ();
			values = new ArrayList ();

			foreach (string tString in tArrayList) {
				if (tString != "" && tString.Length > 0 && tString.Substring (0, 1) != "#") {
					string[] tStringArr = tString.Split (sep);
					if (tStringArr.Length != 2) {
						// Bad lines are collected rather than thrown, so the correct lines still
						// load and the caller decides what to do with the returned text; "" means
						// every line parsed.
						error += "\nThe entry '" + tString + "' from the file '" + file + "' is not correct.";
					} else {
						keys.Add (tStringArr [0].Trim ());
						values.Add (tStringArr [1].Trim ());
					}
				}
			}

			return error;
		}

	}


	public class InOut
	{

		// constructors

		public InOut ()
		{
		}

		// methods (public)

		public static void ArrayList2File (ArrayList al, string file)
		{
			try {
				// overwrite the old file by sending a boolean flag signaling to overwrite.
				bool append = false;
				// Opening with append false truncates an existing file; a failure anywhere is
				// written to the console and the file may be left partly written.
				StreamWriter output = new StreamWriter (file, append);

				foreach (string tString in al) {
					output.WriteLine (tString);
				}

				output.Flush ();
				output.Close ();

			} catch (Exception e) {
				Console.WriteLine (e.Message);
			} 
		}

		private static ArrayList DirectoryContentSorted (
			bool getDirectories,
			bool getSpecialFolders,
			string dir)
		{
			ArrayList result = new ArrayList ();
			string[] dirs;

			try {
				if (getDirectories) {
					// A directory that is missing or unreadable shows a message and yields an
					// empty list, so callers cannot tell it apart from an empty directory.
					dirs = Directory.GetDirectories (dir);
				} else {
					dirs = Directory.GetFiles (dir);
				}
			} catch (Exception e) {
				Message.Show (e.ToString (), "error:");

				return result;
			}

			foreach (string s in dirs) {
				// Backslashes become slashes before filtering and sorting, so the results look the
				// same on every platform.
				result.Add (MySql3.PathTreatment (s));
			}

			if (getDirectories && !getSpecialFolders) {
				if (result.Count > 0) {
					// Walking backwards keeps the indexes that have not been visited yet valid
					// while entries are removed.
					for (int i = result.Count - 1; i >= 0; i--) {
						if (SpecialFolder ((string)result [i])) {
							result.Remove (result [i]);
						}
					}
				}
			}

			// ArrayList.Sort uses the default comparer, which compares strings by the current
			// culture rather than by their ordinal values.
			result.Sort ();

			return result;
		}

		public static ArrayList DirectoryFilesSorted (string dir)
		{
			// Files are never filtered through SpecialFolder; the second flag only matters for
			// directories.
			return DirectoryContentSorted (false, false, dir);
		}

		public static ArrayList DirectoryFoldersSorted (bool getSpecialFolders, string dir)
		{
			return DirectoryContentSorted (true, getSpecialFolders, dir);
		}

		public static ArrayList File2ArrayList (string file, bool removeGatter)
		{
			return File2ArrayList (file, true, removeGatter);
		}

		/// <summary>
		/// If an exception occurs partway through reading, the lines read so far are still returned
		/// after the message is shown.
		/// </summary>
		public static ArrayList File2ArrayList (string file, bool removeEmptyLines, bool removeGatter)
		{
			ArrayList result = new ArrayList ();

			try {
				FileStream fileStream = new FileStream (file, FileMode.Open);
				StreamReader sr = new StreamReader (fileStream, System.Text.Encoding.Default);

				string tString;

				while ((tString = sr.ReadLine ()) != null) {
					if (removeEmptyLines && tString == "") {
						continue;
					} else { 
						// The empty-string test keeps Substring from throwing on a blank line when
						// blank lines are kept; with removeGatter on, such a line is kept and only
						// lines that start with '#' are dropped.
						if (!removeGatter || tString == "" || (tString.Substring (0, 1) != "#")) {
							result.Add (tString);
						}
					}
				}

				sr.Close ();
				fileStream.Close ();

			} catch (Exception e) {
				Message.Show (e.ToString (), "error");
			}

			return result;
		}

		public static string FileCopy (string src, string dest)
		{
			string ret;

			try {
				if (File.Exists (dest)) {
					// Clearing the attributes first lets a read-only destination be deleted.
					File.SetAttributes (dest, FileAttributes.Normal);
					File.Delete (dest);
				}

				File.Copy (src, dest);
				// The copy then takes on the source's attributes, which may include read-only.
				File.SetAttributes (dest, File.GetAttributes (src));

				// An empty string means success; on failure the exception message is returned and
				// the old destination may already be gone.
				ret = "";

			} catch (Exception e) {
				ret = e.Message;
			} 

			return ret;
		}

		public static bool SpecialFolder (string path)
		{
			string[] folders = {"_dateien", "-Dateien"};
			bool special = false;

			foreach (string s in folders) {
				// A case-sensitive substring test anywhere in the full path, so a parent folder
				// whose name contains a marker also makes the path count as special.
				if (path.IndexOf (s) != -1) {
					special = true;
				}
			}

			return special;
		}

	}

	public class Kalender
	{

		public Kalender ()
		{

		}

		public static string DateTime2MySqlDate (System.DateTime dt)
		{
			// DateTime.ToString () returns das Datum bzw. die Zeit im Format
			// MM/TT/YYYY HH:MM:SS. Im MySql-Format entspricht dies YYYY-MM-TT HH:MM:SS.
			return dt.Year + "-" + dt.Month + "-" + dt.Day;
		}

		public static string DateTime2MySqlDateTime (System.DateTime dt)
		{
			return DateTime2MySqlDate (dt) + " " + dt.Hour + ":" + dt.Minute + ":" + dt.Second;
		}

		public static string DateTimeToFileStamp (System.DateTime dt)
		{
			// 2006-06-22_17;17;47_578
			return String.Format ("{0}-{1:D2}-{2:D2}_{3:D2};{4:D2};{5:D2}_{6:D3}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
		}

	}

	public class Log
	{

		// constructors

		public Log ()
		{
		}

		// access methods

		public static void Add (string file, string text)
		{
			Add (file, text, false);
		}

		public static void Add (string file, string text, bool dateTimeStamp)
		{
			try {
				bool append = true;
				// Append mode creates the file when it is missing; the stamp, when requested, goes
				// on its own line in the current culture's format, before the text.
				StreamWriter output = new StreamWriter (file, append, System.Text.Encoding.Default);

				if (dateTimeStamp) {
					output.WriteLine (System.DateTime.Now.ToString ());
				}

				output.WriteLine (text);
				output.Close ();

			} catch (Exception e) {
				Message.Show (e.ToString (), "error");
			} 
		}

		public static void Add (string file, string text, bool dateTimeStamp, bool console)
		{
			if (console) {
				if (dateTimeStamp) {
					Console.WriteLine (System.DateTime.Now.ToString ());
				}

				Console.WriteLine (text);
			}

			// The console copy is written first, and the file entry reads the clock again, so the
			// two stamps can differ slightly.
			Add (file, text, dateTimeStamp);
		}

	}

	public class Message
	{

		// constructors

		public Message ()
		{
		}

		// access methods

		public static void Show (string text, string title)
		{
			Console.WriteLine (title);
			Console.WriteLine (text);
		}

	}

	public class MySql3
	{

		private static bool test = false;

		// PUBLIC
		public bool open;
		/// <summary>
		/// With a non-empty query the constructor leaves the open reader in r, and the caller must
		/// call Close to release both r and the connection.
		/// </summary>
		public MySqlCommand cmd;
		private MySqlConnection conn;
		public MySqlDataReader r;

		// PRIVATE
		private string db = "";
		private string pw = "";
		private string server = "";
		private string user = "";

		// constructors

		public MySql3 (string db, string pw, string server, string user, string query)
		{
			this.db = db;
			this.pw = pw;
			this.server = server;
			this.user = user;

			cmd = new MySqlCommand ();
			cmd.CommandText = query;

			// because 'Execute(query)' can only be used to DELETE, INSERT, UPDATE
			if (query != "") {
				// Runs the query at once and opens the connection, so the instance is ready to
				// read when construction returns.
				ExecReader ();
			}
		}

		// access methods

		public void Close ()
		{
			// Each step is wrapped separately so that Close still runs to the end when r or conn
			// is null or already closed, and so it can be called more than once.
			try {
				r.Close ();
			} catch {
			}

			try {
				r = null;
			} catch {
			}

			try {
				conn.Close ();
			} catch {
			}

			try {
				conn = null;
			} catch {
			}
		}

		public static string Coll (
			string db,
			string pw,
			string server,
			string user,
			ArrayList al)
		{
			string result = "";

			MySql3 mysql = new MySql3 (db, pw, server, user, "");
			mysql.Connect ("Coll");
			if (!mysql.open) {
				return "db not open";
			}

			try {
				// All statements share one connection and run in list order; the first failure
				// stops the loop and returns its message, and the statements before it stay
				// executed.
				mysql.cmd.Connection = mysql.conn;

				foreach (string tString in al) {
					mysql.cmd.CommandText = tString;
					mysql.cmd.ExecuteNonQuery ();
				}

			} catch (Exception e) {
				result = e.Message;
			} 

			mysql.Close ();

			return result;
		}

		private void Connect (string queryTemp)
		{
			try {
				// INFO: pooling=false needed because otherwise phpMyAdmin won't register new users until restart.
				conn = new MySqlConnection (String.Format ("server={0};user id={1};password={2};database={3};pooling=false", server, user, pw, db));
				conn.Open ();

				// The open flag is set only after Open succeeds; Close never clears it.
				open = true;

			} catch (OverflowException e) {
				Message.Show ("OverflowException\n\n" + "queryTemp: " + queryTemp + "\n\n" + "e.Message: " + e.Message + "\n\n" + "e: " + e, "SyreTro:MySql3.Connect");
			} catch (Exception e) {
				Message.Show ("queryTemp: " + queryTemp + "\n\n" + "e.Message: " + e.Message + "\n\n" + "e: " + e, "SyreTro:MySql3.Connect");
			} 
		}

		public string ConnectionCheck ()
		{
			string result;

			try {
				// Assigns the conn field, so it replaces whatever connection this instance was
				// holding.
				conn = new MySqlConnection (String.Format ("server={0};user id={1};password={2};database={3};pooling=false", server, user, pw, db));
				conn.Open ();

				// otherwise conn needs to be closed in calling routine
				conn.Close ();
				conn = null;

				result = "";

			} catch (Exception e) {
				result = "SyreTro:MySql3.ConnectionCheck() :: Exception.Message: " + e.Message + "\n  Exception: " + e;
			} 

			return result;
		}

		public string Exec ()
		{
			if (test) {
				Console.WriteLine (cmd);
			}

			string result = "";

			// --- connect ---
			Connect (cmd.CommandText);
			// Exec opens a new connection on every call and closes it again at the end, so one
			// instance can run several statements one after another.
			if (!open) {
				return "db not open";
			}

			// --- execute ---
			try {
				cmd.Connection = conn;
				cmd.ExecuteNonQuery ();

			} catch (Exception e) {
				result = e.Message;
			}

			Close ();

			return result;
		}

		public static string Exec (string db, string pw, string server, string user, string query)
		{
			string result = "";

			MySql3 mysql = new MySql3 (
				db,
				pw,
				server,
				user,
				""
			);
			mysql.cmd.CommandText = query;
			result = mysql.Exec ();

			mysql.Close ();

			return result;
		}

		private void ExecReader ()
		{
			if (test) {
				Console.WriteLine (cmd.CommandText);
			}

			Connect (cmd.CommandText);
			cmd.Connection = conn;

			// An unclosed reader is only reported and dropped here; it is not closed.
			if (r != null) {
				Message.Show ("reader not closed", "SyreTro:MySql3.ExecReader");
				r = null;
			}

			if (!open) {
				Message.Show ("ExecuteReader must not be executed w/o a connection being established", "SyreTro:MySql3.ExecReader");
			} else {
				try {
					// If this throws, r stays null, which is how the static helpers detect a
					// failed query.
					r = cmd.ExecuteReader ();
				} catch (MySqlException e) {
					Message.Show ("MySqlException: " + e.Message + "\n\n" + cmd.CommandText, "SyreTro:MySql3.ExecReader");
				} catch (Exception e) {
					Message.Show ("Exception: " + e.Message + "\n\n" + cmd.CommandText, "SyreTro:MySql3.ExecReader");
				}
			}
		}

		public static int Id (
			string db,
			string pw,
			string server,
			string user,
			string table,
			string column, 
			string search)
		{
			int id = 0;

			MySql3 mysql = new MySql3 (
				db,
				pw,
				server,
				user,
				""
			);
			mysql.cmd.CommandText = "SELECT id FROM " + table + " WHERE " + column + "=@search";
			// The search value goes in as a parameter, while the table and column names are joined
			// into the text as they are.
			mysql.cmd.Parameters.AddWithValue ("@search", search);
			mysql.ExecReader ();

			if (!mysql.open || mysql.r == null) {
				mysql.Close ();
				return -1;
			}

			// No matching row returns 0, and a failed connection or query returns -1.
			if (mysql.r.Read ()) {
				id = (int)mysql.r ["id"];
			}

			mysql.Close ();

			return id;
		}

		public static string Id2Text (
			string db,
			string pw,
			string server,
			string user,
			string table,
			string column, 
			int id)
		{
			string result = "";

			MySql3 mysql = new MySql3 (
				db,
				pw,
				server,
				user,
				"SELECT " + column + " FROM " + table + " WHERE id=" + id
			);

			if (!mysql.open || mysql.r == null) {
				mysql.Close ();
				return "";
			}

			if (mysql.r.Read ()) {
				// A NULL column value turns into "" through ToString, the same as no matching row.
				result = mysql.r [column].ToString ();
			}

			mysql.Close ();

			return result;
		}

		public static int Max (
			string db,
			string pw,
			string server,
			string user,
			string table, 
			string column)
		{

			string query = "SELECT MAX(" + column + ") FROM " + table;

			MySql3 mysql = new MySql3 (
				db,
				pw,
				server,
				user,
				query
			);

			if (!mysql.open || mysql.r == null) {
				mysql.Close ();
				return -1;
			}

			int id = 0;

			if (mysql.r.Read ()) {
				// MAX over an empty table returns NULL, whose text is "", so an empty table gives
				// 0 rather than -1.
				if (mysql.r [0].ToString () == "") {
					id = 0;
				} else {
					try {
						id = (int)mysql.r [0];
					} catch (Exception e) {
						// If the value cannot be cast to int, the message is shown and 0 is
						// returned.
						Message.Show ("m.r[0]: " + mysql.r [0] + "\n\n" + e, "SyreTro:MySqlB.Max");
					}
				}
			}

			mysql.Close ();

			return id;
		}

		public static string PathTreatment (string str)
		{
			// winpath converter
			return str.Replace ('\\', '/');
		}

		public static int Results (
			string db,
			string pw,
			string server,
			string user,
			string cmd)
		{
			int results = 0;

			MySql3 mysql = new MySql3 (
				db,
				pw,
				server,
				user, 
				cmd
			);

			if (!mysql.open || mysql.r == null) {
				mysql.Close ();
				return -1;
			}

			// Counts rows by reading them all, so the cost grows with the result size; -1 means no
			// connection or a failed query.
			while (mysql.r.Read ()) {
				results++;
			}

			mysql.Close ();

			return results;
		}

	}

	public class MySqlCollArray
	{
		// fields

		private ArrayList al = new ArrayList ();
		public TimeSpan tsp;

		// constructors

		public MySqlCollArray ()
		{

		}

		// access methods

		public void Add (string str)
		{
			al.Add (str);
		}

		public void Execute (string db, string pw, string server, string user)
		{
			Console.WriteLine ("");

			DateTime start = System.DateTime.Now;

			// --[ execute ]--
			string result = MySql3.Coll (db, pw, server, user, al);

			// The time covers opening the connection, all the statements and closing it; 125
			// seconds is printed as "2 min 5 sec".
			tsp = System.DateTime.Now - start;

			if (result != "") {
				Console.WriteLine ("FAILURE: " + result);
			} else {
				Console.WriteLine (Math.Floor (tsp.TotalMinutes) + " min " + tsp.Seconds + " sec for " + al.Count + " queries");
			}
		}

		public void ToConsole ()
		{
			foreach (string tString in al) {
				Console.WriteLine (tString);
			}
		}

		public void ToFile (string file)
		{
			// Writes one statement per line and overwrites the file.
			InOut.ArrayList2File (al, file);
		}

	}

	public class MySqlCollFile
	{
		// fields

		private int count = 0;
		/// <summary>
		/// Stays null when the constructor could not create the file, so every Add then prints an
		/// error.
		/// </summary>
		private StreamWriter sw;
		private string file;
		public TimeSpan tsp;

		// constructors

		public MySqlCollFile (string file)
		{
			this.file = file;

			try {
				bool append = false;
				sw = new StreamWriter (file, append, System.Text.Encoding.Default);
			} catch (Exception e) {
				Console.WriteLine ("MySqlCollection.CreateFile: " + e.Message);
			}
		}

		// access methods

		public void Add (string str)
		{
			// Counted before the write, so the total printed by ExecuteFile includes lines that
			// failed to write.
			count++;

			try {
				sw.WriteLine (str);
			} catch (Exception e) {
				Console.WriteLine ("MySqlCollection.Add: " + e.Message);
			}
		}

		public void CloseFile ()
		{
			try {
				// Must run before ExecuteFile, or lines still held in the writer's buffer will not
				// be in the file the client reads.
				sw.Close ();
			} catch (Exception e) {
				Console.WriteLine ("MySqlCollection.CloseFile: " + e.Message);
			}
		}

		private static string Quote (string arg)
		{
			// Wraps the text in double quotes and escapes the quotes inside it, so ab"c becomes
			// "ab\"c" and null becomes "".
			return "\"" + (arg ?? "").Replace ("\"", "\\\"") + "\"";
		}

		public void ExecuteFile (string mysql_pw, string mysql_exe, string mysql_user)
		{
			DateTime start = System.DateTime.Now;

			try {
				Console.WriteLine ("");
				Console.WriteLine ("SOURCE " + this.file);
				string args = "-s " + Quote ("-u" + mysql_user) + " " + Quote ("-p" + mysql_pw) + " -Dmv " + Quote ("-eSOURCE " + this.file);
				// Only for display: the same command line with the password masked; the arguments
				// actually passed are in args.
				string cmd = mysql_exe + " -s -u" + mysql_user + " -p*** -Dmv -e\"SOURCE " + this.file + "\"";
				Console.WriteLine (cmd);

				System.Diagnostics.Process p = System.Diagnostics.Process.Start (mysql_exe, args);

				while (!p.HasExited) {
					// wait up to one second for MySql to finish, otherwise tsp will be inaccurate.
					p.WaitForExit (1000);
				}

				tsp = System.DateTime.Now - start;
				Console.WriteLine (Math.Floor (tsp.TotalMinutes) + " min " + tsp.Seconds + " sec for " + count + " queries");

			} catch (Exception e) {
				Console.WriteLine ("FAILURE: " + e.Message);
			} 
		}

		public void Show ()
		{
			// Starts the opener without waiting for it to finish.
			System.Diagnostics.Process.Start ("xdg-open", Quote (file));
		}

	}

	public class MySqlOc
	{
		private static bool test = false;

		// PUBLIC
		public string error = "";
		/// <summary>
		/// Stays null until Connect runs; the first Exec or ExecReader therefore throws
		/// NullReferenceException, and ExecRetry then connects and runs the query again.
		/// </summary>
		public MySqlCommand cmd;
		private MySqlConnection conn;
		public MySqlDataReader r;

		// PRIVATE
		private string db = "";
		private string pw = "";
		private string server = "";
		private string user = "";
		/// <summary>
		/// Shared by Exec and ExecReader across calls and reset to 0 after any success; with
		/// retries_max at 3, at most two reconnects happen before giving up.
		/// </summary>
		private int retries = 0;
		private int retries_max = 3;

		// constructors

		public MySqlOc (string db, string pw, string server, string user)
		{
			this.db = db;
			this.pw = pw;
			this.server = server;
			this.user = user;
		}

		// access methods

		public void ChangeDatabase (string db_temp)
		{
			// Needs an open connection, so call it only after a successful Exec or ExecReader.
			conn.ChangeDatabase (db_temp);
		}

		public void ChangeDatabaseBack ()
		{
			// Returns to the database given to the constructor.
			conn.ChangeDatabase (this.db);
		}

		public void CloseReader ()
		{
			try {
				// The connector allows only one open reader per connection, so close the reader
				// before the next command on this instance.
				r.Close ();
			} catch {
			}
			try {
				r = null;
			} catch {
			}
		}

		public void CloseConn ()
		{
			try {
				conn.Close ();
			} catch {
			}
			try {
				conn = null;
			} catch {
			}
		}

		private void Connect ()
		{
			try {
				//INFO: pooling=false needed because otherwise phpMyAdmin won't register new users until restart.
				cmd = new MySqlCommand ();
				conn = new MySqlConnection (String.Format ("server={0};user id={1};password={2};database={3};pooling=false", this.server, this.user, this.pw, this.db));
				conn.Open ();
				cmd.Connection = conn;

			} catch (OverflowException e) {
				Message.Show ("OverflowException\n\n" + "e.Message: " + e.Message + "\n\n" + "e: " + e, "SyreTro:MySqlOc.Connect");
			} catch (Exception e) {
				Message.Show ("e.Message: " + e.Message + "\n\n" + "e: " + e, "SyreTro:MySqlOc.Connect");
			} 
		}

		private void Error (System.Exception e, string query)
		{
			Message.Show (e + "\n" + query, "SyreTro.MySqlOc");
		}

		public int Exec (string query)
		{
			// Cleared on each call, so error describes only the latest query; on failure the
			// result stays 0.
			error = "";

			if (test) {
				Console.WriteLine (query);
			}

			int result = 0;

			try {
				cmd.CommandText = query;
				result = cmd.ExecuteNonQuery ();
				retries = 0;
			} catch (NullReferenceException e) {
				result = ExecRetry (false, e, query);
			} catch (Exception e) {
				Error (e, query);
				error += e.ToString () + "\n";
			}

			return result;
		}

		public void ExecReader (string query)
		{
			error = "";

			if (test) {
				Console.WriteLine (query);
			}

			try {
				cmd.CommandText = query;
				r = cmd.ExecuteReader ();
				retries = 0;
			} catch (NullReferenceException e) {
				ExecRetry (true, e, query);
			} catch (Exception e) {
				Error (e, query);
				error += e.ToString () + "\n";
			}
		}

		private int ExecRetry (bool reader, Exception e, string query)
		{
			int result = 0;

			// Trace: first Exec with cmd null gives retries 1, Connect, then the nested Exec
			// succeeds and resets retries to 0. After repeated failures, retries reaches 3, the
			// query is given up and 0 is returned.
			retries++;

			if (retries < retries_max) {
				Connect ();

				if (reader) {
					// The recursion is bounded because each new NullReferenceException comes back
					// here and raises retries.
					ExecReader (query);
				} else {
					result = Exec (query);
				}

			} else {
				Error (e, query + "\nretries: " + retries_max);
				error += query + "\nretries: " + retries_max + e.ToString () + "\n";
			}

			return result;
		}

	}

	public class IniMini
	{

		// PUBLIC
		public ArrayList val;

		// PRIVATE
		string file;

		// constructors

		public IniMini (string file)
		{
			this.file = file;
		}

		// access methods

		public string Load ()
		{
			string error = "";

			ArrayList al = InOut.File2ArrayList (this.file, true);

			val = new ArrayList ();

			foreach (string tString in al) {
				if (tString != "" && tString.Length > 0 && tString.Substring (0, 1) != "#") {
					// Whole lines are kept after trimming, without any key=value splitting; Load
					// always returns "".
					val.Add (tString.Trim ());
				}
			}

			return error;
		}

		public void Save (ArrayList al)
		{
			// Saves the list that is passed in, not val, and overwrites the whole file.
			InOut.ArrayList2File (al, this.file);
		}

	}

} // Namespace
