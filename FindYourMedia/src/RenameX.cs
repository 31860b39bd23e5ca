/*
 * Renames names under a folder by replacing one substring with another. Depending on the flags it
 * renames the folder's own name, its files, and recursively its subfolders. Moves and record
 * updates go through Rename. Each attempted rename and each error is written to a log file, and
 * error collects all error text. All the work happens inside the constructor.
 */
using System;
using System.IO;       // Directory.Move(),  File.Move()
using System.Collections;
using SyreTro; // InOut, Log, Out

class RenameX{
  internal string error = "";  
  /// <summary>
  /// Under the data folder; deleted and restarted by LogInit on every construction.
  /// </summary>
  internal string log = SysInfo.PathTreatment(Var.strPathDat + "/temp.txt");

  private bool files, folder, subfolder;
  private string path, replace, with;

  internal RenameX(bool files, bool folder, bool subfolder, string path, string replace, string with){
    this.files     = files;
    this.folder    = folder;
    this.subfolder = subfolder;
    this.path      = path;
    this.replace   = replace;
    this.with      = with;

    this.LogInit();

    // The whole rename runs here, so error is complete once the constructor returns.
    this.error += Folder(path);
  }

  private string File(string path, string source, string dest){
    LogAdd(source, dest);  // later reuse of log-file for possible update
    string ret = Rename.Sing(path +"/"+ source, path +"/"+ dest);
    if (ret != ""){LogAddError(ret);}
    return ret;
  }

  /// <summary>
  /// Only names that actually change are renamed. With replace "_" and with " ", "01_a.mp3" becomes
  /// "01 a.mp3", while a name without "_" is left alone.
  /// </summary>
  private string Files(string path){
    string ret = "";
    ArrayList alFiles = InOut.DirectoryFilesSorted(path);
    foreach (string str in alFiles){
      string name = Path.GetFileName(str);

      string name2 = name.Replace(this.replace, this.with);
      if (name != name2){
        ret += File(path, name, name2);
      }
    }

    return ret;
  }

  private string Folder(string path){
    string ret = "";

    if (this.folder){
      // Only the folder's own name is replaced, so parent folders stay as they are.
      string name  = Path.GetFileName(path);
      // Example: path "/m/a_b" with "_" replaced by " " gives "/m/a b".
      string name2 = path.Substring(0, path.Length - name.Length) + name.Replace(this.replace, this.with);

      if (path != name2){
        LogAdd(path, name2);
        ret += Rename.Folder(path, name2);
        // After success the new path is used for the file and subfolder passes; after a failure
        // the old path is kept.
        if (ret == ""){
          path = name2;
        }else{
          LogAddError(ret);
        }
      }
    }
    if (files){
      ret += Files(path);
    }

    if (this.subfolder){
      // Subfolders are listed after the rename, so they are found under the new name; each one
      // goes through the same flags recursively.
      ArrayList alFolders = InOut.DirectoryFoldersSorted(false, path);
      foreach (string subname in alFolders){
        ret += Folder(subname);
      }
    }

    return ret;
  }

  private void LogAdd(string source, string dest){
    Log.Add(this.log, "");
    Log.Add(this.log, source);
    Log.Add(this.log, "->");
    Log.Add(this.log, dest);
  }
  private void LogAddError(string error){
    Log.Add(this.log, "ERROR - " + error);
  }

  /// <summary>
  /// A failure to delete the old log is added to error, and logging continues into the existing
  /// file.
  /// </summary>
  private void LogInit(){
    try{
      if (System.IO.File.Exists(log)){System.IO.File.Delete(log);}      
    }catch(Exception e){
      this.error += e.Message +"\n";
    }  
    Log.Add(this.log, "replace \"" + this.replace + "\" with \"" + this.with + "\"", true);
    Log.Add(this.log, "folder: " + this.path);
  }
}
