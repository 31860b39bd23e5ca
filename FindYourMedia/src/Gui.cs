using System;
using Gtk;
using SyreTro;

internal class History {
    public History() {
    }

    private static System.Collections.ArrayList al=
        new System.Collections.ArrayList();

    private static int pointer=0;

    /// <summary>
    /// Steps to the item before the current one, which is at pointer-1; at the first item the
    /// pointer stays at 1, so the first item comes back. An empty history gives null.
    /// </summary>
    internal static HistoryItem Backwards() {
        if ((pointer=pointer-1)<1) {
            pointer=Math.Min(1, al.Count);
        }
        HistoryItem
            hi;
        try {
            hi=(HistoryItem)al[pointer-1];
        }
        catch {
            hi=null;
        }
        return hi;
    }

    /// <summary>
    /// pointer is one past the last inserted item, so the current item sits at pointer-1 (clamped
    /// to 0). An empty history gives null.
    /// </summary>
    internal static HistoryItem Current() {
        int
            j=pointer-1;
        if (j<0) {
            j=0;
        }
        HistoryItem
            hi;
        try {
            hi=(HistoryItem)al[j];
        }
        catch {
            hi=null;
        }
        return hi;
    }

    /// <summary>
    /// Steps to the item after the current one; at the last item the pointer stays at al.Count, so
    /// the last item comes back. An empty history gives null.
    /// </summary>
    internal static HistoryItem Forwards() {
        if ((pointer=pointer+1)>al.Count) {
            pointer=al.Count;
        }
        HistoryItem
            hi;
        try {
            hi=(HistoryItem)al[pointer-1];
        }
        catch {
            hi=null;
        }
        return hi;
    }

    /// <summary>
    /// Inserts after the current item rather than appending, so items ahead of the pointer stay in
    /// the list and shift up by one; the new item becomes the current one.
    /// </summary>
    internal static void Insert(HistoryItem hi) {
        al.Insert(pointer, hi);
        pointer++;
    }
}

internal class HistoryItem {
    internal System.Collections.ArrayList al;
    internal bool album;
    internal bool cover;
    internal string fullPath;
    internal uint rows;

    internal HistoryItem(
                 bool album,
                 bool cover,
                 uint rows,
                 System.Collections.ArrayList al,
                 string fullPath
    ) {
        // cover only has meaning for an album, so it is forced to false otherwise.
        if (!album) {
            cover = false;
        }
        this.al = al;
        this.album = album;
        this.fullPath = fullPath;
        this.cover = cover;
        this.rows = rows;
    }
}

internal class Input {
    internal static string lastCmd = "";
    private static bool quit;
    private static bool show;
    internal static string prompt;

    public Input() {
    }

    internal static bool Clear(string str) {
        return
            str == di.clear[0] || str == di.clear[1] || str == "clear" ||
            str == "cls";
    }

    /// <summary>
    /// An empty command returns before Substring(0, 1), which would throw on "".
    /// </summary>
    internal static void Exec(string cmd) {
        Console.WriteLine("cmd='" + cmd + "'");

        if (cmd == "") {
            return;
        }
        if (
            cmd == di.play[0]) {
            Play.Cmd(di.play[0]);
            lastCmd = cmd;
        }
        else if (
            cmd == di.playpause[0]) {
            Play.Cmd(di.playpause[0]);
            lastCmd = cmd;
        }
        else if (cmd.Substring(0, 1) == di.play[0]) {
            Play.Cmd(cmd);
        }
        else {
            Exec2(cmd);
        }
    }

    /// <summary>
    /// strA[1] and strA[2] are read without any check, so Command.Split must always return at least
    /// three elements.
    /// </summary>
    internal static void Exec2(string cmd) {
        string[]
            strA = Command.Split(cmd);

        if (Quit(cmd)) {
            quit = true;
        }
        // The quit check is not part of the else-chain, so a quit command can also run one of the
        // branches below.
        if (Clear(strA[1])) {
            Output.Clear();
        }
        else if (Help(strA[1])) {
            show = true;
        }
        else if (strA[1] == di.db[0]) {
            Database.Start(strA[2]);
        }
        else if (strA[1] == di.enq[0]) {
            Play.Cmd(di.enq[0] + " " + strA[2]);
        }
        else if (strA[1] == di.gui[0]) {
            Gui.Start(false);
        }
        else if (strA[1] == di.voldown[0]) {
            Play.Cmd(di.voldown[0] + " " + strA[2]);
            lastCmd = cmd;
        }
        else if (strA[1] == di.volup[0]) {
            Play.Cmd(di.volup[0] + " " + strA[2]);
            lastCmd = cmd;
        }
        else if (strA[1] == di.search[0]) {
            foreach(string path in Search.Get(0, strA[2], di.sing[0], Ext.Typen.All.ToString())) {
                Output.Text(path);
            }
        }
        else if (strA[1] == di.rnd[0]) {
            Rnd
                rnd = new Rnd(false, false, 25, strA[2]);
            if (rnd.alPath.Count > 0) {
                Player.CreatePlaylistFromArrayListPath(rnd.alPath, false);
            }
        }
        else if (strA[1] == di.xrename[0]) {
            XRename(Command.ToParam(strA[2]));
        }
        else if (strA[1] != "") {
            try {
                Play.Cmd((int.Parse(strA[1])).ToString());
            }
            catch {
                show = true;
            }
        }
    }

    internal static string GetLine() {
        return GetLine(string.Empty);
    }

    internal static string GetLine(string strText) {
        string
            strPrompt = prompt + ">";
        strText = strText != "" ? strText + " " : "";
        return GetLine(strText, strPrompt);
    }

    /// <summary>
    /// If ReadLine throws, the default di.help[1] is returned, so the loop shows help instead of
    /// executing garbage. At end of input ReadLine gives null, which is taken as the quit command.
    /// </summary>
    internal static string GetLine(string strText, string strPrompt) {
        Console.Write(strText + strPrompt + " ");
        string
            str = di.help[1];
        try {
            str = Console.ReadLine();
        }
        catch {
        }
        return str ?? di.quit[0];
    }

    internal static bool Help(string str) {
        return
            str == di.help[0] || str == di.help[1] || str == "help" ||
            str == "hilfe";
    }

    internal static string LastCmd() {
        return "";
    }

    internal static bool Quit(string str) {
        return
            str == di.quit[0] || str == "break" || str == "end" || str == "exit" ||
            str == "quit" || str == "stop";
    }

    /// <summary>
    /// cmd runs only on the first pass. After that each pass reads a line, and an empty line is
    /// replaced by LastCmd(), which always returns "".
    /// </summary>
    internal static void Start(string cmd) {
        while (!quit) {
            prompt = Var.programNameShort;
            if (show) {
                StartMenu();
            }
            show = false;
            if (cmd == "") {
                cmd = GetLine();
            }
            if (cmd == "") {
                cmd = LastCmd();
            }
            Exec(cmd);
            cmd = "";
        }
    }

    /// <summary>
    /// Takes a folder, a text and its replacement; quotes around a part are dropped.
    /// </summary>
    private static void XRename(System.Collections.ArrayList al) {
        if (al.Count != 3) {
            show = true;
            return;
        }
        RenameX
            rx = new RenameX(true, true, true, ((string) al[0]).Trim('"'),
                             ((string) al[1]).Trim('"'), ((string) al[2]).Trim('"'));
        Output.Text(rx.error != "" ? rx.error : rx.log);
    }

    private static void StartMenu() {
        Output.Offer(di.artist);
        Output.Offer(di.clear);
        Output.Offer(di.db);
        Output.Offer(di.enq);
        Output.Offer(di.folder);
        Output.Offer(di.gui);
        Output.Offer(di.help);
        Output.Offer(di.player);
        Output.Offer(di.playpause);
        Output.Offer(di.quit);
        Output.Offer(di.rnd);
        Output.Offer(di.search);
        Output.Offer(di.title);
        Output.Offer(di.voldown);
        Output.Offer(di.volup);
        Output.Offer(di.xrename);
    }
}

internal class Lib {
    public Lib() {
    }

    /// <summary>
    /// Always returns exactly length strings, padded with "". sep is used as a regex pattern and
    /// captured, so separator pieces show up in the split output and are skipped here; extra pieces
    /// are dropped.
    /// </summary>
    public static string[] ExplodeExact(string source, string sep, int length) {
        int
            i;
        string[]
            strA = new string [length];
        for (i = 0; i < length; i++) {
            strA[i] = "";
        }
        string[]
            strA1;
        System.Text.RegularExpressions.Regex
            r = new System.Text.RegularExpressions.Regex("(" + sep + ")");
        strA1 = r.Split(source);
        i = 0;
        foreach(string str1 in strA1) {
            if (i < length) {
                if (str1 != sep) {
                    strA[i++] = str1;
                }
            }
        }
        return strA;
    }
}

internal class Limit {
    internal string cmd;

    internal Limit(string cmd) {
        this.cmd = cmd;
    }

    /// <summary>
    /// Moves the trailing "LIMIT a,b" back one page. Example: "LIMIT 20,10" becomes "LIMIT 10,10".
    /// It returns false when b is 0 or the new offset would be negative.
    /// </summary>
    internal bool Last() {
        int[]
            ia = Range(cmd);
        if (ia[1] == 0) {
            return false;
        }
        int
            i = ia[0] - ia[1];
        if (i < 0) {
            return false;
        }
        cmd = Remove(cmd) + "LIMIT " + i + "," + ia[1];
        return true;
    }

    internal bool Next() {
        return false;
    }

    /// <summary>
    /// Parses the last space-separated token as "offset,count". On any parse failure the values not
    /// yet parsed stay 0.
    /// </summary>
    internal static int[] Range(string cmd) {
        int[]
            i = new int[2];
        try {
            string[]
                str = cmd.Split(new char[]{' '});
            str = str[str.Length - 1].Split(new char[]{','});
            i[0] = int.Parse(str[0]);
            i[1] = int.Parse(str[1]);
        }
        catch {
        }
        return i;
    }

    /// <summary>
    /// Cuts from the last "LIMIT" onward. With no LIMIT, LastIndexOf gives -1, Substring throws,
    /// and the command is returned unchanged.
    /// </summary>
    internal static string Remove(string cmd) {
        string
            str;
        try {
            str = cmd.Substring(0, cmd.LastIndexOf("LIMIT"));
        }
        catch {
            str = cmd;
        }
        return str;
    }
}

internal class Lists {
    public Lists() {
    }

    /// <summary>
    /// One report covers two outputs: folders and albums only, or the same with each album's songs
    /// when sings is set. A folder path prefix is stripped from album names, and an album name
    /// prefix from song names.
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
            if (!mySql.open) {
                return;
            }
            while (mySql.r.Read()) {
                string
                    dir_name = (string) mySql.r["name"];
                sw.WriteLine(dir_name);
                sw.WriteLine("".PadLeft(dir_name.Length, '-'));
                if (sings) {
                    sw.WriteLine();
                }
                MySql3 mySql1 = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                                           "SELECT id,name FROM album where dir_id=" +
                                           mySql.r["id"] + " ORDER BY name");
                while (mySql1.r.Read()) {
                    sw.WriteLine(((string) mySql1.r["name"]).Replace("" + mySql.r["path"] + "/", ""));
                    if (sings) {
                        MySql3 mySql2 = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                                                   "SELECT name FROM sing where album_id=" +
                                                   mySql1.r["id"] + " ORDER by name");
                        while (mySql2.r.Read()) {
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

    /// <summary>
    /// The file name holds the type. An unknown type leaves the parentheses empty and is handled
    /// like "relevant".
    /// </summary>
    internal static void CoversMissingShow(string type) {
        bool
            append = false;
        string
            name = "missing_cover_(";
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

    /// <summary>
    /// Walks every subfolder recursively, so nested folders not in the dir table are checked too.
    /// An exception ends the walk for that subtree only.
    /// </summary>
    private static void CoversMissingCheckFolder(System.IO.StreamWriter sw, string dir) {
        try {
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
        System.IO.File.Delete(log);
        MySql3 mySql = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user, cmd);
        if (!mySql.open) {
            return;
        }
        while (mySql.r.Read()) {
            double
                this_size = (double) mySql.r["size"];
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

internal class MySqlMV {
    public MySqlMV() {
    }

    internal static string ConnectionCheck() {
        MySql3
            mySql = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user, "");
        return mySql.ConnectionCheck();
    }

    /// <summary>
    /// Backticks in the name are doubled so the name stays one quoted identifier. The server
    /// connection goes through the "mysql" database because the target does not exist yet.
    /// </summary>
    internal static void CreateDb() {
        new MySql3("mysql", Mvar.pw, Mvar.server, Mvar.user,
                   "CREATE DATABASE `" + ("" + Mvar.db).Replace("`", "``") + "`").Close();
        CreateTables();
    }

    private static void CreateTables() {
        new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                   "create table album(id INT NOT NULL,"+
                   "dir_id int NOT NULL,"+
                   "audio int NOT NULL,"+
                   "rnd int NOT NULL,"+
                   "name TEXT NOT NULL,"+
                   "path TEXT NOT NULL)").Close();
        new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                   "create table dir(id int NOT NULL,"+
                          "albums int NOT NULL,"+
                          "sings int NOT NULL,"+
                          "rnd int NOT NULL,"+
                          "changed datetime NOT NULL,"+
                          "name TEXT,"+
                          "path TEXT)").Close();
        new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                   "CREATE TABLE sing("+
                          "id int NOT NULL,"+
                          "album_id int NOT NULL,"+
                          "dir_id int NOT NULL,"+
                          "rnd int NOT NULL,"+
                          "name TEXT NOT NULL,"+
                          "path TEXT NOT NULL,"+
                          "size DOUBLE NOT NULL,"+
                          "type TEXT NOT NULL)").Close();
        new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                   "CREATE VIEW random_album AS SELECT * FROM album WHERE rnd=1").Close();
        new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                   "CREATE VIEW random_sing AS SELECT * FROM sing WHERE rnd=1").Close();
    }
}

internal class Output {
    public Output() {
    }

    internal static void Clear() {
        for (int i = 0; i < 60; i++) {
            Console.WriteLine("");
        }
    }

    internal static void Header(bool bTwoLines, string str) {
        if (bTwoLines) {
            Line(str);
        }
        Console.WriteLine(str);
        Line(str);
    }

    internal static void Info(string message) {
        Message(message, "info");
    }

    internal static void Line(string str) {
        string
            str1 = string.Empty;
        for (int i = 0; i < str.Length; i++) {
            str1 += "*";
        }
        Console.WriteLine(str1);
    }

    internal static void Message(string message) {
        Message(message, "");
    }

    internal static void Message(string message, string title) {
      try {
        Gui.gui.Message(title + "\n\n" + message);
      }
      catch {
        Message2Console(message, title);
      }
    }

    private static void Message2Console(string message, string title) {
        Console.WriteLine("" + title + ": " + message);
    }

    internal static void Offer(string[] strA) {
        Offer(strA, Var.sepOffer);
    }
    
    private static void Offer(string[] strA, string sep) {
        Console.WriteLine(strA[0] + sep + strA[1]);
    }
    
    internal static void Offer2(string[] strA) {
        Offer(strA, "\t");
    }

    internal static void OfferOption(string[] strA) {
        Console.WriteLine("-" + strA[0] + Var.sepOffer + strA[1]);
    }

    internal static void Text(string str) {
        Console.WriteLine(str);
    }
}

internal class Peculiar {
    public Peculiar() {
    }

    /// <summary>
    /// &amp;amp; is replaced last, so an encoded sequence such as "&amp;amp;auml;" turns into the
    /// literal "&amp;auml;" rather than being decoded twice.
    /// </summary>
    internal static string Substitute(string str) {
        str = str.Replace("_", " ");
        str = str.Replace("&colon;", ":");
        str = str.Replace("&quest;", "?");
        str = str.Replace("&prime;", "'");
        foreach(string[] strA in Peculiars.iso) {
            str = str.Replace(strA[1], strA[0]);
        }
        str = str.Replace("&amp;", "&");
        return str;
    }
}

internal class Peculiars {
    public Peculiars() {
    }

    /// <summary>
    /// Each pair is {character, HTML entity}. Substitute replaces the entity (index 1) with the
    /// character (index 0).
    /// </summary>
    internal static string[][]
           iso
        =
        new string[][]{new string[]{"Ä", "&Auml;"}, new string[]{"Ö", "&Ouml;"}, new string[]{"Ü", "&Uuml;"},
                       new string[]{"ä", "&auml;"}, new string[]{"ö", "&ouml;"}, new string[]{"ü", "&uuml;"},
                       new string[]{"ß", "&szlig;"}, new string[]{"Á", "&Aacute;"}, new string[]{"É", "&Eacute;"},
                       new string[]{"Í", "&Iacute;"}, new string[]{"Ó", "&Oacute;"}, new string[]{"Ú", "&Uacute;"},
                       new string[]{"á", "&aacute;"}, new string[]{"é", "&eacute;"}, new string[]{"í", "&iacute;"},
                       new string[]{"ó", "&oacute;"}, new string[]{"ú", "&uacute;"}, new string[]{"À", "&Agrave;"},
                       new string[]{"È", "&Egrave;"}, new string[]{"Ì", "&Igrave;"}, new string[]{"Ò", "&Ograve;"},
                       new string[]{"Ù", "&Ugrave;"}, new string[]{"à", "&agrave;"}, new string[]{"è", "&egrave;"},
                       new string[]{"ì", "&igrave;"}, new string[]{"ò", "&ograve;"}, new string[]{"ù", "&ugrave;"}
        };
}

internal class Play {
    public Play() {
    }

    /// <summary>
    /// An empty command, the bare play word or a help word shows the player menu and leaves lastCmd
    /// untouched.
    /// </summary>
    internal static void Cmd(string cmd) {
        if (cmd == "" || cmd == di.play[0] ||
            Input.Help(cmd)) {
            Menu();
            return;
        }
        new Player(cmd);
        Input.lastCmd = cmd;
    }

    private static void Menu() {
        Output.Offer(di.enq);
        Output.Offer(di.playnext);
        Output.Offer(di.playpause);
        Output.Offer(di.playprev);
        Output.Offer(di.rnd);
        Output.Offer(di.seekbwd);
        Output.Offer(di.seekfwd);
        Output.Offer(di.voldown);
        Output.Offer(di.volup);
    }

    internal static void Id(bool album, bool enq, int id) {
        if (album) {
            OneAlbum(enq, id);
        }
        else {
            OneSing(enq, id);
        }
    }

    internal static void OneSing(bool enq, int id) {
        Sing
            t = new Sing(id);
        Player.PlayFile(enq, t.path);
    }

    /// <summary>
    /// Only the first song uses the caller's enq. Every later one is enqueued so the album plays in
    /// full and in order.
    /// </summary>
    internal static void OneAlbum(bool enq, int id) {
        System.Collections.ArrayList
            al = Album.Sings(id);
        foreach(int i in al) {
            OneSing(enq, i);
            enq = true;
        }
    }
}
