/*
 * Builds a clickable row with a media type icon and a left-aligned name, storing the target path
 * in the widget Name so a left click opens it and a right click pops up a folder or file menu.
 */
using Gtk;
using SyreTro;

internal class ButtonPlus: Button {

  // Variablen
  private Menu menu;
  
  // Hauptprogramm

  internal ButtonPlus(bool cover, Ext.Typen typ, string name, string path)
    : base() {
    HBox hbox = new HBox();

    hbox.PackStart(
      Ext.Typ2StockImage(typ),
      false, false, 0u
    );

    Label label = new Label(name);
    label.Justify = Justification.Left;
    label.Xalign = 0;
    hbox.PackStart(label, false, true, Mvar.padding);
    
    Add(hbox);
    
    // The shared static handler reads the path back from Name, so Name must hold the path.
    base.Clicked += ehButtonUsed;
    Name = path;
    
    if (typ == Ext.Typen.folder)
      menu = Menus.Folder(path, Img.Cover(path));
    else
      menu = Menus.File(typ, path);

    if (menu != null)
      menu.ShowAll();
  }

  // Events

  protected override bool OnButtonPressEvent(Gdk.EventButton eb) {
    if (eb.Button == 3 && menu != null) {
      menu.Popup();
      return true;
    }
    else
      return base.OnButtonPressEvent(eb);
  }
  
  internal static System.EventHandler ehButtonUsed =
    new System.EventHandler(Button_Used);
  internal static void Button_Used(object obj, System.EventArgs args) {
    Button button = (Button)obj;
    // Buttons whose Name equals either no-result placeholder value open nothing.
    if (button.Name != View.imgNoResult1 &&
        button.Name != View.imgNoResult2
    )
      ProcessStart.Execute(button.Name);
  }
  
}
