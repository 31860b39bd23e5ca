/*
 * Shows albums or songs, given as lists of ids, in a scrollable tree view. Each row of the store
 * holds a selection flag, the id, a cover pixbuf and up to four text fields. Three standard
 * columns (toggle, hidden id, cover) are built once. Further text columns are titled from a
 * sequence string in which each character picks a heading from di. UpdateTreeView clears the rows,
 * rebuilds the extra columns only when the list type or sequence changes, and then fills rows
 * according to the type. Ticking a row writes the change through to Selection under the current
 * type.
 */
using System;
using System.Collections; //ArrayList

using Gtk;
	//TreeIter, TreeModel, ListStore, TreeView, TreeViewColumn, CellRendererText, CellRendererPixbuf
using Gdk;
	//pixbuf

class List : ScrolledWindow
{
	/// <summary>
	/// The current type decides which fill routine runs and which Selection set toggles go to.
	/// </summary>
	internal enum          Type { album, artist, cover, details, none, sing, title, various };

	/// <summary>
	/// Index of the next column to create or retitle; AddColumn and RenameColumns advance it.
	/// </summary>
	int			col;
	/// <summary>
	/// Number of fixed columns (toggle, id, cover) ahead of the sequence-driven ones.
	/// </summary>
	const int		colStandard = 3;
	internal ArrayList	artists = new ArrayList();
	/// <summary>
	/// Column objects by position, so RemoveColumns and RenameColumns can reach them by index.
	/// </summary>
	TreeViewColumn[]	column = new TreeViewColumn[6];
	internal ListStore	store;
	/// <summary>
	/// Sequence currently shown; UpdateTreeView compares against it and rebuilds columns only when
	/// it or the type changes.
	/// </summary>
	string			sequence = ""; //to avoid updating the TreeView
	/// <summary>
	/// Passed to Selection by ItemToggled and ToggleAll.
	/// </summary>
	List.Type		type = List.Type.sing;
	internal TreeView	treeView;

	internal List() {

		ShadowType = ShadowType.None;
		SetPolicy (PolicyType.Automatic, PolicyType.Automatic);

		// create tree store
		store = new ListStore(typeof (bool), typeof (int), typeof(Gdk.Pixbuf), typeof (string), typeof (string), typeof (string), typeof (string));

		// create tree view
		treeView = new TreeView(store);
		treeView.RulesHint = true;

		//add first, standard columns: id hidden, cover hidden
		col = 0;
		AddStandardColumns();

		Add(treeView);
	}
	void AddColumn(string title) {

		// The column displays the store field with the same index as its position.
		column[col] = new TreeViewColumn(
			title,
			new CellRendererText(),
			new object[] {"text", col});

		column[col].Expand = false;
		column[col].Reorderable = true;
		column[col].Resizable = true;
		column[col].Sizing = TreeViewColumnSizing.Autosize;
		// Sorting uses that same store field, so clicking the header sorts by what the column
		// shows.
		column[col].SortColumnId = col;
		column[col].Spacing = 50;
		treeView.AppendColumn(column[col]);
		col++;

	}
	/// <summary>
	/// Consumes positions 0 to 2 and leaves col at colStandard.
	/// </summary>
	void AddStandardColumns() {

		//toggle, id, cover pixbuf
		CellRendererText rendererText;
		CellRendererToggle rendererToggle = new CellRendererToggle();
		rendererToggle.Toggled += ItemToggled;
		column[col] = new TreeViewColumn(
			"",
			rendererToggle,
			new object[] {"active", col}
		);
		// The per-row tick comes from store field 0 through the active mapping.
		rendererToggle.Active = true;
		rendererToggle.Activatable = true;
		rendererToggle.Visible = true;
		column[col].Sizing = TreeViewColumnSizing.Fixed;
		column[col].FixedWidth = 20;
		column[col].Reorderable = true;
		column[col].SortColumnId = col;
		treeView.AppendColumn(column[col]);
		col++;

		rendererText = new CellRendererText();
		column[col] = new TreeViewColumn(
			"id",
			rendererText,
			new object[] {"text", col}
		);
		column[col].SortColumnId = col;
		column[col].Visible = false;
		treeView.AppendColumn(column[col]);
		col++;

		CellRendererPixbuf rendererPixbuf = new CellRendererPixbuf();
		column[col] = new TreeViewColumn(
			"cover",
			rendererPixbuf,
			new object[] {"pixbuf", col}
		);
		rendererToggle.Visible = true;
		column[col].SortColumnId = col;
		column[col].Visible = false;
		treeView.AppendColumn(column[col]);
		col++;
	}
	internal void ClearSelection() {
		ToggleAll(false);
	}
	/// <summary>
	/// Types without a branch here, such as artist or cover, leave the cleared store empty.
	/// </summary>
	void Fill(ArrayList al, bool cover) {

		//what to show
		if(type == List.Type.sing)         { FillSing(al, cover); }
		else if(type == List.Type.album)   { FillAlbum(al, cover); }
		else if(type == List.Type.title)   { FillTitle(al, cover); }
		else if(type == List.Type.various) { FillVarious(al, cover); }
	}
	void FillAlbum(ArrayList al, bool cover) {
		foreach(int id in al) {
			Album a = new Album(id);
			store.AppendValues(
				Selection.Contains(List.Type.album, id), //toogle on/off
				id, //id2album
				!cover ? null : Img.Thumb(true, a.path), //pixbuf
				"artist", "title", "year");
		}
	}
	void FillSing(ArrayList al, bool cover) {
		foreach(int id in al) {
			Sing s = new Sing(id);
			store.AppendValues(
				Selection.Contains(List.Type.sing, id), //toogle on/off
				id, //id2sing
				!cover ? null : Img.Thumb(true, s.path), //pixbuf
				"artist", "title", "albumYear");
		}
	}
	void FillTitle(ArrayList al, bool cover) {
		foreach(int id in al) {
			Sing s = new Sing(id);
			store.AppendValues(
				Selection.Contains(List.Type.sing, id), //toogle on/off
				id, //id2sing
				!cover ? null : Img.Thumb(true, s.path), //pixbuf
				"title");
		}
	}
	void FillVarious(ArrayList al, bool cover) {
		foreach(int id in al) {
			Sing s = new Sing(id);
			store.AppendValues(
				Selection.Contains(List.Type.sing, id), //toogle on/off
				id, //id2sing
				!cover ? null : Img.Thumb(true, s.path), //pixbuf
				"artist", "title");
		}
	}
	/// <summary>
	/// Turns the clicked path, such as "3", into a row. It reads the current tick and id, records
	/// the inverted state in Selection, and then flips the cell.
	/// </summary>
	void ItemToggled( object o, ToggledArgs args ) {

		Console.WriteLine("toggled: ");
		TreeIter iter;
		if(store.GetIterFromString(out iter, args.Path)) {
			bool val = (bool) store.GetValue(iter, 0);
			int n = (int) store.GetValue(iter, 1);
			Console.WriteLine("" + val + " " + n);
			Selection.Toggle(type, !val, n);
			store.SetValue(iter, 0, !val);
		}
	}
	//update when callling from PlayerControl
	internal void PlaySelection(List.Type type, bool enq) {

		Selection.PlaySelection(type, enq);
		ClearSelection();
	}
	/// <summary>
	/// Removes every column from the first index past the new sequence's columns to the end of the
	/// array. A 2-character sequence starts at 5. Failures, such as a slot never filled, are
	/// swallowed.
	/// </summary>
	void RemoveColumns() {

		col = colStandard + sequence.Length;
		while(col < column.Length) {
			try {
				treeView.RemoveColumn(column[col++]);
			} catch {}
		}
	}
	/// <summary>
	/// Walks the sequence from position colStandard. Each character is mapped to a heading, and an
	/// unknown character becomes "error". An existing column is retitled; otherwise a new column is
	/// appended. For example, 2 characters with 4 columns present retitle column 3 and append
	/// column 4.
	/// </summary>
	void RenameColumns() {

		//existing 3 columns: select[0], id[1], pix[2]
		col = colStandard;
		foreach(char c in sequence) {
			string cc = c.ToString();
			string title = "";
			if(cc == di.artist[0])      { title = di.artist[1];}
			else if(cc == di.folder[0]) { title = di.folder[1];}
			else if(cc == di.name[0])   { title = di.name[1];}
			else if(cc == di.title[0])  { title = di.title[1];}
			else if(cc == di.year[0])   { title = di.year[1];}
			else { title = "error"; }

			//if not exists, add additional column
			if(treeView.Columns.Length <= col)         { AddColumn(title); }
			else {
				column[col++].Title = title;
			}
		}
	}
	internal int ShowSelection(List.Type type, string sequence, bool showCover) {

		// Returns the number of selected ids of the given type and shows them.
		ArrayList al = Selection.GetArrayList(type);
		Update(type, sequence, al, showCover);
		return al.Count;
	}
	internal void Sort() {
		// Sorts ascending on the toggle column, grouping unticked and ticked rows.
		treeView.Columns[0].SortOrder = SortType.Ascending;
		store.SetSortColumnId(treeView.Columns[0].SortColumnId, SortType.Ascending);
	}
	internal void ToggleAll(bool on) {

		TreeIter iter;
		// Walks paths "0", "1" and so on until no row exists, which covers every row of the flat
		// list. It updates both the cell and Selection.
		for (int i = 0; store.GetIterFromString(out iter, i.ToString()); i++)  {
			int n = (int) store.GetValue(iter, 1);
			store.SetValue(iter, 0, on);
			Selection.Toggle(type, on, n);
		}
	}
//main to upgrade the lists
	internal void Update(List.Type type, string sequence, ArrayList al, bool cover) {
		Console.WriteLine("type: " + type);
		// The details type changes nothing in the list.
		if(type == List.Type.details) {
		} else {
			UpdateTreeView(type, sequence, al, cover);
		}
	}

	internal void UpdateTreeView(List.Type type, string sequence, ArrayList al, bool cover) {

		// Rows are always cleared, so an unchanged layout still gets fresh rows.
		store.Clear();

		if(this.type != type || this.sequence != sequence) {
			this.sequence = sequence; //remember, what to update
			this.type = type; //remember, what to update
			RemoveColumns(); //remove the diff
			RenameColumns(); //rename old 
		}
		// The cover column is visible only when Fill loads pixbufs.
		column[2].Visible = cover;
		Fill(al, cover); //update
	}
}
