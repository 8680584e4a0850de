/*
 * Starts the one command-line argument given, as a process.
 */
using System;

namespace AlveTra.AutoAnalysis {
	public class Launcher	{
		[STAThread]
		static void Main() {
			String[] s = Environment.GetCommandLineArgs();
			// Index zero holds the program itself, so two means one argument.
			if(s.Length == 2){
				System.Diagnostics.Process.Start(s[1]);
			}
		}
	}
}
