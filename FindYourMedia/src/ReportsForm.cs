/*
 * Shows a small window of report buttons, each opening a MySqlQueryForm with a fixed query. One
 * button lists the directory table, and the others count rows in the song, album and random
 * tables. Button_Clicked tells buttons apart by Name, which Init sets to the same string as the
 * label. The three entries below hold sample SELECT statements as text only.
 */
using Gdk;
using Gtk;

using System;
using System.Collections.Specialized; //NameValueCollection

class ReportsForm : MiBibGtk.Fenster {

	VBox cnt = new VBox();

	static internal string title = "Reports";

	/// <summary>
	/// Each string is both a button label and the button's Name, which Button_Clicked matches
	/// against.
	/// </summary>
	string	dirs = "Verzeichnisse";
	string	sings = "Sings";
	string	singsRnd = "Sings RND";
	string	albums = "Albums";
	string	albumsRnd = "Albums RND";

	ReportsForm() : base(ReportsForm.title, Var.icon) {
		this.Init();
		this.SetDefaultSize(600, 480);
		this.ShowAll();
	}

	void Button_Clicked(System.Object obj, System.EventArgs args) {
		Button b = (Button) obj;
		ListStore store;
		string[] cols;
		string[] headers;
		string query;
		string[] types;
		// The ListStore field types must line up with the types array entry by entry. For this
		// report that is string, int, int, int, string for name, albums, sings, rnd and path.
		if(b.Name == this.dirs) {
			cols    = new string[]{"name","albums","sings","rnd","path"};
			headers = new string[]{"name","albums","sings","rnd","path"};
			query = "FROM dir";
			types = new string[]{"string", "int", "int", "int", "string"};
			store = new ListStore (typeof (string), typeof (int), typeof (int), typeof (int), typeof (string));
		} else if(b.Name == this.sings) {
			// A single aggregate expression yields a one-row, one-column table.
			cols    = new string[]{"COUNT(id)"};
			headers = new string[]{"sings"};
			query = "FROM sing";
			types = new string[]{"int" };
			store = new ListStore (typeof (int) );
		} else if(b.Name == this.singsRnd) {
			cols    = new string[]{"COUNT(dir_id)"};
			headers = new string[]{"COUNT(dir_id)"};
			query = "FROM random_sing";
			types = new string[]{"int" };
			store = new ListStore (typeof (int) );
		} else if(b.Name == this.albums) {
			cols    = new string[]{"COUNT(id)"};
			headers = new string[]{"COUNT(id)"};
			query = "FROM album";
			types = new string[]{"int" };
			store = new ListStore (typeof (int) );
		} else if(b.Name == this.albumsRnd) {
			cols    = new string[]{"COUNT(dir_id)"};
			headers = new string[]{"COUNT(dir_id)"};
			query = "FROM random_album";
			types = new string[]{"int" };
			store = new ListStore (typeof (int) );
		} else {
			//prevent warning
			return;
		}
		// Opens the query window through its Start, which calls GTK initialisation and Run again.
		MySqlQueryForm.Start(store, cols, headers, types, query);
	}

	void Init() {

		this.Add(cnt);

		VBox vbox = new VBox();
		cnt.Add(vbox);

		Button b;

		b = new Button(this.dirs);
		b.Clicked += new EventHandler(Button_Clicked);
		b.Name = this.dirs;
		vbox.Add(b);

		b = new Button(this.sings);
		b.Clicked += new EventHandler(Button_Clicked);
		b.Name = this.sings;
		vbox.Add(b);

		b = new Button(this.singsRnd);
		b.Clicked += new EventHandler(Button_Clicked);
		b.Name = this.singsRnd;
		vbox.Add(b);

		b = new Button(this.albums);
		b.Clicked += new EventHandler(Button_Clicked);
		b.Name = this.albums;
		vbox.Add(b);

		b = new Button(this.albumsRnd);
		b.Clicked += new EventHandler(Button_Clicked);
		b.Name = this.albumsRnd;
		vbox.Add(b);

		// The entries can be edited but are not read anywhere.
		Entry e = new Entry();
		e.Text = "SELECT type, COUNT(type) FROM sing GROUP BY type;";
		vbox.Add(e);

		e = new Entry();
		e.Text = "SELECT rnd, COUNT(rnd) FROM sing GROUP BY rnd;";
		vbox.Add(e);

		e = new Entry();
		e.Text = "SELECT rnd, COUNT(rnd) FROM album GROUP BY rnd;";
		vbox.Add(e);
	}

	static internal void Start() {

		// Initialises GTK and runs a main loop for this window.
		Gtk.Application.Init ();
		new ReportsForm();
		Gtk.Application.Run ();
	}
}
