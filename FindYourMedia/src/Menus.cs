/*
 * Builds Gtk popup menus whose items are closures over a path. Folder offers playing, queueing,
 * showing tracks or the cover, opening externally and renaming. File chooses its items by
 * Ext.Typen and sends albums to Folder along with their cover. Each item's label is the second
 * element of its di array.
 */
using Gtk;

/// <summary>
/// The right-click menus of folders and files; each item runs what the program already does.
/// </summary>
internal class Menus {

  internal static Menu Folder(string path, string cover) {
    Menu menu = new Menu();
    // Each delegate captures path and cover, so the items still work after this method returns;
    // Gui.gui must exist by the time a view item is chosen.
    Item(menu, di.play_folder, delegate { Player.PlayFolder(false, path); });
    Item(menu, di.enq_folder, delegate { Player.PlayFolder(true, path); });
    Item(menu, di.showTracks, delegate { Gui.gui.view.UpdateFromDirectory(path); });
    Item(menu, di.showImage, delegate { Gui.gui.view.ShowImage(true, cover); });
    Item(menu, di.openExtDir, delegate { ProcessStart.ExecuteFile(path); });
    Item(menu, di.openExtImg, delegate { ProcessStart.ExecuteFile(cover); });
    Item(menu, di.rename_folder, delegate { DirEditWindow.Start(path); });
    return menu;
  }

  /// <summary>
  /// Returns null for the types that ProcessStart does not open.
  /// </summary>
  internal static Menu File(Ext.Typen typ, string path) {
    if (typ == Ext.Typen.Album)
      return Folder(path, Img.Cover(path));

    if (typ == Ext.Typen.executable || typ == Ext.Typen.info || typ == Ext.Typen.none ||
        typ == Ext.Typen.unknown || typ == Ext.Typen.broken)
      return null;

    Menu menu = new Menu();
    if (typ == Ext.Typen.audio) {
      Item(menu, di.play, delegate { ProcessStart.Execute(ProcessStart.Actions.play, path); });
      Item(menu, di.enq, delegate { ProcessStart.Execute(ProcessStart.Actions.enq, path); });
      Item(menu, di.edit, delegate { ProcessStart.Execute(ProcessStart.Actions.edit, path); });
    }
    else if (typ == Ext.Typen.image) {
      Item(menu, di.showImage, delegate { Gui.gui.view.ShowImage(true, path); });
      Item(menu, di.xnview, delegate { ProcessStart.ExecuteFile(SysInfo.XnView(), path); });
    }
    else {
      Item(menu, di.openExtFile, delegate { ProcessStart.ExecuteFile(path); });
      Item(menu, di.openStandApp, delegate { ProcessStart.ExecuteFile("", path); });
    }
    return menu;
  }

  /// <summary>
  /// Here di is the parameter, which hides the di class; its index 1 is the label text.
  /// </summary>
  private static void Item(Menu menu, string[] di, System.EventHandler activated) {
    MenuItem item = new MenuItem(di[1]);
    item.Activated += activated;
    menu.Append(item);
  }

}
