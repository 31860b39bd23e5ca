/*
 * Checks that This_Delete writes place and size as four lines to the ini file and that a second
 * Fenster reads them back as its default size.
 */
using System.IO;
using MiBibGtk;
using Xunit;

public class FensterTest {
	[Fact]
	public void GeometrySavedOnCloseIsRestored() {
		Gtk.Application.Init();
		string file = Path.Combine(Helper.Temp("fenster"), "geometry.ini");
		Fenster f = new Fenster("first", "none.ico");
		Assert.NotEqual("", f.AppearanceFromFile(file));
		f.Move(30, 40);
		f.Resize(320, 210);
		f.ShowAll();
		// Pumps events so the move and resize take effect before they are saved.
		while (Gtk.Application.EventsPending())
			Gtk.Application.RunIteration();
		f.This_Delete(null, null);
		Assert.Equal(new string[] { "30", "40", "320", "210" }, File.ReadAllLines(file));

		Fenster g = new Fenster("second", "none.ico");
		Assert.Equal("", g.AppearanceFromFile(file));
		Assert.Equal(320, g.DefaultWidth);
		Assert.Equal(210, g.DefaultHeight);
		g.Destroy();
	}
}
