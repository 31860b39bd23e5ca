/*
 * Represents one album, a directory of tracks, as a MySQL row. During a scan Create assigns an id
 * from the shared counter and Save returns an insert statement for the caller's batch, while the
 * id and path constructors load an existing row. Static helpers query the sing table by album id,
 * and WriteLine prints selected fields to the console. When set from a path, name and rnd are
 * derived together through UpdateFromPath.
 */
using System.Collections;
using System.IO;
using SyreTro;

class Album {
    internal bool audio, exists, rnd;
    internal int dir_id, id;
    internal string name, path;
    internal Album() {
    }
    /// <summary>
    /// Load's error text is discarded; when no row matches or the connection fails, exists stays
    /// false and the fields keep their defaults.
    /// </summary>
    internal Album(int id) {
        Load("id", id.ToString());
    }
    internal Album(string path) {
        Load("path", path);
    }
    internal static string sequence = di.artist[0] + di.title[0] + di.year[0];
    internal string Create(string path, int dir_id, ref int[] max_ids) {
        this.dir_id = dir_id;
        UpdateFromPath(path);
        return Insert(ref max_ids);
    }
    internal string ButtonTitle {
        get {
            return this.name;
        }
    }
    internal string FullTitle {
        get {
            return this.path;
        }
    }
    internal string Directory(int i) {
        return Dir.Directory(this.path, i);
    }
    internal static int FullPath2Id(string fullPath) {
        return MySql3.Id(Mvar.db, Mvar.pw, Mvar.server, Mvar.user, "album",
                         "path", MySql3.PathTreatment(Path.GetDirectoryName(fullPath)));
    }
    /// <summary>
    /// Only paths of audio tracks, sorted by name; an unopened connection yields an empty list.
    /// </summary>
    internal static ArrayList Id2SingArrayListPaths(int id) {
        ArrayList al = new ArrayList();
        MySql3 m = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                              "SELECT path FROM sing WHERE album_id=" + id +
                              " AND type='audio' ORDER BY name");
        if (!m.open) {
            return al;
        }
        while (m.r.Read()) {
            al.Add(m.r["path"]);
        }
        m.Close();
        return al;
    }
    /// <summary>
    /// Only reserves the next album id in max_ids[1]; no statement runs, and the row is written
    /// later from Save().
    /// </summary>
    string Insert(ref int[] max_ids) {
        max_ids[1]++;
        this.id = max_ids[1];
        return "";
    }
    string Load(string column, string cellValue) {
        MySql3 m = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                              "SELECT audio,dir_id,id,name,path,rnd FROM album WHERE " + column +
                              "=\"" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(cellValue) + "\"");
        if (!m.open) {
            return "MySQL is not open <- " + column + " " + cellValue + "\n";
        }
        // Only the first matching row is read. The id columns are unboxed directly to int, so they
        // must come back as 32-bit integers; the flag columns are compared as text with 1.
        if (m.r.Read()) {
            this.audio = m.r["audio"].ToString() == "1";
            this.dir_id = (int) m.r["dir_id"];
            this.id = (int) m.r["id"];
            this.name = (string) m.r["name"];
            this.path = (string) m.r["path"];
            this.rnd  = m.r["rnd"].ToString() == "1";
            this.exists = true;
        }
        m.Close();
        return "";
    }
    internal string Save() {
        // VALUES is positional: the order id, dir_id, audio, rnd, name, path must match the album
        // table's column order.
        return "INSERT INTO album VALUES(" + this.id + "," + this.dir_id + "," +
               (this.audio ? 1 : 0) + "," + (this.rnd ? 1 : 0) + ",\"" +
               MySql.Data.MySqlClient.MySqlHelper.EscapeString(this.name) + "\",\"" +
               MySql.Data.MySqlClient.MySqlHelper.EscapeString(this.path) + "\");";
    }
    internal string Save(bool update) {
        string query = (!update ? "INSERT INTO" : "UPDATE") + " album SET audio=" +
                       (this.audio ? "1" : "0") + ",dir_id=" + this.dir_id + "," +
                       (!update ? "id=" + this.id + "," : "") + "name=\"" +
                       MySql.Data.MySqlClient.MySqlHelper.EscapeString(this.name) +
                       "\",path=\"" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(this.path) +
                       "\",rnd=" + (this.rnd ? "1" : "0") + (!update ? "" :
                       " WHERE id=" + id) + ";";
        // An update runs at once and returns empty; an insert, which carries the id explicitly, is
        // returned as text for the caller to batch.
        if (update) {
            MySql3 m = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user, query);
            m.Close();
            return "";
        }
        return query;
    }
    internal static ArrayList Sings(int id) {
        ArrayList al = new ArrayList();
        // Unlike Id2SingArrayListPaths, tracks of every type are included.
        MySql3 m = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                              "SELECT id FROM sing WHERE album_id=" + id +
                              " ORDER BY name");
        if (!m.open) {
            return al;
        }
        while (m.r.Read()) {
            al.Add(m.r["id"]);
        }
        m.Close();
        return al;
    }
    internal string Update(string path) {
        UpdateFromPath(path);
        return Save(true);
    }
    void UpdateFromPath(string path) {
        this.path = path;
        // Peculiar.Substitute builds the name from the path, and Rnd.Check may rewrite it through
        // ref while returning the rnd flag.
        this.name = Peculiar.Substitute(path);
        this.rnd = Rnd.Check(ref this.name);
    }
    internal void WriteLine(string sequence) {
        string strOut = "";
        // The details sequence is replaced by the fixed three-letter sequence ifa.
        if (sequence == di.details[0]) {
            sequence = "ifa";
        }
        char[] cs = sequence.ToCharArray();
        for (int i = 0; i < cs.Length; i++) {
            // Letters are lowercased before matching; only a letter equal to di.index[0] writes
            // the album id, and other letters write nothing but still get a separator.
            string chr = cs[i].ToString().ToLower();
            if (chr == di.index[0]) {
                strOut += id;
            }
            if (i < cs.Length - 1) {
                // A separator follows every letter but the last: a tab after a leading index
                // letter, Var.sepOutput otherwise, so three letters give two separators.
                strOut += ((i == 0) && (chr == di.index[0]) ? "\t" : Var.sepOutput);
            }
        }
        System.Console.WriteLine(strOut);
    }
    internal static void WriteLine(int id, string sequence) {
        Album a = new Album(id);
        a.WriteLine(sequence);
    }
}
