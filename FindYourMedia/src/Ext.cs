/*
 * Sorts file paths into Typen values by their lowercased extension, then maps those types to
 * catalogue decisions, ini programs and Gtk menu icons. Path2Type is the one classifier: Add2MySql
 * calls it directly, and Path2Program reaches it through Path2Typ. Any extension it does not list
 * is printed and logged to a text file under Var.strPathDat before it returns unknown.
 * Typ2StockImage picks a stock id for the types it knows and hands the rest to Typ2Image, which
 * loads a png for browser and video. No state is kept between calls.
 */
using System;
using System.IO;
using SyreTro;

internal class Ext {
    /// <summary>
    /// Path2Type never returns All, Album or folder, so these values only arrive when a caller
    /// passes a type in directly.
    /// </summary>
    internal enum Typen {
        All,
        Album,
        audio,
        broken,
        browser,
        executable,
        folder,
        image,
        info,
        link,
        none,
        other,
        playlist,
        text,
        unknown,
        video,
        wave
    }

    public Ext() {
    }

    /// <summary>
    /// True only for the types whose program is meant to come from the ini file.
    /// </summary>
    internal static bool ProgramIsDefinedInIni(Typen typ) {
        return typ == Typen.image ||
              typ == Typen.video ||
              typ == Typen.browser ||
              typ == Typen.text;
    }

    /// <summary>
    /// Decides which files get catalogued. other, executable, none and unknown are left out.
    /// </summary>
    internal static bool Add2MySql(string path) {
        // Any call can write to the unhandled-types log as a side effect, because an unlisted
        // extension is logged inside Path2Type before the method returns false.
        Typen typ = Path2Type(path);
        return
            typ == Typen.audio ||
            typ == Typen.broken ||
            typ == Typen.browser ||
            typ == Typen.image ||
            typ == Typen.info ||
            typ == Typen.link ||
            typ == Typen.playlist ||
            typ == Typen.text ||
            typ == Typen.video ||
            typ == Typen.wave;
    }

    /// <summary>
    /// For example, "photo.JPG" resolves to image and so to the ImageProgram ini value, while
    /// "clip.avi" resolves to video and gives "".
    /// </summary>
    internal static string Path2Program(string path) {
        return Typ2Program(Path2Typ(path));
    }

    /// <summary>
    /// Only image has an ini lookup here, so every other type gives an empty string, including the
    /// video, browser and text types that ProgramIsDefinedInIni reports as true.
    /// </summary>
    private static string Typ2Program(Typen typ) {
        if (typ == Typen.image) {
            return Ini.GetString("ImageProgram");
        }

        return "";
    }

    /// <summary>
    /// A non-private entry point onto the private Path2Type, with the same result and the same
    /// logging side effect.
    /// </summary>
    internal static Typen Path2Typ(string path) {
        return Path2Type(path);
    }

    /// <summary>
    /// Matching is case-insensitive because the extension is lowercased first. A path with no
    /// extension gives "", which falls into Typen.none.
    /// </summary>
    private static Typen Path2Type(string path) {
        string ext = Path.GetExtension(path);
        // For example, "Song.MP3" yields ".MP3", which becomes ".mp3" and is matched as audio
        // below. ToLower uses the current culture.
        ext = ext.ToLower();
        
        if (ext == ".mp3" || ext == ".wma") {
            return Typen.audio;
        }
        
        if (ext == ".m3u") {
            return Typen.playlist;
        }
        
        if (ext == ".bmp" ||
            ext == ".gif" ||
            ext == ".hpi" ||
            ext == ".ico" ||
            ext == ".j31" ||
            ext == ".jpeg" ||
            ext == ".jpg" ||
            ext == ".jps" ||
            ext == ".pcd" ||
            ext == ".png" ||
            ext == ".tif") {
            return Typen.image;
        }
        
        if (ext == ".cue" ||
            ext == ".info" ||
            ext == ".log" ||
            ext == ".nfo" ||
            ext == ".txt") {
            return Typen.text;
        }
        
        if (ext == ".htm" || ext == ".html") {
            return Typen.browser;
        }
        
        if (ext == ".link") {
            return Typen.link;
        }
        
        if (ext == ".avi" ||
            ext == ".divx" ||
            ext == ".mov" ||
            ext == ".mp4" ||
            ext == ".mpeg" ||
            ext == ".mpg" ||
            ext == ".swf" ||
            ext == ".vob" ||
            ext == ".wmv") {
            return Typen.video;
        }
        
        if (ext == ".broken" ||
            ext == ".fehlt" ||
            ext == ".kaputt" ||
            ext == ".missing" ||
            ext == ".search") {
            return Typen.broken;
        }
        
        if (ext == ".awt" ||
            ext == ".naja" ||
            ext == ".suche") {
            return Typen.info;
        }
        
        // FLAC, OGG, APE, AIF and MIDI files land in other here rather than in audio, so Add2MySql
        // leaves them out of the catalogue.
        if (ext == ".ape" ||
            ext == ".asf" ||
            ext == ".aif" ||
            ext == ".doc" ||
            ext == ".dot" ||
            ext == ".flac" ||
            ext == ".mid" ||
            ext == ".ogg" ||
            ext == ".pdf" ||
            ext == ".pps" ||
            ext == ".ram" ||
            ext == ".rtf" ||
            ext == ".xls"
            ) {
            return Typen.other;
        }

        if (ext == ".bat" ||
            ext == ".dll" ||
            ext == ".exe" ||
            ext == ".ini" ||
            ext == ".lnk" ||
            ext == ".scr"
            ) {
            return Typen.executable;
        }

        // WAV files get their own wave type instead of audio. Both types are catalogued, but
        // Typ2StockImage gives them different icons.
        if (ext == ".wav") {
            return Typen.wave;
        }

        if (ext == "" ||
            ext == ".css" ||
            ext == ".dat" ||
            ext == ".db" ||
            ext == ".hm0" ||
            ext == ".hmp" ||
            ext == ".js" ||
            ext == ".stu" ||
            ext == ".zip"
            ) {
            return Typen.none;
        }

        // Any extension not listed here is printed and appended to unhandled_datatypes.txt. A
        // failed write only prints its message, so the method still returns unknown.
        Console.WriteLine("Ext.Typ '" + ext+"' is not handled (" + path + ").");
        try {
            bool append=true;
            // The file is opened in append mode on every call. Meeting the same unlisted extension
            // again adds another "ext - path" line, and nothing removes duplicates.
            StreamWriter sw=new StreamWriter(
                                   Var.strPathDat + "/unhandled_datatypes.txt",
                                   append,
                                   System.Text.Encoding.Default);
            sw.WriteLine(ext+" - "+path);
            sw.Close();
        }
        catch(Exception e) {
            Console.WriteLine(e.Message);
        }

        
        return Typen.unknown;
    }

    /// <summary>
    /// Only browser and video have their own picture under img. Every other type gets the question
    /// icon.
    /// </summary>
    private static Gtk.Image
           Typ2Image(Typen typ) {
        string
            file;
            
        if (typ == Typen.browser) {
            file="browser";
        }
        else if (typ == Typen.video) {
            file="video";
        }
        else {
            return new Gtk.Image(
                       Gtk.Stock.DialogQuestion,
                       Gtk.IconSize.Menu);
        }

        // The picture path is built as Var.strPathDat + "/img/" + the name chosen above + ".png",
        // for example "/img/video.png".
        return new Gtk.Image(Var.strPathDat
                                + "/img/" + file + ".png");
    }

    /// <summary>
    /// Types with no case here fall through to Typ2Image, so browser and video get file icons and
    /// anything else gets the question icon.
    /// </summary>
    internal static Gtk.Image Typ2StockImage(Typen typ) {
        string
            str="";
            
        // Index 3 of the chosen di array is passed to Gtk.Image below as a stock id, at menu icon
        // size.
        if (typ == Typen.Album) {
            str = di.album[3];
        }
        else if (typ == Typen.audio) {
            str = di.play[3];
        }
        else if (typ == Typen.broken) {
            // Broken files show the delete stock icon, none shows the question icon, and text
            // shows the select-font icon.
            str = Gtk.Stock.Delete;
        }
        else if (typ == Typen.executable) {
            str = di.exe[3];
        }
        else if (typ == Typen.folder) {
            str = di.folder[3];
        }
        else if (typ == Typen.image) {
            str = di.image[3];
        }
        else if (typ == Typen.none) {
            str = Gtk.Stock.DialogQuestion;
        }
        else if (typ == Typen.text) {
            str = Gtk.Stock.SelectFont;
        }
        else {
            return Typ2Image(typ);
        }
        return new Gtk.Image(
                   str,
                   Gtk.IconSize.Menu);
    }
}
