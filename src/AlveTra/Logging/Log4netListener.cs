/*
 * Forwards trace events to a log4net logger, turning each event type into a log4net level and
 * putting the event ID in front of the text. Both constructors load log4net settings from the XML
 * configuration. Only the parameterless one, named after the entry assembly, then deletes old
 * files beside each rolling file appender. Write, WriteLine and TraceData do nothing, so only
 * TraceEvent calls reach log4net.
 */
using System;
using System.Diagnostics;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Config;

namespace AlveTra.Logging;

public class Log4netListener : TraceListener {
    private readonly ILog _log;

    public Log4netListener() {
        var assembly = System.Reflection.Assembly.GetEntryAssembly();
        var assemblyName = assembly.GetName();
        this._log = LogManager.GetLogger(assemblyName.Name);

        XmlConfigurator.Configure();
        // Runs after Configure so that the configured appenders exist.
        PurgeOldLogs();
    }

    public Log4netListener(string theName) {
        this._log = LogManager.GetLogger(theName);
        XmlConfigurator.Configure();
    }

    #region Overridden implementation of TraceListener
    /// <summary>
    /// Plain writes and TraceData calls are discarded here.
    /// </summary>
    public override void Write(string theMessage) { }

    public override void WriteLine(string theMessage) { }

    public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data) {
    }

    public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, params object[] data) {
    }

    public override void TraceEvent(TraceEventCache theEventCache, string theSource, TraceEventType theEventType, int theID) {
        Log(theEventType, theID, String.Empty);
    }

    public override void TraceEvent(TraceEventCache theEventCache,
        string theSource, TraceEventType theEventType, int theID, string theMessage) {
        Log(theEventType, theID, theMessage);
    }

    public override void TraceEvent(TraceEventCache theEventCache,
        string theSource, TraceEventType theEventType, int theID, string theFormat, params object[] theArgs) {
        Log(theEventType, theID, String.Format(theFormat, theArgs));
    }
    #endregion


    private void Log(TraceEventType theEventType, int theID, string theMessage) {
        // For example, ID 42 with text "started" is logged as "42: started".
        var messageToLog = String.Format("{0}: {1}", theID, theMessage);
        switch (theEventType) {
            case TraceEventType.Critical: _log.Fatal(messageToLog); break;
            case TraceEventType.Error: _log.Error(messageToLog); break;
            case TraceEventType.Information: _log.Info(messageToLog); break;
            case TraceEventType.Warning: _log.Warn(messageToLog); break;
            // Types not listed, such as Verbose, Start or Stop, are logged at Info level.
            default: _log.Info(messageToLog); break;
        }
    }

    /// <summary>
    /// Any failure is swallowed, and a failure on one appender skips only that appender, so the
    /// constructor is not stopped by cleanup errors.
    /// </summary>
    private void PurgeOldLogs() {
        try {
            var repo = this._log.Logger.Repository.GetAppenders();
            foreach (var appender in repo) {
                var file = appender as RollingFileAppender;
                if (file == null) continue;

                try {
                    var directory = GetDirectory(file.File);
                    if (String.IsNullOrEmpty(directory)) continue;

                    if (file.MaxSizeRollBackups <= 0) continue;
                    // The appender's MaxSizeRollBackups count is used as a number of days. With 7,
                    // files last written more than 7 days before now are deleted.
                    var deleteThreshold = DateTime.Now - TimeSpan.FromDays(file.MaxSizeRollBackups);
                    DeleteOldFiles(directory, deleteThreshold);
                }
                catch { }
            }
        }
        catch { }
    }

    private string GetDirectory(string theFile) {
        if (String.IsNullOrEmpty(theFile)) return String.Empty;
        return Path.GetDirectoryName(theFile);
    }

    private void DeleteOldFiles(string theDirectory, DateTime theDeleteThreshold) {
        // Every file in the directory is checked, not only files named like the appender's file.
        // Subdirectories are not visited.
        var fullPathFiles = Directory.GetFiles(theDirectory);
        foreach (var fullPathFile in fullPathFiles) {
            try {
                var timestamp = File.GetLastWriteTime(fullPathFile);
                // Failures are caught per file, so one locked or vanished file does not stop the
                // rest from being checked.
                if (timestamp < theDeleteThreshold) File.Delete(fullPathFile);
            }
            catch { }
        }
    }
}
