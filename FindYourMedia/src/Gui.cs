/*
 * Builds the main window and runs the program's GTK main loop. The window has a menu bar and a
 * command entry along the top. Below them, a split pane holds the result view on the left and the
 * search controls, folder images and player controls on the right. Start initialises GTK, creates
 * the single static instance and checks the database connection, opening the database form if the
 * check returns a message. It can also fill the view with random covers, then shows the window and
 * enters the main loop. Update stores each result set as a history item before showing it, so
 * HistoryBack and HistoryForward can redisplay earlier views.
 */
using Gdk;
using Gtk;

using System;
using System.Collections; //ArrayList

class Gui : MiBibGtk.Fenster
{
	/// <summary>
	/// Assigned only in Start; Rect and Update read it, so neither may run before Start has built
	/// the window.
	/// </summary>
	internal static Gui gui;

	internal Entry entry;
	bool fullscreen;
	VBox controls = new VBox();
	internal FolderImages fi = new FolderImages();
	/// <summary>
	/// Side length of the cover grid, read from the ini. Start squares it to get how many random
	/// covers to request, then may replace it with the value derived from the results.
	/// </summary>
	internal static uint rows = (uint) SyreTro.Ini.GetInt("StartColsRows");
	/// <summary>
	/// Index into SearchControl.limits whose entry equals rows * rows. For example, rows 3 gives 9,
	/// and if limits[2] is 9 this becomes 2. It keeps its initial value when no entry matches.
	/// </summary>
	internal static int standardLastLimitAlbumCover = 1; //is set in Start
	
	/// <summary>
	/// Reports the window's current position and size through out parameters.
	/// </summary>
	internal static void	Rect(out int left, out int top, out int width, out int height)
	{
		gui.GetPosition(out left, out top);
		gui.GetSize(out width, out height);
	}
	internal static int	FrameWidth() { return GuiVar.approxBorderWindow; }

	internal MenuBar	mb = new MenuBar();
	uint padding = 1;
	internal PlayerControl	pc = new PlayerControl();
	internal SearchControl	sc = new SearchControl();
	internal View		view = new View();

	/// <summary>
	/// Init runs first so that sc, and with it sc.ntrSearch, already sits in the widget tree when
	/// focus is set at the end.
	/// </summary>
	internal Gui() : base(Var.programNameBoth, Var.icon) {
		Init();

		string appearance = "";
		if(SyreTro.Ini.GetBool("SaveOnExit")) {
			appearance = AppearanceFromFile(Var.strPathDat + "z_wp_main.ini");
		}
		// The ini-based size, maximise, fullscreen and position settings apply when SaveOnExit is
		// off or the appearance read returned a non-empty string. With SaveOnExit on and an empty
		// result, none of them is applied.
		if(!SyreTro.Ini.GetBool("SaveOnExit") || appearance != "") {
			SetDefaultSize(SyreTro.Ini.GetInt("DefaultWidth"), SyreTro.Ini.GetInt("DefaultHeight"));
			if(SyreTro.Ini.GetBool("StartMaximized")) {
				Maximize();
			}
			if(SyreTro.Ini.GetBool("StartWithFullscreen")) {
				Fullscreen();
				// Keeps the flag in step with the real window state so the first F11 toggle in
				// OnMenuFullscreen leaves fullscreen.
				fullscreen = true;
			}
			if(SyreTro.Ini.GetBool("WindowPositionCenter")) {
				SetPosition(WindowPosition.Center);
			} else {
				Move(SyreTro.Ini.GetInt("StartPositionLeft"), SyreTro.Ini.GetInt("StartPositionTop"));
			}
		}
		Focus = sc.ntrSearch;
	}

	internal static void		Start(bool StartWithRandomCovers) {

		// Must come before any widget is created, including the window built on the next line.
		Gtk.Application.Init();
		gui = new Gui();

		string exc = MySqlMV.ConnectionCheck();
		// A non-empty string from the check is an error message: it is printed and the database
		// form is opened.
		if(exc != "") {
			System.Console.WriteLine(exc);
			DatabaseForm.Start();
		}

		if(StartWithRandomCovers) {
			// Asks for rows * rows random entries, so rows 4 requests 16 paths. The grid size is
			// then recomputed from how many paths actually came back.
			Rnd rnd = new Rnd(true, (int) (rows * rows));
			ArrayList alPath = rnd.alPath;
			rows = NumberControl.Results2NumberRows(alPath.Count);
			gui.Update(rows, alPath, "");
		}

		// Runs after rows may have changed, so the match uses the final grid size. If limits has
		// duplicates, the last matching index wins.
		for (int i = 0; i < SearchControl.limits.Length; i++) {
			if(rows * rows == SearchControl.limits[i]) {
				standardLastLimitAlbumCover = i;
			}
		}

		gui.ShowAll();

		if(!SyreTro.Ini.GetBool("StartWithKeyboard")) {
			// Flips the search control's keyboard state once, through the same handler the
			// Keyboard menu item uses.
			gui.OnMenuKeyboard(null, null);
		}
		

		// Blocks here until the main loop quits.
		Gtk.Application.Run();
	}
	/// <summary>
	/// A null item means the history is empty, and the view is left unchanged.
	/// </summary>
	internal void HistoryBack() {
		HistoryItem item = History.Backwards();
		if(item == null) return;
		view.Update(item);
	}
	/// <summary>
	/// A null item means the history is empty, and the view is left unchanged.
	/// </summary>
	internal void HistoryForward() {
		HistoryItem item = History.Forwards();
		if(item == null) return;
		view.Update(item);
	}
	void Go_Clicked(object o, EventArgs args) {
		ProcessStart.Execute(entry.Text);
	}
	/// <summary>
	/// Builds the widget tree in packing order. The menu bar and search entry pack without
	/// expanding, and everything else expands into the remaining space.
	/// </summary>
	void Init() {
		VBox vbox = new VBox();
		Add(vbox);

		//MenuBar on top
		HBox hbox1 = new HBox();
		vbox.PackStart(hbox1, false, false, 0);
			//MenuBar
			InitMenuBar();
			hbox1.PackStart(mb, false, false, padding);
				HBox hboxSearch = new HBox();
				hbox1.Add(hboxSearch);
					entry = new Entry();
					hboxSearch.PackStart(entry, true, true, 0);
					Button buttonSearch = new Button(di.go[1]);
					  buttonSearch.Clicked += new EventHandler(Go_Clicked);
					hboxSearch.PackStart(buttonSearch, false, false, 0);


		//rest vbox2
		VBox vbox2 = new VBox(false, 0);
		vbox.Add(vbox2);

		//Paned
		HPaned hpanedMain = new HPaned();
		vbox2.Add(hpanedMain);
		// The view resizes with the pane while the controls column keeps its size; neither side
		// may shrink below its request.
		hpanedMain.Pack1(view, true, false);
		hpanedMain.Pack2(controls, false, false);
			//SearchControl
			controls.PackStart(sc, false, false, padding);
			//MediaControl
			HBox controlsUnder = new HBox(false, 0);
			// The lower row takes the spare vertical space. Inside it, the folder images stretch
			// and the player controls keep their natural width.
			controls.PackStart(controlsUnder, true, true, padding);
				controlsUnder.PackStart(fi, true, true, 0);
				controlsUnder.PackStart(pc, false, false, padding);
	}
	void InitMenuBar() {
		// The accelerator group is attached to the window, which is what makes F11, Mod1+Home and
		// Pause fire their menu items.
		AccelGroup ag = new AccelGroup();
                AddAccelGroup(ag);

		//View
		Menu mnuView = new Menu();
		MenuItem mnuMView = new MenuItem("_View");
		mnuMView.Submenu = mnuView;
		mb.Append(mnuMView);

			MenuItem mnuFullscreen = new ImageMenuItem(Stock.Fullscreen, ag);
			 mnuFullscreen.AddAccelerator("activate", ag, new AccelKey(Gdk.Key.F11, 0, AccelFlags.Visible));
			 mnuFullscreen.Activated += new EventHandler (OnMenuFullscreen);
			mnuView.Append(mnuFullscreen);
			MenuItem mnuKeyboard = new MenuItem("Keyboard");
			 mnuKeyboard.Activated += new EventHandler (OnMenuKeyboard);
			mnuView.Append(mnuKeyboard);

		//Settings
		Menu mnuSettings = new Menu();
		MenuItem mnuMSettings = new MenuItem("_Settings");
		 mnuMSettings.Submenu = mnuSettings;
		mb.Append(mnuMSettings);

			MenuItem mnuDatabase = new MenuItem(DatabaseForm.title);
			mnuDatabase.Activated += new EventHandler (OnMenuDatabase);
			mnuSettings.Append(mnuDatabase);

			MenuItem mnuEdit = new MenuItem("_Ini Edit");
			 mnuEdit.Activated += new EventHandler (OnMenuIniEdit);
			mnuSettings.Append(mnuEdit);
			
			MenuItem mnuLists = new MenuItem(ListsForm.title);
			 mnuLists.Activated += new EventHandler (OnMenuLists);
			mnuSettings.Append(mnuLists);

			MenuItem mnuReports = new MenuItem(ReportsForm.title);
			 mnuReports.Activated += new EventHandler (OnMenuReports);
			mnuSettings.Append(mnuReports);

		//Player
		Menu mnuPlayer = new Menu();
		MenuItem mnuMPlayer = new MenuItem("_Player");
		 mnuMPlayer.Submenu = mnuPlayer;
		mb.Append(mnuMPlayer);
			MenuItem mnuHome = new ImageMenuItem(Stock.Home, ag);
			 mnuHome.AddAccelerator("activate", ag, new AccelKey(Gdk.Key.Home, Gdk.ModifierType.Mod1Mask, AccelFlags.Visible));
			 mnuHome.Activated += new EventHandler (OnMenuHome);
			mnuPlayer.Append(mnuHome);
			// Index 3 of di.play supplies the menu image, while OnMenuMediaPlay passes index 0 to
			// Player; di.playpause is used the same way.
			MenuItem mnuMediaPlay = new ImageMenuItem(di.play[3], ag);
			 mnuMediaPlay.Activated += new EventHandler (OnMenuMediaPlay);
			mnuPlayer.Append(mnuMediaPlay);
			MenuItem mnuMediaPause = new ImageMenuItem(di.playpause[3], ag);
			 mnuMediaPause.AddAccelerator("activate", ag, new AccelKey(Gdk.Key.Pause, 0, AccelFlags.Visible));
			 mnuMediaPause.Activated += new EventHandler (OnMenuMediaPause);
			mnuPlayer.Append(mnuMediaPause);


		//Help
		Menu mnuHelp = new Menu();
		MenuItem mnuMHelp = new MenuItem("_?");
		 mnuMHelp.Submenu = mnuHelp;
		mb.Append(mnuMHelp);
			MenuItem mnuInfo = new ImageMenuItem(Stock.Info, ag);
			 mnuInfo.Activated += new EventHandler (OnMenuInfo);
			mnuHelp.Append(mnuInfo);
		
	}
	internal void ShowAlbumImages(string path) {
		fi.Update(path);
	}
	/// <summary>
	/// Captures the current album and cover toggle states with the grid size, id list and path into
	/// one history entry. It inserts the entry into History before displaying it, so navigation can
	/// return to it.
	/// </summary>
	internal void Update(uint rows, ArrayList al, string fullPath) {
		HistoryItem item = new HistoryItem(
					gui.sc.album.Active,
					sc.cover.Active,
					rows,
					al,
					fullPath);
		History.Insert(item);
		view.Update(item);
	}
	void OnMenuDatabase(object o, EventArgs args) {
		DatabaseForm.Start();
	}
	void OnMenuFullscreen(object o, EventArgs args) {
		// The flag flips first, then the window is switched to match the new value.
		fullscreen = ! fullscreen;
		if(fullscreen) {
			Fullscreen();
		} else {
			Unfullscreen();
		}
	}
	void OnMenuHome(object o, EventArgs args) {
		pc.Home();
	}
	void OnMenuInfo(object o, EventArgs args) {
		InfoWindow.Start();
	}
	void OnMenuIniEdit(object o, EventArgs args) {
		// Opens the editor on the ini file, then reloads settings from that file. A non-empty
		// result from the reload is printed as an error message.
		string ffn = SysInfo.IniFile(SysInfo.IniFilePart);
		EditForm.Start(ffn);
		string exc = SyreTro.Ini.Init(ffn);
		if(exc != "") System.Console.WriteLine(exc);
	}
	void OnMenuKeyboard(object o, EventArgs args) {
		sc.KeyboardToggle();
	}
	void OnMenuLists(object o, EventArgs args) {
		ListsForm.Start();
	}
	void OnMenuMediaPlay(object o, EventArgs args) {
		// Starts playback by constructing a Player with the play command entry; the object is not
		// kept.
		new Player(di.play[0]);
	}
	void OnMenuMediaPause(object o, EventArgs args) {
		Input.Exec(di.playpause[0]);
	}
	void OnMenuReports(object o, EventArgs args) {
		ReportsForm.Start();
	}
}
