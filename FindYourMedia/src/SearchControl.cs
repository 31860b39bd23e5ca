/*
 * Builds the search panel and turns its settings into searches or random picks. The panel holds an
 * on-screen keyboard that types into the search entry, radio buttons for play, enqueue or edit,
 * cover and quiz toggles, album or track mode, a media-type combo and a result-limit combo. Init
 * creates and wires every widget once. The limit combo's index is remembered separately for
 * album-with-cover, album-as-text and track mode: Limit_Changed saves it under the current mode,
 * and GetLimit restores it when the cover or album toggle changes. Search_Clicked and F3 send
 * results to the main view through Gui.gui; Random_Clicked builds a playlist and can start a quiz.
 */
using System;
using System.Collections;
using System.Data;
using Gtk;
using Object = System.Object;
 
internal class SearchControl : VBox
{
	internal SearchControl()
	{
		Init();

		// Pressing F3 runs the same code as the search button.
		KeyPressEvent += new Gtk.KeyPressEventHandler(Key_Pressed);
	}

	/// <summary>
	/// These values are appended to cbLimit in this order, so Limit reads limits[cbLimit.Active]
	/// directly. Any change here must keep that one-to-one order.
	/// </summary>
	internal static int[] limits = new int[] {
		1,
		4,
		9,
		16,
		25,
		36,
		49,
		64,
		81,
		100,
		400,
		900
	};

	/// <summary>
	/// Holds the Ext.Typen names in the same order as cbType, so Type can turn the active index
	/// back into a name.
	/// </summary>
	private ArrayList types = new ArrayList();

	internal Gtk.CheckButton cover;
	internal Gtk.CheckButton quiz;
	private EventHandler ehButtonUsed;
	private Gtk.HBox cnt;
	internal RadioButton album;
	private Gtk.RadioButton edit;
	private Gtk.RadioButton enq;
	private Gtk.RadioButton play;
	private Gtk.ComboBox cbLimit = ComboBox.NewText();
	private Gtk.ComboBox cbType = ComboBox.NewText();
	internal Entry ntrSearch = new Entry();
	private Gtk.Button btn;

	/// <summary>
	/// These three fields store combo indices, not counts. For example, 4 selects limits[4], which
	/// is 25.
	/// </summary>
	private int lastLimitAlbumCover = Gui.standardLastLimitAlbumCover;
	private int lastLimitAlbumText = 4;
	private int lastLimitTrack = 4;

	private void Album_Toggled(Object obj, EventArgs args)
	{
		GetLimit();
	}

	private void Backspace(Object obj, EventArgs args)
	{
		// On an empty entry pos stays 0, and Substring(0, 0) leaves the text empty instead of
		// throwing. For "abc" the result is "ab".
		int pos = ntrSearch.Text.Length;
		if (pos > 0)
		{
			pos--;
		}
		ntrSearch.Text = ntrSearch.Text.Substring(0, pos);
	}

	private void Button_Used(Object obj, EventArgs args)
	{
		Gtk.Button b = (Gtk.Button)obj;
		// CreateRow sets each key button's Name to its character, so a click appends exactly that
		// character.
		ntrSearch.Text = ntrSearch.Text + b.Name;
	}

	private void Cls(Object obj, EventArgs args)
	{
		ntrSearch.Text = "";
	}

	private void Cover_Toggled(Object obj, EventArgs args)
	{
		GetLimit();
	}

	/// <summary>
	/// Creates one HBox per string and one button per character, all sharing the ehButtonUsed
	/// handler. The cnt and btn fields are overwritten on every call.
	/// </summary>
	private void CreateRow(ref Gtk.VBox container, string str)
	{
		cnt = new HBox();
		container.PackStart(cnt, false, false, 0);
		foreach(char c in str)
		{
			Gtk.Label lbl = new Gtk.Label(c.ToString());
			lbl.HeightRequest = 14;
			lbl.Justify = Gtk.Justification.Left;
			lbl.WidthRequest = 14;
			btn = new Gtk.Button(lbl);
			btn.Clicked += ehButtonUsed;
			btn.Name = c.ToString();
			cnt.PackStart(btn, false, false, 0);
		}
	}

	/// <summary>
	/// Setting cbLimit.Active here fires Limit_Changed. That handler stores the same index back
	/// under the same mode, so the saved value stays unchanged.
	/// </summary>
	private void GetLimit()
	{
		if (album.Active)
		{
			if (cover.Active)
			{
				cbLimit.Active = lastLimitAlbumCover;
			}
			else
			{
				cbLimit.Active = lastLimitAlbumText;
			}
		}
		else
		{
			cbLimit.Active = lastLimitTrack;
		}
	}

	string[] astr = {
		"1234567890~",
		"qwertzuiop+",
		"asdfghjkl[]",
		"yxcvbnm,.-@"
	};

	private void Init()
	{
		ehButtonUsed = new EventHandler(Button_Used);
		// The keyboard starts expanded only when this ini flag is true.
		if (SyreTro.Ini.GetBool("StartWithKeyboardExpanded"))
		{
			keyboardExpander.Expanded = true;
		}
		PackStart(keyboardExpander);
		keyboardExpander.Add(cntAlpha);
		// Both layouts are built up front, but only the unshifted one is packed at first.
		// Shift_Toggle swaps the two.
		foreach(string str in astr)
		{
			CreateRow(ref alpha, str);
		}
		foreach(string str in astrShift)
		{
			CreateRow(ref alphaShift, str);
		}
		cntAlpha.PackStart(alpha, false, false, 0);
		Gtk.HBox box2 = new HBox();
		btn = new Gtk.Button("shift");
		btn.Clicked += new EventHandler(Shift_Toggle);
		box2.Add(btn);
		btn = new Gtk.Button(" ");
		btn.Clicked += ehButtonUsed;
		btn.Name = " ";
		box2.Add(btn);
		btn = new Gtk.Button("<-");
		btn.Clicked += new EventHandler(Backspace);
		box2.Add(btn);
		btn = new Gtk.Button("cls");
		btn.Clicked += new EventHandler(Cls);
		box2.Add(btn);
		cntAlpha.PackEnd(box2, false, false, 0);

		Gtk.HBox box = new Gtk.HBox();
		play = new Gtk.RadioButton(di.play[1]);
		// All three buttons share play's group. Each is activated only if DefaultAction matches
		// its name.
		play.Active = (SyreTro.Ini.GetString("DefaultAction") == "play");
		box.Add(play);
		enq = new Gtk.RadioButton(play, di.enq[1]);
		enq.Active = (SyreTro.Ini.GetString("DefaultAction") == "enq");
		box.Add(enq);
		edit = new Gtk.RadioButton(play, di.edit[1]);
		edit.Active = (SyreTro.Ini.GetString("DefaultAction") == "edit");
		box.Add(edit);
		Add(box);

		box = new Gtk.HBox();
		cover = new Gtk.CheckButton(di.cover[1]);
		cover.Active = true;
		cover.Toggled += new EventHandler(Cover_Toggled);
		box.Add(cover);
		quiz = new Gtk.CheckButton(di.quiz[1]);
		quiz.Active = true;
		box.Add(quiz);
		album = new Gtk.RadioButton(di.album[1]);
		Gtk.RadioButton track = new Gtk.RadioButton(album, di.track[1]);
		// The mode comparison ignores case.
		track.Active = (SyreTro.Ini.GetString("DefaultMode").ToLower() == "track");
		album.Active = (SyreTro.Ini.GetString("DefaultMode").ToLower() == "album");
		// The handler is attached after the initial Active values are set, so start-up does not
		// call GetLimit.
		album.Toggled += new EventHandler(Album_Toggled);
		box.Add(album);
		box.Add(track);
		Add(box);

		ntrSearch.Text = "";
		Add(ntrSearch);

		box = new Gtk.HBox();
		btn = Buttons.GetByStock(di.search[0], Gtk.Stock.Find, new EventHandler(Search_Clicked), null, null);
		box.Add(btn);
		btn = new Gtk.Button(di.rnd[1]);
		btn.Clicked += new EventHandler(Random_Clicked);
		box.Add(btn);
		Add(box);
		box = new Gtk.HBox();

		// Enum.GetNames order decides the combo order, so index 0 is the first Ext.Typen name.
		foreach(string strTyp in Enum.GetNames(typeof(Ext.Typen)))
		{
			cbType.AppendText(strTyp);
			types.Add(strTyp);
		}
		cbType.Active = 0;
		box.Add(cbType);

		foreach (int l in limits)
		{
			cbLimit.AppendText(Limit_Format(l));
		}
		cbLimit.Active = lastLimitAlbumCover;
		// Changed is hooked only after the initial selection, so filling the combo does not
		// overwrite the stored indices.
		cbLimit.Changed += new EventHandler(Limit_Changed);
		box.Add(cbLimit);
		box.Add(lblResults);
		Results_Text(4);
		Add(box);
	}

	private void Key_Pressed(object o, Gtk.KeyPressEventArgs args)
	{
		uint key = args.Event.KeyValue;
		if (key == (uint)Gdk.Key.F3)
		{
			// F3
			Search_Clicked(null, null);
		}
	}

	/// <summary>
	/// Starts true to match the expander being visible. KeyboardToggle hides or shows the whole
	/// expander regardless of whether it is expanded.
	/// </summary>
	bool keyboardShow = true;

	internal void KeyboardToggle()
	{
		keyboardShow = !keyboardShow;
		if(keyboardShow)
		{
			keyboardExpander.Show();
		}
		else
		{
			keyboardExpander.Hide();
		}
	}

	private void Limit_Changed(Object o, EventArgs args)
	{
		if (album.Active)
		{
			if (cover.Active)
			{
				lastLimitAlbumCover = cbLimit.Active;
			}
			else
			{
				lastLimitAlbumText = cbLimit.Active;
			}
		}
		else
		{
			lastLimitTrack = cbLimit.Active;
		}
	}

	private string Limit_Format(int limit)
	{
		// "D3" pads to three digits: 9 becomes "009" and 900 stays "900".
		return limit.ToString("D3");
	}

	internal ProcessStart.Actions Actions
	{
		get
		{
			if (play.Active)
			{
				return ProcessStart.Actions.play;
			}
			else if (enq.Active)
			{
				return ProcessStart.Actions.enq;
			}
			else
			{
				// Edit is returned whenever neither play nor enq is active.
				return ProcessStart.Actions.edit;
			}
		}
	}

	internal int Limit
	{
		get
		{
			return limits[cbLimit.Active];
		}
	}

	private string Type
	{
		get
		{
			return (string)types[cbType.Active];
		}
	}

	/// <summary>
	/// In album mode exactly one random album is picked; otherwise Limit items are picked.
	/// Non-empty search text is passed to Rnd as an extra argument.
	/// </summary>
	private void Random_Clicked(Object o, EventArgs args)
	{
		// The wait cursor covers only the Rnd construction and is cleared before the playlist is
		// built.
		Gui.gui.CursorWait();
		int lim = Limit;
		if (lim == 0)
		{
			lim = 25;
		}
		if (album.Active)
		{
			lim = 1;
		}
		Rnd rnd;
		if (ntrSearch.Text != "")
		{
			rnd = new Rnd(album.Active, !play.Active, lim, ntrSearch.Text);
		}
		else
		{
			rnd = new Rnd(album.Active, !play.Active, lim);
		}
		Gui.gui.CursorClear();
		if (rnd.alPath.Count > 0)
		{
			if (album.Active || ntrSearch.Text != "")
			{
				// Album picks and filtered picks pass enq.Active. Unfiltered track picks pass
				// !play.Active together with the full range from 0 to the count.
				Player.CreatePlaylistFromArrayListPath(rnd.alPath, enq.Active);
			}
			else
			{
				Player.CreatePlaylistFromArrayListPath(rnd.alPath, !play.Active, 0, rnd.alPath.Count);
			}
			if (quiz.Active)
			{
				// The quiz receives the same paths that went into the playlist.
				QuizForm.Start(rnd.alPath);
			}
		}
	}

	private void Results_Text(int results)
	{
		lblResults.Text = " Results: " + Limit_Format(results) + " ";
	}

	internal void Search_Clicked(object o, EventArgs args)
	{
		ArrayList albumArrayList;
		bool isRandom = false;
		// A search is treated as random when the text is empty, or in album mode when the type is
		// neither All nor audio.
		if (ntrSearch.Text == "")
		{
			isRandom = true;
		}
		else
		{
			if (album.Active && (Type != Ext.Typen.All.ToString() && Type != Ext.Typen.audio.ToString()))
			{
				isRandom = true;
			}
		}
		if(isRandom)
		{
			int lim = Limit;
			if (lim == 0)
			{
				lim = 25;
			}
			// In track mode the random branch produces an empty list, so the view shows the
			// no-results image.
			if (!album.Active)
			{
				albumArrayList = new ArrayList();
			}
			else
			{
				Rnd rnd = new Rnd(album.Active, lim);
				albumArrayList = rnd.alPath;
			}
		}
		else
		{
			albumArrayList = SearchStandard();
		}
		// The view is updated before the count label, using the same list for both.
		Action2ViewUpdate(albumArrayList);
		Results_Text(albumArrayList.Count);
		string strAction = "";
		if (albumArrayList.Count == 0)
		{
			Gui.gui.view.NoResults();
			strAction = "OOPS, no results for:     \"" + ntrSearch.Text + "\"";
		}
		// The entry is cleared when results exist and holds the OOPS message when there are none.
		Gui.gui.entry.Text = strAction;
	}

	private void Action2ViewUpdate(ArrayList al)
	{
		// The row count is derived from the number of results and is also stored in Gui.rows.
		Gui.rows = NumberControl.Results2NumberRows(al.Count);
		Gui.gui.Update(Gui.rows, al, "");
	}

	private ArrayList SearchStandard()
	{
		// The third argument is "album" in album mode and "sing" otherwise. The query also uses
		// the current Limit and Type.
		return Search.Get(Limit, ntrSearch.Text, (album.Active ? "album" : "sing"), Type);
	}

	Gtk.VBox alpha = new Gtk.VBox();
	Gtk.VBox alphaShift = new Gtk.VBox();
	Gtk.VBox cntAlpha = new Gtk.VBox();
	/// <summary>
	/// When false, the unshifted layout alpha is the one packed in cntAlpha.
	/// </summary>
	bool shift = false;

	string[] astrShift = {
		"!{}$%&/()=?",
		"QWERTZUIOP*",
		"ASDFGHJKL'#",
		"YXCVBNM;:_|"
	};

	Gtk.Expander keyboardExpander = new Gtk.Expander("Keyboard");

	private void Shift_Toggle(object o, EventArgs args)
	{
		shift = !shift;
		if(shift)
		{
			cntAlpha.Remove(alpha);
			cntAlpha.PackStart(alphaShift, false, false, 0);
		}
		else
		{
			cntAlpha.Remove(alphaShift);
			cntAlpha.PackStart(alpha, false, false, 0);
		}
		// ShowAll is needed because alphaShift is never shown before its first swap into view.
		ShowAll();
	}

	Label lblResults = new Label();
}
