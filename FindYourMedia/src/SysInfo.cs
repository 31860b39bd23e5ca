/*
 * Detects the platform from the directory separator and builds paths for it, turning slashes into
 * backslashes on Windows.
 */
using System.Diagnostics; // process
using System.IO;

using SyreTro; // Ini

class SysInfo{
  public SysInfo(){}

  internal static bool   Unix        {get{return Path.DirectorySeparatorChar == '/';}}

  internal static string DirFilePart = "dir";
  internal static string IniFilePart = "ini";
  internal static string IniFile(string name){
    // Example on Linux: name "ini" gives strPathDat + "/inilin.txt"; strPathDat already ends with
    // "/", so the path has a double slash.
    string file = Var.strPathDat +"/"+ name + ((!Unix) ? "win" : "lin") +".txt";
    file = PathTreatment(file);
    return file;
  }

  internal static string PathTreatment(string str){
    return (!Unix) ? str.Replace('/','\\') : str;
  }

  internal static string XnView(){
    return (!Unix) ? "C:\\Programme\\XnView\\xnview.exe" : "xnview";
  }
}
