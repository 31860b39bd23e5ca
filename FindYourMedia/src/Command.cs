/*
 * Splits console command lines: Split gives the whole line, its first word and the rest, and
 * ToParam breaks the line into space-separated parameters while keeping double-quoted text
 * together.
 */
using System.Collections;

class Command {
    internal static string[] Split(string str) {
        // Only the first space splits, so play a b gives the whole line, play, and a b; without a
        // space the rest is empty.
        string[] splitted = str.Split(new char[]{' '}, 2);
        string[] commands = new string[] {
            str, splitted[0], (splitted.Length == 2 ? splitted[1] : "")
        };
        return commands;
    }
    internal static ArrayList ToParam(string strCmd) {
        ArrayList al = new ArrayList();
        bool inMinus = false;
        bool inPar = false;
        char[] cs = strCmd.ToCharArray();
        string strParam = "";
        for (int i = 0; i < cs.Length; i++) {
            char c = cs[i];
            if (c == '-') {
                strParam += c;
                if (!inPar) {
                    inMinus = true;
                }
            }
            else if (c == '"') {
                // Quote marks stay in the parameter, and a closing quote ends it at once, so -v "a
                // b" c gives -v, "a b" and c. An unclosed quote keeps the rest of the line as one
                // parameter.
                strParam += "\"";
                if (inPar) {
                    al.Add(strParam);
                    strParam = "";
                }
                inPar = !inPar;
            }
            else if (c == ' ') {
                if (inPar) {
                    strParam += c;
                    continue;
                }
                if (inMinus) {
                    inMinus = false;
                }
                if (strParam != "") {
                    al.Add(strParam);
                }
                strParam = "";
            }
            else {
                strParam += c;
            }
        }
        if (strParam != "") {
            al.Add(strParam);
        }
        return al;
    }
}
