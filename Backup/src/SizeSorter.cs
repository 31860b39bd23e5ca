using System;
using System.IO;
using System.Collections;
using SyreTro;
using System.Diagnostics;

class SizeSorter
	{
	ArrayList[] al;
	int min = 30;
	int[] level = new int[]{ 1024, 1024, 500, 200, 100 };
	string file = @"alldat" + Path.DirectorySeparatorChar + "Backup-Sizes.txt";
	internal SizeSorter()
		{
		al = new ArrayList[level.Length];
		for(int i = 0; i < level.Length; i++)
			al[i] = new ArrayList();
		}

	internal void Add(double size, string path, string type)
		{
		// Files under 30 MB are not recorded.
		if(size < min * Mvar.mb)
			return;
		string addi = " " + type + " " + path;
		// Index 0 is never tested here; sizes of 1024 MB or more fall through to the GB list. For
		// example, 150 MB fails 100 but passes 200, so it goes to al[3].
		for(int i = level.Length-1; i > 0; i--)
			{
			if(size < level[i]*Mvar.mb)
				{ al[i].Add(string.Format("{0:F0} MB", size/Mvar.mb) + addi); return; }
			}
		al[0].Add(string.Format("{0:F1} GB", size/Mvar.gb) + addi);
		}

	

	internal void Show()
		{
		// The report is rebuilt from scratch; a missing or locked file is ignored.
		try { File.Delete(file); } catch{};
		SyreTro.Log.Add(file , DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
		for(int i = 0; i < level.Length; i++)
			{if(al[i].Count <= 0) continue;
			SyreTro.Log.Add(file, (i != 0 ? "BIS ZU": "MEHR ALS") + " " + level[i] + " MB:");
			foreach(string so in al[i])
				SyreTro.Log.Add(file,so);
			SyreTro.Log.Add(file,"");
			}
		// Hands the report to the desktop opener.
		Process.Start("xdg-open", file);
		}
	}
