/*
 * Builds command lines for an external audio player and starts that player as a separate process.
 * The ini value "Player" picks one index that is used in every per-player table below. Slot 0
 * holds empty strings. The constructor first takes the player argument from the main command. It
 * then sorts each parameter into either a song id or an option word. Finally it sends a bare
 * control argument, or one quoted file path per song found in the database. The static helpers
 * write path lists into a timestamped .m3u file in the temp folder and pass it to the player with
 * that player's play or enqueue argument.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using SyreTro;   // InOut, Kalender, Ini

class Player{
  /// <summary>
  /// Parameters split from the constructor's command by Command.ToParam; each entry is tried as an
  /// integer id before it is treated as an option word.
  /// </summary>
  internal ArrayList alCmd;

  internal string program;                             // basic program that can be called and optionally followed by a parameter to "control" the program

  internal ArrayList alId = new ArrayList();             // ids of sings in db that should be played, e.g. -e:0,1,2
  internal string    opt = "";                           // parameters to be added to "program", e.g. -e:0,1,2; -n; -p ...

  /// <summary>
  /// Order matters here: opt is set from a play or playpause command before the parameter loop, so
  /// in that case later option words are ignored. Otherwise the first option that Option maps to a
  /// non-empty argument wins.
  /// </summary>
  internal Player(string cmd){
    // Index 0 gives an empty program name, because every table starts with "".
    this.program = aProgram[player];

    if      (cmd == di.play[0])      {opt = play[player];}
    else if (cmd == di.playpause[0]) {opt = playpause[player];}

    this.alCmd = Command.ToParam(cmd);
 
    foreach (string str in this.alCmd){
      // Anything int.Parse rejects, including numbers too large for int, lands in the catch and
      // goes to Option, but only while opt is still empty. For example, parameters "12" and "7"
      // give alId [12, 7].
      try               {alId.Add(int.Parse(str));}
      catch             {if (opt == ""){Option(str);}}
    }

    // Creating a Player starts the external program at once; there is no separate call for it.
    this.ProcessStart();
  }

  /// <summary>
  /// Read once when the class is initialised. Every table has six entries, so the lookups work only
  /// for values 0 to 5.
  /// </summary>
  static int player = Ini.GetInt("Player");            // indexes of audio-players, first program should always be ""
  /// <summary>
  /// Executable per index; only index 2 is read from the ini key WinAmpCLAmp, the others are fixed
  /// names.
  /// </summary>
  static string[] aProgram = {"", 
                               "totem",                          
                               Ini.GetString("WinAmpCLAmp"),         
                               "amarok",
                               "charm-quark",
                               "xmms2"
                             };


  /// <summary>
  /// An empty entry, as for the last player, means enqueueing passes the file with no argument
  /// before it.
  /// </summary>
  static string[] enqueue  = {"",        
               "--enqueue", // totem
               "/PLADD",    // winampcla
               "--append",  // amarok
               "append",    // charm-quark
               ""};         // xmms2
  static string[] next     = {"",        
               "--next", 
               "/NEXT", 
               "--next",
               "next",
               ""};           // xmms2 "next --deferred" is not invisible!
  /// <summary>
  /// Used as the argument before the file in PlayFiles, and as opt when the constructor receives
  /// the play command.
  /// </summary>
  static string[] play     = {"",        
               "--play", 
               "/PLAY", 
               "--play-pause", // playpause would cause init music in xmms2 etc
               "replace",
               "play"};
  static string[] playpause= {"",
               "--play-pause", // play command for totem also pauses iff it's already played
               "/PLAYPAUSE",
               "--play-pause", // winampcla does not differentiate play and playpause
               "pause",
               ""}; // totem might be paused already! (user pauses while playing gui!)
  static string[] previous = {"",
               "--previous", 
               "/PREV", 
               "--previous", 
               "prev",
               ""};           // xmms2: exists prev --deferred
  /// <summary>
  /// Seeking has arguments only for indexes 1 and 2; for the others opt stays "", so
  /// ProcessStartControl starts nothing.
  /// </summary>
  static string[] seekbwd  = {"",
               "--seek-bwd",
               "/REW",
               "",
               "",
               ""};
  static string[] seekfwd  = {"",
               "--seek-fwd",
               "/FWD",
               "",
               "",
               ""};

  /// <summary>
  /// Internal because Volume.Adjust compares its input with the index-1 entries of voldown and
  /// volup.
  /// </summary>
  internal static string[] voldown = {"",
               "--volume-down",
               "/VOLDN",
               "",
               "",
               ""};
  internal static string[] volup  = {"",
               "--volume-up",
               "/VOLUP",
               "",
               "",
               ""};

  /// <summary>
  /// Prints each command line, then starts it with the quoted path after "replace". The loop bound
  /// of 1 means only the first path is used. Exceptions are only printed.
  /// </summary>
  internal static void TestQuark(){
    string [] cmd = {
"\uFEFF/media/K/Great/Peter Licht_-_Lieder_Vom_Ende_Des_Kapitalismus (2006)/01 offenes_ende.mp3",
        "/media/K/Great/Peter Licht_-_Lieder_Vom_Ende_Des_Kapitalismus (2006)/02 das_absolute_glueck.mp3",
        "/media/K/Great/Peter Licht_-_Lieder_Vom_Ende_Des_Kapitalismus (2006)/03 wettentspannen.mp3",
        "/media/K/Great/Peter Licht_-_Lieder_Vom_Ende_Des_Kapitalismus (2006)/04 es_bleibt_uns_der_wind_(du_bist_richtig_hier).mp3",
        "/media/K/Great/Peter Licht_-_Lieder_Vom_Ende_Des_Kapitalismus (2006)/05 gerader_weg.mp3",
        "/media/K/Great/Peter Licht_-_Lieder_Vom_Ende_Des_Kapitalismus (2006)/06 benimmunterricht_(das_arbeitgeberpraesident).mp3",
        "/media/K/Great/Peter Licht_-_Lieder_Vom_Ende_Des_Kapitalismus (2006)/07 lied_vom_ende_des_kapitalismus.mp3",
        "/media/K/Great/Peter Licht_-_Lieder_Vom_Ende_Des_Kapitalismus (2006)/08 hallo_hallo_(dies_ist_der_tag).mp3",
        "/media/K/Great/Peter Licht_-_Lieder_Vom_Ende_Des_Kapitalismus (2006)/09 wir_werden_siegen.mp3",
        "/media/K/Great/Peter Licht_-_Lieder_Vom_Ende_Des_Kapitalismus (2006)/10 der_boese_mann.mp3",
        "/media/K/Great/Peter Licht_-_Lieder_Vom_Ende_Des_Kapitalismus (2006)/11 kopf_zwischen_sterne.mp3",
        "/media/K/Great/Peter Licht_-_Lieder_Vom_Ende_Des_Kapitalismus (2006)/12 unsere_zeit.mp3",
        "/media/K/Great/Peter Licht_-_Lieder_Vom_Ende_Des_Kapitalismus (2006)/13 du_kommst_nicht_mehr_zurueck.mp3",
        "/media/K/Great/Peter Licht_-_Lieder_Vom_Ende_Des_Kapitalismus (2006)/14 das_abslolute_glueck_(alberto_hauss_glueckskeks_rmx).mp3"
};

    try{
      for (int i=0; i<1; i++){
        string str = "charm-quark replace \""+cmd[i]+"\"";
        Console.WriteLine(str);
        Process.Start("charm-quark", "replace \""+cmd[i]+"\"");
      }
    }catch(Exception e){Console.WriteLine(e.Message);}
  }


  /// <summary>
  /// Starts the daemon launcher, then runs list, add, add and list as separate processes. None of
  /// them is waited for.
  /// </summary>
  internal static void   TestXmms(){
    string cmd;

    cmd = "xmms2-launcher";
    Console.WriteLine(cmd);
    try      {Process.Start(cmd);}
    catch(Exception e){Console.WriteLine(e.Message);}

    try      {
      cmd = "xmms2 list";
      Console.WriteLine(cmd);
      // The argument is cut from the printed text by dropping the "xmms2 " prefix, so the printed
      // and the executed command match.
      Process.Start("xmms2", cmd.Substring("xmms2 ".Length));

      cmd = "xmms2 add \"file:///user/home/test.mp3\"";
      Console.WriteLine(cmd);
      Process.Start("xmms2", cmd.Substring("xmms2 ".Length));

      cmd = "xmms2 add \"file:///user/home/test2.mp3\"";
      Console.WriteLine(cmd);
      Process.Start("xmms2", cmd.Substring("xmms2 ".Length));

      cmd = "xmms2 list";
      Console.WriteLine(cmd);
      Process.Start("xmms2", cmd.Substring("xmms2 ".Length));
    }
    catch(Exception e){Console.WriteLine(e.Message);}
  }


  /// <summary>
  /// Writes the paths, one per list entry, into a temp .m3u named with the current timestamp and
  /// "rnd". On Windows the slashes in that name are turned into backslashes. The file is then
  /// played or enqueued.
  /// </summary>
  internal static void CreatePlaylistFromArrayListPath(ArrayList alPath, bool enq){
    string file = SysInfo.PathTreatment(GetTempFileName("rnd"));
    Console.WriteLine(file);

    InOut.ArrayList2File(alPath, file);
    PlayFile(enq, file);
  }
  /// <summary>
  /// Copies entries from start up to but not including end; start 2 and end 5 take items 2, 3 and
  /// 4. An end beyond alPath.Count makes the ArrayList indexer throw.
  /// </summary>
  internal static void CreatePlaylistFromArrayListPath(ArrayList alPath, bool enq, int start, int end){
    ArrayList al = new ArrayList();
    for (int i=start; i<end; i++){
      al.Add((string)alPath[i]);
    }
    CreatePlaylistFromArrayListPath(al, enq);
  }
  /// <summary>
  /// When processStart is false, the playlist file is only written and nothing is played.
  /// </summary>
  private static void CreatePlaylistFromFolder(bool enq, bool processStart, string dir){

    Console.WriteLine("Player.CreatePlaylistFromFolder"); 
    Console.WriteLine("System.Text.Encoding.Default: "+System.Text.Encoding.Default);

    ArrayList alPath = FolderToArrayListAudioSorted(dir);

    string file = GetTempFileName("album");
    InOut.ArrayList2File(alPath, file);
    if (processStart){ PlayFile(enq, file); }
  }
  /// <summary>
  /// Takes only the top-level files of dir, without subfolders, and keeps those that Ext.Path2Typ
  /// classes as audio.
  /// </summary>
  private static ArrayList FolderToArrayListAudioSorted(string dir){
    ArrayList al = new ArrayList();

    string[] files = Directory.GetFiles(dir);
    for (int i=0; i<files.Length; i++) {
      if (Ext.Path2Typ(files[i]) == Ext.Typen.audio){  // otherwise lots of warnings Id could not be determined 
        al.Add(files[i]);
      }
    }

    // All entries share the folder prefix, so sorting full paths orders by file name, e.g. "01
    // ..." before "02 ...".
    al.Sort();

    return al;
  }

  private static string GetTempFileName(string type){
    // strPathTemp already ends with "/", so the name follows directly: temp folder, timestamp,
    // "_album.m3u".
    return Var.strPathTemp + Kalender.DateTimeToFileStamp(DateTime.Now) + "_" + type + ".m3u";
  }

  /// <summary>
  /// Words that match none of the keys leave opt unchanged. The volume keys are passed through
  /// Volume.Adjust, which may repeat the argument.
  /// </summary>
  private void Option(string str){
    if      (str == di.enq[0])     {opt = enqueue[player];}
    else if (str == di.playnext[0]){opt = next[player];}
    else if (str == di.playprev[0]){opt = previous[player];}
    else if (str == di.seekbwd[0]) {opt = seekbwd[player];}
    else if (str == di.seekfwd[0]) {opt = seekfwd[player];}
    else if (str == di.voldown[0]) {opt = Volume.Adjust(voldown[player]);}
    else if (str == di.volup[0])   {opt = Volume.Adjust(volup[player]);}
  }

  /// <summary>
  /// Quoting keeps a path with spaces as one argument.
  /// </summary>
  internal static void   PlayFile(bool enq, string file){  // plays or enqueues file
    PlayFiles(enq, "\"" + file + "\"");
  }

  /// <summary>
  /// Expects file already quoted as needed. A Win32Exception, as thrown when the program cannot be
  /// started, becomes a message; other exceptions propagate.
  /// </summary>
  internal static void   PlayFiles(bool enq, string file){ // plays or enqueues file
    Console.WriteLine("Player.PlayFiles enq="+enq);
    Console.WriteLine("Player.PlayFiles file="+file);

    string program = aProgram[player];

    // On Windows the slashes become backslashes. Plain play uses the ini program AudioProgramPlay
    // instead of the table entry, while enqueueing keeps it.
    if (!SysInfo.Unix){
      file = file.Replace('/', '\\');
      if (!enq){
        program = Ini.GetString("AudioProgramPlay");
      }
    }

    try{
      if (enq){
        Process.Start(program, enqueue[player] + " " + file);
      }else{
        Process.Start(program, play[player]    + " " + file);
      }
    }catch(System.ComponentModel.Win32Exception){Error.Message("player cannot be started");}
  }

  internal static void   PlayFolder(bool enq, string dir){ // plays or enqueues folder
    CreatePlaylistFromFolder(enq, true, dir);
  }

  /// <summary>
  /// With no song ids only a control argument is sent; otherwise one process is started per id.
  /// </summary>
  private void ProcessStart(){
    if (alId.Count == 0){
      this.ProcessStartControl();
    }else{
      this.ProcessStartFile();
    }
  }

  /// <summary>
  /// An empty opt starts nothing, e.g. seeking on a player whose seek entry is "".
  /// </summary>
  private void ProcessStartControl(){
    if (opt != ""){
      try{
        Process.Start(this.program, this.opt);
      }catch(System.ComponentModel.Win32Exception){Error.Message("player cannot be started");}
    }
  }

  /// <summary>
  /// Ids without a database row are skipped without a message.
  /// </summary>
  private void ProcessStartFile(){
    foreach (int id in alId){
      Sing s = new Sing(id);
      if (s.exists){
        string file = s.path;

        // On Windows with an empty opt, the program field is set to a fixed Winamp path and keeps
        // that value for the remaining ids.
        if (!SysInfo.Unix){
          file = file.Replace('/', '\\');

          if (opt == ""){ // for totem and amarok empty option is ok
            program = "C:\\Programme\\Winamp\\winamp.exe";
          }

        }

        // Example: opt "--enqueue" and path a.mp3 give --enqueue "a.mp3"; an empty opt gives just
        // "a.mp3".
        string param = opt + (opt != "" ? " " : "");
        param +=       file != "" ? "\"" + file + "\"" : "";

        try{
          Process.Start(program, param);
        }catch(System.ComponentModel.Win32Exception){Error.Message("player cannot be found");}
      }
    }
  }

  /// <summary>
  /// Starts the player with the first path. Then, after each press of Enter, it enqueues the next
  /// path and prints the new process id and start time.
  /// </summary>
  internal static void   TestTotem(){
    string [] cmd = {
        "/home/user/test/Badly Drawn Boy/(2001) The Hour Of Bewilderbeast/01 The Shining.mp3",
        "/home/user/test/Badly Drawn Boy/(2001) The Hour Of Bewilderbeast/02 Everybodys Stalking.mp3",
        "/home/user/test/Badly Drawn Boy/(2001) The Hour Of Bewilderbeast/03 Bewilder.mp3",
        "/home/user/test/Badly Drawn Boy/(2001) The Hour Of Bewilderbeast/04 Fall In A River.mp3",
        "/home/user/test/Badly Drawn Boy/(2001) The Hour Of Bewilderbeast/05 Camping Next To Water.mp3",
        "/home/user/test/Badly Drawn Boy/(2001) The Hour Of Bewilderbeast/06 Stone On The Water.mp3",
        "/home/user/test/Badly Drawn Boy/(2001) The Hour Of Bewilderbeast/07 Another Pearl.mp3",
        "/home/user/test/Badly Drawn Boy/(2001) The Hour Of Bewilderbeast/08 Body Rap.mp3",
        "/home/user/test/Badly Drawn Boy/(2001) The Hour Of Bewilderbeast/09 Once Around The Block.mp3",
        "/home/user/test/Badly Drawn Boy/(2001) The Hour Of Bewilderbeast/10 This Song.mp3",
        "/home/user/test/Badly Drawn Boy/(2001) The Hour Of Bewilderbeast/11 Bewilderbeast.mp3",
        "/home/user/test/Badly Drawn Boy/(2001) The Hour Of Bewilderbeast/12 Magic In The Air.mp3",
        "/home/user/test/Badly Drawn Boy/(2001) The Hour Of Bewilderbeast/13 Cause A Rockslide.mp3",
        "/home/user/test/Badly Drawn Boy/(2001) The Hour Of Bewilderbeast/14 Pissing In The Wind.mp3",
        "/home/user/test/Badly Drawn Boy/(2001) The Hour Of Bewilderbeast/15 Blistered Heart.mp3",
        "/home/user/test/Badly Drawn Boy/(2001) The Hour Of Bewilderbeast/16 Disillusion.mp3",
        "/home/user/test/Badly Drawn Boy/(2001) The Hour Of Bewilderbeast/17 Say It Again.mp3",
        "/home/user/test/Badly Drawn Boy/(2001) The Hour Of Bewilderbeast/18 Epitaph.mp3"
};
    string program = aProgram[player];

    Console.WriteLine("playing "+cmd[0]);

    try{
      ProcessStartInfo si = new System.Diagnostics.ProcessStartInfo();
    
      // play file
      si.Arguments = "\""+cmd[0]+"\"";
      si.FileName  = program;
      Process p = Process.Start(si);
    
      // enq
      for (int i=1; i<cmd.Length; i++){
        System.Console.WriteLine("press enter for next enq");
        System.Console.ReadLine();
    
        Console.WriteLine("enq "+cmd[i]);
        si.Arguments = enqueue[player]+" \""+cmd[i]+"\"";
        // Setting StartInfo and calling Start again on the same Process object starts a fresh
        // process each time.
        p.StartInfo = si;
        p.Start();
        Console.WriteLine("p.Id:"+p.Id);
        Console.WriteLine("p.StartTime:"+p.StartTime);
      }

    }catch(System.ComponentModel.Win32Exception){Console.WriteLine("song cannot be played");}
  }
}
