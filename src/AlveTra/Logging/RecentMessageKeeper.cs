/*
 * Keeps the most recent trace events in memory, newest first, capped at MaxCount (100), with
 * access guarded by a reader-writer lock. After each event is stored, it raises a static event
 * that receives the new message and the cap.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace AlveTra.Logging;

public class RecentMessageKeeper : TraceListener {
    /// <summary>
    /// Static, so subscribers hear about events from every instance of this listener.
    /// </summary>
    private static Action<Message, int> myMessageArrived;

    private List<Message> myMessages = new List<Message>();
    private ReaderWriterLockSlim myLock = new ReaderWriterLockSlim();

    public RecentMessageKeeper() {
        MaxCount = 100;
    }

    /// <summary>
    /// The name is not used.
    /// </summary>
    public RecentMessageKeeper(string theName) {
        MaxCount = 100;
    }

    public static event Action<Message, int> MessageArrived {
        // Null handlers are ignored when adding or removing.
        add { if (value != null) myMessageArrived += value; }
        remove { if (value != null) myMessageArrived -= value; }
    }

    public int MaxCount {
        get; private set;
    }

    /// <summary>
    /// Returns a copy taken under the read lock, so callers can enumerate it freely while new
    /// events arrive.
    /// </summary>
    public ICollection<Message> Messages {
        get {
            List<Message> results = null;
            try {
                myLock.EnterReadLock();
                results = new List<Message>(myMessages);
            }
            finally {
                myLock.ExitReadLock();
            }
            return results;
        }
    }

    #region Overridden implementation of TraceListener
    public override void Write(string theMessage) { }

    public override void WriteLine(string theMessage) { }

    public override void TraceEvent(TraceEventCache theEventCache, string theSource, TraceEventType theEventType, int theID) {
        Register(theEventType, theID, String.Empty);
    }

    public override void TraceEvent(TraceEventCache theEventCache,
        string theSource, TraceEventType theEventType, int theID, string theMessage) {
        Register(theEventType, theID, theMessage);
    }

    public override void TraceEvent(TraceEventCache theEventCache,
        string theSource, TraceEventType theEventType, int theID, string theFormat, params object[] theArgs) {
        Register(theEventType, theID, String.Format(theFormat, theArgs));
    }
    #endregion

    private void Register(TraceEventType theEventType, int theID, string theMessage) {
        // Events with ID 0 are neither stored nor announced.
        if (theID == 0) return;

        myLock.EnterWriteLock();
        Message toBeNotified = null;
        try {
            var message = new Message(theEventType, theMessage);
            myMessages.Insert(0, message);

            // The newest message sits at index 0, so trimming removes the oldest from the end.
            // With 100 messages held, the 101st insert drops the oldest one.
            while (myMessages.Count > MaxCount) {
                myMessages.RemoveAt(myMessages.Count - 1);
            }

            toBeNotified = message;
        }
        finally {
            myLock.ExitWriteLock();
        }

        // Handlers run after the write lock is released, so a handler that reads Messages does not
        // try to take the read lock while holding the write lock. Any exception a handler throws
        // is swallowed.
        try {
            if (myMessageArrived != null)
                myMessageArrived(toBeNotified, MaxCount);
        }
        catch (Exception) {
        }
    }
}
