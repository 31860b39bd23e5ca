/*
 * Shows the result of a SELECT in its own window. The caller supplies a ListStore whose field
 * types match the types array, together with column expressions, headers and a FROM clause in the
 * same order. The constructor lays out the window, and FetchData then creates the tree view and
 * its columns, builds and runs the query, and appends one store row per result row. Start runs its
 * own GTK initialisation and main loop around the new window.
 */
using Gdk;
using Gtk;

using System;
using System.Collections.Specialized; //NameValueCollection
using System.IO;

class MySqlQueryForm : MiBibGtk.Fenster {

	ListStore store;
	string[] cols;
	string[] headers;
	string[] types;
	string query;
	TreeView treeView;

	ScrolledWindow scrolledWindow = new ScrolledWindow();
	VBox bx = new VBox();
	VBox cnt = new VBox();

	static string title = "Query";

	/// <summary>
	/// Init must run before FetchData, which adds the tree view to the scrolled window that Init
	/// packs.
	/// </summary>
	MySqlQueryForm(ListStore store, string[] cols, string[] headers, string[] types, string query) : base(MySqlQueryForm.title, Var.icon) {
		this.cols = cols;
		this.headers = headers;
		this.types = types;
		this.query = query;
		this.store = store;
		this.Init();
		this.FetchData();
		SetDefaultSize(800, 640);
		this.ShowAll();
	}

	static internal void Start(ListStore store, string[] cols, string[] headers, string[] types, string query) {

		Gtk.Application.Init ();
		new MySqlQueryForm(store, cols, headers, types, query);
		Gtk.Application.Run ();
	}

	/// <summary>
	/// A type other than bool, int or string gets no column, but its index is still used, so later
	/// columns stay aligned with store fields. Only text columns are sortable.
	/// </summary>
	void AddColumn(int number, string header, string type) {
		System.Console.WriteLine("number " + number + " type " + type);
		TreeViewColumn column;
		if(type == "bool") {
			CellRendererToggle rendererToggle = new CellRendererToggle();
			rendererToggle.Toggled += ItemToggled;
			rendererToggle.Active = false;
			rendererToggle.Activatable = true;
			rendererToggle.Visible = true;
			column = new TreeViewColumn(
				header,
				rendererToggle,
				new object[] {"active", number}
			);
			column.Sizing = TreeViewColumnSizing.Fixed;
			column.FixedWidth = 50;
		} else if(type == "int" || type == "string") {
			CellRendererText rendererText = new CellRendererText();
			column = new TreeViewColumn(
				header,
				rendererText,
				new object[] {"text", number}
			);
			column.SortColumnId = number;
		} else return;
		treeView.AppendColumn(column);
	}
	void AddColumns() {
		for(int i = 0; i < this.types.Length; i++) {
			AddColumn(i, this.headers[i], this.types[i]);
		}
	}

	void FetchData() {
		SyreTro.MySql3 mysql = null;
		try {

			treeView = new TreeView(store);
			treeView.RulesHint = true;

			AddColumns();

			scrolledWindow.Add(treeView);

			//create MySql-Query string
			query = "SELECT " +
				string.Join(", ", this.cols) + " " +
				this.query;
			this.bx.PackStart(new Label(query), false, false, 0);

			mysql = new SyreTro.MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user, query);

			// If the connection did not open, the window keeps the query label and an empty table.
			if(!mysql.open) return;

			//SELECT aa, bb, cc, etc
			//FROM xx
			while (mysql.r.Read())
			{
				TreeIter iter = store.Append();

				for (int i = 0; i < this.cols.Length; i++)
				{
					if(this.types[i] == "bool") {
						// Bool and string values are read by column name. Int values are read by
						// position and parsed from their text.
						store.SetValue (iter, i, (bool) mysql.r[this.cols[i]]);
					} else if(this.types[i] == "int") {
						store.SetValue (iter, i, Int32.Parse(mysql.r[i].ToString()));
					} else if(this.types[i] == "string") {
						store.SetValue (iter, i, (string)mysql.r[this.cols[i]]);
					} else {
						// An unknown type leaves that store field at its default.
						System.Console.WriteLine("cast missing for " + this.types[i]);
					}
				}
			}

			// Any exception writes its message and closes the connection, and the window still
			// shows whatever rows were added.
			mysql.Close();

		} catch(Exception e) { System.Console.WriteLine(e.Message); if(mysql != null) mysql.Close(); }
	}
	void Init() {

		this.Add(cnt);


		cnt.Add(bx);

		//liste
		scrolledWindow.ShadowType = ShadowType.EtchedIn;
		scrolledWindow.SetPolicy (PolicyType.Automatic, PolicyType.Automatic);

		bx.PackStart(scrolledWindow, true, true, 0);
	}
	/// <summary>
	/// Flips store field 0 of the clicked row, whichever bool column was clicked.
	/// </summary>
	void ItemToggled( object o, ToggledArgs args ) {

		System.Console.WriteLine("args.Path: " + args.Path);

		TreeIter iter;

		if(store.GetIterFromString(out iter, args.Path)) {

			bool val = (bool) store.GetValue(iter, 0);
			System.Console.WriteLine("toggled {0} with value {1}", args.Path, val);
			store.SetValue(iter, 0, !val);
		}
	}
}
