/*
 * Builds the main GTK window: two Explorer widgets sit on either side of a column of three
 * buttons, and all three buttons share one click handler. Start initializes GTK, creates the
 * single MainForm kept in mf, shows it and runs the main loop. The handler first requires both
 * Explorers to have a non-empty Folder, then dispatches on the clicked button's Name. Only "Test"
 * opens an ImageForm; "Leer" and "Start" just show a warning.
 */
using System;
using Gtk;
using SyreTro;
using MiBibGtk;

class MainForm : Fenster
	{
	private Explorer explorer1 = new Explorer(true);
	private Explorer explorer2;
	internal static MainForm mf;
	internal MainForm() : base(@"Backup", Var.icon)
		{
		// Built in the constructor rather than in a field initializer, because it needs explorer1,
		// and a field initializer cannot reference another instance field.
		explorer2 = new Explorer(false, explorer1);
		Steuerung();
		SetDefaultSize(Var.width, Var.height);
		SetPosition(WindowPosition.Center);
		Focus = explorer1.browse;
		}


	internal static void Start()
		{
		Application.Init();
		mf = new MainForm();
		mf.ShowAll();
		Application.Run();
		}

	private void Start_Click(object o, EventArgs ea)
		{
		Console.WriteLine("explorer1.Folder='" + explorer1.Folder + "'");
		Console.WriteLine("explorer2.Folder='" + explorer2.Folder + "'");
		if(explorer1.Folder == string.Empty ||
			explorer2.Folder == string.Empty)
			{ Message(MessageType.Warning,"Source and target should be choosen."); return;}
		Button b = (Button)o;
		// These Name values are assigned in Steuerung and are what tell the buttons apart, since
		// all three use this handler.
		if(b.Name == "Leer")
			{ Message(MessageType.Warning, "This function should be checked in detail first."); return; }
		if(b.Name == "Start")
			{ Message(MessageType.Warning, "This function should be checked in detail first."); return; }
		// The first argument is always true on this branch; ImageForm.Start runs only if bOk is
		// set after Show.
		if(b.Name == "Test")
			{ ImageForm imageForm = new ImageForm(b.Name == "Test", explorer1, explorer2); imageForm.Show(); if(imageForm.bOk) imageForm.Start(); return; }

		Message(MessageType.Warning, "Do not know what to do with button.Name '" + 
				b.Name + "' in MainForm.Start_Click.");
		}

	private void Steuerung()
		{
		HBox box = new HBox();
		Add(box);
		box.PackStart(explorer1, true, true, 0);
		VBox vbox = new VBox();
		box.PackStart(vbox, false,false, Var.padding);
		box.PackStart(explorer2, true, true, 0);
		Button emptyImage = new Button("Empty image");
		emptyImage.Clicked += Start_Click;
		emptyImage.Name = "Leer";
		vbox.PackStart(emptyImage, false, false, Var.padding);
		Button realImage = new Button("Real image");
		realImage.Clicked += Start_Click;
		realImage.Name = "Start";
		vbox.PackStart(realImage, false, false, Var.padding);
		Button check = new Button("Check");
		check.Clicked += Start_Click;
		check.Name = "Test";
		vbox.PackStart(check, false, false, Var.padding);
		}
	}
