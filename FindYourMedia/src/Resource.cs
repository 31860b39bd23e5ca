/*
 * Loads images by file name from the img folder under Var.strPathDat.
 */
using System;
using Gdk;
using Gtk;
using SyreTro;
using MiBibGtk;

class Resource {
	public Resource() {
		}

	internal static Gtk.Image Typ2Image(string type) {
		string file = "";
		if(type == "level-up")
			file = "level-up.png";
		else if(type == "options")
			file = "tux_config.png";
		else
			System.Console.WriteLine("Resource.Img type " + type + " unknown");
		// An unknown type is only logged, leaving the path ending at the folder itself.
		return new Gtk.Image(Var.strPathDat + "/img/" + file);
		}

	internal static Gdk.Pixbuf GetPixbuf(string file) {
		try {
			return new Gdk.Pixbuf(Var.strPathDat + "/img/" + file);
			}
		catch(Exception ex) {
			System.Console.WriteLine("Resource.Pxbf: " + ex.Message);
			return null;
			}
		}
	}
