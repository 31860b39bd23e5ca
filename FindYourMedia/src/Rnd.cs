using System;
using System.Collections;
using SyreTro;

/// <summary>
/// Random choice from the pools random_album and random_sing (the rows whose rnd is 1), and the
/// random marker in folder and file names.
/// </summary>
class Rnd {
    static Random random = new Random();
    internal ArrayList alPath = new ArrayList();
    ArrayList alId = new ArrayList();
    /// <summary>
    /// Up to limit different album or song paths.
    /// </summary>
    internal Rnd(bool album, int limit) {
        Draw(album, limit, "");
    }
    internal Rnd(bool album, bool enq, int limit) : this(album, enq, limit, "") {
    }
    /// <summary>
    /// For playing: in album mode alPath holds the audio tracks of the albums drawn.
    /// </summary>
    internal Rnd(bool album, bool enq, int limit, string search) {
        Draw(album, limit, search);
        if (album) {
            alPath = new ArrayList();
            foreach (int id in alId) {
                alPath.AddRange(Album.Id2SingArrayListPaths(id));
            }
        }
    }
    /// <summary>
    /// Var.rndNo in a name keeps it out of random play; Var.rndYes or no marker gives true. The
    /// marker found is taken out of the name.
    /// </summary>
    internal static bool Check(ref string name) {
        bool rnd = name.IndexOf(Var.rndNo) == -1;
        name = name.Replace(rnd ? Var.rndYes : Var.rndNo, "").Trim();
        return rnd;
    }
    /// <summary>
    /// The whole pool matching the search is read, and the draw is made here.
    /// </summary>
    void Draw(bool album, int limit, string search) {
        ArrayList ids = new ArrayList();
        ArrayList paths = new ArrayList();
        MySql3 m = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                              "SELECT id,path FROM " + (album ? "random_album" : "random_sing") +
                              " WHERE " + Search.SearchStringToQuery("name", search));
        if (!m.open) {
            return;
        }
        while (m.r.Read()) {
            ids.Add(m.r["id"]);
            paths.Add(m.r["path"]);
        }
        m.Close();
        while (ids.Count > 0 && alPath.Count < limit) {
            int i = random.Next(ids.Count);
            alId.Add(ids[i]);
            alPath.Add(paths[i]);
            ids.RemoveAt(i);
            paths.RemoveAt(i);
        }
    }
}
