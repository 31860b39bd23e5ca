/*
 * Draws results into a scrolled area as one of four layouts: a cover grid of ImageButtons, a text
 * list of ButtonPlus entries, a single image, or a directory listing. Every layout starts with
 * CreateContainer and sets rows and cols before ArrayList2Cover, so the grid shape and the cell
 * sizes match. When the viewport is resized, sw_SizeAllocated recomputes the cell size from its
 * page size and resizes the existing covers. A right click pops up the folder menu that
 * UpdateFromDirectory builds.
 */
using System;
using System.IO;
using System.Collections;
using Gtk;
using SyreTro;
using MiBibGtk;

/// <summary>
/// Main result area: a cover grid (tableGraphical) above a text list (tableTextual) inside a
/// scrolled window that is rebuilt on every update.
/// </summary>
internal class View : VBox
{
	/// <summary>
	/// Static, and flipped on every NoResults call so the two no-result images alternate.
	/// </summary>
	static bool lastNoResults = true;

	/// <summary>
	/// xmax and ymax are the pixel size of one grid cell. The last values let resize events that do
	/// not change the size be skipped.
	/// </summary>
	private int lastXmax;
	private int lastYmax;
	private int xmax;
	private int ymax;
	private Gtk.Menu menu = new Gtk.Menu();
	private uint cols;
	private uint rows;

	internal static string imgNoResult1 = "img/Nope, nothing...";
	internal static string imgNoResult2 = "img/No, nuttin'...";

	internal ScrolledWindow sw;

	private string lastPath = "";
	internal static VBox cnt = new VBox();

	private Table tableGraphical = new Table(0, 0, false);
	private Table tableTextual = new Table(0, 0, false);
	private VBox vbox = new VBox();

	internal View()
	{
		Init();
	}

	protected override bool OnButtonPressEvent(Gdk.EventButton eb)
	{
		// Button 3 is the right mouse button. Returning true stops further handling of the click.
		if(eb.Button == 3)
		{
			menu.Popup();
			return (true);
		}
		else
		{
			return (base.OnButtonPressEvent(eb));
		}
	}

	/// <summary>
	/// Shows each child of vbox, numbered from 1, through Gui.gui.Message.
	/// </summary>
	internal void Test()
	{
		int index = 0;
		foreach(Gtk.Widget w in vbox)
		{
			string str = ++index + ": " + w.Name;
			Gui.gui.Message(str);
		}
	}

	private void ArrayList2Cover(ArrayList al)
	{
		// With zero rows or cols, no table is created.
		if(rows*cols == 0)
		{
			return;
		}
		CreateGraphicalTable();
		uint row = 0;
		uint col = 0;
		int max = (int)(rows * cols);
		if(max > al.Count)
		{
			max = al.Count;
		}
		// Cells fill row by row. With 3 cols, items 0–2 go in row 0 and item 3 starts row 1 at col
		// 0. Items beyond rows*cols are dropped.
		for(int i=0; i<max; i++)
		{
			ImageButton imgBtn = new ImageButton(true, false, true, xmax, ymax, (string)al[i]);
			tableGraphical.Attach(imgBtn, col, col+1, row, row+1, AttachOptions.Expand, AttachOptions.Expand, 0, 0);
			if(++col == cols)
			{
				col = 0;
				row++;
			}
		}
	}

	/// <summary>
	/// Replaces the scrolled window and its box wholesale; tableGraphical and tableTextual must be
	/// recreated afterwards, since they were packed into the old box.
	/// </summary>
	private void CreateContainer(string path)
	{
		Gui.gui.entry.Text = path;
		if(null != sw)
		{
			cnt.Remove(sw);
			sw.Dispose();
			sw = null;
		}
		sw = new ScrolledWindow();
		cnt.PackStart(sw, true, true, 0);
		vbox = null;
		vbox = new VBox();
		sw.AddWithViewport(vbox);

		// Each new scrolled window gets its own resize handler.
		sw.SizeAllocated += new SizeAllocatedHandler(sw_SizeAllocated);
	}

	private void CreateGraphicalTable()
	{
		// The table is homogeneous, so every cell gets the same size.
		tableGraphical = new Table(rows, cols, true);
		tableGraphical.RowSpacing = 0;
		tableGraphical.ColumnSpacing = 0;
		vbox.Add(tableGraphical);
	}

	private void CreateTextualTable(uint rows)
	{
		tableTextual = new Table(rows, 1, false);
		vbox.Add(tableTextual);
	}

	internal void Home()
	{
		CreateContainer("");
		ArrayList al = Dir.GetArrayList();
		// Home uses a square grid with the same number of rows and columns.
		uint number = NumberControl.Results2NumberRows(al.Count);
		rows = number;
		cols = number;
		ArrayList2Cover(al);
		ShowAll();
	}

	private void Init()
	{
		Add(cnt);
	}

	private void Max()
	{
		// Clamping to 1 avoids dividing by zero. For example, a page width of 800 with 4 cols
		// gives xmax 200.
		if(cols < 1)
		{
			cols = 1;
		}
		if(rows < 1)
		{
			rows = 1;
		}
		xmax = (int)((float)sw.Hadjustment.PageSize / (float)cols);
		ymax = (int)((float)sw.Vadjustment.PageSize / (float)rows);
	}

	internal void NoResults()
	{
		string str = imgNoResult1;
		if(lastNoResults)
		{
			// Because lastNoResults starts true, the first call shows imgNoResult2.
			str = imgNoResult2;
		}
		lastNoResults = !lastNoResults;
		ShowImage(false, str);
	}

	internal void ShowImage(bool real, string path)
	{
		CreateContainer(path);
		ImageButton ib;
		uint number = 1;
		rows = number;
		cols = number;
		CreateGraphicalTable();
		ib = new ImageButton(false, true, true, xmax, ymax, path);
		if(real)
		{
			// Only real images get the directory name stored as the button's Name.
			ib.Name = System.IO.Path.GetDirectoryName(path);
		}
		tableGraphical.Attach(ib, 0, 1, 0, 1, AttachOptions.Expand, AttachOptions.Expand, 0, 0);
		ShowAll();
	}

	private void sw_SizeAllocated(object o, SizeAllocatedArgs args)
	{
		Max();
		// SizeAllocated can fire repeatedly, but covers are resized only when the cell size
		// actually changes.
		if(xmax == lastXmax && ymax == lastYmax)
		{
			return;
		}
		lastXmax = xmax;
		lastYmax = ymax;
		if(null != (object)tableGraphical)
		{
			// Assumes every child of tableGraphical is an ImageButton, which holds because only
			// ImageButtons are attached to it.
			foreach(ImageButton i in tableGraphical)
			{
				i.Update(xmax, ymax);
			}
		}
	}

	private void TableAddTextButton(bool cover, ref uint row, Ext.Typen type, string name, string path)
	{
		ButtonPlus b = new ButtonPlus(cover, type, name, path);
		// The caller's row is advanced through ref, so successive calls stack downward.
		tableTextual.Attach(b, 0, 1, row, row+1, AttachOptions.Fill, AttachOptions.Shrink, 0, 0);
		row++;
	}

	private void DisposeChildren()
	{
		// Each loop has its own catch, so an exception in the cover loop does not stop the text
		// buttons from being disposed.
		try
		{
			foreach(ImageButton ib in tableGraphical)
			{
				ib.Dispose();
			}
		}
		catch
		{
		}
		try
		{
			foreach(ButtonPlus b in tableTextual)
			{
				b.Dispose();
			}
		}
		catch
		{
		}
	}

	internal void Update(HistoryItem hi)
	{
		DisposeChildren();
		// The HistoryItem's cover flag chooses between the grid and the text list.
		if(hi.cover)
		{
			UpdateGraphical(hi);
		}
		else
		{
			UpdateTextual(hi);
		}
		ShowAll();
	}

	internal void UpdateFromDirectory(string path)
	{
		// The right-click menu is rebuilt for this folder before anything else.
		menu = Menus.Folder(path, Img.Cover(path));
		menu.ShowAll();

		try
		{
			CreateContainer(path);
			lastPath = path;
			ArrayList fileList = InOut.DirectoryFilesSorted(path);
			ArrayList folderList = new ArrayList();
				// With covers off, every folder is listed as text. With covers on, the first tmp
				// folders become covers and the rest are listed as text.
				if(!Gui.gui.sc.cover.Active)
				{
					folderList = InOut.DirectoryFoldersSorted(false, path);
				}
				else
				{
					ArrayList allFolderList = InOut.DirectoryFoldersSorted(false, path);
					ArrayList graphicalFolderList = new ArrayList();
					int lim = Gui.gui.sc.Limit;
					cols = 0;
					rows = 0;
					if(allFolderList.Count > 0)
					{
						if(lim == 0)
						{
							lim = 90;
						}
						if(lim > allFolderList.Count)
						{
							// For example, 30 folders and a limit of 25: if Limit2PartScreen
							// leaves tmp at 25, there are 25 covers and 5 text rows.
							lim = allFolderList.Count;
						}
						int tmp = lim;
						// Limit2PartScreen may change tmp and sets rows and cols through ref, so
						// tmp is capped to the folder count again below.
						NumberControl.Limit2PartScreen(ref tmp, ref rows, ref cols);
						if(tmp > allFolderList.Count)
						{
							tmp = allFolderList.Count;
						}
						for(int i=0;i<tmp;i++)
						{
							graphicalFolderList.Add(allFolderList[i]);
						}
						for(int i=tmp;i<allFolderList.Count;i++)
						{
							folderList.Add(allFolderList[i]);
						}
					}
					ArrayList2Cover(graphicalFolderList);
				}
			// The text table is sized for the leftover folders plus all files, and files always
			// appear after the folders.
			CreateTextualTable((uint)(folderList.Count + fileList.Count));
			uint row = 0;
			foreach(string p in folderList)
			{
				TableAddTextButton(Gui.gui.sc.cover.Active, ref row, Ext.Typen.folder, Peculiar.Substitute(System.IO.Path.GetFileName(p)), p);
			}
			foreach(string p in fileList)
			{
				TableAddTextButton(false, ref row, Ext.Path2Typ(p), Peculiar.Substitute(System.IO.Path.GetFileName(p)), p);
			}
			Gui.gui.ShowAlbumImages(path);
			ShowAll();
		}
		catch(Exception ex)
		{
			// Any failure while building the listing is only printed to the console.
			Console.WriteLine(ex.Message);
		}
	}

	internal void UpdateFromDirectoryLevelUp()
	{
		try
		{
			// Opens the parent of the last directory shown. Any exception from that path is
			// printed to the console.
			UpdateFromDirectory(System.IO.Path.GetDirectoryName(lastPath));
		}
		catch(Exception ex)
		{
			Console.WriteLine("UpdateFromDirectoryLevelUp: " + ex.Message);
		}
	}

	private void UpdateGraphical(HistoryItem hi)
	{
		ArrayList al = new ArrayList();
		// A non-empty fullPath shows that single cover; otherwise the whole list is shown.
		if(hi.fullPath != "")
		{
			al.Add(hi.fullPath);
		}
		else
		{
			al = hi.al;
		}
		CreateContainer(hi.fullPath);
		rows = hi.rows;
		// The grid is square, using hi.rows for both dimensions.
		cols = hi.rows;
		ArrayList2Cover(al);
		if(hi.fullPath != "")
		{
			Gui.gui.ShowAlbumImages(hi.fullPath);
		}
	}

	private void UpdateTextual(HistoryItem hi)
	{
		CreateContainer(hi.fullPath);
		CreateTextualTable((uint)hi.al.Count);
		uint row = 0;
		foreach(string path in hi.al)
		{
			Ext.Typen type;
			string name;
			// hi.album decides whether each path is read as an Album or a Sing to get its display
			// name and type.
			if(hi.album)
			{
				Album album = new Album(path);
				name = album.name;
				type = Ext.Typen.Album;
			}
			else
			{
				Sing song = new Sing(path);
				name = song.name;
				type = Ext.Path2Typ(path);
			}
			TableAddTextButton(hi.cover, ref row, type, name, path);
		}
		if(hi.fullPath != "")
		{
			Gui.gui.ShowAlbumImages(hi.fullPath);
		}
		ShowAll();
	}
}
