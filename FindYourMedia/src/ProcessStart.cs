/*
 * Opens a path according to the type Ext.Path2Typ reports and the chosen action. Audio goes to the
 * song editor or to Player. Playlists and other files go to a system opener. Types with an ini
 * program go to that program, and a folder is shown or edited inside the program. Executable,
 * info, none and unknown types that are not folders, and any unlisted type, are not opened; a
 * message is shown instead.
 */
using System;
using System.Diagnostics;  // Process
using System.IO;
using SyreTro; // InOut, Ini

class ProcessStart{
  internal enum Actions  {edit, enq, play};

  public ProcessStart(){  }

  /// <summary>
  /// The action comes from the GUI's current setting.
  /// </summary>
  internal static void  Execute(string path){
    Execute(Gui.gui.sc.Actions, path);
  }
  internal static void  Execute(Actions action, string path){
    Ext.Typen ty = Ext.Path2Typ(path); 

    if      (ty == Ext.Typen.audio){
      if (action == Actions.edit){SingEditWindow.Start(path);}
      else{Player.PlayFile(action != Actions.play, path);}
    }else if (ty == Ext.Typen.playlist  
           || ty == Ext.Typen.other){
      ExecuteFile(path);
      
    }else if (Ext.ProgramIsDefinedInIni(ty)){
      // The key is built from the enum names, so type image with action play reads
      // "program_image_play".
      string pg = Ini.GetString("program_"+ty+"_"+action);
      Console.WriteLine("program="+pg);
      // The value "fym" for images shows the picture in the program's own view instead of starting
      // a process.
      if (pg == "fym" && ty == Ext.Typen.image){
        Gui.gui.view.ShowImage(true, path);
        return;
      }
      ExecuteFile(pg, path);
    }else{
      if (ty == Ext.Typen.executable
       || ty == Ext.Typen.info
       || ty == Ext.Typen.none
       || ty == Ext.Typen.unknown){
        // These types can also describe folders, so an existing directory is opened inside the
        // program rather than refused.
        if (Directory.Exists(path)){
          ExecuteFolder(action, path);
        }else{
          Output.Message(path+" is executable data or a link, it will not be opened for sake of security");  
        }
        return;
      }
      
      Output.Message(path+" is unknown data, it will not be opened for sake of security"
                         +"\n\ninform your administrator if you want this file-type to be handled");
    }
  }

  /// <summary>
  /// Only on Unix is a program looked up per file; otherwise the empty name lets the next overload
  /// pick one.
  /// </summary>
  internal static void  ExecuteFile(string path){
    string pg = "";
    if (SysInfo.Unix){pg = Ext.Path2Program(path);}
    ExecuteFile(pg, path);
  }

  internal static void  ExecuteFile(string program, string path){
    try{
      // The path is quoted after separator treatment so spaces keep it one argument, also when it
      // is started directly.
      path = SysInfo.PathTreatment(path);
      path = Quote(path);

      if (program == ""){        // windows users without declaration of the program in FYM.conf
        program = StartProcessCommand();
      }

      if (program != ""){
        Process.Start(program, path);
      }else{
        Process.Start(path);     // windows
      }
    }catch(Exception e){
      Gui.gui.Message("program="+program +"\npath="+path, e); 
    }
  }

  internal static void  ExecuteFolder(Actions action, string path){
    if (action == Actions.edit){DirEditWindow.Start(path);}
    else{Gui.gui.view.UpdateFromDirectory(path);}
  }

  /// <summary>
  /// Chosen from the ini keys OS and Desktop. Any combination not listed returns "", which makes
  /// ExecuteFile start the path directly.
  /// </summary>
  private static string StartProcessCommand(){
    string os = Ini.GetString("OS");

    if (os == "Linux"){
      string de = Ini.GetString("Desktop");
      if      (de == "Gnome")       {return "gnome-open";}
      else if (de == "KDE")         {return "kfmclient exec";}
      else if (de == "FreeDesktop") {return "xdg-open";}   // belonging to desktop group but cooperative
    }else if (os == "Windows"){
      return "";  // under windows command not necessary
    }else if (os == "MacOS_X"){
      return "open";
    }
    return "";
  }

  private static string Quote(string path)
  {
      char c = '"';
      return c + path + c;
  }
}
