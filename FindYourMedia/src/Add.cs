/*
 * Walks a directory tree on disk and turns it into batched MySQL insert statements: one dir row,
 * one album row per directory where a file is accepted, and one sing row per accepted file.
 * MainDir starts the scan, SearchDir and SearchFiles recurse, AddFile routes each file, and
 * AddAlbum opens a new pending album whenever the file's directory changes. The pending album
 * lives in static fields and SaveLastAlbum queues it in mca[1], so only one scan may run at a time
 * and the final flush in MainDir is required. max_ids[0] and max_ids[1] carry the running dir and
 * album ids.
 */
using System;
using System.IO;
using SyreTro;

class Add {
    /// <summary>
    /// Set when any sing of the pending album reports rnd; SaveLastAlbum copies it into the album's
    /// audio flag.
    /// </summary>
    static bool foundAudioFilesInAlbum;
    static readonly bool test =
    false;
    static int sings;
    static string lastDir = "";
    static Album lastAlbum;
    /// <summary>
    /// Files of one directory arrive one after another from SearchFiles, so comparing with lastDir
    /// is enough to open each album once. Returns Create's error text, or empty when the directory
    /// is already open.
    /// </summary>
    static string AddAlbum(string file, int dir_id, ref MySqlCollArray[] mca, ref int[] max_ids) {
        string dir = MySql3.PathTreatment(Path.GetDirectoryName(file));
        if (dir == lastDir) {
            return "";
        }
        
        string errCreateAlbum = "";
        // The previous album must be queued before lastAlbum is replaced, or its row would be
        // lost.
        SaveLastAlbum(ref mca, ref max_ids);
        lastAlbum = new Album();
        foundAudioFilesInAlbum = false;
        errCreateAlbum += lastAlbum.Create(dir, dir_id, ref max_ids);
        
        // lastDir is kept only on success, so a failed create is retried for the next file of that
        // directory.
        if (errCreateAlbum == "") {
lastDir = dir;
        }
        return errCreateAlbum;
    }
    static string AddFile(string file, int dir_id, ref MySqlCollArray[] mca, ref int[] max_ids) {
        string strAll = "";
        // Only files accepted by Ext.Add2MySql become sing rows; a file equal to Img.folder still
        // opens an album without adding a track.
        if (Ext.Add2MySql(file)) {
            strAll += AddAlbum(file, dir_id, ref mca, ref max_ids);
            Sing sing = new Sing();
            sing.Create(MySql3.PathTreatment(file), lastAlbum, ref max_ids);
            if (sing.rnd) {
                foundAudioFilesInAlbum = true;
            }
            mca[2].Add(sing.SaveInsertQuery());
            sings++;
        }
        else if (file == Img.folder) {
            strAll += AddAlbum(file, dir_id, ref mca, ref max_ids);
        }
        return strAll;
    }
    internal static string MainDir(string dir,
                                   ref MySqlCollArray[] mca, ref int[] max_ids) {
        string all = "";
        DateTime ti = DateTime.Now;
        // The words test and www are shorthands replaced by fixed paths before normalisation.
        if (dir == "test") {
            dir = SysInfo.Unix ? "/a/e/test" : "E:/test";
        }
        if (dir == "www") {
            dir = "//Www/C/phpdev/dyn/MUSIK";
        }
        dir = MySql3.PathTreatment(dir);
        // A path already recorded as a dir is refused, so a refill must remove it first.
        if (Dir.Exists(dir)) {
            string str = "directory \"" + dir + "\" already exists";
            System.Console.WriteLine(str);
            return all + str + "\n";
        }
        else if (!Directory.Exists(dir)) {
            string str = "directory \"" + dir + "\" does not exist";
            System.Console.WriteLine(str);
            return all + str + "\n";
        }
        // The last path segment becomes the dir name; Rnd.Check may rewrite it through ref before
        // it is saved.
        string name = System.IO.Path.GetFileName(dir);
        bool rnd = Rnd.Check(ref name);
        int id = MainDirSave(dir, name, rnd, ref mca, ref max_ids);
        if (id == 0) {
            return all + "Add.MainDirSave returns 0 as an id\n";
        }
        sings = 0;
        // Albums are counted as the growth of max_ids[1], read after the final flush; 40 before
        // and 52 after gives 12.
        int albums = max_ids[1];
        all += SearchDir(dir, id, ref mca, ref max_ids);
        SaveLastAlbum(ref mca, ref max_ids);
        albums = max_ids[1] - albums;
        // mca[3] runs after the batches that insert the rows counted here.
        Dir.UpdateNumbers(id, sings, albums, mca[3]);
        TimeSpan duration = DateTime.Now - ti;
        // Minutes are floored and Seconds is only the remainder, so 125 seconds prints 2 min 5
        // sec.
        System.Console.WriteLine("\n\n\t--------\n\tfound in " + dir +
                                 "\n\t--------\n\talbums\t " + albums +
                                 "\n\ttracks\t " + sings + "\n\ttime\t " +
								 Math.Floor(duration.TotalMinutes) + " min " +
                                 duration.Seconds + " sec" + "\n\n");
        return all;
    }
    static int MainDirSave(string dir, string name, bool rnd, ref MySqlCollArray[] mca, ref int[] max_ids) {
        if (test) {
            System.Console.WriteLine(dir + "\n" + name);
        }
        // The new id is one past the current maximum; the row is only queued in mca[0], not
        // executed here.
        max_ids[0]++;
        DateTime dt = new DateTime(1988, 8, 8, 8, 8, 8);
        // If the write time cannot be read, the row gets the fixed fallback date.
        try {
            dt = Directory.GetLastWriteTime(dir);
        }
        catch {
        }
        mca[0].Add("INSERT INTO dir SET id=" + max_ids[0] + ",albums=0,changed='" +
                   Kalender.DateTime2MySqlDateTime(dt) + "',sings=0,rnd=" +
                   (rnd ? 1 : 0) + ",name=\"" +
                   MySql.Data.MySqlClient.MySqlHelper.EscapeString(name) + "\",path=\"" +
                   MySql.Data.MySqlClient.MySqlHelper.EscapeString(dir) + "\";");
        return max_ids[0];
    }
    static void SaveLastAlbum(ref MySqlCollArray[] mca, ref int[] max_ids) {
        if (lastAlbum == null) {
            return;
        }
        // An album with no flagged track is forced to rnd false.
        if (!foundAudioFilesInAlbum) {
            lastAlbum.rnd = false;
        }
        lastAlbum.audio = foundAudioFilesInAlbum;
        mca[1].Add(lastAlbum.Save());
        lastAlbum = null;
        // The next scan may start in the same directory, which must open a new album again.
        lastDir = "";
    }
    static string SearchDir(string dir, int idDir,
                            ref MySqlCollArray[] mca, ref int[] max_ids) {
        string s = "";
        // Special folders are skipped with their whole subtree. Files are handled before
        // subdirectories, so a directory's album stays pending until the first accepted file of
        // another directory opens a new one.
        if (InOut.SpecialFolder(dir)) {
            return s;
        }
        s += SearchFiles(dir, idDir, ref mca, ref max_ids);
        try {
            foreach (string d in Directory.GetDirectories(dir)) {
                s = s + SearchDir(d, idDir, ref mca, ref max_ids);
            }
        }
        catch (System.Exception ex) {
            Error.ExceptionMessage(ex.Message, dir);
            s = s + dir + " (" + ex.Message + ")\n";
        }
        return s;
    }
    static string SearchFiles(string dir, int idDir,
                              ref MySqlCollArray[] mca, ref int[] max_ids) {
        string strResult = "";
        try {
            foreach (string f in System.IO.Directory.GetFiles(dir)) {
                strResult = strResult + AddFile(f, idDir, ref mca, ref max_ids);
            }
        }
        catch (System.Exception ex) {
            Error.ExceptionMessage(ex.Message, dir);
            strResult = strResult + dir + " (" + ex.Message + ")\n";
        }
        return strResult;
    }
}
