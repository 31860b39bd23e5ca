/*
 * Returns the path column of the given table for rows whose name contains every space-separated
 * word of search. For the sing table it can also filter by type. Results are ordered by name, and
 * a non-zero limit caps how many are returned.
 */
using MySql.Data.MySqlClient;

using System.Collections;

using SyreTro; // MySql3

class Search{
  public Search(){}

  internal static ArrayList Get(int limit, string search, string table, string type){
    string sw = " WHERE ";
    // The type filter applies only to the sing table, and only when type is not the "All" value.
    if (table == di.sing[0] && type != Ext.Typen.All.ToString()){
      sw += "type=\""+MySqlHelper.EscapeString(type)+"\" AND ";
    }

    sw += SearchStringToQuery("name", search);

    ArrayList al = new ArrayList();
    System.Console.WriteLine(sw);
  MySql3 m = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
        "SELECT path FROM "
      + table + sw
      + " ORDER BY name"
      + (limit != 0 ? " LIMIT " + limit : ""));

  // If the connection did not open, the list comes back empty.
  if (!m.open){return al;}
  while (m.r.Read()){al.Add((string)m.r["path"]);}
  m.Close();

    return al;
  }

  /// <summary>
  /// Example: col "name" with search "red car" gives (1 AND name LIKE "%red%" AND name LIKE
  /// "%car%"). The leading 1 keeps the AND chain valid for any number of words. Two spaces in a row
  /// give an empty word, which yields LIKE "%%".
  /// </summary>
  internal static string SearchStringToQuery(string col, string search){
    string [] searchPart = search.Split(' ');
    string ss = "(1";
    foreach (string s in searchPart){
      ss += " AND " + col + " LIKE \"%"+ MySqlHelper.EscapeString(s) +"%\"";
    }

    return ss+")";
  }
}
