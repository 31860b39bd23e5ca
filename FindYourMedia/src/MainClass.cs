/*
 * Starts the program: prints the banner, loads the ini file, then opens either the GUI or the
 * console input loop, depending on StartWithGui.
 */
using SyreTro;
class MainClass {
    public static void Main(string[] args) {
        System.Console.WriteLine(
            '\n' + Var.programNameBoth + "\n\n" + Var.programAboutWithContact
        );
        System.Console.WriteLine();
        string errAllIni = Ini.Init(SysInfo.IniFile(SysInfo.IniFilePart));
        // Ini errors are printed, but startup continues with whatever was loaded.
        if (errAllIni != "") {
            System.Console.WriteLine(errAllIni);
        }
        int test = 0;
        if (test == 1) {
            Test();
        }
        else if (Ini.GetBool("StartWithGui")) {
            Gui.Start(Ini.GetBool("StartWithRandomCovers"));
        }
        else {
            Input.Start("");
        }
    }
    static bool Test() {
        // Times Wav2Mp3.Test and waits for Enter before returning.
        Benchmark b1 = new Benchmark();
        Wav2Mp3.Test();
        b1.Stop();
        System.Console.WriteLine(b1.Details(false));
        System.Console.WriteLine("Press enter to continue/exit");
        System.Console.ReadLine();
        return false;
    }
}
