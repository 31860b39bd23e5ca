/*
 * Window for one album folder that shows the folder's derived name, a value from Rnd, its path and
 * its main directory name from the database, and lets the user rename or move the folder. lastPath
 * holds the current folder. Each successful rename or move updates it and refills the fields
 * through Update.
 */
using Gtk;
using SyreTro;
using MiBibGtk;
using System.IO;

internal class DirEditWindow: Fenster {

  private string lastPath;
  private uint y;
  private AttachOptions ao = AttachOptions.Shrink;
  private Box bx = new VBox();
  private Entry folder = new Entry();
  private Entry main = new Entry();
  private Entry name = new Entry();
  private Entry path = new Entry();
  private Entry rnd = new Entry();
  private Table table = new Table(6, 2, false);
  
  private DirEditWindow(string path): base(path, Var.icon) {
    lastPath = path;
    Init();
    Update();
  }
  
  internal static void Start(string path) {
    Application.Init();
    new DirEditWindow(path);
    Application.Run();
  }
  
  private void Init() {
    Move(
      SyreTro.Ini.GetInt("StartPositionLeft"),
      SyreTro.Ini.GetInt("StartPositionTop")
    );
    
    SetDefaultSize(900, 600);
    
    Add(bx);

    TableInit();
    
    ButtonBox bb = new HButtonBox();
    bb.BorderWidth = Var.space;
    bb.Layout = ButtonBoxStyle.Spread;
    bb.Spacing = (int)Var.space;
    bx.Add(bb);
    Button button;

    button = Buttons.LevelUp();
    button.Clicked += new System.EventHandler(LevelUp_Clicked);
    bb.Add(button);
        
    button = new Button("_move");
    button.Clicked += new System.EventHandler(Move_Clicked);
    bb.Add(button);

    button = new Button("_rename");
    button.Clicked += new System.EventHandler(Rename_Clicked);
    bb.Add(button);

    button = new Button("_rename and exit");
    button.Clicked += new System.EventHandler(RenameAndExit_Clicked);
    bb.Add(button);

    ShowAll();
  }

  private void LevelUp_Clicked(object o, System.EventArgs ea) {
    // Opens a new window on the parent folder through Start.
    Start(System.IO.Path.GetDirectoryName(lastPath));
  }

  private void Move_Clicked(object o, System.EventArgs ea) {
    string source = System.IO.Path.GetDirectoryName(lastPath) + "/" + folder.Text;
    // Renames in place first when the folder field was edited, so the later move uses the new
    // name.
    if (lastPath != source)
      Rename_Clicked(null, null);
    
    string dir = Dialogs.GetFolder("move to", this, false);
    if (dir == "")
      return;
    
    source = dir + "/" + folder.Text;
    // On failure RenameFolder has already shown the message, and the database is left unchanged.
    string error = RenameFolder(lastPath, source);
    if (error != "")
      return;
    
    // After a move, the album row at the new path gets the dir_id that Dir.Path2Id gives for it;
    // the path is escaped with MySqlHelper before being placed in quotes.
    new SyreTro.MySql3(
      Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
      "UPDATE album SET dir_id=" + Dir.Path2Id(source) +
      " WHERE path=\"" +
      global::MySql.Data.MySqlClient.MySqlHelper.EscapeString(source) + "\""
    ).Close();
  }
  
  private void Rename_Clicked(object o, System.EventArgs ea) {
    string dest = System.IO.Path.GetDirectoryName(lastPath) + "/" + folder.Text;
    RenameFolder(lastPath, dest);
  }

  private void RenameAndExit_Clicked(object o, System.EventArgs args) {
    Rename_Clicked(o, args);
    This_Delete(null, null);
  }

  private string RenameFolder(string source, string dest) {
    // Returns the error text from Rename.Folder, where empty means success; lastPath changes only
    // on success.
    string error = Rename.Folder(source, dest);
    if (error != "")
      Message(MessageType.Error, error);
    else {
      lastPath = dest;
      Update();
    }
    return error;
  }

  /// <summary>
  /// Each call fills one row, with the label in column 0 and the entry in column 1, then advances
  /// y, so the call order sets the row order.
  /// </summary>
  private void TableAttach(string text, ref Entry entry, bool editable) {
    uint x = 0;
    Label label = new Label(text);
    table.Attach(
      label,
      x, x + 1,
      y, y + 1,
      ao, ao, 0, 0
    );

    x++;
    entry.IsEditable = editable;
    table.Attach(
      entry,
      x, x + 1,
      y, y + 1
    );
    y++;
  }
  
  private void TableInit() {
    table.BorderWidth = Var.space;
    
    table.RowSpacing = Var.space;
    table.ColumnSpacing = Var.space;
    
    bx.Add(table);
    
    // Only the folder entry is editable; the other rows show derived values.
    TableAttach(di.rnd[1], ref rnd, false);
    TableAttach("folder", ref folder, true);
    TableAttach("name", ref name, false);
    TableAttach("path", ref path, false);
    TableAttach("main", ref main, false);
  }

  private void Update() {
    folder.Text = System.IO.Path.GetFileName(lastPath);
    
    path.Text = lastPath;
    
    string n = Peculiar.Substitute(lastPath);
    // n is passed by reference, so the name row shows it as Rnd.Check left it.
    rnd.Text = Rnd.Check(ref n).ToString();
    name.Text = n;

    Album album = new Album(lastPath);
    main.Text = SyreTro.MySql3.Id2Text(
      Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
      "dir", "name", album.dir_id
    );
  }
  
}
