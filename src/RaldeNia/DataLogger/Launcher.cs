using System.Diagnostics;

namespace RaldeNia.DataLogger
{
    public class Launcher
    {
        [System.STAThread()]
        static void Main()
        {
            var cmdLineArgs = System.Environment.GetCommandLineArgs();
            // Element 0 is this program's own path, so only exactly one user argument launches
            // anything; otherwise Main just returns.
            if (cmdLineArgs.Length == 2)
            {
                Process.Start(cmdLineArgs[1]);
            }
        }
    }
}
