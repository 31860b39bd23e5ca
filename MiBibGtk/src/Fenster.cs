/*
 * A top-level window that can restore its position and default size from a settings file and write
 * them back when it is closed, with helpers for a wait cursor and message boxes.
 * AppearanceFromFile must run first: it records the file and creates the IniMini object that
 * This_Delete later saves through. Closing the window quits the GTK main loop.
 */
using System;
using System.Collections;
using Gtk;
using GLib;
using Gdk;

namespace MiBibGtk
{
	public class Fenster:Gtk.Window
	{
		string saveOnExit="";
		SyreTro.IniMini im;
		
		public Fenster(string title, string icon) : base (title) {
			DeleteEvent+=new DeleteEventHandler (This_Delete);
			try {
				// A missing or unreadable resource leaves the window without this icon.
				Icon =new Pixbuf(this.GetType().Assembly.GetManifestResourceStream(icon));	
			} catch {}
		}
		
		public void CursorClear() {
			System.Console.WriteLine("CursorOff");
			this.GdkWindow.Cursor=null;
			Display.Sync();
		}
		public void CursorWait() {
			System.Console.WriteLine("CursorOn");
			this.GdkWindow.Cursor=new Cursor (Gdk.CursorType.Watch);
			Display.Sync();
		}
		
		
		public string AppearanceFromFile(string file) {
			saveOnExit=file;
			im=new SyreTro.IniMini(saveOnExit);
			im.Load();
			try {
				// Entries 0 to 3 are read as x, y, width and height, the same order This_Delete
				// writes them. A failed parse returns its message instead of throwing, and any
				// Move already done stays in effect.
				Move(Int32.Parse((string)im.val[0]), Int32.Parse((string)im.val[1]));
				SetDefaultSize(Int32.Parse((string)im.val[2]), Int32.Parse((string)im.val[3]));
				return "";
			} catch (Exception e) {
				return e.Message;
			}
		}
		
		public void Error(string message) {
			this.Message(MessageType.Error, message);
		}
		
		public void Message(string message) {
			this.Message(MessageType.Info, message);
		}
		
		public void Message(string message, Exception e) {
			Error(message + "\nexception=" + e);
		}
		
		public void Message(MessageType mt, string message) {
			MessageDialog box=new MessageDialog(this, DialogFlags.DestroyWithParent, mt, ButtonsType.Close, "{0}", message);
			try {
				box.Run();
				box.Hide();
			} finally {box.Dispose();}
		}
		
		public void This_Delete(object o, DeleteEventArgs args) {
			if (saveOnExit!="") {
				int x,y;
				this.GetPosition(out x, out y);
				int w,h;
				this.GetSize(out w, out h);
				System.Console.WriteLine("pos: "+x+", "+y);
				System.Console.WriteLine("size: "+w+", "+h);
				System.Collections.ArrayList toSave=new System.Collections.ArrayList();
				toSave.Add(""+x);toSave.Add(""+y);
				toSave.Add(""+w);toSave.Add(""+h);
				im.Save(toSave);
			}
			this.Hide();
			this.Destroy();
			if (args!=null) args.RetVal=true;
			Gtk.Application.Quit();
		}
	}
}
