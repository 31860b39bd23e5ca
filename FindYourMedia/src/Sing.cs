/*
 * Represents one row of the sing table. A song is loaded by id or by path, or is filled from a
 * file on disk, which sets its name, size, type and rnd flag. Changes are written back with an
 * UPDATE keyed by id. For bulk loading, an INSERT statement can be produced as a string.
 */
using MySql.Data.MySqlClient;
using System;
using System.IO;       // Path.GetDirectoryName()
using System.Text;     // StringBuilder

using SyreTro; // MySql

internal class Sing{
  /// <summary>
  /// exists becomes true only when Load finds a row; otherwise every field keeps its default.
  /// </summary>
  internal bool exists, rnd;
  internal int album_id, dir_id, id;
  internal double size;
  internal string path="", name="", type="";

  internal Sing(){}
  internal Sing(int id){
    Load("id", id.ToString());
  }
  internal Sing(string path){
    Load("path", path);
  }

  internal static string sequence = di.artist[0] + di.title[0] + di.folder[0];

  internal void Create(string path){
    UpdateFromPath(path);
  }

  /// <summary>
  /// Takes the next id from the shared counter in max_ids[2], which the caller sees advanced
  /// through the ref array: a counter at 41 gives this song id 42. Only index 2 is touched.
  /// </summary>
  internal void Create(string path, Album album, ref int [] max_ids){
    album_id = album.id;
    dir_id   = album.dir_id;

    max_ids[2]++;
    id = max_ids[2];

    UpdateFromPath(path);
  }

  internal string Folder    {   get{return SyreTro.MySql3.PathTreatment(Path.GetDirectoryName(path));}    }

  internal string Directory(int i){
    return Dir.Directory(path, i);
  }

  internal string Details(){
    return  "track "+ id + "\""
          + "\n"+ di.rnd[1] +":\t\"" +      rnd +"\"" 
          + "\npath:\t\""+      path +"\""
          + "\nname:\t\""+      name +"\"";
  }

  /// <summary>
  /// Reads only the first matching row. The value is escaped, while the column name is inserted as
  /// given. On a failed connection or no match, exists stays false.
  /// </summary>
  private void Load(string column, string cellValue){
  MySql3 m = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
        "SELECT album_id,dir_id,id,name,path,rnd,type FROM sing WHERE "
      + column + "=\"" + MySqlHelper.EscapeString(cellValue) + "\"");

  if (!m.open){return;}
  if (m.r.Read()){
      album_id = (int )m.r["album_id"];
      dir_id   = (int )m.r["dir_id"];
      exists   =       true;
      id       = (int )m.r["id"];
      name     = (string)m.r["name"];
      path     = (string)m.r["path"];
      // rnd is true only when the stored value prints as "1".
      rnd      = ((m.r["rnd"]).ToString() == "1");
      type     = (string)m.r["type"];
    }
    m.Close();
  }

  /// <summary>
  /// Returns a SET clause starting with a space, so it follows "update" directly and leaves id
  /// unchanged.
  /// </summary>
  private string Save(){
    return               " sing set album_id="+ album_id
      +",dir_id="+       dir_id      
      +",name=\""+       MySqlHelper.EscapeString(name)       +"\""
      +",path=\""+       MySqlHelper.EscapeString(path)       +"\""
      +",rnd="  +  ((rnd)?"1":"0")
      +",size="+         size
      +",type=\""+       MySqlHelper.EscapeString(type)       +"\"";
  }

  /// <summary>
  /// Values are positional and must follow the table's column order.
  /// </summary>
  internal string SaveInsertQuery(){
    return "INSERT INTO sing VALUES("
                +id                                 +","
                +album_id                           +","
                +dir_id                             +","
                +(rnd           ?         1   :   0)+",\""
                +MySqlHelper.EscapeString(name)     +"\",\""
                +MySqlHelper.EscapeString(path)     +"\","
                +size                               +",\""
                +MySqlHelper.EscapeString(type)     +"\");";
  }

  /// <summary>
  /// The statement is handed to a MySql3 that is closed right away. The method returns "", which
  /// Rename treats as success.
  /// </summary>
  private string SaveUpdate(){
    new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
        "update" + Save() + " WHERE id="+ id).Close();
    return "";
  }

  /// <summary>
  /// Refills the fields from the new path and rewrites the row under the same id.
  /// </summary>
  internal string Update(string path){
    UpdateFromPath(path);
    return SaveUpdate();
  }

  private void UpdateFromPath(string path){
    this.path          = path;
    this.name          = Peculiar.Substitute(path);
    // The size is read from the file itself, so the file must already exist at path.
    this.size          = new FileInfo(path).Length;

    Ext.Typen ty = Ext.Path2Typ(path);
    if (ty == Ext.Typen.audio){                                 // audio has to be checked
      // Only audio is checked; Rnd.Check may also change name through the ref argument.
      rnd   = Rnd.Check(ref name);
    }else{                                   // else not 
      rnd   = false;
    }

    // Stored as the enum name, e.g. "audio".
    type = ty.ToString();
  }

  /// <summary>
  /// The details key is replaced by the sequence "iatf". Each character is lowercased, and only the
  /// index character adds the id. The separator is a tab after an index in first place, a space
  /// after the track character, nothing after the last character, and Var.sepOutput otherwise.
  /// </summary>
  internal void WriteLine(string sequence){
    string ret = "";

    if (sequence == di.details[0]){  // default sequence
      sequence = "iatf";
    }

    char[] ca = sequence.ToCharArray();
    for (int i=0; i<ca.Length; i++){
      string cs = ca[i].ToString().ToLower();

      if (cs == di.index[0]){
        ret += id;
      }else{
        Error.Message("Sing.WriteLine cannot cope w/ '"+cs+"'");
      }

      string sep = Var.sepOutput;   // default
      if (i == 0 && cs == di.index[0])   {sep = "\t";}   // first and index
      else if (cs == di.track[0])        {sep = " ";}
      else if (i == ca.Length - 1)       {sep = "";}
      ret += sep;
    }
    Output.Text(ret);
  }

  internal static void WriteLine(int id, string sequence){
    Sing s = new Sing(id);
    s.WriteLine(sequence);
  }
}
