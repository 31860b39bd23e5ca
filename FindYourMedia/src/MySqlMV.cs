/*
 * Sets up the MySQL database the program uses. ConnectionCheck reports on the configured
 * connection. CreateDb connects to the built-in mysql database to create Mvar.db, then creates
 * three tables and two views inside it. Each statement runs in its own MySql3 instance, which is
 * closed at once.
 */
using SyreTro;

internal class MySqlMV {
    public MySqlMV() {
    }

    internal static string ConnectionCheck() {
        MySql3
            mySql = new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user, "");
        return mySql.ConnectionCheck();
    }

    internal static void CreateDb() {
        // Backticks in the name are doubled so the name stays one quoted identifier (a`b becomes
        // `a``b`); the "" + turns a null name into an empty string.
        new MySql3("mysql", Mvar.pw, Mvar.server, Mvar.user,
                   "CREATE DATABASE `" + ("" + Mvar.db).Replace("`", "``") + "`").Close();
        CreateTables();
    }

    private static void CreateTables() {
        new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                   "create table album(id INT NOT NULL,"+
                   "dir_id int NOT NULL,"+
                   "audio int NOT NULL,"+
                   "rnd int NOT NULL,"+
                   "name TEXT NOT NULL,"+
                   "path TEXT NOT NULL)").Close();
        new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                   "create table dir(id int NOT NULL,"+
                          "albums int NOT NULL,"+
                          "sings int NOT NULL,"+
                          "rnd int NOT NULL,"+
                          "changed datetime NOT NULL,"+
                          "name TEXT,"+
                          "path TEXT)").Close();
        new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                   "CREATE TABLE sing("+
                          "id int NOT NULL,"+
                          "album_id int NOT NULL,"+
                          "dir_id int NOT NULL,"+
                          "rnd int NOT NULL,"+
                          "name TEXT NOT NULL,"+
                          "path TEXT NOT NULL,"+
                          "size DOUBLE NOT NULL,"+
                          "type TEXT NOT NULL)").Close();
        // The views keep only rows with rnd=1; Rnd reads random_album and random_sing, so these
        // views must exist after the tables.
        new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                   "CREATE VIEW random_album AS SELECT * FROM album WHERE rnd=1").Close();
        new MySql3(Mvar.db, Mvar.pw, Mvar.server, Mvar.user,
                   "CREATE VIEW random_sing AS SELECT * FROM sing WHERE rnd=1").Close();
    }
}
