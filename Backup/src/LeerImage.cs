using System;
using System.IO;
using Gtk;
using MiBibGtk;

/// <summary>
/// Erstellt ein Image nur mit Strukturen.
/// </summary>
internal class LeerImage {
	private Explorer explorer1;
	private Explorer explorer2;
	private string strMainFolder;

	public LeerImage(Explorer explorer1, Explorer explorer2) {
		this.explorer1=explorer1;
		this.explorer2=explorer2;
		MainForm.mf.CursorWait();
		if (!CreateMainFolder()) return;
		if (!Copy()) return;
		MainForm.mf.CursorClear();
		MainForm.mf.Message("Leeres Image von "+explorer1.Folder+" erfolgreich nach "+explorer2.Folder+Path.DirectorySeparatorChar+strMainFolder+" erstellt.");
	}

	/// <summary>
	/// Erstellt dasImage
	/// </summary>
	private bool Copy() {
		foreach (CheckButton cb in explorer1.aCheckButton) {
			if (cb.Active) {
				// A separator is added here and again inside DirectoryCopy, so the source path
				// holds a doubled separator.
				if (!DirectoryCopy(explorer1.Folder+Path.DirectorySeparatorChar, cb.Label,
				explorer2.Folder+Path.DirectorySeparatorChar+strMainFolder)) return(false);
			}
		}
		return(true);
	}

	/// <summary>
	/// Erstellt die Directories vom Image. Kopiert nicht die Files. Es werden leere Files erstellt.
	/// </summary>
	private bool DirectoryCopy(string strSourcePath, string strSourceFolder, string strDestinationPath) {
		string strSourceDirectory=strSourcePath+Path.DirectorySeparatorChar+strSourceFolder;
		if (!Directory.Exists(strSourceDirectory)) {
			MainForm.mf.Message(MessageType.Warning, "Das Verzeichnis "+strSourceDirectory+" existiert nicht.");
			return(false);
		}
		// Ends in a separator because file names are appended to it directly below.
		string strDestinationDirectory=strDestinationPath+Path.DirectorySeparatorChar+strSourceFolder+Path.DirectorySeparatorChar;
		Directory.CreateDirectory(strDestinationDirectory);
		string[] aFiles=Directory.GetFiles(strSourceDirectory);
		foreach (string strFile in aFiles) {
			// Creates a zero-length file with the same name, keeping the structure without the
			// data.
			File.Create(strDestinationDirectory+Path.GetFileNameWithoutExtension(strFile)+Path.GetExtension(strFile)).Close();
		}
		string[] aDirectories=Directory.GetDirectories(strSourceDirectory);
		foreach (string strDirectory in aDirectories) {
			string[] astrTemp=strDirectory.Split(Path.DirectorySeparatorChar);
			// The result of the recursive call is ignored, so only the top folder decides the
			// return value.
			DirectoryCopy(strSourceDirectory, astrTemp[astrTemp.Length-1], strDestinationDirectory);
		}
		return(true);
	}

	/// <summary>
	/// Erstellt das oberste Verzeichnis des leeren Images in der Zielstruktur (zum Beispiel x:\Leeres Image c 2006-11-18 (10.14.13_123)).
	/// </summary>
	private bool CreateMainFolder() {
		DateTime now=DateTime.Now;
		// The name holds the first character of the source path, a separator as '_', and the time
		// down to milliseconds, e.g. "Leeres Image c 2006-11-18 (10.14.13_123)", so repeated runs
		// get separate folders.
		strMainFolder="Leeres Image "+explorer1.Folder.Substring(0,1).Replace(Path.DirectorySeparatorChar,'_')+" "+now.Year+"-"+Zweistellig(now.Month)+"-"
			+Zweistellig(now.Day)+" ("+Zweistellig(now.Hour)+"."+Zweistellig(now.Minute)+"."+Zweistellig(now.Second)+"_"+now.Millisecond+")";
		try {
			Directory.CreateDirectory(explorer2.Folder+Path.DirectorySeparatorChar+strMainFolder);
			return(true);
		} catch(Exception Ex) {
			MainForm.mf.Message(MessageType.Error, Ex.Message);
			return(false);
		}
	}

	/// <summary>
	/// Pads single digits, e.g. 7 becomes "07".
	/// </summary>
	private string Zweistellig(int i) {
		string ret=i.ToString();
		if (ret.Length==1) ret="0"+ret;
		return(ret);
	}
}
