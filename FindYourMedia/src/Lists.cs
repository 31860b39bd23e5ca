/*
 * Writes text reports about the media database into files under Var.strPathDat and opens each
 * finished file with ProcessStart. Albums lists every dir with its albums, and with sings also
 * each album's songs. It does this through nested MySql3 queries that run while the outer reader
 * is still open. CoversMissingShow lists folders or albums that lack the Img.folder cover file,
 * either by walking the directory tree under every dir row or by checking album paths. SameSize
 * writes groups of song paths that share one stored size.
 */
using System;
using SyreTro;

internal class Lists {
    public Lists() {
    }

    /// <summary>
    /// The report file is overwritten, since append is false, and its first line is the list name
    /// followed by the current time.
    /// </summary>
    internal static void Albums(bool sings) {
        bool
            append = false;
        string
            name = !sings ? "Alben" : "sings";
        string
            path = Var.strPathDat + "/" + name + ".txt";
        System.IO.StreamWriter
            sw = null;
        try {
            sw = new System.IO.StreamWriter(path, append,
                                            System.Text.Encoding.Default);
            sw.WriteLine(name + " " + DateTime.Now.ToString());
            sw.WriteLine();
            MySql3 mySql = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                                      "SELECT id,name,path FROM dir order by name");
            // On a failed connection this return still runs finally, which closes the header-only
            // file; the file is not opened for viewing.
            if (!mySql.open) {
                return;
            }
            while (mySql.r.Read()) {
                string
                    dir_name = (string) mySql.r["name"];
                sw.WriteLine(dir_name);
                // The underline has one dash per character of the folder name, so "Rock" gets
                // "----".
                sw.WriteLine("".PadLeft(dir_name.Length, '-'));
                if (sings) {
                    sw.WriteLine();
                }
                MySql3 mySql1 = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                                           "SELECT id,name FROM album where dir_id=" +
                                           mySql.r["id"] + " ORDER BY name");
                while (mySql1.r.Read()) {
                    // Every occurrence of the dir's path plus "/" is removed from the album name;
                    // dir path "/m/Rock" and album "/m/Rock/Live" give "Live".
                    sw.WriteLine(((string) mySql1.r["name"]).Replace("" + mySql.r["path"] + "/", ""));
                    if (sings) {
                        MySql3 mySql2 = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                                                   "SELECT name FROM sing where album_id=" +
                                                   mySql1.r["id"] + " ORDER by name");
                        while (mySql2.r.Read()) {
                            // Song names are shortened the same way, against the album name plus
                            // "/".
                            sw.WriteLine("- " + ((string) mySql2.r["name"]).Replace("" + mySql1.r["name"] + "/", ""));
                        }
                        mySql2.Close();
                        sw.WriteLine();
                    }
                }
                mySql1.Close();
                sw.WriteLine();
            }
            mySql.Close();
            // The writer is closed before the file is opened so that all the text is flushed; the
            // later Close in finally has no further effect.
            sw.Close();
            ProcessStart.Execute(path);
        }
        catch (Exception e) {
            // Any failure, including a database error part-way through, reports the message with
            // the file path, and the partial file is not opened.
            Error.ExceptionMessage(e.Message, path);
        }
        finally {
            if (sw != null) {
                sw.Close();
            }
        }
    }

    internal static void CoversMissingShow(string type) {
        bool
            append = false;
        string
            name = "missing_cover_(";
        // At most one of the three tests matches, so "random" gives
        // "missing_cover_(random-relevant)"; an unknown type gives "missing_cover_()" and is
        // handled as relevant.
        name += type == "all" ? "all" : "";
        name += type == "random" ? "random-relevant" : "";
        name += type == "relevant" ? "relevant" : "";
        name += ")";
        string
            path = Var.strPathDat + "/" + name + ".txt";
        System.IO.StreamWriter
            sw = null;
        try {
            sw = new System.IO.StreamWriter(path, append,
                                            System.Text.Encoding.Default);
            sw.WriteLine(name + " " + DateTime.Now.ToString());
            sw.WriteLine();
            if (type == "all") {
                CoversMissingAll(sw);
            }
            else {
                CoversMissingRelevant(sw, type == "random");
            }
            sw.Close();
            ProcessStart.Execute(path);
        }
        catch (Exception e) {
            Error.ExceptionMessage(e.Message, path);
        }
        finally {
            if (sw != null) {
                sw.Close();
            }
        }
    }

    private static void CoversMissingAll(System.IO.StreamWriter sw) {
        MySql3 mySql = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                                  "SELECT path FROM dir");
        if (!mySql.open) {
            return;
        }
        while (mySql.r.Read()) {
            CoversMissingCheckFolder(sw, (mySql.r["path"]).ToString());
        }
        mySql.Close();
    }

    private static void CoversMissingCheckFolder(System.IO.StreamWriter sw, string dir) {
        // The catch around the whole body means an unreadable folder silently ends only its own
        // branch; sibling folders are walked by their own calls.
        try {
            // A folder without the cover is listed unless InOut.SpecialFolder excludes it, and its
            // subfolders are searched either way.
            if (!InOut.SpecialFolder(dir) &&
                !System.IO.File.Exists(dir + "/" + Img.folder)) {
                sw.WriteLine(dir);
            }
            foreach(string dir_ in System.IO.Directory.GetDirectories(dir)) {
                CoversMissingCheckFolder(sw, MySql3.PathTreatment(dir_));
            }
        }
        catch {
        }
    }

    private static void CoversMissingRelevant(System.IO.StreamWriter sw, bool random) {
        string
            cmd = "SELECT name, path FROM album";
        // With random set, only albums in the random pool (rnd=1) are checked.
        if (random) {
            cmd += " WHERE rnd=1";
        }
        MySql3 mySql = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user, cmd);
        if (!mySql.open) {
            return;
        }
        while (mySql.r.Read()) {
            if (!System.IO.File.Exists((mySql.r["path"]).ToString() + "/" + Img.folder)) {
                sw.WriteLine((mySql.r["name"]).ToString());
            }
        }
        mySql.Close();
    }

    /// <summary>
    /// Rows arrive sorted by size, so equal sizes are adjacent. A group is written once the next
    /// size differs or the rows end, and only if it holds two or more paths.
    /// </summary>
    internal static void SameSize() {
        System.Collections.ArrayList
            al = new System.Collections.ArrayList(); // ArrayList of same size
        double
            previous_size = 0;
        string
            cmd = "SELECT path, size FROM sing ORDER BY size DESC, path ASC";
        string
            log = Var.strPathDat + "/size.txt";
        // File.Delete does nothing when the file is absent; on a failed connection the old report
        // is removed and nothing is opened.
        System.IO.File.Delete(log);
        MySql3 mySql = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user, cmd);
        if (!mySql.open) {
            return;
        }
        while (mySql.r.Read()) {
            double
                this_size = (double) mySql.r["size"];
            // Sizes 9, 9, 4: the first row flushes an empty group for 0, the 4 flushes the pair of
            // 9s, and the call after the loop flushes the lone 4, which is not written.
            if (this_size != previous_size) {
                SameSizeLog(log, previous_size, al);
                previous_size = this_size;
                al = new System.Collections.ArrayList();
            }
            al.Add(mySql.r["path"]);
        }
        mySql.Close();
        SameSizeLog(log, previous_size, al);
        ProcessStart.Execute(log);
    }

    private static void SameSizeLog(string log, double size, System.Collections.ArrayList al) {
        if (al.Count > 1) {
            Log.Add(log, size.ToString());
            foreach(string path in al) {
                Log.Add(log, path);
            }
            Log.Add(log, "");
        }
    }
}
