/*
 * Opens a Gtk window that edits one file. The constructor reads the file's lines through InOut and
 * joins them into the TextView. The save handler splits the buffer on newlines and writes those
 * lines back. Start initialises Gtk and blocks in the main loop.
 */
using System.Collections;
using Gtk;
using SyreTro;
using MiBibGtk;

/// <summary>
/// Shows a text file for editing; the save button writes the text back to the file.
/// </summary>
internal class EditForm: Fenster {

  private string file;
  private TextView tv = new TextView();

  private EditForm(string file): base(file, Var.icon) {
    this.file = file;
    SetDefaultSize(600, 480);

    VBox bx = new VBox();
    Add(bx);

    Button button = new Button(Stock.Save);
    button.Clicked += new System.EventHandler(Save_Clicked);
    bx.PackStart(button, false, false, 0);

    ScrolledWindow sw = new ScrolledWindow();
    sw.Add(tv);
    bx.PackStart(sw, true, true, 0);

    ArrayList al = InOut.File2ArrayList(file, false, false);
    // The cast is needed because ToArray(Type) returns a plain Array, while string.Join takes a
    // string[].
    tv.Buffer.Text = string.Join("\n", (string[])al.ToArray(typeof(string)));
    ShowAll();
  }

  internal static void Start(string file) {
    Application.Init();
    new EditForm(file);
    Application.Run();
  }

  private void Save_Clicked(object o, System.EventArgs args) {
    InOut.ArrayList2File(new ArrayList(tv.Buffer.Text.Split('\n')), file);
  }

}
