/*
 * A scrolled panel with an "all" check box, a browse button and a path entry. After a folder is
 * chosen, it lists that folder's subfolders as check buttons sorted by name, leaving out three
 * system folder names. A target panel built with a source panel ticks folders whose names match on
 * both sides. Folder returns the entry text, and callers build paths from it together with the
 * labels of the ticked buttons.
 */
using System;

using Gtk;
using MiBibGtk;

using System.IO;
using System.Collections;

class Explorer : ScrolledWindow {
	private bool bSource;
	private CheckButton checkBoxAll=new CheckButton("all");
	internal Button browse;
	private VBox panel=new VBox();
	internal Entry textBox=new Entry();
	/// <summary>
	/// Stays null until the first browse that lists a folder successfully.
	/// </summary>
	public CheckButton[] aCheckButton;
	private VBox cnt=new VBox();
	/// <summary>
	/// The source panel that a target panel matches its names against; only the two-argument
	/// constructor sets it.
	/// </summary>
	private Explorer explorerSource;

	public Explorer(bool bSource) {
		this.bSource=bSource;
		Steuerung();
	}

	public Explorer(bool bSource,Explorer explorerSource) {
		this.bSource=bSource;
		this.explorerSource=explorerSource;
		Steuerung();
	}

	public string Folder{get {return(textBox.Text);}}

	private void All_CheckedChanged(object o, EventArgs ea) {
		try {
			// Before any browse the array is null, so the loop throws and the catch unticks "all"
			// again.
			for (int i=0; i<aCheckButton.Length; i++)
				aCheckButton[i].Active=checkBoxAll.Active;
		} catch {
			checkBoxAll.Active=false;
		}
	}

	private void Button_Click(object o, EventArgs ea) {
		string path=Dialogs.GetFolder("Choose "+(bSource?"source":"target"),MainForm.mf,true);
		System.Console.WriteLine("path='"+path+"'");
		// An empty result from the dialog leaves the panel and its list unchanged.
		if (path=="") return;
		textBox.Text=path;
		// The row that holds the list goes with it, so a new list takes its place.
		(panel.Parent ?? panel).Destroy();
		string[] aDirectory;
		try {
			// If the listing fails the entry is cleared, but the old list row has already been
			// destroyed.
			aDirectory=Directory.GetDirectories(Folder);
		} catch (Exception) {
			textBox.Text=string.Empty;
			return;
		}
		HBox cnt1=new HBox();
		cnt.PackStart(cnt1, false, false, Var.padding);
		panel=new VBox();
		cnt1.PackStart(panel, false, false, Var.padding);

		ArrayList arraylist=new ArrayList();
		foreach (string strDir in aDirectory) {
			// Names are compared exactly, case included.
			if (System.IO.Path.GetFileName(strDir)!="Recycled" && System.IO.Path.GetFileName(strDir)!="RECYCLER" && System.IO.Path.GetFileName(strDir)!="System Volume Information")
				arraylist.Add(System.IO.Path.GetFileName(strDir));
		}
		arraylist.Sort();
		aCheckButton=new CheckButton[arraylist.Count];
		for (int i=0; i<arraylist.Count; i++) {
			aCheckButton[i]=new CheckButton((string)arraylist[i]);
			panel.PackStart(aCheckButton[i], false, false, Var.padding/2);
			// For a target panel, a folder whose name matches a source button gets both buttons
			// ticked. Buttons are only ever ticked here, never unticked.
			if (!bSource && explorerSource.aCheckButton!=null) {
				foreach (CheckButton cb in explorerSource.aCheckButton) {
					if (cb.Label==(string)arraylist[i]) {
						cb.Active=true;
						aCheckButton[i].Active=true;
					}
				}
			}
		}
		// Makes the newly packed buttons visible.
		ShowAll();
	}

	private void Steuerung() {
		AddWithViewport(cnt);
		HBox cnt1=new HBox();
		cnt.PackStart(cnt1, false, false, Var.padding);
		checkBoxAll.Toggled+=new EventHandler(All_CheckedChanged);
		cnt1.PackStart(checkBoxAll, false, false, Var.padding);
		browse=new Button(!bSource?"Target":"Source");
		browse.Clicked+=new EventHandler(Button_Click);
		cnt1.PackStart(browse, false, false, Var.padding);
		cnt1.PackStart(textBox, true, true, Var.padding);
	}
}
