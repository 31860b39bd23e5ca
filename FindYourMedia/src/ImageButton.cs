using Gtk;

/// <summary>
/// A button with a picture fitted into its cell: the cover of a folder, or one picture file. Where
/// there is no picture it shows the name of the folder or file instead.
/// </summary>
internal class ImageButton: Button {

  private bool cover;
  private bool load;
  private string path;
  private Menu menu;

  internal ImageButton(bool cover, bool file, bool load, int xmax, int ymax, string path)
    : base() {
    this.cover = cover;
    this.load = load;
    this.path = path;

    base.Clicked += ButtonPlus.ehButtonUsed;
    Name = path;

    if (file)
      menu = Menus.File(Ext.Typen.image, path);
    else
      menu = Menus.Folder(path, Img.Cover(path));
    menu.ShowAll();

    Update(xmax, ymax);
  }

  protected override bool OnButtonPressEvent(Gdk.EventButton eb) {
    if (eb.Button == 3) {
      menu.Popup();
      return true;
    }
    else
      return base.OnButtonPressEvent(eb);
  }

  /// <summary>
  /// Fits the picture anew into xmax by ymax less the button's frame; a picture that is not loaded,
  /// missing or has no room yet gives the name.
  /// </summary>
  internal void Update(int xmax, int ymax) {
    Gdk.Pixbuf p = null;
    int frame = 2 * Gui.FrameWidth();
    if (load && xmax > frame && ymax > frame)
      p = Img.FitIn(cover, path, xmax - frame, ymax - frame);

    if (Child != null) {
      Widget w = Child;
      Remove(w);
      w.Destroy();
    }

    if (p != null)
      Add(new Image(p));
    else
      Add(new Label(Peculiar.Substitute(System.IO.Path.GetFileName(path))));
    Child.Show();
  }

}
