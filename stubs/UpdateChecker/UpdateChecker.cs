// Stand-in for UpdateChecker.exe, another program of the product that this tree does not hold.
// Written from its one caller, MainForm.RunUpdate, which starts it from beside AutoAnalysis.exe
// with three arguments: the program's version, its UI culture (the neutral parent where there is
// one) and a mode letter, "i" when the user asks (About > Check for upgrade) and "x" for the check
// the program makes by itself 10 s after start. It has no upgrade source to ask; it shows what it
// was started with: on its standard output always, and in a window when the user asked.
using System;
using System.Windows.Forms;

static class UpdateChecker
{
	[STAThread]
	static int Main(string[] args)
	{
		if (args.Length != 3)
		{
			Console.Error.WriteLine("usage: UpdateChecker <version> <culture> <i|x>");
			return 1;
		}

		string text = string.Format("Started for AutoAnalysis {0}, culture {1}, mode {2} ({3}).", args[0], args[1], args[2],
			args[2] == "i" ? "asked by the user" : "check at start");
		Console.WriteLine("UpdateChecker: " + text);
		if (args[2] == "i")
			MessageBox.Show(text, "UpdateChecker");
		return 0;
	}
}
