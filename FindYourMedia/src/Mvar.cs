/*
 * Holds shared settings: log file paths under Var.strPathDat, MySQL connection values read from
 * the ini when the class is initialised, and a connection object built from those values.
 */
using System;
using SyreTro;

class Mvar {
    internal static string Version = "2009-03-17";
    internal static uint padding = 4;
    internal static string logDevelop = Var.strPathDat + "/develop.txt";
    internal static string logError = Var.strPathDat + "/error.txt";
    internal static string db = Ini.GetString("MySQL-Database");
    internal static string pw = Ini.GetString("MySQL");
    internal static string server = Ini.GetString("MySQL-Server");
    internal static string user = Ini.GetString("MySQL-User");
    internal static MySqlOc moc = new MySqlOc(db, pw, server, user);
}
