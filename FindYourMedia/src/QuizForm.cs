/*
 * Builds a window with one row per path in the given list, each holding a number button, play,
 * enqueue and show buttons and a text entry, plus a top row acting on the whole list. Every
 * button's Name holds its row index, or -1 for the top row, and one shared handler parses it back
 * to pick the path and call Player; a separate toggle fills or clears all entries at once.
 */
using System;
using System.Collections;
using Gdk;
using Gtk;
using SyreTro;
using MiBibGtk;

class QuizForm : Fenster
	{
	/// <summary>
	/// Items are cast to string paths; entry[i] belongs to al[i], so both keep the same length.
	/// </summary>
	private ArrayList al;
	private Entry[] entry;
	private EventHandler ehButton_Clicked;
	private int buttonWidth = 80;

// GUI
	ScrolledWindow scrolledWindow;
	ToggleButton buttonShow;
	VBox cnt = new VBox(), cnt2 = new VBox();

// Create GUI
	internal QuizForm(ArrayList al) : base(QuizForm.title, Var.icon) {
		this.al = al;

// measure desktop
		int x, y, w, h;
		Gui.Rect(out x, out y, out w, out h);
		KeepBelow = true;

// init GUI
		Init();

// move and resize the window
		Move(x, y);
		// Width follows the allocation of another widget minus two frame widths; height comes from
		// the measured rect.
		Resize(Gui.gui.view.sw.Allocation.Width - 2 * Gui.FrameWidth(), h);
		ShowAll();
		KeepAbove = true;
		}

	internal static string title = di.rnd[1];
	internal static void Start(ArrayList al) {
		Gtk.Application.Init ();
		new QuizForm(al);
		Gtk.Application.Run();
		}

	private void AddButton(ref HBox container, int i, string text, bool fill) {
		Button b = new Button(text);
		if(fill)
			container.Add(b);
		else
			container.PackStart(b, false, false, 0);
		// ehButton_Clicked must already be set, which Init does before adding any button.
		b.Clicked += ehButton_Clicked;
		b.Name = i.ToString();
		b.WidthRequest = buttonWidth;
		}

	private void AddControls(int i) {
		HBox hbox = new HBox(false, 0);
		cnt2.PackStart(hbox, false, false, 0);
		AddButton(ref hbox, i, (i + 1).ToString(), false);
		AddButton(ref hbox, i, di.play[2], false);
		AddButton(ref hbox, i, di.enq[2],  false);
		AddButton(ref hbox, i, di.show[2], false);
		entry[i] = GetEntry();
		hbox.Add(entry[i]);
		}

	/// <summary>
	/// Dispatches on the button's label. The number button matches none of the texts, so it falls
	/// to the last branch and builds a playlist from row nr to the end of the list; show toggles
	/// the entry between the path and empty.
	/// </summary>
	private void Action(int nr, string text) {
		string path = (string) al[nr];
		if(text == di.enq[2])
			Player.PlayFile(true, path);
		else if(text == di.play[2])
			Player.PlayFile(false, path);
		else if(text == di.show[2])
			entry[nr].Text = entry[nr].Text == "" ? path : "";
		else
			Player.CreatePlaylistFromArrayListPath(al, false, nr, al.Count);
		}

	private void Button_Clicked(object obj, EventArgs args) {
		Button b = (Button) obj;
		int i = int.Parse(b.Name);
		// Top row: All and Play both build one playlist of the whole list, while Enqueue queues
		// each path one at a time.
		if(i == -1) {
			if(b.Label == di.all[2])
				Player.CreatePlaylistFromArrayListPath(al, false, 0, al.Count);
			else if(b.Label == di.enq[2])
				for(int j = 0; j < al.Count; j++)
					Action(j, di.enq[2]);
			else if(b.Label == di.play[2])
				Player.CreatePlaylistFromArrayListPath(al, false, 0, al.Count);
			}
		else
			Action(i, b.Label);
		}

	private void Show_Clicked(object obj, EventArgs args) {
		for(int i = 0; i < al.Count; i++)
			entry[i].Text = (buttonShow.Active) ? (string) al[i] : "";
		}


	private Entry GetEntry() {
		return new Entry();
		}

	private void Init() {
		entry = new Entry[al.Count];

		ehButton_Clicked = new EventHandler(this.Button_Clicked);
		Add(cnt);

		HBox hbox = new HBox(false, 0);
		cnt.PackStart(hbox, false, false, 0);
		AddButton(ref hbox, -1, di.all[2], true);
		AddButton(ref hbox, -1, di.play[2], true);
		AddButton(ref hbox, -1, di.enq[2], true);

		buttonShow = new ToggleButton(di.show[2]);
		buttonShow.Clicked += new EventHandler(this.Show_Clicked);
		buttonShow.WidthRequest = buttonWidth;
		hbox.Add(buttonShow);

		scrolledWindow = new ScrolledWindow();
		cnt.PackStart(scrolledWindow, true, true, 0);
		scrolledWindow.AddWithViewport(cnt2);
		for(int i = 0; i < al.Count; i++)
			AddControls(i);
	}
}
