using Gtk;
using MiBibGtk;

/// <summary>
/// Help "?" -> Info: the program's name, its about text and its version.
/// </summary>
internal class InfoWindow: Fenster {

  private InfoWindow(): base(Var.programNameBoth, Var.icon) {
    VBox bx = new VBox(false, (int)Var.space);
    bx.BorderWidth = Var.space;
    Add(bx);
    bx.Add(new Label(Var.programAboutWithContact));
    bx.Add(new Label("Version " + Mvar.Version));
    ShowAll();
  }

  internal static void Start() {
    Application.Init();
    new InfoWindow();
    Application.Run();
  }

}
