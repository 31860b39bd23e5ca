/// <summary>
/// Turns a stored file or folder name back into display text. Underscores become spaces, and the
/// HTML-style entities, including the accented letters listed in Peculiars.iso, become their
/// characters.
/// </summary>
internal class Peculiar {
    public Peculiar() {
    }

    internal static string Substitute(string str) {
        str = str.Replace("_", " ");
        str = str.Replace("&colon;", ":");
        str = str.Replace("&quest;", "?");
        str = str.Replace("&prime;", "'");
        foreach(string[] strA in Peculiars.iso) {
            str = str.Replace(strA[1], strA[0]);
        }
        // &amp; is replaced last, so "&amp;auml;" ends as the literal "&auml;" and not as "ä".
        str = str.Replace("&amp;", "&");
        return str;
    }
}

internal class Peculiars {
    public Peculiars() {
    }

    /// <summary>
    /// Each pair holds the character first and the entity second; Substitute replaces element 1
    /// with element 0.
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
