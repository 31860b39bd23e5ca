/*
 * Runs the console command loop. Start passes each line to Exec until a quit command sets the quit
 * flag. Exec handles the play and play-pause words itself and sends any line whose first character
 * equals di.play[0] to Play.Cmd. All other lines go to Exec2, which splits the line and dispatches
 * on its command word. Static flags carry state from one turn to the next: show makes the next
 * turn print the command menu, and lastCmd records some player commands.
 */
using System;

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

    internal static void Exec(string cmd) {
        Console.WriteLine("cmd='" + cmd + "'");

        // Returning here matters because Substring(0, 1) below would throw on an empty string.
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

    internal static void Exec2(string cmd) {
        // Only indexes 1 and 2 of the split are read: the command word and its argument.
        string[]
            strA = Command.Split(cmd);

        // Quit is tested on the whole line, not on strA[1], and it does not skip the branches
        // below; the loop stops only after this call returns.
        if (Quit(cmd)) {
            quit = true;
        }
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
            // Each matching path is printed on its own console line.
            foreach(string path in Search.Get(0, strA[2], di.sing[0], Ext.Typen.All.ToString())) {
                Output.Text(path);
            }
        }
        else if (strA[1] == di.rnd[0]) {
            // Draws up to 25 random songs (album false) whose names match strA[2]; a playlist is
            // built only when at least one was drawn.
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
            // Any other word is parsed as an integer for the player, so "007" is sent as "7"; text
            // that is not a number sets show and the menu appears next turn.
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
        // A nonempty text gets a trailing space before the prompt, so "Name" with prompt "X>"
        // prints "Name X> ".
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
    /// cmd is the first command to run; after it is cleared, every later command is read from the
    /// console.
    /// </summary>
    internal static void Start(string cmd) {
        while (!quit) {
            prompt = Var.programNameShort;
            // The menu requested during the previous turn is printed before the next prompt, and
            // show is then reset.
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
        // Exactly three parameters are required; any other count shows the menu instead.
        if (al.Count != 3) {
            show = true;
            return;
        }
        RenameX
            rx = new RenameX(true, true, true, ((string) al[0]).Trim('"'),
                             ((string) al[1]).Trim('"'), ((string) al[2]).Trim('"'));
        // When both are set, the error text is printed instead of the log.
        Output.Text(rx.error != "" ? rx.error : rx.log);
    }

    /// <summary>
    /// Prints every top-level command with its description, one per line, through Output.Offer.
    /// </summary>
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
