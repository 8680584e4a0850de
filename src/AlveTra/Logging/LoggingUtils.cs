/*
 * Builds TraceSource objects that each carry one Log4netListener created with the source's own
 * name, and flushes and closes them. Because the named listener constructor is used, these sources
 * never trigger the old-log purge.
 */
using System.Diagnostics;
using log4net;
using log4net.Appender;
using log4net.Config;

namespace AlveTra.Logging;

public class LoggingUtils {
    public static TraceSource BuildDynamicTraceSource(string theName) {
        var src = new TraceSource(theName);
        src.Listeners.AddRange(new TraceListener[] { new Log4netListener(theName) });

        return src;
    }

    public static TraceSource BuildDynamicTraceSource(string theName, SourceLevels theLevel) {
        var src = new TraceSource(theName, theLevel);
        src.Listeners.AddRange(new TraceListener[] { new Log4netListener(theName) });

        return src;
    }

    /// <summary>
    /// theName is a format string. For example, "Conn{0}" with argument 3 gives a source named
    /// "Conn3".
    /// </summary>
    public static TraceSource BuildDynamicTraceSource(string theName, SourceLevels theLevel, params object[] theArgs) {
        return BuildDynamicTraceSource(
            System.String.Format(theName, theArgs), theLevel);
    }

    public static void CloseTraceSource(TraceSource theSrc) {
        // A null source is ignored, and errors from flushing or closing are swallowed.
        if (theSrc == null) return;

        try {
            theSrc.Flush();
            theSrc.Close();
        }
        catch { }
    }
}
