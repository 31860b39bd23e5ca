/*
 * Console and dialog output helpers. Message tries a GUI dialog through Gui.gui and falls back to
 * the console when that throws, for example when Gui.gui is null. The Offer methods print a
 * command's two parts with a separator.
 */
using System;

internal class Output {
    public Output() {
    }

    internal static void Clear() {
        // Pushes old text off the screen by printing 60 blank lines; the console buffer itself is
        // not cleared.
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

    /// <summary>
    /// Prints one asterisk per character of str, so Header underlines "Media" with "*****".
    /// </summary>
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
        // strA needs at least two elements, the command and its description, or indexing throws.
        Console.WriteLine(strA[0] + sep + strA[1]);
    }
    
    internal static void Offer2(string[] strA) {
        Offer(strA, "\t");
    }

    /// <summary>
    /// Same layout as Offer, with a leading dash that marks the entry as an option.
    /// </summary>
    internal static void OfferOption(string[] strA) {
        Console.WriteLine("-" + strA[0] + Var.sepOffer + strA[1]);
    }

    internal static void Text(string str) {
        Console.WriteLine(str);
    }
}
