/*
 * Holds one shared TraceSource named "AutoanalysisApp", created once in the static constructor,
 * for diagnostic output.
 */
using System.Diagnostics;

namespace AlveTra.AutoAnalysis
{
	/// <summary>
	/// Summary description for Tracer.
	/// </summary>
	internal static class Tracer
	{
		private static System.Diagnostics.TraceSource _traceSource;

		static Tracer()
		{
			_traceSource = new System.Diagnostics.TraceSource("AutoanalysisApp");
		}

		public static System.Diagnostics.TraceSource TraceSource
		{
			get { return _traceSource; }
		}
	}
}
