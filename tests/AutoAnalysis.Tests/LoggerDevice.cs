using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using AlveTra.Port.IO;
using Xunit;

namespace AutoAnalysis.Tests
{
	/// <summary>
	/// The stand-in logger (stubs/logger) run by a test on logger-data.txt, at the port the PortName
	/// setting names; what it printed, one line a command, is kept. DataStopped is set once the
	/// program has ended a stream itself after the detail timeout. Disposing closes the program's
	/// port with a last command, then stops the stand-in.
	/// </summary>
	public sealed class LoggerDevice : IDisposable
	{
		public readonly ManualResetEvent DataStopped = new ManualResetEvent(false);
		private readonly List<string> _lines = new List<string>();
		private readonly Process _process;

		public LoggerDevice(string flags = "")
		{
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			var info = new ProcessStartInfo(Path.Combine(folder, "datalogger"), string.Format("{0} {1} \"{2}\"",
				flags, ConfigurationManager.AppSettings["PortName"], Path.Combine(folder, "logger-data.txt")));
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			_process = Process.Start(info);
			_process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (_lines) _lines.Add(e.Data); };
			_process.BeginOutputReadLine();
			Until(() => Lines.Length > 0);
			PortAmbasador.Instance.DataStopped += OnDataStopped;
		}

		public string[] Lines
		{
			get { lock (_lines) return _lines.ToArray(); }
		}

		public bool Printed(string start)
		{
			return Array.Exists(Lines, line => line.StartsWith(start));
		}

		private void OnDataStopped()
		{
			DataStopped.Set();
		}

		public static void Until(Func<bool> condition)
		{
			for (int waited = 0; !condition(); waited += 20)
			{
				Assert.True(waited < 15000, "timed out");
				Thread.Sleep(20);
			}
		}

		public void Dispose()
		{
			PortAmbasador.Instance.DataStopped -= OnDataStopped;
			PortAmbasador.Instance.GetDeviceTime();
			_process.Kill();
			_process.WaitForExit();
		}
	}
}
