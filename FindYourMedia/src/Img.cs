/*
 * Loads images from files or embedded resources as Gdk pixbufs and scales them. A path flagged as
 * a cover has the configured cover file name appended by Cover. The named sizes (Big, Medium,
 * Mini, Small, Thumb, User, Button) scale to a fixed width and derive the height from the aspect
 * ratio. Max and FitIn instead fit the image inside a width-by-height box. The file-based loaders
 * return null when a file cannot be read.
 */
using System;
using System.Reflection; //to read ressource 
using Gdk;

class Img {
	/// <summary>
	/// Target widths in pixels for the named sizes; xmax and ymax bound the box used by Max.
	/// </summary>
	internal static int big      = 735;
	internal static int button   = 24;
	internal static int medium   = 650;
	internal static int mini     = 50;
	internal static int small    = 161;
	internal static int thumb    = 120;
	internal static int xmax     = 1000;
	internal static int ymax     = 735;
	/// <summary>
	/// File name read from the ini and appended to a folder path by Cover.
	/// </summary>
	internal static string folder = SyreTro.Ini.GetString("CoverName");

	//paths
	internal static string Cover(string path)  { return path + '/' + folder; }
	//primitives
	internal static Gdk.Pixbuf FitIn(bool cover, string path, int xmax, int ymax) {

		return FitIn(cover ? Img.Cover(path) : path, xmax, ymax);
	}
	/// <summary>
	/// Tries the full width first and falls back to the full height if that would be too tall, so a
	/// smaller image is enlarged. For example, 2000x1000 in 1000x735 gives height 500, so 1000x500.
	/// For 1000x2000, the height 2000 exceeds 735, so the width becomes floor(735 / 2) = 367,
	/// giving 367x735.
	/// </summary>
	internal static Gdk.Pixbuf FitIn(Gdk.Pixbuf p, int xmax, int ymax) {

		int newWidth = xmax;
		int newHeight = Width2Height(p.Width, p.Height, xmax);

		if(newHeight > ymax) {
			newHeight = ymax;
			newWidth = Height2Width(p.Width, p.Height, ymax);
		}

		return p.ScaleSimple(newWidth, newHeight, Gdk.InterpType.Nearest);
	}
	internal static Gdk.Pixbuf FitIn(string file, int xmax, int ymax) {

		Gdk.Pixbuf p;

		try {
			// A load failure returns null, so the scaling overload is never reached with a null
			// pixbuf.
			p = new Gdk.Pixbuf(file);
		} catch {
			return null;
		}

		return FitIn(p, xmax, ymax);
	}
	/// <summary>
	/// Returns null when the file cannot be loaded.
	/// </summary>
	internal static Gdk.Pixbuf Original(string path, bool cover, bool substitute) {

		if(cover) path = Cover(path);

		try {
			return new Gdk.Pixbuf(path);
		} catch {
			return null;
		}
	
	}
	static Gdk.Pixbuf Resize(string file, int newWidth, Gdk.InterpType it) {

		Gdk.Pixbuf p = Original(file, false, true);
		// A missing file propagates as null to every named-size caller.
		if(p == null) return null;
		return p.ScaleSimple(newWidth, Width2Height(p.Width, p.Height, newWidth), it);
	}
	static Gdk.Pixbuf Resize(int newWidth, Gdk.InterpType it, string resource) {

		Gdk.Pixbuf p = Resource.GetPixbuf(resource);
		return p.ScaleSimple(newWidth, Width2Height(p.Width, p.Height, newWidth), it);
	}
	/// <summary>
	/// Keeps the aspect ratio: an 800x600 image at width 120 gets height floor(120 / (800 / 600)) =
	/// 90. Both helpers return 0 when either source dimension is 0.
	/// </summary>
	static int Width2Height(int cx, int cy, int newWidth) {return cx * cy != 0 ? (int) Math.Floor((double) newWidth / ((double) cx / (double) cy)) : 0; }
	static int Height2Width(int cx, int cy, int newHeight) {return cx * cy != 0 ? (int) Math.Floor((double) newHeight  / ((double) cy / (double) cx)) : 0; }

	//complex
	internal static Gdk.Pixbuf Max(bool cover, string file) {return FitIn(cover, file, xmax, ymax); }
	internal static Gdk.Pixbuf Big      (bool cover, string file) {return Resize(cover ? Cover(file) : file, big,      Gdk.InterpType.Nearest); }
	/// <summary>
	/// Button scales with Hyper interpolation, while the file-based sizes use Nearest.
	/// </summary>
	internal static Gdk.Pixbuf Button   (string resource)         {return Resize(button, Gdk.InterpType.Hyper, resource); }
	internal static Gdk.Pixbuf Medium   (bool cover, string file) {return Resize(cover ? Cover(file) : file, medium,   Gdk.InterpType.Nearest); }
	internal static Gdk.Pixbuf Mini     (bool cover, string file) {return Resize(cover ? Cover(file) : file, mini,     Gdk.InterpType.Nearest); }
	internal static Gdk.Pixbuf Small    (bool cover, string file) {return Resize(cover ? Cover(file) : file, small,    Gdk.InterpType.Nearest); }
	internal static Gdk.Pixbuf Thumb    (bool cover, string file) {return Resize(cover ? Cover(file) : file, thumb,    Gdk.InterpType.Nearest); }
	internal static Gdk.Pixbuf User     (bool cover, string file, int width) {return Resize(cover ? Cover(file) : file, width,    Gdk.InterpType.Nearest); }
}
