/*
 * Checks that the log4net trace listener turns each TraceEventType into a log4net level and puts
 * the event id in front of the formatted message.
 */
using System.Diagnostics;
using System.Linq;
using AlveTra.Logging;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using Xunit;

namespace AutoAnalysis.Tests
{
	public class LoggingTests
	{
		[Fact]
		public void TraceEventTypesMapToLog4netLevels()
		{
			var listener = new Log4netListener("LoggingTests");
			var memory = new MemoryAppender();
			// A MemoryAppender on the test assembly's repository keeps every logged event so the
			// test can read them back.
			BasicConfigurator.Configure(LogManager.GetRepository(typeof(LoggingTests).Assembly), memory);

			listener.TraceEvent(null, "s", TraceEventType.Critical, 1, "a");
			listener.TraceEvent(null, "s", TraceEventType.Error, 2, "b");
			listener.TraceEvent(null, "s", TraceEventType.Warning, 3, "c");
			listener.TraceEvent(null, "s", TraceEventType.Verbose, 4, "{0}", "d");
			// WriteLine adds no event: only four events are read back.
			listener.WriteLine("ignored");

			LoggingEvent[] events = memory.GetEvents();
			Assert.Equal(new[] { Level.Fatal, Level.Error, Level.Warn, Level.Info }, events.Select(e => e.Level).ToArray());
			// Id 4 with the format {0} and argument d renders as 4: d.
			Assert.Equal("4: d", events[3].RenderedMessage);
		}
	}
}
