/*
 * Factory helpers that build GTK buttons from an image resource, a pixbuf, a stock id, text or a
 * descriptor array. Each of these paths ends in Get, which attaches whichever of the clicked,
 * pressed and released handlers are non-null and sets the widget Name.
 */
using Gtk;
using System;

internal class Buttons {

  public Buttons() {
  }

  private static Button Get(
    string name, Button o,
    EventHandler clicked, EventHandler pressed, EventHandler released
  ) {
    // Null handlers are skipped, so callers pass null for events they do not need.
    if (clicked != null)
      o.Clicked += clicked;
    if (pressed != null)
      o.Pressed += pressed;
    if (released != null)
      o.Released += released;
    o.Name = name;
    
    return o;
  }

  private static Button GetByImage(
    string name, Image image,
    EventHandler clicked, EventHandler pressed, EventHandler released
  ) {
    Button button = new Button(image);
    return Get(name, button, clicked, pressed, released);
  }

  private static Button GetByPixbuf(
    string name, Gdk.Pixbuf pixbuf,
    EventHandler clicked, EventHandler pressed, EventHandler released
  ) {
    return GetByImage(
      name, new Image(pixbuf), clicked, pressed, released
    );
  }

  internal static Button GetByResource(
    string name, string resource,
    EventHandler clicked, EventHandler pressed, EventHandler released
  ) {
    Gdk.Pixbuf pb = Resource.GetPixbuf(resource);
    return GetByPixbuf(name, pb, clicked, pressed, released);
  }

  internal static Button GetBy_di(
    string[] di,
    EventHandler clicked, EventHandler pressed, EventHandler released
  ) {
    Image i = new Image();
    // The descriptor array supplies the name at index 0, the tooltip at index 1 and the stock id
    // at index 3; index 2 is not read here.
    i.Stock = di[3];

    new Tooltips().SetTip(i, di[1], null);

    return GetByImage(di[0], i, clicked, pressed, released);
  }

  internal static Button GetByStock(
    string name, string stock,
    EventHandler clicked, EventHandler pressed, EventHandler released
  ) {
    Image image = new Image();
    image.Stock = stock;
    return GetByImage(name, image, clicked, pressed, released);
  }

  internal static Button GetByText(
    string name, string text,
    EventHandler clicked, EventHandler pressed, EventHandler released
  ) {
    Button button = new Button(text);
    return Get(name, button, clicked, pressed, released);
  }

  /// <summary>
  /// Unlike the other builders, these two set no Name and attach no handlers, so callers wire
  /// Clicked themselves.
  /// </summary>
  internal static Button LevelUp() {
    return new Button(Resource.Typ2Image("level-up"));
  }
  
  internal static Button Options() {
    return new Button(Resource.Typ2Image("options"));
  }

}
