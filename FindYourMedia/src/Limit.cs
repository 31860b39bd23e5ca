/// <summary>
/// Reads and rewrites the final "LIMIT offset,count" clause of the SQL string held in cmd.
/// </summary>
internal class Limit {
    internal string cmd;

    internal Limit(string cmd) {
        this.cmd = cmd;
    }

    /// <summary>
    /// Steps back one page: "… LIMIT 50,25" becomes "… LIMIT 25,25". Returns false when the count
    /// is 0 or the offset would drop below zero.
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

    internal static int[] Range(string cmd) {
        int[]
            i = new int[2];
        try {
            string[]
                str = cmd.Split(new char[]{' '});
            // A parse failure leaves the remaining slots at 0, which Last treats as having no
            // limit.
            str = str[str.Length - 1].Split(new char[]{','});
            i[0] = int.Parse(str[0]);
            i[1] = int.Parse(str[1]);
        }
        catch {
        }
        return i;
    }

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
