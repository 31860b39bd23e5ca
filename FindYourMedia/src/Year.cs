/*
 * Pulls a four-digit year written as "(yyyy)" from the end or the start of a name and trims it
 * from the name.
 */
using SyreTro;
using System;

internal class Year {

  public Year() {
  }

  internal static void Check(ref string name, ref int year) {
    if (name.Length < 8)
      return;
    
    string[] split = name.Split(' ');
    
    if (name.Length < 2)
      return;
    
    // Example: "Album (1999)" ends in "(1999)", so year becomes 1999 and the last 7 characters "
    // (1999)" are cut, leaving "Album".
    if (Try(split[split.Length - 1], ref year))
      name = name.Substring(0, name.Length - 7);
    else if (Try(split[0], ref year))
      name = name.Substring(7, name.Length - 7);
  }
  
  internal static string OutputAfterAlbum(int year) {
    return year > 0 ? " (" + year + ")" : "";
  }
  
  private static bool Try(string str, ref int year) {
    if (str.Length != 6)
      return false;
    
    if (
      str.Substring(0, 1) != "("
      ||
      str.Substring(5, 1) != ")"
    )
      return false;
    
    bool rTrue;
    try {
      year = Int32.Parse(str.Substring(1, 4));
      rTrue = true;
    }
    catch {
      rTrue = false;
    }
    return rTrue;
  }

}
