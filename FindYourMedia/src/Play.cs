/// <summary>
/// Forwards console player commands to Player and plays database songs or albums by id. An empty
/// command, the bare play word or a help word prints the player menu instead.
/// </summary>
internal class Play {
    public Play() {
    }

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

    internal static void OneAlbum(bool enq, int id) {
        System.Collections.ArrayList
            al = Album.Sings(id);
        // enq is set to true after the first song, so only the first call can pass enq as false.
        foreach(int i in al) {
            OneSing(enq, i);
            enq = true;
        }
    }
}
