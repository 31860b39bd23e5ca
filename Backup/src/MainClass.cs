/*
 * Program entry point; Main only hands control to MainForm.Start.
 */
using Gtk;
using MiBibGtk;

class MainClass {
	public MainClass() {
	}

	public static void Main(string[] args) {
		MainForm.Start();
	}
}
