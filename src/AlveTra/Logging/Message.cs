/*
 * Holds one logged event as an unchangeable record: the local time it was created, its type and
 * its text. ToString renders these as time with milliseconds, type and text.
 */
using System;
using System.Diagnostics;

namespace AlveTra.Logging;

public class Message {
    public DateTime Timestamp {
        get; private set;
    }

    public TraceEventType Type {
        get; private set;
    }

    public String Text {
        get; private set;
    }

    public Message(TraceEventType theType, String theText) {
        // Records when the message object was built, not when the event was raised.
        Timestamp = DateTime.Now; 
        Type = theType;
        Text = theText;
    }

    public override string ToString() {
        return String.Format("{0}, {1}, {2}", 
            Timestamp.ToString("HH:mm:ss.fff"), Type, Text);
    }
}
