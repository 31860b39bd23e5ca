/*
 * Holds static settings: data and temp paths derived from the working directory, display limits,
 * separators, and the texts shown about the program.
 */
using System.IO;

class Var{
  public  Var(){}

  /// <summary>
  /// This is the current directory when the class is initialised, not necessarily where the
  /// executable lies.
  /// </summary>
  internal static string strPathPrg = Directory.GetCurrentDirectory();
  internal static string strPathDat = strPathPrg +"/fymdat/";  // constant
  /// <summary>
  /// Player writes its temporary .m3u playlists here.
  /// </summary>
  internal static string strPathTemp= strPathDat + "temp/";
  
  internal static int limitCover     = 18;
  internal static int selection = 0;

  internal static uint space = 10;

  internal static string contactEmail      = "contact@project-home.example";
  internal static string copyrightAuthor   = "Alex Sample";
  internal static string copyrightText     = "Copyright (C)";
  internal static string copyrightYear     = "2002-now";
  internal static string icon              = "fym.ico";
  internal static string programNameLong   = "FindYourMedia";
  internal static string programNameShort  = "FYM";
  internal static string programNameBoth   = programNameShort + " :: " + programNameLong;
  internal static string rndNo             = ";-(";
  internal static string rndYes            = ";-)";
  internal static string sepOffer          = " = ";
  internal static string sepOutput         = " * ";
  internal static string strDir            = "directory";
  internal static string strVarious        = "Various";
  internal static string strWWW            = "http://project-home.example";

  internal static string httpGnuLicenses   = "http://www.gnu.org/licenses/";

  internal static string [] astrVarious= {"V.A.", "VARIOUS", "VARIOUS ARTISTS"};

  /// <summary>
  /// Static fields initialise in textual order, so every field used in these texts must be declared
  /// above them.
  /// </summary>
  internal static string programAboutSimple =
    copyrightText +" for the software "+ programNameLong +" ("+ programNameShort +"): "+ copyrightYear+" "+copyrightAuthor+""+
    "\n\nThis program comes with ABSOLUTELY NO WARRANTY."+
    "\nThis is free software, and you are welcome to redistribute it under certain conditions."+
    "\nFor more information see:";

  internal static string programAboutWithContact =
    programAboutSimple
		+"\n- "+ Var.httpGnuLicenses+
    "\n- http://www.project-home.example"+
    "\n\nContact: "+contactEmail;

  /// <summary>
  /// 6 with covers, 28 without.
  /// </summary>
  internal static int Limit(bool cover)   { return (cover) ? 6 : 28;}
}
