/*
 * Runs the console database menu. Start reads a command and dispatches it to the add, create,
 * drop, remove and update actions. Every add or update goes through UpdateFromArrayList. That
 * method checks the folders, seeds running id maxima from the tables, opens five query batches in
 * the static mca field, and passes each folder to Add.MainDir. It then executes the batches in
 * index order and reports totals read back from the dir table. mca only exists between
 * MySqlCollInit and the end of UpdateFromArrayList, so only one update can run at a time. Removal
 * and drop send their own MySql3 queries and do not use the batches.
 */
using System;
using System.Collections;
using System.IO;
using SyreTro;

class Database {
    static MySqlCollArray[] mca;
    /// <summary>
    /// Drops the database without asking, recreates it and fills it from three fixed paths. If any
    /// of these paths is missing, UpdateFromArrayList cancels the whole fill, not just that path.
    /// </summary>
    internal static void Test() {
        Database.Drop(false);
        Database.Create();
        ArrayList al = new ArrayList();
        al.Add("E:/Test");
        al.Add("N:/Great");
        al.Add("S:/1a");
        Database.UpdateFromArrayList(al, false, false);
    }
    static void AddDir(string str) {
        // The loop body runs at most once; the loop only gives quit input a place to break.
        while (str != di.quit[0]) {
            Input.prompt = di.dbAddDir[1];
            if (str == "") {
                str = Input.GetLine();
            }
            if (Input.Quit(str)) {
                break;
            }
            ArrayList al = new ArrayList();
            al.Add(str);
            // create is true here, so no existing dir row is looked up or removed. Add.MainDir
            // still refuses a path that is already recorded.
            Database.UpdateFromArrayList(al, false, true);
            break;
        }
    }
    /// <summary>
    /// Confirmation means typing the configured MySQL password; anything else cancels.
    /// </summary>
    static bool Confirm(bool confirm, string message) {
        // Callers that pass false, such as Test and the inner steps of CreateFromFile, get true
        // without any prompt.
        if (!confirm) {
            return true;
        }
        System.Console.WriteLine("");
        System.Console.WriteLine("\t" + message.ToUpper() + " ???");
        System.Console.WriteLine("");
        System.Console.WriteLine("\tCONFIRM !!!");
        System.Console.WriteLine("");
        string s = Input.GetLine();
        Output.Clear();
        return s == Ini.GetString("MySQL");
    }
    internal static void Create() {
        MySqlMV.CreateDb();
    }
    static void CreateFromFile(bool confirm) {
        // The one confirmation is asked here. Drop and UpdateFromFile are then called with confirm
        // false so they do not ask again. create is true because the database was just rebuilt.
        if (!Confirm(confirm, "drop database and create from file")) {
            return;
        }
        Database.Drop(false);
        Database.Create();
        Database.UpdateFromFile(false, true);
    }
    internal static bool Drop(bool confirm) {
        if (!Confirm(confirm, "drop database")) {
            return false;
        }
        // Connects to the mysql system database, because the target database is being dropped.
        MySql3 m = new MySql3("mysql", Mvar.pw, Mvar.server,
                              Mvar.user, "DROP DATABASE " + Mvar.db);
        m.Close();
        return true;
    }
    /// <summary>
    /// Executes the batches in array order, so dir rows go in before album rows, album rows before
    /// sing rows, and all of them before the count updates in index 3. The time returned is the sum
    /// of each batch's tsp. Connection settings are read from Ini here, not from Mvar.
    /// </summary>
    static TimeSpan MySqlCollExecute() {
        TimeSpan ts = new TimeSpan();
        for (int i = 0; i < mca.Length; i++) {
            mca[i].Execute(Ini.GetString("MySQL-Database"), Ini.GetString("MySQL"),
                      Ini.GetString("MySQL-Server"), Ini.GetString("MySQL-User"));
            ts += mca[i].tsp;
        }
        return ts;
    }
    static void MySqlCollInit() {
        // Five batches. Add fills indexes 0 to 2 with the dir, album and sing rows and 3 with the
        // folder counts, which need those rows.
        mca = new MySqlCollArray[5];
        for (int i = 0; i < mca.Length; i++) {
            mca[i] = new MySqlCollArray();
        }
    }
    static void RemoveDir(bool removeNonexistingArtists, int id) {
        System.Console.WriteLine("\n\tremove dir " + id);
        // Deletes the album, dir and sing rows that belong to this dir id.
        MySql3 m1 = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                               "DELETE FROM album WHERE dir_id=" + id);
        MySql3 m2 = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                               "DELETE FROM dir WHERE id=" + id);
        MySql3 m3 = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                               "DELETE FROM sing WHERE dir_id=" + id);
        m1.Close();
        m2.Close();
        m3.Close();
    }
    /// <summary>
    /// Lookup by name; used when the typed value is not a number.
    /// </summary>
    static void RemoveDir(bool removeNonexistingArtists, string strName) {
        // Resolves the name to a dir id and then removes that id.
        int id = MySql3.Id(Mvar.db, Mvar.pw, Mvar.server, Mvar.user, "dir",
                           "name", strName);
        RemoveDir(removeNonexistingArtists, id);
    }
    static void RemoveDirMenu(string cmd) {
        // The body runs at most once. The dir list is shown before input so an id or name can be
        // chosen.
        while (cmd != di.quit[0]) {
            Dir.ShowDirs();
            if (cmd == "") {
                cmd = Input.GetLine(di.dbRemoveDir[1]);
            }
            if (Input.Quit(cmd)) {
                break;
            }
            // Numeric input is taken as an id, anything else as a dir name.
            try {
                // Any parse failure falls through to a lookup by name. For example, "12" removes
                // dir id 12, while "Jazz" and also "99999999999", which overflows int, are looked
                // up as names.
                Database.RemoveDir(true, int.Parse(cmd));
            }
            catch {
                Database.RemoveDir(true, cmd);
            }
            break;
        }
    }
    static void UpdateDir(int id) {
        ArrayList al = new ArrayList();
        // Loads the stored path for the id and rescans it. create is false, so the old rows of
        // that dir are deleted first.
        al.Add(new Dir(id).path);
        Database.UpdateFromArrayList(al, false, false);
    }
    static void UpdateDirMenu(string cmd) {
        while (cmd != di.quit[0]) {
            Dir.ShowDirs();
            if (cmd == "") {
                cmd = Input.GetLine(di.dbUpdateDir[1]);
            }
            if (Input.Quit(cmd)) {
                break;
            }
            int id;
            // Unlike removal, input that is not a number is not tried as a name; the menu stops
            // with a message.
            try {
                id = int.Parse(cmd);
            }
            catch {
                Output.Message("id not correct");
                break;
            }
            Database.UpdateDir(id);
            break;
        }
    }
    /// <summary>
    /// A non-empty cmd runs as the first command without showing the menu. After that the loop
    /// keeps prompting until quit. sa[1] is compared as the command word and sa[2] is passed on as
    /// its argument.
    /// </summary>
    internal static void Start(string cmd) {
        bool showHelp = cmd == "";
        while (true) {
            Input.prompt = di.db[1];
            if (showHelp) {
                Database.StartMenu();
            }
            showHelp  = false;
            if (cmd == "") {
                cmd = Input.GetLine();
            }
            string[] sa = Command.Split(cmd);
            if (Input.Quit(sa[1])) {
                break;
            }
            if (Input.Clear(sa[1])) {
                Output.Clear();
            }
            else if (Input.Help(sa[1])) {
                showHelp = true;
            }
            else if (sa[1] == "") {
            }
            else if (sa[1] == di.dbAddDir[0]) {
                Database.AddDir(sa[2]);
            }
            else if (sa[1] == di.dbCreate[0]) {
                Database.Create();
            }
            else if (sa[1] == di.dbCreateF[0]) {
                Database.CreateFromFile(true);
            }
            else if (sa[1] == di.dbDrop[0]) {
                Database.Drop(true);
            }
            else if (sa[1] == di.dbRemoveDir[0]) {
                Database.RemoveDirMenu(sa[2]);
            }
            else if (sa[1] == di.dbUpdateDir[0]) {
                Database.UpdateDirMenu(sa[2]);
            }
            else if (sa[1] == di.dbUpdateF[0]) {
                Database.UpdateFromFile(true, false);
            }
            else if (cmd != "test") {
                showHelp  = true;
            }
            // cmd is cleared so the next pass reads a new line.
            cmd = "";
        }
    }
    static void StartMenu() {
        Output.Offer2(di.dbAddDir);
        Output.Offer2(di.dbCreate);
        Output.Offer2(di.dbCreateF);
        Output.Offer2(di.dbDrop);
        Output.Offer2(di.dbCommand);
        Output.Offer2(di.dbRemoveDir);
        // "test" is offered inline because di has no database entry for it.
        Output.Offer2(new string[]{"test", "test"});
        Output.Offer2(di.dbUpdateDir);
        Output.Offer2(di.dbUpdateF);
    }
    /// <summary>
    /// Refuses to run unless every directory exists. Then it queues removal and a rescan of each
    /// one and executes all batches at the end.
    /// </summary>
    public static string UpdateFromArrayList(ArrayList directories, bool confirm,
                                       bool create) {
        string err = "";
        bool allExist = true;
        foreach (string s in directories) {
            if (!Directory.Exists(s)) {
                allExist = false;
                System.Console.WriteLine("ERROR (directory does not exist) -> " + s);
            }
        }
        if (!allExist) {
            string str = "operation cancelled";
            System.Console.WriteLine("\n\t" + str + "\n");
            return str;
        }
        if (confirm) {
            foreach (string s in directories) {
                System.Console.WriteLine(s);
            }
            if (!Database.Confirm(confirm, "update above listed directories")) {
                return "operation cancelled";
            }
        }
        DateTime start = DateTime.Now;
        // Running maximum ids: 0 for dir, 1 for album, 2 for sing. New rows continue from the
        // current table maxima.
        int[] maxs = new int[5];
        // Add increments these before use, so new ids continue from the current maxima. For
        // example, an album maximum of 40 makes the first new album 41.
        maxs[0] = MySql3.Max(Mvar.db, Mvar.pw, Mvar.server, Mvar.user, "dir", "id");
        maxs[1] = MySql3.Max(Mvar.db, Mvar.pw, Mvar.server, Mvar.user, "album", "id");
        maxs[2] = MySql3.Max(Mvar.db, Mvar.pw, Mvar.server, Mvar.user, "sing",  "id");
        Database.MySqlCollInit();
        foreach (string s in directories) {
            // When refilling, the old rows are deleted before the folder is scanned again. create
            // skips that lookup for a fresh database.
            if (!create) {
                // Looks up the dir id by its treated path. An id of 0 or less means no earlier
                // row, so nothing is removed.
                int id = MySql3.Id(Mvar.db, Mvar.pw, Mvar.server, Mvar.user, "dir",
                                   "path", MySql3.PathTreatment(s));
                if (id > 0) {
                    Database.RemoveDir(true, id);
                }
            }
            // Error text is collected per directory. One folder that Add.MainDir refuses does not
            // stop the others from being scanned.
            err += Add.MainDir(s, ref Database.mca, ref maxs);
        }
        TimeSpan t2 = Database.MySqlCollExecute();
        System.Console.WriteLine("\n-----\nREADY\n-----\n");
        int albums = 0;
        int dirs = 0;
        int sings = 0;
        // Totals are read back from the database after execution, not from the scan counters.
        foreach (string dir in directories) {
            // Each path is looked up again, so these numbers reflect what the executed batches
            // actually stored.
            int id = MySql3.Id(Mvar.db, Mvar.pw, Mvar.server, Mvar.user, "dir",
                               "path", MySql3.PathTreatment(dir));
            Dir d = new Dir(id);
            System.Console.WriteLine("directory \t" + d.name + "\nalbums \t\t" +
                                     d.albums + "\nfiles \t\t" + d.sings + "\n");
            albums += d.albums;
            dirs++;
            sings += d.sings;
        }
            if (err != "") {
                // The collected error text is written to the error log only when there was at
                // least one error.
                Log.Add(Mvar.logError, "\nsummary\n-------\n" + err, true);
            }
        TimeSpan duration = DateTime.Now - start;
        System.Console.WriteLine("\n-----\nERROR\n" +
                                (err == "" ? "none!" : err) + "\n-----\nTOTAL" +
                                "\n-----\nalbums \t\t" + albums + "\nfiles \t\t" +
                                sings + "\n" + Database.mca.Length + " query-colls \t" +
								Math.Floor(t2.TotalMinutes) + " min " +
								t2.Seconds + " sec" + "\ntotal time \t" +
								Math.Floor(duration.TotalMinutes) + " min " +
								duration.Seconds + " sec\n");
        // The batches are dropped so a later run starts from MySqlCollInit.
        mca = null;
        return err;
    }
    static void UpdateFromFile(bool confirm, bool create) {
        ArrayList directories = InOut.File2ArrayList(SysInfo.IniFile(SysInfo.DirFilePart), true);
        Database.UpdateFromArrayList(directories, confirm, create);
    }
}
