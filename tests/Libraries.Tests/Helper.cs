using System;
using System.IO;
using SyreTro;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Paths of the checkout and the MariaDB settings of the shipped inilin.txt.
/// </summary>
static class Helper {
	internal static string Root {
		get {
			string d = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(d, "FindYourMedia")))
				d = Path.GetDirectoryName(d);
			return d;
		}
	}

	internal static string Temp(string name) {
		string d = Path.Combine(Path.GetTempPath(), "syretro-" + name + "-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(d);
		return d;
	}

	/// <summary>
	/// Returns server, user and password; the stand-ins of stubs/ come first on PATH.
	/// </summary>
	internal static string[] Db() {
		Environment.SetEnvironmentVariable("PATH", Path.Combine(Root, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH"));
		Ini.Init(Path.Combine(Root, "FindYourMedia/fymdat/inilin.txt"));
		return new string[] { Ini.GetString("MySQL-Server"), Ini.GetString("MySQL-User"), Ini.GetString("MySQL") };
	}
}
