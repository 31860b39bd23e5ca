using Gtk;

namespace MiBibGtk
{
  public class Dialogs {
	  public Dialogs()
	  {
	  }
	  
	  public static string GetFolder(string title, Gtk.Window window, bool endWithDirectorySeparatorChar) {
		string ret="";
		using (FileChooserDialog fcd = new FileChooserDialog (title,	window, FileChooserAction.SelectFolder,	Stock.Ok, ResponseType.Ok,	Stock.Cancel, ResponseType.Cancel)) {
			// On cancel, or OK with no folder selected, the result stays empty.
			if (fcd.Run()==(int)ResponseType.Ok && fcd.Filename!=null)
				ret=fcd.Filename;
			fcd.Destroy ();
		}
		// An empty or cancelled result stays empty.
		if (endWithDirectorySeparatorChar && ret!="") {
			ret +=	System.IO.Path.DirectorySeparatorChar;
			// Collapses a doubled separator, e.g. a chosen root "/" plus the appended one gives
			// "//" and then "/".
			ret =ret.Replace("" + System.IO.Path.DirectorySeparatorChar +
						System.IO.Path.DirectorySeparatorChar,
						"" + System.IO.Path.DirectorySeparatorChar); // remove DSC duplicates
		}
		return ret;
	  }
  }
}
