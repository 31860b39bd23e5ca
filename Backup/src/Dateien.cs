/*
 * Static helpers that copy one file only when the source is newer, copy a folder tree with an
 * optional write-time filter, and delete a folder tree. Paths are joined by plain string
 * concatenation, so the directory arguments of Aktualisieren and Kopieren must end with a
 * separator. Failures are printed to the console or shown with SyreTro.Message.Show. The copy
 * methods also return false on failure, while DirectoryDelete returns nothing and carries on past
 * entries it cannot delete.
 */
using System;
using System.IO;

class Dateien {
	public Dateien() {
	}

	/// <summary>
	/// Aktualisiert die Datei, falls die eine neuere Version existert.
	/// </summary>
	public static bool Aktualisieren(string strFileName, string strPathSource, string strPathDestination) {
		// A missing destination needs no time comparison and goes straight to a plain copy.
		if (!File.Exists(strPathDestination+strFileName)) {
			return Kopieren(strFileName, strPathSource, strPathDestination);
		}

		DateTime zeitSource;

		// If the source time cannot be read, the method returns false and leaves the destination
		// untouched.
		try {
			zeitSource=File.GetLastWriteTime(strPathSource+strFileName);
		} catch {
			System.Console.WriteLine("Die Datei "+strPathSource+strFileName+" kann nicht geöffnet werden.");
			return(false);
		}
		
		DateTime zeitDestination=File.GetLastWriteTime(strPathDestination+strFileName);
		// Only a strictly newer source replaces the destination. Equal or older times leave it as
		// it is and still count as success.
		if (zeitSource>zeitDestination) {
			try {
				// The old copy must go first, because Kopieren copies without overwrite and would
				// fail on an existing file.
				File.Delete(strPathDestination+strFileName);
			} catch {
				System.Console.WriteLine("Die alte Datei "+strPathDestination+strFileName+" kann nicht gelöscht werden.");
				return(false);
			}
			return Kopieren(strFileName, strPathSource, strPathDestination);
		}
		return true;
	}

	public static bool Kopieren(string strFileName, string strPathSource, string strPathDestination) {
		try {
			// File.Copy without the overwrite flag throws when the target already exists, so an
			// existing file ends in false here.
			File.Copy(strPathSource+strFileName, strPathDestination+strFileName);
			return true;
		} catch {
			System.Console.WriteLine("Die Datei "+strPathSource+strFileName+" kann nicht in das Verzeichnis "+strPathDestination+" kopiert werden.");
			return false;
		}

	}

	#region DirectoryCopy

	/// <summary>
	///  Erstellt aus strSource einen Ordner in strDest (enthält auch den letzten Ordner)
	/// </summary>
	public static bool DirectoryCopy(string strSource, string strDest) {
		// Splits strSource into its parent and last folder name, and keeps only the parent of
		// strDest. For example, "/a/b/c" and "/x/y/c" give "/a/b", "c" and "/x/y", so the copy
		// lands in "/x/y/c". A trailing separator on strSource would yield an empty folder name.
		string strSourcePath=Path.GetDirectoryName(strSource);
		string strSourceFolder=Path.GetFileName(strSource);
		string strDestinationPath=Path.GetDirectoryName(strDest);

		return DirectoryCopy(strSourcePath, strSourceFolder, strDestinationPath);
	}

	public static bool DirectoryCopy(string strSourcePath, string strSourceFolder, string strDestinationPath) {
		// With bCopyAllFiles true the cutoff time is never read, so DateTime.MinValue only fills
		// the slot.
		return DirectoryCopy(true, DateTime.MinValue, strSourcePath, strSourceFolder, strDestinationPath);
	}

	/// <summary>
	/// DirectoryCopy
	/// </summary>
	/// <param name="bCopyAllFiles">If true, copies all files, if false only files written after dateTimeCopyFilesWrittenAfter</param>
	public static bool DirectoryCopy(bool bCopyAllFiles, DateTime dateTimeCopyFilesWrittenAfter, string strSourcePath, string strSourceFolder, string strDestinationPath) {
		string strSourceDirectory=strSourcePath+Path.DirectorySeparatorChar+strSourceFolder;

		if (!Directory.Exists(strSourceDirectory)) {
			Console.WriteLine("Das Verzeichnis "+strSourceDirectory+" existiert nicht.");
			return false;
		}

		// The trailing separator lets file names be appended directly when copying.
		// CreateDirectory also builds missing parents and accepts an existing folder.
		string strDestinationDirectory=strDestinationPath+Path.DirectorySeparatorChar+strSourceFolder+Path.DirectorySeparatorChar;
		try {
			Directory.CreateDirectory(strDestinationDirectory);
		} catch(Exception Ex) {
			Console.WriteLine(Ex.Message);
			return false;
		}
		
		string[] aFiles=Directory.GetFiles(strSourceDirectory);
		foreach (string strFile in aFiles) {
			bool bCopy=true;
			// Files written before the cutoff are skipped. A file whose time equals the cutoff is
			// still copied.
			if (!bCopyAllFiles) {
				DateTime wt=File.GetLastWriteTime(strFile);
				if (wt<dateTimeCopyFilesWrittenAfter) {
					bCopy=false;
				}
			}
			if (bCopy) {
				try {
					// No overwrite, so one existing target file aborts the whole copy with false.
					// Files copied before it stay in place.
					File.Copy(strFile, strDestinationDirectory+Path.GetFileName(strFile));
				} catch (Exception e) {
					SyreTro.Message.Show("Die Datei '"+strFile+"' konnte nicht kopiert werden.\n\nDetails:\n\n"+e.Message, "Fehler");
					return false;
				}
			}
		}

		// Subfolders are handled after the files. Each recursion passes strDestinationDirectory as
		// the new parent, so the target nests one level deeper per level.
		string[] aDirectories=Directory.GetDirectories(strSourceDirectory);
		foreach (string strDirectory in aDirectories) {
			// The last segment after splitting is the subfolder name; a failing subfolder turns the
			// result false.
			string[] astrTemp=strDirectory.Split(Path.DirectorySeparatorChar);
			if (!DirectoryCopy(bCopyAllFiles, dateTimeCopyFilesWrittenAfter, strSourceDirectory, astrTemp[astrTemp.Length-1], strDestinationDirectory)) return false;
		}

		return true;
	}

	#endregion DirectoryCopy

	#region DirectoryDelete

	/// <summary>
	/// Löscht einen ganzen Ordner realtiv rekursiv
	/// </summary>
	public static void DirectoryDelete(string strPath) {
		// A missing folder is reported in a dialog and nothing is thrown.
		if (!Directory.Exists(strPath)) {
			SyreTro.Message.Show("Der Ordner "+strPath+" konnte nicht gefunden werden.", "Fehler");
			return;
		}

		// Children go first, because Directory.Delete without the recursive flag only removes an
		// empty folder.
		string[] aDirectories=Directory.GetDirectories(strPath);
		foreach (string strDirectory in aDirectories)
			DirectoryDelete(strDirectory);

		string[] aFiles=Directory.GetFiles(strPath);
		foreach (string strFile in aFiles) {
			try {
				// Attributes are reset to Normal so read-only files can be deleted. A failing file
				// is printed and the loop goes on.
				File.SetAttributes(strFile, FileAttributes.Normal);
				File.Delete(strFile);
			} catch(Exception Ex) {
				Console.WriteLine(Ex.Message);
			}
		}

		try {
			// If anything is still inside, Directory.Delete throws and only the message is
			// printed.
			File.SetAttributes(strPath, FileAttributes.Normal);
			Directory.Delete(strPath);
		} catch(Exception Ex) {
			Console.WriteLine(Ex.Message);
		}
	}

	#endregion DirectoryDelete
}
