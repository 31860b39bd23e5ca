/*
 * Shows one song file in its own window and lets the user rename it or move it to another folder.
 * Update fills the id, random value, name and path from a Sing object; only the file name is
 * editable. Rename_Clicked renames the file inside its current directory. Move_Clicked first
 * applies any pending rename, then moves the file and sets the song's album_id to the album row
 * whose path equals the chosen folder. After each successful rename, RenameSing reloads every
 * field, and lastFile always holds the name currently on disk.
 */
using System;
using Gtk;
using Object = System.Object;
using SyreTro;
using MiBibGtk;

internal class SingEditWindow : Fenster
{
	private SingEditWindow(string path) : base(path, Var.icon)
	{
		Init();

		this.path.Text = path;
		Update();
	}

	internal static void Start(string path)
	{
		// Start runs its own GTK main loop and blocks until that loop quits.
		Gtk.Application.Init();
		new SingEditWindow(path);
		Gtk.Application.Run();
	}

	private Box bx = new VBox();

	private void Init()
	{
		Move(Ini.GetInt("StartPositionLeft"), Ini.GetInt("StartPositionTop"));
		SetDefaultSize(900, 600);
		Add(bx);

		TableInit();

		Gtk.Button btn;

		Gtk.ButtonBox bb = new HButtonBox();
		bb.BorderWidth = Var.space;
		bb.Layout = ButtonBoxStyle.Spread;
		bb.Spacing = (int)Var.space;
		bx.Add(bb);

		btn = Buttons.LevelUp();
		btn.Clicked += new EventHandler(LevelUp_Clicked);
		bb.Add(btn);
		btn = new Gtk.Button("_move");
		btn.Clicked += new EventHandler(Move_Clicked);
		bb.Add(btn);
		btn = new Gtk.Button("_rename");
		btn.Clicked += new EventHandler(Rename_Clicked);
		bb.Add(btn);
		btn = new Gtk.Button("_rename and exit");
		btn.Clicked += new EventHandler(RenameAndExit_Clicked);
		bb.Add(btn);

		ShowAll();
	}

	Entry file = new Entry();
	Entry id = new Entry();
	Entry name = new Entry();
	Entry path = new Entry();
	Entry rnd = new Entry();

	private AttachOptions ao = AttachOptions.Shrink;
	private Table table = new Table(6, 2, false);
	/// <summary>
	/// Next free table row. TableAttach advances it, so the call order in TableInit sets the
	/// display order.
	/// </summary>
	private uint y;

	private void TableAttach(string text, ref Entry entry, bool editable)
	{
		uint x = 0;
		Label lbl = new Label(text);
		// The label goes in column 0 with Shrink, and the entry goes in column 1 with default
		// options.
		table.Attach(lbl, x, x + 1, y, y + 1, ao, ao, 0, 0);
		x++;
		entry.IsEditable = editable;
		table.Attach(entry, x, x + 1, y, y + 1);
		y++;
	}

	private void LevelUp_Clicked(object o, EventArgs ea)
	{
		DirEditWindow.Start(System.IO.Path.GetDirectoryName(path.Text));
	}

	private string lastFile;

	private void Move_Clicked(Object o, EventArgs ea)
	{
		// An edited but unapplied name is renamed first. If that rename fails, lastFile keeps the
		// old name and the move uses it.
		if(file.Text != lastFile)
		{
			Rename_Clicked(null, null);
		}
		string dir = Dialogs.GetFolder("move to", this, false);
		// An empty folder string returns without moving anything.
		if("" == dir)
		{
			return;
		}

		// For example, folder "/music/a" and lastFile "x.mp3" give "/music/a/x.mp3".
		string newPath = dir + "/" + lastFile;

		// The album id is looked up before the move and printed to the console.
		int albumId = MySql3.Id(Mvar.db, Mvar.pw, Mvar.server, Mvar.user, "album", "path", dir);
		Console.WriteLine("albumId " + albumId);
		string error = RenameSing(path.Text, newPath);
		if("" != error)
		{
			return;
		}
		// The database update runs only after a successful move. The new path is escaped with
		// MySqlHelper.EscapeString before being placed inside the double quotes.
		new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user, "UPDATE sing SET album_id=" + albumId + " WHERE path=\"" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(newPath) + "\"").Close();
	}

	private void Rename_Clicked(Object o, EventArgs args)
	{
		// Both paths share the directory of path.Text. The source ends with lastFile and the
		// destination with the edited file text.
		string oldPath = System.IO.Path.GetDirectoryName(path.Text) + "/";
		string newPath = oldPath + file.Text;
		RenameSing(oldPath + lastFile, newPath);
	}

	private void RenameAndExit_Clicked(Object o, EventArgs args)
	{
		Rename_Clicked(o, args);
		// The window closes even if the rename reported an error.
		This_Delete(null, null);
	}

	/// <summary>
	/// An empty string from Rename.Sing counts as success. In that case the fields are reloaded
	/// from dest; otherwise the error is shown. Either way the error text is returned for callers
	/// such as Move_Clicked.
	/// </summary>
	private string RenameSing(string source, string dest)
	{
		string error = Rename.Sing(source, dest);
		if("" != error)
		{
			Message(MessageType.Error, error);
		}
		else
		{
			path.Text = dest;
			Update();
		}
		return error;
	}

	private void TableInit()
	{
		table.BorderWidth = Var.space;
		table.RowSpacing = Var.space;
		table.ColumnSpacing = Var.space;

		bx.Add(table);

		TableAttach(di.index[1], ref id, false);
		TableAttach(di.rnd[1], ref rnd, false);
		TableAttach("file", ref file, true);

		TableAttach("name", ref name, false);
		TableAttach("path", ref path, false);
	}

	private void Update()
	{
		Sing song = new Sing(path.Text);
		song.Create(path.Text);
		string filename = System.IO.Path.GetFileName(song.path);
		file.Text = filename;
		// lastFile is set here so the next rename or move starts from the name now on disk.
		lastFile = filename;
		id.Text = song.id.ToString();
		name.Text = song.name;
		path.Text = song.path;
		rnd.Text = song.rnd.ToString();
	}
}
