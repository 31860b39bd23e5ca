/*
 * Shows a window with a column of buttons, one per list report, and sends each click to a static
 * Lists method chosen by the clicked button's name.
 */
using System;
using Gdk;
using Gtk;
using SyreTro;
using MiBibGtk;

class ListsForm : Fenster {
	internal static string title = "Lists";

	private VBox cnt = new VBox();

	/// <summary>
	/// Each text is both a button's label and its Name, and Button_Clicked compares Name against
	/// these same fields, so changing a text keeps label and dispatch in step.
	/// </summary>
	string albums         = "Liste aller Alben";
	string coversRelevant = "fehlende Cover (relevante)";
	string coversAll      = "fehlende Cover (alle)";
	string coversRandom   = "fehlende Cover (zufalls-relevante)";
	string sameSize       = "gleiche Größe";
	string sings          = "Liste aller Titel";

	private ListsForm() : base(ListsForm.title, Var.icon) {
		SetDefaultSize(600, 480);
		Init();
		// Runs after Init so the buttons added there are shown as well.
		ShowAll();
		}

	/// <summary>
	/// Initializes GTK, builds the window and blocks in the main loop until it quits.
	/// </summary>
	internal static void Start() {
		Gtk.Application.Init ();
		new ListsForm ();
		Gtk.Application.Run();
		}

	private void AddButton(string name) {
		Button b = new Button(name);
		b.Clicked += new EventHandler(this.Button_Clicked);
		b.Name = name;
		cnt.Add(b);
		}

	private void Button_Clicked(object obj, EventArgs args) {
		Button b = (Button) obj;
		if(b.Name == albums)
			Lists.Albums(false);
		else if(b.Name == DatabaseForm.title)
			DatabaseForm.Start();
		else if(b.Name == coversRelevant)
			Lists.CoversMissingShow("relevant");
		else if(b.Name == coversAll)
			Lists.CoversMissingShow("all");
		else if(b.Name == coversRandom)
			Lists.CoversMissingShow("random");
		else if(b.Name == sameSize)
			Lists.SameSize();
		else if(b.Name == sings)
			Lists.Albums(true);
		}

	private void Init() {
		Add(cnt);
		AddButton(albums);
		AddButton(sings);
		AddButton(coversRelevant);
		AddButton(coversAll);
		AddButton(coversRandom);
		AddButton(sameSize);
		}
	}
