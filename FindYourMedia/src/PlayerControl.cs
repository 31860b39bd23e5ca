/*
 * Builds the player panel: a column of navigation and player buttons whose presses all go through
 * Button_Used, which picks the action by comparing the button's name against literal names and the
 * first element of di entries. Seek and volume presses also start a System.Threading.Timer that
 * calls Pressed to re-run the stored command cmdRepeat until Button_Released disposes timerRepeat,
 * so these three methods share that state. When the ini flag UseBetaFeatures is set, Init adds
 * history buttons, buttons that start xmms2 as external processes, a right-click popup menu with a
 * Quit item, and labels written through TestLabel. Init runs once from the constructor.
 */
using System;
using System.Threading;
using Gdk;
using Gtk;
using SyreTro;
using MiBibGtk;

class PlayerControl : VBox {
	/// <summary>
	/// Auto-repeat delay and period in milliseconds for held seek and volume buttons.
	/// </summary>
	private int sleep = 250;

	/// <summary>
	/// Both handlers are created once at the top of Init, before any button is built, so every
	/// button is given the same delegate instances.
	/// </summary>
	EventHandler ehButtonUsed;
	EventHandler ehButtonReleased;

	/// <summary>
	/// Name of the button being held; it is set in Button_Used just before the timer starts, so the
	/// first tick already sees it.
	/// </summary>
	string cmdRepeat;
	System.Threading.Timer timerRepeat;

	/// <summary>
	/// Number of labels made in beta mode; without beta features testLabel stays null, which is why
	/// TestLabel swallows every error.
	/// </summary>
	int testLabels = 4;
	internal Label[] testLabel;

	internal PlayerControl() {
		Init();
		}

	/// <summary>
	/// Out-of-range indices and labels that were never created (beta features off) are swallowed
	/// silently.
	/// </summary>
	internal void TestLabel(int i, string str) {
		try {
			testLabel[i].Text = str;
			}
		catch {
			}
		}

	private void Test0(object o, EventArgs ea) {
		string cmd = "xmms2-launcher";
		System.Console.WriteLine(cmd);
		try {
			// Starts the launcher with no arguments; if it cannot be started, only the exception
			// message is printed.
			System.Diagnostics.Process.Start(cmd);
			}
		catch(Exception exc) {
			System.Console.WriteLine(exc.Message);
			}
		}

	private void Test1(object o, EventArgs ea) {
		string cmd = "xmms2 list";
		System.Console.WriteLine(cmd);
		try {
			// The text after the "xmms2 " prefix becomes the argument string, e.g. "xmms2 list"
			// starts xmms2 with the argument "list"; Test2 to Test6 use the same pattern.
			System.Diagnostics.Process.Start("xmms2", cmd.Substring("xmms2 ".Length));
			}
		catch(Exception exc) {
			System.Console.WriteLine(exc.Message);
			}
		}

	private void Test2(object o, EventArgs ea) {
		string cmd = "xmms2 add \"/home/jdoe/test 2.mp3\"";
		System.Console.WriteLine(cmd);
		try {
			System.Diagnostics.Process.Start("xmms2", cmd.Substring("xmms2 ".Length));
			}
		catch(Exception exc) {
			System.Console.WriteLine(exc.Message);
			}
		}

	private void Test3(object o, EventArgs ea) {
		string cmd = "xmms2 play";
		System.Console.WriteLine(cmd);
		try {
			System.Diagnostics.Process.Start("xmms2", cmd.Substring("xmms2 ".Length));
			}
		catch(Exception exc) {
			System.Console.WriteLine(exc.Message);
			}
		}

	private void Test4(object o, EventArgs ea) {
		string cmd = "xmms2 stop";
		System.Console.WriteLine(cmd);
		try {
			System.Diagnostics.Process.Start("xmms2", cmd.Substring("xmms2 ".Length));
			}
		catch(Exception exc) {
			System.Console.WriteLine(exc.Message);
			}
		}

	private void Test5(object o, EventArgs ea) {
		string cmd = "xmms2 quit";
		System.Console.WriteLine(cmd);
		try {
			System.Diagnostics.Process.Start("xmms2", cmd.Substring("xmms2 ".Length));
			}
		catch(Exception exc) {
			System.Console.WriteLine(exc.Message);
			}
		}

	private void Test6(object o, EventArgs ea) {
		string cmd = "xmms2 clear";
		System.Console.WriteLine(cmd);
		try {
			System.Diagnostics.Process.Start("xmms2", cmd.Substring("xmms2 ".Length));
			}
		catch(Exception exc) {
			System.Console.WriteLine(exc.Message);
			}
		}

	/// <summary>
	/// Dispatch by button name; the press itself executes once, then the repeat timer below fires
	/// again every 250 ms until release.
	/// </summary>
	private void Button_Used(object o, EventArgs args) {
		Button b = (Button) o;
		if(b.Name == "home")
			Home();
		else if(b.Name == "level-up")
			Gui.gui.view.UpdateFromDirectoryLevelUp();
		else if(b.Name == di.historyBwd[0])
			Gui.gui.HistoryBack();
		else if(b.Name == di.historyFwd[0])
			Gui.gui.HistoryForward();
		else if(b.Name == di.play[0])
			new Player(b.Name);
		else
			Input.Exec(b.Name);
		// Only seek and volume repeat while held; other buttons run once.
		if(b.Name == di.seekbwd[0] || b.Name == di.seekfwd[0] ||
		   b.Name == di.voldown[0] || b.Name == di.volup[0]) {
			cmdRepeat = b.Name;
			// A second press before release replaces the reference, so only the latest timer is
			// disposed on release.
			timerRepeat = new System.Threading.Timer(new TimerCallback(Pressed), null, sleep, sleep);
			}
		}

	/// <summary>
	/// Stops auto-repeat; safe to call when no timer is running.
	/// </summary>
	private void Button_Released(object o, EventArgs args) {
		if(timerRepeat != null) {
			timerRepeat.Dispose();
			timerRepeat = null;
			}
		}

	internal void Home() {
		Gui.gui.view.Home();
		}

	private void Init() {
		// These must exist before the Buttons calls below, which take them as arguments.
		ehButtonUsed = new EventHandler(this.Button_Used);
		ehButtonReleased = new EventHandler(this.Button_Released);
		Button b;

		VBox vbox = new VBox(false, 0);
		PackStart(vbox, false, false, 0);
		HBox hbox = new HBox(false, 0);
		vbox.Add(hbox);

		// Navigation buttons get no release handler, and Button_Used never starts a repeat timer
		// for them.
		hbox.Add(Buttons.GetByStock("level-up", Stock.GoUp, ehButtonUsed, null, null));
		hbox.Add(Buttons.GetByStock("home",     Stock.Home, ehButtonUsed, null, null));

		// Beta-only history row; the same ini flag below also adds test buttons, labels and the
		// popup menu.
		if(SyreTro.Ini.GetBool("UseBetaFeatures")) {
			hbox = new HBox(false, 0);
			vbox.Add(hbox);
			b = Buttons.GetByStock(di.historyBwd[0], Stock.GoBack, null, ehButtonUsed, ehButtonReleased);
			hbox.Add(b);
			b = Buttons.GetByStock(di.historyFwd[0], Stock.GoForward, null, ehButtonUsed, ehButtonReleased);
			hbox.Add(b);
			}

		hbox = new HBox(false, 0);
		vbox.Add(hbox);

		// Volume buttons get both press and release handlers, matching the repeat check on voldown
		// and volup in Button_Used.
		hbox.Add(Buttons.GetBy_di(di.voldown,   null, ehButtonUsed, ehButtonReleased));
		hbox.Add(Buttons.GetBy_di(di.volup,     null, ehButtonUsed, ehButtonReleased));

		hbox = new HBox(false, 0);
		vbox.Add(hbox);

		// These also receive the release handler, but Button_Used starts no timer for playprev or
		// playnext, so their release does nothing.
		hbox.Add(Buttons.GetBy_di(di.playprev,  null, ehButtonUsed, ehButtonReleased));
		b = Buttons.GetBy_di(di.playnext,  null, ehButtonUsed, ehButtonReleased);
		hbox.Add(b);

		hbox = new HBox(false, 0);
		vbox.Add(hbox);

		// Seek buttons repeat while held, as seekbwd and seekfwd are in the repeat check.
		hbox.Add(Buttons.GetBy_di(di.seekbwd,  null, ehButtonUsed, ehButtonReleased));
		b = Buttons.GetBy_di(di.seekfwd,  null, ehButtonUsed, ehButtonReleased);
		hbox.Add(b);

		hbox = new HBox(false, 0);
		vbox.Add(hbox);

		// These pass ehButtonUsed in a different argument position and have no release handler;
		// play is handled by creating a new Player instead of calling Input.Exec.
		hbox.Add(Buttons.GetBy_di(di.playpause, ehButtonUsed, null, null));
		hbox.Add(Buttons.GetBy_di(di.play,      ehButtonUsed, null, null));

		if(SyreTro.Ini.GetBool("UseBetaFeatures")) {
			b = new Button("Test 0");
			b.Clicked += new EventHandler(Test0);
			vbox.Add(b);
			b = new Button("Test 1");
			b.Clicked += new EventHandler(Test1);
			vbox.Add(b);
			b = new Button("Test 2");
			b.Clicked += new EventHandler(Test2);
			vbox.Add(b);
			b = new Button("Test 3");
			b.Clicked += new EventHandler(Test3);
			vbox.Add(b);
			b = new Button("Test 4");
			b.Clicked += new EventHandler(Test4);
			vbox.Add(b);
			b = new Button("Test 5");
			b.Clicked += new EventHandler(Test5);
			vbox.Add(b);
			b = new Button("Test 6");
			b.Clicked += new EventHandler(Test6);
			vbox.Add(b);
			// The menu is built here, before the Test X button that pops it up is created.
			SystemTrayStatusIcon_Init();
			Gtk.Button button = new Gtk.Button("Test X");
			vbox.Add(button);
			// ButtonPressEvent is used instead of Clicked so the handler can check which mouse
			// button was pressed.
			button.ButtonPressEvent += new ButtonPressEventHandler(OnLabelButtonPressEvent);
			// Labels
			testLabel = new Label[testLabels];
			for(int i = 0; i < testLabels; i++) {
				testLabel[i] = new Label("Test " + i);
				vbox.Add(testLabel[i]);
				}
			}
		}

	Gtk.Menu systemTrayStatusIconMenu;

	void OnLabelButtonPressEvent(object o, Gtk.ButtonPressEventArgs args) {
		// Right mouse button only; nothing happens until SystemTrayStatusIcon_Init has built the
		// menu.
		if(args.Event.Button == 3) {
			if(systemTrayStatusIconMenu != null) {
				systemTrayStatusIconMenu.Popup();
				// Returning false leaves the press unhandled, so GTK goes on with its usual
				// processing of the event.
				args.RetVal = false;
				}
			}
		}

	private void SystemTrayStatusIcon_Init() {
		systemTrayStatusIconMenu = new Gtk.Menu();

		Gtk.ImageMenuItem item = new Gtk.ImageMenuItem("Quit");
		item.Activated += new EventHandler(SystemTrayStatusIconMenu_Activated);
		item.Image = new Gtk.Image(Gtk.Stock.Quit, Gtk.IconSize.Menu);
		systemTrayStatusIconMenu.Add(item);

		// ShowAll makes the Quit item visible before the menu is first popped up.
		systemTrayStatusIconMenu.ShowAll();
		}

	private void SystemTrayStatusIconMenu_Activated(object o, EventArgs args) {
		// Stops the GTK main loop, which ends the whole application, not just this panel.
		Gtk.Application.Quit();
		}

	/// <summary>
	/// Runs on a thread-pool thread from System.Threading.Timer, not the GTK main thread.
	/// </summary>
	private void Pressed(object state) {
		System.Console.Write(".");
		// Each tick re-runs the held command, e.g. holding volup with sleep at 250 runs it once on
		// the press and then about four times a second until release.
		Input.Exec(cmdRepeat);
		}
	}
