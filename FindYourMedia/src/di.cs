/*
 * Keeps every command as a static string array that menus and output code read by position.
 * Element 0 is compared with typed input, element 1 is shown as text, and elements 2 and 3 give a
 * button symbol and a Gtk stock id. Many entries are built from other entries: the play controls
 * prefix play[0], and the Abgeleitet helpers join commands. Changing a base entry therefore
 * changes every entry made from it. Static field initializers run in textual order, so a derived
 * entry must come after every entry it uses, as openExtDir comes after open, folder and external.
 */
using Gtk;

/// <summary>
/// Command table. Each entry holds the short command, a label, a button symbol and a Gtk stock id.
/// Some short commands repeat, e.g. "p", so which one applies depends on the menu checking it.
/// </summary>
class di {
    /// <summary>
    /// Database.Start uses element 1, "database", as its prompt text.
    /// </summary>
    internal static string[] db                  = new string[] {"db", "database", "", ""};
    /// <summary>
    /// Shares "p" with play and path; which one a "p" means depends on the menu that compares it.
    /// </summary>
    internal static string[] dbCommand           = new string[] {"p", "prompt", "", ""};
    /// <summary>
    /// Start matches element 0; AddDir uses element 1 as its prompt.
    /// </summary>
    internal static string[] dbAddDir            = new string[] {"a", "add directory", "", ""};
    internal static string[] dbCreate            = new string[] {"cdb", "create database", "", ""};
    internal static string[] dbCreateF           = new string[] {"cdbff", "create database from file", "", ""};
    /// <summary>
    /// "d" is also folder's short command.
    /// </summary>
    internal static string[] dbDrop              = new string[] {"d", "drop database", "", ""};
    internal static string[] dbRemoveDir         = new string[] {"r", "remove directory", "", ""};
    internal static string[] dbUpdateDir         = new string[] {"ud", "update directory", "", ""};
    internal static string[] dbUpdateF           = new string[] {"udff", "update directories from file", "", ""};
    internal static string[] enq                 = new string[] {"e", "Enqueue", "enq", ""};
    /// <summary>
    /// player, playnext "pn", playprev "pp", seekbwd "pb" and seekfwd "pf" are all built from
    /// play[0], so renaming play renames all of them. play_folder also reuses play[3] as its stock.
    /// </summary>
    internal static string[] play                = new string[] {"p", "Play", "play", Stock.MediaPlay};
    internal static string[] player              = new string[] {play[0], "player", "", ""};
    internal static string[] playnext            = new string[] {play[0] + "n", "next", ">|", Stock.MediaNext};
    /// <summary>
    /// Unlike the other play controls, this one does not depend on play[0].
    /// </summary>
    internal static string[] playpause           = new string[] {"pause", "play/pause", "||", Stock.MediaPause};
    internal static string[] playprev            = new string[] {play[0] + "p", "previous", "|<", Stock.MediaPrevious};
    internal static string[] seekbwd             = new string[] {play[0] + "b", "seek backwards", "<<", Stock.MediaRewind};
    internal static string[] seekfwd             = new string[] {play[0] + "f", "seek forwards", ">>", Stock.MediaForward};
    /// <summary>
    /// volume down and volume up use the Gtk Remove and Add stock icons.
    /// </summary>
    internal static string[] voldown             = new string[] {"-", "volume down", "", Stock.Remove};
    internal static string[] volup               = new string[] {"+", "volume up", "", Stock.Add};
    internal static string[] limit               = new string[] {"l", "limit", "", ""};
    internal static string[] order               = new string[] {"o", "order", "", ""};
    internal static string[] sequence            = new string[] {"s", "sequence", "", ""};
    internal static string[] repeat              = new string[] {"<enter>", "repeat last command (for some)", "", ""};
    internal static string[] track               = new string[] {"#", "Track", "", ""};
    /// <summary>
    /// "a" is also dbAddDir's command. Album.sequence joins artist, title and year into the default
    /// sequence "aty".
    /// </summary>
    internal static string[] artist              = new string[] {"a", "artist", "", ""};
    internal static string[] album               = new string[] {"album", "Album", "", Stock.Cdrom};
    internal static string[] all                 = new string[] {"all", "All", "all", ""};
    internal static string[] clear               = new string[] {"c", "clear", "", ""};
    internal static string[] cover               = new string[] {"c", "Cover", "", ""};
    /// <summary>
    /// Album.WriteLine replaces this keyword with the fixed sequence "ifa".
    /// </summary>
    internal static string[] details             = new string[] {"details", "details", "", ""};
    internal static string[] edit                = new string[] {"ed", "Edit", "", ""};
    internal static string[] exe                 = new string[] {"exe", "executable", "", Stock.DialogAuthentication};
    internal static string[] ext                 = new string[] {"e", "extension", "", ""};
    internal static string[] external            = new string[] {"external", "externally", "", ""};
    internal static string[] file                = new string[] {"f", "file", "", ""};
    internal static string[] files               = new string[] {"files", "files", "", ""};
    internal static string[] folder              = new string[] {"d", "folder", "", Stock.Directory};
    internal static string[] help                = new string[] {"h", "help", "", ""};
    internal static string[] go                  = new string[] {"go", "Go", "", ""};
    internal static string[] gui                 = new string[] {"g", "gui", "", ""};
    internal static string[] historyBwd          = new string[] {"hb", "history backwards", "", ""};
    internal static string[] historyFwd          = new string[] {"hf", "history forwards", "", ""};
    internal static string[] image               = new string[] {"i", "image", "", Stock.SelectColor};
    /// <summary>
    /// Album.WriteLine lowercases each sequence letter before comparing it with this, so both "i"
    /// and "I" print the album id. image also uses "i".
    /// </summary>
    internal static string[] index               = new string[] {"i", "index", "", ""};
    internal static string[] prev                = new string[] {"l", "previous", "", ""};
    internal static string[] name                = new string[] {"n", "name", "", ""};
    internal static string[] newWindow           = new string[] {"newWindow", "newWindow", "", ""};
    internal static string[] next                = new string[] {"n", "next", "", ""};
    internal static string[] path                = new string[] {"p", "path", "", ""};
    internal static string[] quiz                = new string[] {"q", "Quiz", "", ""};
    internal static string[] open                = new string[] {"o", "open", "", ""};
    /// <summary>
    /// Derived entries join the short commands and the labels. For example open, folder and
    /// external give "odexternal" and "open folder externally".
    /// </summary>
    internal static string[] openExtDir          = Abgeleitet(open, folder, external, "", "");
    /// <summary>
    /// Three-part joins of this kind give "ofexternal" with "open file externally", and
    /// "oiexternal" with "open image externally".
    /// </summary>
    internal static string[] openExtFile         = Abgeleitet(open, file, external, "", "");
    internal static string[] openExtImg          = Abgeleitet(open, image, external, "", "");
    /// <summary>
    /// This entry carries a fifth element that the other entries do not have.
    /// </summary>
    internal static string[] openDefApp          = new string[] {"oda", "open with defined application", "", "", "extra: defined application"};
    internal static string[] openStandApp        = new string[] {"osta", "open with standard application", "", ""};
    /// <summary>
    /// "q" is also quiz's command. The Database menus loop until their input equals quit[0] or
    /// Input.Quit accepts it.
    /// </summary>
    internal static string[] quit                = new string[] {"q", "quit", "", ""};
    internal static string[] rnd                 = new string[] {"r", "Random", "rnd", ""};
    internal static string[] rename              = new string[] {"ren", "rename", "ren", ""};
    internal static string[] search              = new string[] {"s", "search", "", ""};
    internal static string[] show                = new string[] {"show", "show", "show", ""};
    /// <summary>
    /// Gives "showi" with "show image". showTracks gives "showfiles" with "show files".
    /// </summary>
    internal static string[] showImage           = Abgeleitet(show, image, "", "");
    internal static string[] showTracks          = Abgeleitet(show, files, "", "");
    internal static string[] sing                = new string[] {"sing", "sing", "", ""};
    internal static string[] test                = new string[] {"test", "Test", "", ""};
    internal static string[] title               = new string[] {"t", "Title", "", ""};
    internal static string[] xnview              = new string[] {"xnv", "xnview", "", ""};
    internal static string[] xrename             = new string[] {"x", "X-Rename", "", ""};
    internal static string[] year                = new string[] {"y", "year", "", ""};
    /// <summary>
    /// enq and folder join to "ed" with "Enqueue folder", which is the same short command as edit.
    /// </summary>
    internal static string[] enq_folder          = Abgeleitet(enq, folder, "", "");
    /// <summary>
    /// Gives "pd" with "Play folder" and the MediaPlay stock; rename_folder gives "rend" and
    /// xrename_folder gives "xd".
    /// </summary>
    internal static string[] play_folder         = Abgeleitet(play, folder, "", play[3]);
    internal static string[] rename_folder       = Abgeleitet(rename, folder, "", "");
    internal static string[] xrename_folder      = Abgeleitet(xrename, folder, "", "");
    /// <summary>
    /// The two-part form joins two commands and takes the given symbol and stock.
    /// </summary>
    static string[] Abgeleitet(string[] a1, string[] a2, string symbol, string stock) {
        // Only the command and label are joined; symbol and stock come from the caller. The result
        // always has four elements.
        return new string[] {a1[0] + a2[0], a1[1] + " " + a2[1], symbol, stock};
    }
    static string[] Abgeleitet(string[] a1, string[] a2, string[] a3,
                               string symbol, string stock) {
        // The three parts are joined in order with a space between labels. Symbol and stock come
        // from the caller, and the result has four elements.
        return new string[] {a1[0] + a2[0] + a3[0],
                             a1[1] + " " + a2[1] + " " + a3[1], symbol, stock};
    }
}
