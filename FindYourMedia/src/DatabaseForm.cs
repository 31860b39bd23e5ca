/*
 * Edits the list of folders that feed the media database, kept in a file with one folder per line,
 * where a leading "#" marks a disabled folder. Each folder becomes a check button held both in the
 * container and in alFolder, and its checked state means enabled. Saving writes the list back, and
 * create or update passes the checked folders to Database.
 */
using SyreTro;
using MiBibGtk;
using System;
using System.Collections;
using System.IO;
using Gtk;

internal class DatabaseForm: Fenster {

  internal static string title = "Database";
  internal static void Start() {
    Application.Init();
    new DatabaseForm();
    Application.Run();
  }

  private ArrayList alFolder = new ArrayList();
  private string file = SysInfo.IniFile(SysInfo.DirFilePart);

  private CheckButton chbAll = new CheckButton("all");

  private VBox cnt = new VBox();

  private DatabaseForm(): base(title, Var.icon) {
    Init();
    Load();
    ShowAll();
  }

  private void Add_Clicked(object obj, System.EventArgs args) {
    string dir = Dialogs.GetFolder("add folder", this, false);
    if (dir != "")
      AddFolder(dir);
  }

  private void All_Toggled(object o, System.EventArgs args) {
    foreach (CheckButton cb in alFolder)
      cb.Active = chbAll.Active;
  }
  
  private void AddFolder(string dir) {
    // Empty lines are ignored, which also keeps Substring(0, 1) from throwing on an empty string.
    if (dir == "")
      return;
    
    bool active = true;
    // A line such as "# /music" becomes an unchecked box labelled "/music", matching how Save
    // writes a disabled folder as "# " plus its label.
    if (dir.Substring(0, 1) == "#") {
      active = false;
      dir = dir.Substring(1, dir.Length-1);
      dir = dir.Trim();
    }
    
    CheckButton cb = new CheckButton(dir);
    cb.Active = active;
    cnt.Add(cb);
    alFolder.Add(cb);
    cb.Show();
  }

  private void Create_Clicked(object obj, System.EventArgs args) {
    Update(true);
  }

  private void Edit_Clicked(object obj, System.EventArgs args) {
    ProcessStart.ExecuteFile(file);
  }
  
  private void Init() {
    Add(cnt);
    Button button;
    
    HBox hbox = new HBox();
    cnt.Add(hbox);
        
    button = new Button("Add folder");
    button.Clicked += new EventHandler(Add_Clicked);
    hbox.Add(button);

    button = new Button("Edit list");
    button.Clicked += new EventHandler(Edit_Clicked);
    hbox.Add(button);
    
    button = new Button("Load list");
    button.Clicked += new EventHandler(Load_Clicked);
    hbox.Add(button);
    
    button = new Button("Save list");
    button.Clicked += new EventHandler(Save_Clicked);
    hbox.Add(button);

    button = new Button("Create database");
    button.Clicked += new EventHandler(Create_Clicked);
    hbox.Add(button);
    
    button = new Button("Update database");
    button.Clicked += new EventHandler(Update_Clicked);
    hbox.Add(button);
    
    chbAll.Toggled += new EventHandler(All_Toggled);
    cnt.Add(chbAll);
  }

  private void Load_Clicked(object obj, System.EventArgs args) {
    // Walks backwards so removing from alFolder does not disturb the indexes still to visit; each
    // box leaves the container and is disposed before the file is read again.
    for (int i = alFolder.Count - 1; i >= 0; i--) {
      CheckButton cb = (CheckButton)alFolder[i];
      cnt.Remove(cb);
      alFolder.Remove(cb);
      cb.Dispose();
    }
    Load();
  }
  
  /// <summary>
  /// Loading always checks the "all" box before the folders are added, so its toggle handler
  /// leaves folders read as disabled unchecked.
  /// </summary>
  private void Load() {
    ArrayList al = InOut.File2ArrayList(file, false);
    
    chbAll.Active = true;

    foreach (string dir in al)
      AddFolder(dir);
  }
  
  private void Save_Clicked(object obj, System.EventArgs args) {
    try {
      // The file is deleted first because each line is then appended through Log.Add; if deletion
      // throws, nothing is written and the old file stays.
      File.Delete(file);
    }
    catch (Exception e) {
      Message(MessageType.Error, e.Message);
      return;
    }

    foreach (CheckButton cb in alFolder) {
      string line = "";
      
      if (!cb.Active)
        line += "# ";
      
      line += cb.Label;
      SyreTro.Log.Add(file, line, false);
    }
  }
  
  private void Update(bool create) {
    string errors = "";
    string confirm = "please comfirm\n\n";
    if (create)
      confirm += "- DROP DATABASE\n\n";
    
    ArrayList al = new ArrayList();
    // Only checked folders are collected, and each is tested for existence before anything
    // changes, so one missing directory stops the whole run.
    foreach (CheckButton cb in alFolder) {
      if (cb.Active) {
        al.Add(cb.Label);
        confirm += "- update " + cb.Label + "\n";
        if (! Directory.Exists(cb.Label))
          errors += "directory does not exist: " + cb.Label + "\n";
      }
    }
    
    if (errors != "") {
      Message(MessageType.Error, errors);
      return;
    }
    
    if (! DialogForm.YesNo(this, "confirm", confirm))
      return;

    // For create, the database is dropped and recreated first, and the same flag is passed on to
    // UpdateFromArrayList.
    if (create) {
      Database.Drop(false);
      Database.Create();
    }
    
    errors = Database.UpdateFromArrayList(al, false, create);
    
    // A non-empty return counts as failure and offers to open the error log.
    if (errors != "") {
      if (DialogForm.YesNo(this, "Show log?", "errors occured, show log?"))
        ProcessStart.Execute(Mvar.logError);
    }
    else
      Message("done");
  }

  private void Update_Clicked(object obj, System.EventArgs args) {
    Update(false);
  }
  
}
