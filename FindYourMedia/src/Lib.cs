/// <summary>
/// Splits a string on a regular-expression separator into exactly length slots, padding with empty
/// strings and dropping parts beyond length.
/// </summary>
internal class Lib {
    public Lib() {
    }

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
                // Captured separators are skipped only when their text equals sep literally.
                if (str1 != sep) {
                    strA[i++] = str1;
                }
            }
        }
        return strA;
    }
}
