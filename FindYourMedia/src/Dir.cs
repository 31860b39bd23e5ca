/*
 * Reads and queries rows of the dir table. A Dir built with an id loads that row's counts, name,
 * path and rnd flag, and the static helpers list, look up or print all rows and queue count
 * updates. Each query opens a MySql3 connection from the Mvar settings. If the connection is not
 * open, the method returns its default at once; otherwise it reads r and closes.
 */
using System;
using System.Collections;
using System.IO;
using SyreTro;

internal class Dir {
    internal bool rnd;
    internal DateTime changed;
    internal int id;
    internal int albums;
    internal int sings;
    internal string name="";
    internal string path="";

    internal Dir() {
    }

    internal Dir(int id) {
        this.id = id;
        Load();
    }

    /// <summary>
    /// With i of 0 this returns the treated directory. A negative i drops that many trailing
    /// components; for "a/b/c" and -1, it joins "a" and "b" with the platform separator. A positive
    /// i returns the i-th component from the end, so 1 gives "c", or "" if there are fewer than i
    /// components.
    /// </summary>
    internal static string Directory(string strFile, int i) {
        string
            dir = MySql3.PathTreatment(Path.GetDirectoryName(strFile));

        if (i == 0) {
            return dir;
        }
        string[]
            dirs = dir.Split('/');
        
        if (i<0) {
            dir=dirs[0];
            for (int i_=1;
                i_<dirs.Length+i; i_++) {
                dir += Path.DirectorySeparatorChar +
                       dirs[i_];
            }
            return dir;
        }
        if (dirs.Length<i) {
            return "";
        }
        return dirs[dirs.Length-i];
    }

    /// <summary>
    /// Any id above zero counts as found.
    /// </summary>
    internal static bool Exists(string strDir) {
        int id = MySql3.Results(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                       "SELECT id FROM dir WHERE path=\"" +
                       MySql.Data.MySqlClient.MySqlHelper.EscapeString("" + strDir) + "\"");
        return id > 0;
    }

    /// <summary>
    /// If the connection fails or no row matches, the fields keep their defaults. rnd is true only
    /// when the column's text is "1".
    /// </summary>
    private void Load() {
        MySql3 mySql = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                                  "SELECT albums,name,path,rnd,sings FROM dir WHERE id=" + id);
        if (!mySql.open) {
            return;
        }
        if (mySql.r.Read()) {
            rnd = mySql.r["rnd"].ToString() == "1";
            albums = (int) mySql.r["albums"];
            sings = (int) mySql.r["sings"];
            name = (string) mySql.r["name"];
            path = (string) mySql.r["path"];
        }
        mySql.Close();
    }

    internal static ArrayList GetArrayList() {
        ArrayList al = new ArrayList();
        
        MySql3 mySql = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                                  "SELECT path FROM dir");
        if (!mySql.open) {
            return al;
        }
        while (mySql.r.Read()) {
            al.Add(mySql.r["path"].ToString());
        }
        mySql.Close();
        return al;
    }

    internal static int Path2Id(string folder) {
        int id=0;
        MySql3 mySql = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                                  "SELECT id,path FROM dir");
        if (!mySql.open) {
            return 0;
        }
        // A row matches when its stored path occurs anywhere inside folder. The last matching row
        // wins, and 0 means no match or no connection.
        while (mySql.r.Read()) {
            if (folder.IndexOf((string)
                mySql.r["path"])!=-1) {
                id=(int) mySql.r["id"];
            }
        }
        mySql.Close();
        return id;
    }

    internal static void ShowDirs() {
        MySql3 mySql = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                                  "SELECT id,path FROM dir");
        if (!mySql.open) {
            return;
        }
        while (mySql.r.Read()) {
            Console.WriteLine("" + 
                              mySql.r["id"] + "\t" +
                              mySql.r["path"]);
        }
        mySql.Close();
    }

    /// <summary>
    /// Queues the counts in mca, so they are written once the folder's rows are in.
    /// </summary>
    internal static void UpdateNumbers(int id, int sings, int albums, MySqlCollArray mca) {
        mca.Add("UPDATE dir SET sings="+sings+",albums="+albums+" WHERE id="+id);
    }
}
