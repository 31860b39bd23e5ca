using System;
using System.Diagnostics;
using System.IO;
using SyreTro;

/// <summary>
/// Converts the wave files of the temp folder into mp3 files beside them with the lame encoder.
/// </summary>
class Wav2Mp3 {
    internal static void Test() {
        foreach (string wav in InOut.DirectoryFilesSorted(Var.strPathTemp)) {
            if (Ext.Path2Typ(wav) != Ext.Typen.wave) {
                continue;
            }
            string args = "\"" + wav + "\" \"" + Path.ChangeExtension(wav, ".mp3") + "\"";
            Console.WriteLine("lame " + args);
            try {
                Process.Start("lame", args).WaitForExit();
            }
            catch (System.ComponentModel.Win32Exception) {
                Error.Message("lame cannot be started");
                return;
            }
        }
    }
}
