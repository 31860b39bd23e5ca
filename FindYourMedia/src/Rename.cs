/*
 * Moves files and folders on disk, then updates the matching database records through Sing and
 * Album. Results are returned as text: "" means success, and any other text is the collected error
 * messages. Once error text has been collected, no further moves are attempted at that level.
 */
using System;
using System.IO;       // Directory.Move(),  File.Move()
using MySql.Data.MySqlClient;
using SyreTro; // InOut, MySql3

class Rename{
  public Rename(){}

  /// <summary>
  /// Refuses at once if dest exists. Otherwise it creates dest, moves each file and recursively
  /// each subfolder, and removes source only when nothing failed. Only then is the album record for
  /// source pointed at dest.
  /// </summary>
  internal static string Folder(string source, string dest){  // used only in Rename
    string ret = "";
    try{
      if (Directory.Exists(dest)){return "folder exists\n";}
      Directory.CreateDirectory(dest);

      string [] files = Directory.GetFiles(source);
      foreach (string file in files){
        if (ret == ""){
          string source2 = MySql3.PathTreatment(file);
          string dest2   = dest + "/" + Path.GetFileName(source2);

               Console.WriteLine(source2);
          Console.WriteLine(dest2);

          ret += Sing(source2, dest2);
        }
      }

      string [] folders = Directory.GetDirectories(source);
      foreach (string folder in folders){
        if (ret == ""){
          string source2 = MySql3.PathTreatment(folder);
          string dest2   = dest + "/" + Path.GetFileName(source2);

               Console.WriteLine(source2);
          Console.WriteLine(dest2);

          ret += Folder(source2, dest2);
        }
      }

      if (ret == ""){
        // Without the recursive flag, Directory.Delete removes only an empty directory and throws
        // otherwise; the message ends up in ret.
        Directory.Delete(source);
      }
    }catch(Exception e){
      ret += e.Message +"\n";
    }

    if (ret != ""){ return ret;}

    Album a = new Album(source);

    Console.WriteLine("exists="+a.exists);
    Console.WriteLine("source "+source);
    Console.WriteLine("dest   "+dest);
    Console.WriteLine("");

    if (a.exists){ return a.Update(dest); }

    return "";
  }

  /// <summary>
  /// Never overwrites: an existing dest returns "file exists" without moving.
  /// </summary>
  private static string MoveFile(string source, string dest){
    string ret = "";
    try{
      if (File.Exists(dest)){return "file exists";}
      File.Move(source, dest);
    }catch(Exception e){
      ret += e.Message +"\n";
    }
    return ret;
  }

  /// <summary>
  /// The database row is changed only after the move succeeded; a file with no row still counts as
  /// success.
  /// </summary>
  internal static string Sing(string source, string dest){ // used only in Rename
    string ret = MoveFile(source, dest);
    if (ret != ""){ return ret;}

    Sing s = new Sing(source);
    return (s.exists) ? s.Update(dest) : "";
  }
}
