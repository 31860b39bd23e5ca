/*
 * Holds a static selection of album ids and song ids that is shared across the program, together
 * with the id and type of the item most recently switched on. Toggle keeps the lists and that
 * record in step. Playing the selection empties both lists.
 */
using System.Collections;

using SyreTro; // Kalender, Ini, MySql3

class Selection{
  public Selection(){}

  private static ArrayList albums  = new ArrayList();
  private static ArrayList sings   = new ArrayList();
  private static int       lastId  = 0;
  private static List.Type lastType= List.Type.sing;

  internal static int      LastId  { get{return lastId;}   }
  internal static List.Type LastType { get{return lastType;}}

  internal static void Clear(){
    albums.Clear();
    sings.Clear();
  }
  /// <summary>
  /// The id is boxed; ArrayList.Contains compares with Equals, so boxed ints match by value.
  /// </summary>
  internal static bool Contains(List.Type type, int id){
    return GetArrayList(type).Contains(id);
  }
  /// <summary>
  /// Every type other than album maps to the song list.
  /// </summary>
  internal static ArrayList GetArrayList(List.Type type){
    switch (type){
      case List.Type.album: return albums;
      default               : return sings;
    }
  }
  /// <summary>
  /// For albums this returns the first selected album; for a song it returns that song's album id,
  /// which stays 0 when the song has no row. Removing goes through Toggle with false, so lastId and
  /// lastType keep their values.
  /// </summary>
  internal static ArrayList GetArrayListAlbumIdFromLastSelectedItem(bool removeFromSelection){
    ArrayList ret = new ArrayList();

    if (lastType == List.Type.album){
      if(albums.Count > 0){
        ret.Add(albums[0]);
      }
    }else if (lastType == List.Type.sing){
      Sing s = new Sing(lastId);
      ret.Add(s.album_id);
    }else{return ret;}

    if (removeFromSelection){ // remove last item from selection
      Toggle(lastType, false, lastId);
    }

    return ret;
  }

  /// <summary>
  /// Songs are handled before albums. Only the first item uses the caller's enq; all later ones are
  /// enqueued so they append. The selection is emptied afterwards.
  /// </summary>
  internal static void PlaySelection(List.Type type, bool enq){
    foreach(int id in sings){
      Play.OneSing(enq, id);
      enq = true;
    }

    foreach(int id in albums){
      Play.OneAlbum(enq, id);
      enq = true;
    }

    Clear();
  }

  /// <summary>
  /// Adding an id already present does nothing, and removing an absent id does nothing; only
  /// switching on updates the last-item record.
  /// </summary>
  internal static void Toggle(List.Type type, bool active, int id){
    ArrayList al = GetArrayList(type);
    if (active) {if (!al.Contains(id)) al.Add(id);}
    else        {                      al.Remove(id);}

    if (active){
      lastId   = id;
      lastType = type;
    }
  }
}
