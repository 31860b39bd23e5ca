using Gtk;
using MiBibGtk;

/// <summary>
/// A window that keeps its place and size in example-window.ini of the temp folder, with a button that asks for a
/// folder and shows the answer.
/// </summary>
class Example {
	static void Main() {
		Application.Init();
		Fenster f = new Fenster("MiBibGtk example", "");
		System.Console.WriteLine("AppearanceFromFile: '" + f.AppearanceFromFile(System.IO.Path.GetTempPath() + "example-window.ini") + "'");
		Button b = new Button("Choose a folder");
		b.Clicked += delegate {
			string answer = "no folder";
			if (DialogForm.YesNo(f, "Folder", "Choose a folder?"))
				answer = Dialogs.GetFolder("Choose a folder", f, true);
			f.Message("answer: " + answer);
		};
		f.Add(b);
		f.ShowAll();
		Application.Run();
	}
}
