/*
 * Repeats the index-1 player's volume argument so one call steps it several times: "--volume-down"
 * becomes six copies separated by spaces, and any other string is returned unchanged.
 */
using SyreTro; // Ini

class Volume{
  public Volume(){}

  static int repeats = 5;

	internal static string Adjust(string str){
		string ret = str;
		if (str == Player.voldown[1]    || str == Player.volup[1]){
			for (int i=0; i<repeats; i++){
				ret = ret + " "+str;
			}
		}
		return ret;
	}
}
