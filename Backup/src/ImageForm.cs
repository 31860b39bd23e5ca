/*
 * A window that compares the ticked top-level folders of the source panel with same-named folders
 * under the target, then mirrors them. Start runs CheckMain, CheckOld and CheckCurrent, which fill
 * lists of files and folders to copy or delete and log each entry with its size. CreateImage asks
 * for confirmation, then runs DeleteOld before Copy. Paths move between the two sides by swapping
 * the folder prefix in GetDest and GetSource. bCanceled is true while idle and false during a run,
 * and Add pumps GTK events so Cancel and closing are noticed mid-run.
 */
using System;
using System.IO;
using Gtk;
using SyreTro;
using MiBibGtk;
using System.Collections;
using System.Diagnostics;


class ImageForm : Fenster {
	private ArrayList arrayListCopyFile=new ArrayList();
	private ArrayList arrayListCopyFolder=new ArrayList();
	/// <summary>
	/// Main folders missing on the target. Each is also put in arrayListCopyFolder, and CreateImage
	/// subtracts this count to report the other folder copies.
	/// </summary>
	private ArrayList arrayListCopyMainFolder=new ArrayList();
	private ArrayList arrayListDeleteFile=new ArrayList();
	private ArrayList arrayListDeleteFolder=new ArrayList();
	private ArrayList arrayListError=new ArrayList();
	private CheckButton checkBoxSupervision=new CheckButton();
	private Label superviseAction=new Label();
	/// <summary>
	/// When true, Copy and DeleteOld only log their steps and change no files.
	/// </summary>
	private bool check;
	/// <summary>
	/// True when no run is active or a stop was requested. Button_Click starts a new run only when
	/// it is true.
	/// </summary>
	private bool bCanceled;
	public bool bOk;
	/// <summary>
	/// Decides the wording in ShowInfos and in the warning shown on close.
	/// </summary>
	private bool bTest;
	private Explorer explorer1;
	private Explorer explorer2;
	private SizeSorter sizeSorter;
	/// <summary>
	/// A relative path, resolved against the working directory. It is deleted before each run and
	/// appended to by Add.
	/// </summary>
	private string file="alldat"+System.IO.Path.DirectorySeparatorChar+"Backup-Log.txt";

	public ImageForm(bool bTest, Explorer explorer1, Explorer explorer2): base("Image from \""+explorer1.Folder+"\" to \""+explorer2.Folder+"\"", Var.icon) {
		this.bTest=bTest;
		this.explorer1=explorer1;
		this.explorer2=explorer2;
		// Check always returns true, so the window is always built and bOk is set.
		if (Check()) {
			bOk=true;
			Steuerung();
			SetDefaultSize(Var.width,Var.height);
			SetPosition(WindowPosition.Center);
			// Modal, so the main window takes no input while this window is open.
			Modal=true;
			// Closing this window leaves the program running, so Fenster's handler is taken off.
			DeleteEvent-=new DeleteEventHandler(This_Delete);
			DeleteEvent+=new DeleteEventHandler(This_DeleteEvent_Here);
			ShowAll();
		}
	}

	/// <summary>
	/// Thresholds used by SizeFormat, at 10, 100 and 1000 times Mvar.mb.
	/// </summary>
	private static double limit1=10D*Mvar.mb;
	private static double limit2=100D*Mvar.mb;
	private static double limit3=1000D*Mvar.mb;
	private static string SizeFormatBlank="  ";

	private void Add(string str) {
		// The label changes only when Supervision is ticked; the log gets every line.
		if (checkBoxSupervision.Active) {
			superviseAction.Text=str;
			ShowAll();
		}
		SyreTro.Log.Add(file, str, false, true);
		// Handles the waiting events, so the label is drawn and Cancel and closing are heard.
		while (Application.EventsPending()) Application.RunIteration();
	}

	/// <summary>
	/// Frames the text with '#' rows of the same length. "Errors: none" becomes "# Errors: none #",
	/// 16 characters, between two rows of 16 '#'.
	/// </summary>
	private void AddBox(string str) {
		str="# "+str+" #";
		int l=str.Length;
		string s="";
		for (int i=0; i<l; i++) {s=s+"#";}
		Add(s);
		Add(str);
		Add(s);
		Add("");
	}

	private void Button_Click(object o, EventArgs ea) {
		Button b=(Button)o;
		// Cancel only sets the flag. Running loops see it after their next Add.
		if (b.Name=="Cancel") {
			bCanceled=true;
			return;
		}
		// During a run no second run is started.
		if (!bCanceled) return;
		try {
			File.Delete(file);
		} catch {}
		// A real image works on the lists from the last check. Before any check they are empty and
		// every count is 0. ShowInfos runs only if the user confirmed.
		if (b.Name=="Start") {
			bTest=false;
			if (CreateImage()) ShowInfos();
		} else if (b.Name=="Test") {
			bTest=true;
			// With bTest true, Start skips CreateImage.
			Start();
		}
	}

	private bool Check() {
		return(true);
	}
	
	/// <summary>
	/// Überprüft, ob im Image 2 alle Ordner vorhanden sind und im Image 1
	/// </summary>
	private void CheckCurrent(string strDir) {
		if (bCanceled) return;
		if (!Directory.Exists(strDir)) {
			arrayListError.Add("The folder \""+strDir+"\" cannot be opened.");
			return;
		}
		string[] astrFile;
		try {
			astrFile=Directory.GetFiles(strDir);
		} catch(UnauthorizedAccessException Ex) {
			arrayListError.Add(Ex.Message);
			return;
		}
		foreach (string strFile in astrFile) {
			string strDest=GetDest(strFile);
			if (!File.Exists(strDest)) {
				arrayListCopyFile.Add(strFile);
				FileInfo info=new FileInfo(strFile);
				double size=info.Length;
				string text="    new file";
				Add(SizeFormat(size)+text+": "+strFile);
				sizeSorter.Add(size,strFile,text);
			} else {
				DateTime timeDest=File.GetLastWriteTime(strDest);
				DateTime timeSource=File.GetLastWriteTime(strFile);
				// Only a strictly older target counts as outdated.
				if (timeDest<timeSource) {
					arrayListCopyFile.Add(strFile);
					FileInfo info=new FileInfo(strFile);
					double size=info.Length;
					string text="updated file";
					Add(SizeFormat(size)+text+": "+strFile);
					sizeSorter.Add(size,strFile,text);
				}
			}
		}
		string[] astrDir=Directory.GetDirectories(strDir);
		foreach (string strDir1 in astrDir) {
			string strDest=GetDest(strDir1);
			if (!Directory.Exists(strDest)) {
				arrayListCopyFolder.Add(strDir1);
				double size=SizeDir(strDir1);
				string text="  new folder";
				Add(SizeFormat(size)+text+": "+strDir1);
				sizeSorter.Add(size,strDir1,text);
			} else {
				CheckCurrent(strDir1);
			}
		}
	}
	
	/// <summary>
	/// A missing target main folder queues its source counterpart as a whole copy and returns
	/// false, so Start skips phases 2 and 3 for it. It also returns false once a cancel was
	/// requested.
	/// </summary>
	private bool CheckMain(string strDir) {
		if (bCanceled) return(false);
		if (!Directory.Exists(strDir)) {
			string tmp=GetSource(strDir);
			arrayListCopyMainFolder.Add(tmp);
			arrayListCopyFolder.Add(tmp);
			Add("ATTENTION: The main folder \""+strDir+"\" does not exist yet and would be copied entirely.");
			return false;
		}
		return true;
	}

	/// <summary>
	/// Überprüft, ob in Image 1 alle Ordner vorhanden sind und im Image 2
	/// </summary>
	private void CheckOld(string strDir) {
		if (bCanceled) return;
		if (!Directory.Exists(strDir)) {
			arrayListError.Add("The folder \""+strDir+"\" cannot be opened.");
			return;
		}
		string[] astrFile;
		try {
			astrFile=Directory.GetFiles(strDir);
		} catch(UnauthorizedAccessException Ex) {
			arrayListError.Add(Ex.Message);
			return;
		}
		foreach (string strFile in astrFile) {
			string strSource=GetSource(strFile);
			if (!File.Exists(strSource)) {
				arrayListDeleteFile.Add(strFile);
				FileInfo info=new FileInfo(strFile);
				double size=info.Length;
				string text="    old file";
				Add(SizeFormat(size)+text+": "+strFile);
				sizeSorter.Add(size,strFile,text);
			}
		}
		string[] astrDir=Directory.GetDirectories(strDir);
		foreach (string strDir1 in astrDir) {
			string strSource=GetSource(strDir1);
			if (!Directory.Exists(strSource)) {
				arrayListDeleteFolder.Add(strDir1);
				double size=SizeDir(strDir1);
				string text="  old folder";
				Add(SizeFormat(size)+text+": "+strDir1);
				sizeSorter.Add(size,strDir1,text);
			} else {
				CheckOld(strDir1);
			}
		}
	}
	
	/// <summary>
	/// Copies files first, then folders. InOut.FileCopy returns a non-empty string on failure,
	/// which is recorded. A failure on one entry does not stop the others.
	/// </summary>
	private void Copy() {
		if (bCanceled) return;
		foreach (object o in arrayListCopyFile) {
			string str=(string)o;
			string dest=GetDest(str);
			try {
				Add("    Copy file: "+str);
				// A Cancel that Add heard stops the run before this entry is done.
				if (bCanceled) return;
				if (check) {
					Add("src: "+str);
					Add("dst: "+dest);
				} else {
					string tmp=InOut.FileCopy(str, dest);
					if (tmp!="") arrayListError.Add(tmp);
				}
			} catch(Exception Ex) {
				arrayListError.Add(Ex.Message);
			}
		}
		foreach (object o in arrayListCopyFolder) {
			string str=(string)o;
			string dest=GetDest(str);
			Add("  Copy folder: "+str);
			if (bCanceled) return;
			// DirectoryCopy takes the source's folder name and the parent of dest, so the copy
			// ends up at dest itself.
			if (!check && !Dateien.DirectoryCopy(str, dest)) {
				arrayListError.Add("The folder \""+str+"\" could not be copied.");
			}
		}
	}

	private bool CreateImage() {
		// For example, 2 main folders and 3 other new folders give 5 entries in
		// arrayListCopyFolder, so 3 is reported as plain folders.
		int nrDirs=arrayListCopyFolder.Count-arrayListCopyMainFolder.Count;
		string txt="Creating the image from \""+explorer1.Folder+"\" to \""+explorer2.Folder+"\" would:\n\n"
			+"copy "+arrayListCopyMainFolder.Count+" main folder"+(arrayListCopyMainFolder.Count!=1?"s":"")+"\n"
			+"delete "+arrayListDeleteFolder.Count+" folder"+(arrayListDeleteFolder.Count!=1?"s":"")+"\n"
			+"delete "+arrayListDeleteFile.Count+" file"+(arrayListDeleteFile.Count!=1?"s":"")+"\n"
			+"copy "+nrDirs+" folder"+(nrDirs!=1?"s":"")+"\n"
			+"copy "+arrayListCopyFile.Count+" file"+(arrayListCopyFile.Count!=1?"s":"")+"\n\n"
			+"Shall that happen?";

		// Declining returns false and changes nothing on disk.
		if (!DialogForm.YesNo(this,"Proceed?",txt)) return false;
		DateTime begin=DateTime.Now;
		CursorWait();
		// Marks the run as active, so Cancel and the close guard take effect.
		bCanceled=false;
		AddBox("Image from "+ begin.ToShortDateString()+String.Format(" at {0:D2}:{1:D2}:{2:D2}",begin.Hour,begin.Minute,begin.Second));
		AddBox("Creating the image (phase 1): Deleting old folders and files");
		// Deletion runs before copying.
		DeleteOld();
		Add("");
		AddBox("Creating the image (phase 2): Copying new and updated folders and files");
		Copy();
		Add("");
		AddBox("Errors:"+(arrayListError.Count==0?" none":""));
		foreach (object o in arrayListError) {
			Add((string)o);
		}
		Add("");
		DateTime end=DateTime.Now;
		TimeSpan span=(end-begin);
		AddBox((!bCanceled?"Completed":"Canceled")
			+String.Format(" at {0:D2}:{1:D2}:{2:D2}",end.Hour,end.Minute,end.Second)
			+String.Format(" (duration: {0:D2}:{1:D2}:{2:D2})",span.Hours,span.Minutes,span.Seconds)
		);
		// Sets the idle state again, so the next button press can start a run.
		bCanceled=true;
		CursorClear();
		return true;
	}

	/// <summary>
	/// Löscht alle Ordner und Files, die im neuen Image nicht mehr gebraucht wreden.
	/// </summary>
	private void DeleteOld() {
		if (bCanceled) return;
		foreach (object o in arrayListDeleteFile) {
			Add("  Delete file: "+o);
			if (bCanceled) return;
			if (!check) {
				try {
					File.SetAttributes((string)o, FileAttributes.Normal);
					File.Delete((string)o);
				} catch(Exception Ex) {
					arrayListError.Add(Ex.Message);
				}
			}
		}
		foreach (object o in arrayListDeleteFolder) {
			Add("Delete folder: "+o);
			if (bCanceled) return;
			// DirectoryDelete reports its own failures, so nothing is added to arrayListError
			// here.
			if (!check) Dateien.DirectoryDelete((string)o);
		}
	}

	/// <summary>
	/// Replaces the source prefix with the target prefix. With "/src/" and "/dst/",
	/// "/src/docs/a.txt" becomes "/dst/docs/a.txt". This requires str to start with
	/// explorer1.Folder.
	/// </summary>
	private string GetDest(string str) {
		return(explorer2.Folder+str.Substring(explorer1.Folder.Length));
	}

	private string GetSource(string str) {
		return(explorer1.Folder+str.Substring(explorer2.Folder.Length));
	}

	/// <summary>
	/// Sums the file lengths under dir recursively. On an exception it shows an error and returns
	/// the sum collected so far.
	/// </summary>
	private double SizeDir(string dir) {
		double counter=0;
		string str="";
		try {
			string[] aDirs=Directory.GetDirectories(dir);
			for (int i=0; i<aDirs.Length; i++) {
				str=aDirs[i];
				System.Console.WriteLine(str);
				counter+=SizeDir(str);
			}
			aDirs=Directory.GetFiles(dir);
			for (int i=0; i<aDirs.Length; i++) {
				str=aDirs[i];
				System.Console.WriteLine(str);
				counter+=new FileInfo(str).Length;
			}
		} catch (Exception Ex) {
			Message(MessageType.Error, "SizeDir\n\n"+Ex.Message+"\n\n"+str);
		}
		return(counter);
	}

	/// <summary>
	/// For example, 250 times Mvar.mb lies between limit2 and limit3 and gives "* 250 MB" plus two
	/// blanks. Sizes under limit1 leave the column blank.
	/// </summary>
	private string SizeFormat(double size) {
		if (size<limit1) return("        "+SizeFormatBlank);
		if (size<limit2) return("   "+String.Format("{0:F0} MB",size/Mvar.mb)+SizeFormatBlank);
		if (size<limit3) return("* "+String.Format("{0:F0} MB",size/Mvar.mb)+SizeFormatBlank);
		return("!   "+String.Format("{0:F1} GB",size/Mvar.gb)+SizeFormatBlank);
	}

	/// <summary>
	/// Clears all lists, then checks each ticked source folder in three phases. Phases 2 and 3 run
	/// only when the target main folder exists.
	/// </summary>
	public void Start() {
		CursorWait();
		bCanceled=false;
		DateTime begin=DateTime.Now;
		sizeSorter=new SizeSorter();
		arrayListError.Clear();
		arrayListCopyFile.Clear();
		arrayListCopyFolder.Clear();
		arrayListCopyMainFolder.Clear();
		arrayListDeleteFile.Clear();
		arrayListDeleteFolder.Clear();
		try {
			File.Delete(file);
		} catch {}
		AddBox("Check from "+begin.ToShortDateString()+String.Format(" at {0:D2}:{1:D2}:{2:D2}",begin.Hour,begin.Minute,begin.Second));
		foreach (CheckButton cb in explorer1.aCheckButton) {
			if (cb.Active) {
				AddBox("Start: "+explorer1.Folder+cb.Label);
				if (!bCanceled) {
					Add("### Phase 1 ### Checking for the existance of the main folder \""+explorer2.Folder+cb.Label+"\"");
					Add("");
					bool b=CheckMain(explorer2.Folder+cb.Label);
					if (b) {
						Add("");
						Add("### Phase 2 ### Looking for folders and files in \""+explorer2.Folder+cb.Label+"\", which are not in \""+explorer1.Folder+cb.Label+"\"");
						Add("");
						CheckOld(explorer2.Folder+cb.Label);
						Add("");
						Add("### Phase 3 ### Looking for folders and files, which are not in \""+explorer2.Folder+cb.Label+"\" or being updated in \""+explorer1.Folder+cb.Label+"\"");
						Add("");
						CheckCurrent(explorer1.Folder+cb.Label);
					}
				}
				Add("");
				AddBox("Stop: "+explorer1.Folder+cb.Label);
			}
		}
		if (arrayListCopyMainFolder.Count!=0) {
			foreach (object o in arrayListCopyMainFolder) {
				Add("ATTENTION: The main folder \""+o+"\" does not exist yet and would be copied entirely.");
			}
			Add("");
		}
		if (!bTest) {
			CreateImage();
			// CreateImage leaves bCanceled true; resetting it makes the closing box read
			// "Completed".
			bCanceled=false;
		}
		DateTime end=DateTime.Now;
		TimeSpan span=(end-begin);
		AddBox((!bCanceled?"Completed":"Canceled")
			+String.Format(" at {0:D2}:{1:D2}:{2:D2}",end.Hour,end.Minute,end.Second)
			+String.Format(" (duration: {0:D2}:{1:D2}:{2:D2})",span.Hours,span.Minutes,span.Seconds)
		);
		// Sets the idle state again, so buttons and closing work after the check.
		bCanceled=true;
		CursorClear();
		ShowInfos();
		sizeSorter.Show();
	}

	/// <summary>
	/// A check reports plain info. A real run reports an error message listing every recorded
	/// error, if there are any.
	/// </summary>
	private void ShowInfos() {
		MessageType mt=MessageType.Info;
		string txt="The image was created successfully.";
		if (bTest) {
			txt="The folders and files have been checked.";
		} else if (arrayListError.Count!=0) {
			mt=MessageType.Error;
			txt="Errors occurred:\n";
			foreach (object o in arrayListError) {
				txt+="\n"+o;
			}
		}
		Message(mt, txt);
		// Hands the log to the desktop opener.
		Process.Start("xdg-open", file);
	}

	private void Steuerung() {
		VBox main=new VBox();
		Add(main);
		HBox cnt1=new HBox();
		main.PackStart(cnt1, false, false, Var.padding);
		Button start=new Button("Real Image");
		start.Clicked+=new EventHandler(Button_Click);
		// Button_Click dispatches on these Name values.
		start.Name="Start";
		cnt1.PackStart(start, false, false, Var.padding);
		Button test=new Button("Check");
		test.Clicked+=new EventHandler(Button_Click);
		test.Name="Test";
		cnt1.PackStart(test, false, false, Var.padding);
		Button cancel=new Button("Cancel");
		cancel.Clicked+=new EventHandler(Button_Click);
		cancel.Name="Cancel";
		cnt1.PackStart(cancel, false, false, Var.padding);
		checkBoxSupervision.Active=true;
		checkBoxSupervision.Label="Supervision";
		cnt1.PackStart(checkBoxSupervision, false, false, Var.padding);
		main.PackStart(superviseAction, false, false, Var.padding);
	}

	private void This_DeleteEvent_Here(object o, DeleteEventArgs args) {
		// A running job keeps its window open.
		if (!bCanceled) {
			Message(MessageType.Warning, (!bTest?"The creation":"The test")+" is still running ...");
			// RetVal true keeps the window open. When idle the event passes through and the window
			// closes.
			args.RetVal=true;
		}
	}
}
