/*
 * Scrolling column of a folder's images, cover first, sized to the visible width. Update rebuilds
 * the container and a one-column table of ImageButtons for a new path, and the size handler
 * rescales every button when the viewport changes. A right click shows the folder menu.
 */
using Gtk;
using Gdk;
using SyreTro;
using System;
using System.Collections;
using System.IO;

internal class FolderImages: VBox {

  private int max;
  private ScrolledWindow sw;
  private Table tbl;
  private int number;
  private Menu menu = new Menu();
  private string lastPath = "";
  private VBox cnt = new VBox();
  private string[] imageOrder = new string[] {
    SyreTro.Ini.GetString("CoverName"),
    "back.jpg",
    "cd.jpg",
    "tracks.jpg"
  };
  private int lastMaxX = -1;
  private int lastMaxY = -1;
  
  internal FolderImages(): base() {
    Init();
    CreateContainer();
    CreateTable(1);
  }
  
  private static AttachOptions ao = AttachOptions.Fill;

  private void CreateContainer() {
    if (sw != null) {
      // The old viewport width is kept in max and becomes the starting size of the next buttons;
      // on the first call there is no old window, so max stays 0.
      max = MaxX();

      try {
        foreach (ImageButton ib in tbl)
          ib.Dispose();
      }
      catch {
      }

      cnt.Remove(sw);
      sw.Dispose();
      sw = null;
    }

    sw = new ScrolledWindow();
    sw.SizeAllocated += new SizeAllocatedHandler(sw_SizeAllocated);
    cnt.PackStart(sw, true, true, 0);
  }
  
  private int MaxX() {
    return (int)sw.Hadjustment.PageSize;
  }

  private int MaxY() {
    return (int)sw.Vadjustment.PageSize;
  }
  
  private void sw_SizeAllocated(object o, SizeAllocatedArgs args) {
    try {
      Gui.gui.pc.TestLabel(2, sw.VScrollbar.Visible.ToString());
    }
    catch {
    }
    
    int px = MaxX();
    int py = MaxY();
    
    if (px < 1 || py < 1)
      return;
    
    // Buttons are square, so number * px estimates the content height. When it reaches the page
    // height before the vertical scrollbar shows, px shrinks by the scrollbar allowance, but not
    // below py / number. Example: 4 images, px 300, py 800 and an allowance of 20 give mayX 280
    // and minX 200, so px becomes 280.
    int allN = number * px;
    if (allN >= py && !sw.VScrollbar.Visible) {
      int mayX = px - GuiVar.approxScrollbar;
      int minX = number <= 0 ? 0 : py / number;
      px = mayX <= minX ? minX : mayX;
      if (px < 1)
        px = 1;
    }

    Gui.gui.pc.TestLabel(0, px.ToString());
    Gui.gui.pc.TestLabel(1, py.ToString());
    
    // Unchanged sizes skip the rescale.
    if (px == lastMaxX && py == lastMaxY)
      return;

    lastMaxX = px;
    lastMaxY = py;

    foreach (ImageButton ib in tbl)
      ib.Update(px, px);
  }
  
  internal void sw_SizeAllocated_update() {
    // Reapplies the last computed width without recomputing it.
    foreach (ImageButton ib in tbl)
      ib.Update(lastMaxX, lastMaxX);
  }
  
  private void CreateTable(uint rows) {
    number = (int)rows;
    tbl = new Table(rows, 1, false);
    sw.AddWithViewport(tbl);
  }
  
  private void Init() {
    Add(cnt);
  }
  
  protected override bool OnButtonPressEvent(Gdk.EventButton eb) {
    if (eb.Button == 3) {
      menu.Popup();
      return true;
    }
    else
      return base.OnButtonPressEvent(eb);
  }

  private ArrayList Sort(string path, string[] files) {
    ArrayList alOld = new ArrayList();
    foreach (string file in files) {
      if (Ext.Path2Typ(file) == Ext.Typen.image)
        alOld.Add(file);
    }
        
    ArrayList alNew = new ArrayList();
    // Order is the configured cover name, back.jpg, cd.jpg, tracks.jpg, then the remaining images
    // in the order GetFiles returned them; non-images are dropped.
    foreach (string file in imageOrder)
      SortCheck(ref path, file, ref alOld, ref alNew);
  
    foreach (string file in alOld)
      alNew.Add(file);
    
    return alNew;
  }
  
  private void SortCheck(
    ref string path, string file,
    ref ArrayList alOld, ref ArrayList alNew
  ) {
    string l = path + "/" + file;
    // Matches path + "/" + file against the full paths from GetFiles.
    if (!alOld.Contains(l))
      return;
    alNew.Add(l);
    alOld.Remove(l);
  }
  
  internal void Update(string path) {
    // The same path is a no-op, so pictures and menu are rebuilt only on change.
    if (path == lastPath)
      return;
    
    UpdatePictures(path);
    ShowAll();
    
    lastPath = path;
    menu = Menus.Folder(path, Img.Cover(path));
    menu.ShowAll();
  }

  private void UpdatePictures(string path) {
    CreateContainer();

    string[] files;
    try {
      files = Directory.GetFiles(path);
    }
    catch {
      // An unreadable folder leaves the fresh scrolled window empty.
      return;
    }
    
    ArrayList al = Sort(path, files);
    
    ArrayList pictures = new ArrayList();
    int i = 0;
    int lim = Gui.gui.sc.Limit;
    foreach (string file in al) {
      ImageButton ib = new ImageButton(
        false, true, i++ < lim, max, max, file
      );
      pictures.Add(ib);
    }
    
    CreateTable((uint)pictures.Count);
    
    for (i = 0; i < pictures.Count; i++)
      tbl.Attach(
        (ImageButton)pictures[i],
        0, 1, (uint)i, (uint)(i + 1),
        ao, ao, 0, 0
      );
  }
  
}
