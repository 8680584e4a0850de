/*
 * Drives a serial-port data logger through one shared instance. Public methods build command byte
 * arrays and write them with SendCommand, which opens the port on demand. They then block on
 * events until OnDataReceived has routed the device's reply. OnDataReceived chooses its parsing by
 * _readMode: Header mode parses one 12-byte header and switches to Detail, Detail mode cuts the
 * buffer into 6-byte details that are timestamped from that header and queued, and any other mode
 * copies raw bytes into the command-response queue. Callers must set _readMode before sending, and
 * a one-shot timer restarted by each detail chunk raises DataStopped when readings stop.
 */
#region Using ...

using System;
using System.Collections.Generic;
using System.Threading;
using System.IO.Ports;
using System.Management;
using System.Diagnostics;
using System.Configuration;
using System.Collections;
using System.Linq;

using AlveTra.Common;

#endregion

namespace AlveTra.Port.IO
{
    /// <summary>
    /// Holds all port, queue and signal state used both by caller threads and by the thread that
    /// delivers received bytes; every public method works on the single object handed out by
    /// Instance.
    /// </summary>
    public class PortAmbasador
    {
        /// <summary>
        /// Created on the first read of Instance; the constructor reads application settings, so
        /// configuration must be available by then.
        /// </summary>
        private static PortAmbasador _instance = null;

        /// <summary>
        /// Values are milliseconds; the constructor replaces each *TimeOut field with its default
        /// when the matching setting is missing, is not an integer, or is zero or below.
        /// </summary>
        private static int _headerTimeOutDefault = 5000;
        private static int _headerTimeOut = default(int);

        private static int _detailTimeOutDefault = 5000;
        /// <summary>
        /// Bounds each wait for a detail chunk in GetFileData and is the delay of the detail
        /// watcher timer.
        /// </summary>
        private static int _detailTimeOut = default(int);

        private static int _commandTimeOutDefault = 5000;
        /// <summary>
        /// Bounds each wait for a command reply, and the wait for the header in GetFileInfo.
        /// </summary>
        private static int _commandTimeOut = default(int);

        private readonly TraceSource _traceSource = new TraceSource("Ports");

        /// <summary>
        /// Auto-reset events release one waiter per Set and then clear, so a Set left over from an
        /// earlier reply satisfies the next WaitOne unless PrepareForNewCommand or Reset clears it
        /// first.
        /// </summary>
        private AutoResetEvent _headerDataAvailable = new AutoResetEvent(false);
        private AutoResetEvent _detailDataAvailable = new AutoResetEvent(false);
        private AutoResetEvent _commandDataAvailable = new AutoResetEvent(false);

        /// <summary>
        /// Manual-reset stop signal placed at index 0 of both wait arrays; Reset sets it and clears
        /// it straight away.
        /// </summary>
        private ManualResetEvent _stopCapture = new ManualResetEvent(false);

        /// <summary>
        /// Guards _details and writes to _header; the readers take the write lock because Dequeue
        /// changes the queue.
        /// </summary>
        private ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();
        /// <summary>
        /// Serializes OnDataReceived, which can run on the port's event threads and on the ReadLoop
        /// thread, so two calls never split the same buffered bytes.
        /// </summary>
        private object _dataLock = new object();
        /// <summary>
        /// Backing delegate for DataStopped, invoked on the watcher timer's thread.
        /// </summary>
        private Action myDataStopped;

        /// <summary>
        /// Parsed records in arrival order, filled in Detail mode and drained only by GetFileData;
        /// both sides lock on the queue itself.
        /// </summary>
        private static Queue<Record> _records = new Queue<Record>();
        /// <summary>
        /// Details for live-capture readers (GetDetail, GetAllDetails, GetSample), enqueued under
        /// _lock.
        /// </summary>
        private Queue<Detail> _details = new Queue<Detail>();
        /// <summary>
        /// Raw reply bytes received while _readMode is neither Header nor Detail; readers dequeue
        /// them in the order the device sent them.
        /// </summary>
        private static Queue<byte> _commandResponse = new Queue<byte>();

        /// <summary>
        /// Replaced by a new SerialPort each time Open runs after the previous port was closed.
        /// </summary>
        private SerialPort _port;

        /// <summary>
        /// Decides how OnDataReceived treats arriving bytes; it must be set before a command is
        /// sent so that the reply is routed to the right place.
        /// </summary>
        private ReadMode _readMode;
        /// <summary>
        /// One-shot timer that stays disabled until OnDataReceived first calls Change in Detail
        /// mode.
        /// </summary>
        private Timer _detailWatcher;
        /// <summary>
        /// Built once so that the same handler is attached to every port Open creates.
        /// </summary>
        private SerialDataReceivedEventHandler _portCallback;

        private Header _header;
        /// <summary>
        /// Volatile because PauseCapture and ResumeCapture run on caller threads while
        /// OnDataReceived reads it on the receive thread.
        /// </summary>
        private volatile bool _isPause;
        private bool _isDumpDetails;

        private WaitHandle[] _headerWait;
        private WaitHandle[] _detailWait;

        /// <summary>
        /// Public delegate set to GetHeader by the constructor; callers may replace it.
        /// </summary>
        public Func<Header> getHeader;

        #region Construction/Destruction ...

        /// <summary>
        /// Private, so instances come only from Instance.
        /// </summary>
        private PortAmbasador()
        {
            // A Timer built this way has an infinite due time, so OnDetailWatcher cannot fire
            // until Change is called.
            _detailWatcher = new Timer(OnDetailWatcher);

            // An absent, blank or non-boolean DumpDetails value leaves dumping off; only text that
            // bool.TryParse accepts as true, such as "True" or "true", turns it on.
            string detailDump = ConfigurationManager.AppSettings["DumpDetails"];
            if (string.IsNullOrWhiteSpace(detailDump))
            {
                _isDumpDetails = false;
            }
            else if (!bool.TryParse(detailDump, out _isDumpDetails))
            {
                _isDumpDetails = false;
            }

            string sHeaderTO = ConfigurationManager.AppSettings["HeaderTimeOut"];
            // TryParse fails on a missing setting (null), so absence and bad text fall back alike;
            // "0" or "-5" parse but are rejected by the <= 0 test, and "abc" logs a warning and
            // uses 5000.
            if (!int.TryParse(sHeaderTO, out _headerTimeOut) || _headerTimeOut <= 0)
            {
                _traceSource.TraceEvent(TraceEventType.Warning, 0, "HeaderTimeOut is not found or invalid. Resorting to the default value of {0}", _headerTimeOutDefault);
                _headerTimeOut = _headerTimeOutDefault;
            }
            string sDetailTO = ConfigurationManager.AppSettings["DetailTimeOut"];
            if (!int.TryParse(sDetailTO, out _detailTimeOut) || _detailTimeOut <= 0)
            {
                _traceSource.TraceEvent(TraceEventType.Warning, 0, "DetailTimeOut is not found or invalid. Resorting to the default value of {0}", _detailTimeOutDefault);
                _detailTimeOut = _detailTimeOutDefault;
            }
            _traceSource.TraceEvent(TraceEventType.Information, 0, "Detail timeout is set to {0}", _detailTimeOut);
            string sCommandTO = ConfigurationManager.AppSettings["CommandTimeOut"];
            if (!int.TryParse(sCommandTO, out _commandTimeOut) || _commandTimeOut <= 0)
            {
                _traceSource.TraceEvent(TraceEventType.Warning, 0, "CommandTimeOut is not found or invalid. Resorting to the default value of {0}", _commandTimeOutDefault);
                _commandTimeOut = _commandTimeOutDefault;
            }

            // GetHeader wakes at index 1 when OnDataReceived has stored a parsed header.
            _headerWait = new WaitHandle[] { _stopCapture, _headerDataAvailable };
            // The detail wait array holds the detail event, so GetDetail
            // wakes when details arrive; index 0 is the stop signal in both arrays, so WaitAny
            // returning 0 means capture was stopped.
            _detailWait = new WaitHandle[] { _stopCapture, _detailDataAvailable };

            _portCallback = new SerialDataReceivedEventHandler(OnDataReceived);
            getHeader = GetHeader;
        }

        #endregion

        #region Properties ...

        /// <summary>
        /// Singleton Implementation. Thread safety is not guaranteed
        /// </summary>
        public static PortAmbasador Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PortAmbasador();
                }
                return _instance;
            }
        }

        public TraceSource Trace
        {
            get
            {
                return _traceSource;
            }
        }

        public bool DumpDetails
        {
            get
            {
                return _isDumpDetails;
            }
        }

        #endregion

        #region Event Handlers ...
        /// <summary>
        /// Custom accessors ignore null handlers; subscribers run on the timer thread once detail
        /// data has been absent for the detail timeout.
        /// </summary>
        public event Action DataStopped
        {
            add
            {
                if (value != null)
                    myDataStopped += value;
            }
            remove
            {
                if (value != null)
                    myDataStopped -= value;
            }
        }

        #endregion

        #region Public Interfaces ...

        /// <summary>
        /// StopCapture ends any earlier session first (sending STOP opens the port if needed), and
        /// Reset clears the queues and wakes waiters, before the port is opened again. Returns
        /// false when no port is found or START cannot be written, and true once START is written;
        /// the device's answer to START is not awaited.
        /// </summary>
        public bool StartCapture()
        {
            _traceSource.TraceEvent(TraceEventType.Information, 0, "Starting capture.");
            StopCapture();
            Reset();
            if (!Open())
            {
                return false;
            }
            Detail.RecordSeqNumber = 0;
            // Must be set before START is sent, because the device's first bytes after it arrive
            // while this mode holds.
            _readMode = ReadMode.Header;
            byte[] s_cmd = new byte[1] { Commands.C_START };
            if (SendCommand(s_cmd))
            {
                _traceSource.TraceEvent(TraceEventType.Information, 0, "Start capture command has been sent successfuly.");
            }
            else
            {
                _traceSource.TraceEvent(TraceEventType.Error, 0, "Start capture command could not be sent.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The mode goes to None before STOP is sent so that its reply lands in _commandResponse
        /// instead of being parsed as details. Close and Reset run when the reply is OK, when the
        /// wait times out or when the send fails; a non-OK byte or an empty queue returns earlier
        /// and leaves the port and queues as they are.
        /// </summary>
        public void StopCapture()
        {
            _traceSource.TraceEvent(TraceEventType.Information, 0, "Stoping capture.");
            byte[] endCmd = new byte[] { Commands.C_STOP };

            _readMode = ReadMode.None;
            if (SendCommand(endCmd))
            {
                // A timeout here is not logged and falls through to Close and Reset.
                if (_commandDataAvailable.WaitOne(_commandTimeOut))
                {
                    if (_commandResponse.Count >= 1)
                    {
                        byte cmd = _commandResponse.Dequeue();
                        if (cmd == SendResult.CMD_OK)
                        {
                            _traceSource.TraceEvent(TraceEventType.Information, 0, "Stop capture succeeded.");
                        }
                        else
                        {
                            _traceSource.TraceEvent(TraceEventType.Error, 0, "Stop capture failed.");
                            return;
                        }
                    }
                    else
                    {
                        _traceSource.TraceEvent(TraceEventType.Error, 0, "Device did not respond to Stop capture.");
                        return;
                    }
                }
            }
            else
            {
                _traceSource.TraceEvent(TraceEventType.Error, 0, "Stop capture command could not be sent.");
            }
            Close();
            Reset();
        }

        /// <summary>
        /// Readings still arrive and are read from the port but are discarded in whole 6-byte
        /// records, so the stream stays aligned for the moment ResumeCapture clears the flag.
        /// </summary>
        public void PauseCapture()
        {
            _isPause = true;
        }

        public void ResumeCapture()
        {
            _isPause = false;
        }

        /// <summary>
        /// Blocks with no timeout until a header is parsed (index 1) or the stop event fires (index
        /// 0, which returns null). The header event auto-resets, so one caller returns for each
        /// parsed header.
        /// </summary>
        public Header GetHeader()
        {
            if (WaitHandle.WaitAny(_headerWait) == 0)
            {
                return null;
            }
            return _header;
        }

        /// <summary>
        /// One signal can stand for many queued details while this call returns only one. After a
        /// wake the queue may therefore still hold more, or be empty if GetAllDetails drained it
        /// first, in which case null is returned.
        /// </summary>
        public Detail GetDetail()
        {
            if (WaitHandle.WaitAny(_detailWait) == 0)
            {
                return null;
            }
            try
            {
                _lock.EnterWriteLock();
                if (_details.Count == 0)
                {
                    return null;
                }
                return _details.Dequeue();
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Does not block: it reads the queue's count under the write lock and dequeues exactly
        /// that many, returning an empty array, never null, when nothing is queued.
        /// </summary>
        public Detail[] GetAllDetails()
        {
            try
            {
                _lock.EnterWriteLock();
                Detail[] dets = new Detail[_details.Count];
                for (int i = 0; i < dets.Length; i++)
                {
                    dets[i] = _details.Dequeue();
                }
                return dets;
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Flattens each detail into the first three entries from its GetLoggerDataRecords, so 4
        /// queued details give 12 entries; returns null when nothing is queued.
        /// </summary>
        public LoggerDataRecord[] GetSample()
        {
            Detail[] dets = GetAllDetails();

            if (dets == null || dets.Length == 0)
            {
                return null;
            }
            LoggerDataRecord[] res = new LoggerDataRecord[dets.Length * 3];
            // Starts at -1 because each write uses pre-increment, so the first detail fills slots
            // 0, 1 and 2.
            int idx = -1;
            foreach (Detail det in dets)
            {
                LoggerDataRecord[] drecs = det.GetLoggerDataRecords();

                res[++idx] = drecs[0];
                res[++idx] = drecs[1];
                res[++idx] = drecs[2];
            }
            return res;
        }

        /// <summary>
        /// Sends a 3-byte command whose two argument bytes stay zero. Returns true only when the
        /// first reply byte equals SendResult.CMD_OK, and only that path closes the port.
        /// </summary>
        public bool SetZeroVoltage()
        {
            PrepareForNewCommand();
            byte[] cmd = new byte[3];
            cmd[0] = Commands.C_SET_VC;
            // The reply reaches _commandResponse only while _readMode is neither Header nor
            // Detail; StopCapture, GetFileInfo and GetFileData leave it at None.
            if (SendCommand(cmd))
            {
                if (_commandDataAvailable.WaitOne(_commandTimeOut))
                {
                    if (_commandResponse.Count >= 1)
                    {
                        byte response = _commandResponse.Dequeue();
                        if (response == SendResult.CMD_OK)
                        {
                            _traceSource.TraceEvent(TraceEventType.Information, 0, "Setting zero voltage succeeded.");
                        }
                        else
                        {
                            _traceSource.TraceEvent(TraceEventType.Error, 0, "Setting zero voltage failed.");
                            return false;
                        }
                    }
                    else
                    {
                        _traceSource.TraceEvent(TraceEventType.Error, 0, "Device did not respond to setting zero voltage.");
                        return false;
                    }
                }
                else
                {
                    _traceSource.TraceEvent(TraceEventType.Error, 0, "Setting zero voltage timed out.");
                    return false;
                }
            }
            else
            {
                _traceSource.TraceEvent(TraceEventType.Error, 0, "Setting zero voltage command could not be sent.");
                return false;
            }
            Close();
            return true;
        }

        /// <summary>
        /// Reads a 16-bit count from the first two reply bytes through Parser.GetInt16. Returns -1
        /// when the send fails, the wait times out, or fewer than two bytes are queued; in that
        /// last case the second Dequeue throws InvalidOperationException, which is logged.
        /// </summary>
        public int GetFileCount()
        {
            PrepareForNewCommand();
            int idx = -1;
            byte[] cmd = new byte[] { Commands.C_GET_FN };
            if (SendCommand(cmd))
            {
                if (_commandDataAvailable.WaitOne(_commandTimeOut))
                {
                    try
                    {
                        byte[] resp = new byte[2];
                        // Holding the lock keeps OnDataReceived from enqueuing between the two
                        // dequeues.
                        lock (_commandResponse)
                        {
                            resp[0] = _commandResponse.Dequeue();
                            resp[1] = _commandResponse.Dequeue();
                        }
                        idx = Parser.GetInt16(resp, 0);
                    }
                    catch (Exception ex)
                    {
                        _traceSource.TraceEvent(TraceEventType.Error, 0, ex.ToString());
                    }
                }
                else
                {
                    _traceSource.TraceEvent(TraceEventType.Error, 0, "Getting file count timed out.");
                }
            }
            // Reached on every path, so the port is closed whatever the outcome.
            Close();
            return idx;
        }
        /// <summary>
        /// Retrieves info about a particular measurement from the device
        /// </summary>
        /// <param name="idx">File index</param>
        /// <returns>File header with data</returns>
        public Header GetFileInfo(short idx)
        {
            // Header mode sends the reply through OnDataReceived's header parsing, which stores
            // _header and switches the mode to Detail; the wait uses the command timeout. The
            // finally block restores sequence number 0 and None mode on every exit, including a
            // successful return.
            try
            {
                PrepareForNewCommand();
                byte[] cmd = new byte[3];
                cmd[0] = Commands.C_GET_FH;
                _readMode = ReadMode.Header;

                // The bytes from Parser.NumToBytes are placed after the opcode starting at index
                // 1; the 3-byte array has room for two.
                byte[] bidx = Parser.NumToBytes(idx);

                for (int i = 0; i < bidx.Length; i++)
                {
                    cmd[1 + i] = bidx[i];
                }
                if (SendCommand(cmd))
                {
                    if (_headerDataAvailable.WaitOne(_commandTimeOut))
                    {
                        // The clone is cast with as, so a Clone that returns any other type gives
                        // null.
                        return _header.Clone() as Header;
                    }
                    _traceSource.TraceEvent(TraceEventType.Error, 0, "Getting file {0} info timed out.", idx);
                }
                Close();
                return null;
            }
            finally
            {
                Detail.RecordSeqNumber = 0;
                _readMode = ReadMode.None;
            }
        }

        /// <summary>
        /// Collects details until expectedSize records have been counted, or until one wait of
        /// _detailTimeOut ms passes with no data. On a timeout it returns what arrived so far, and
        /// null if nothing did. OnDataReceived stamps each detail from _header, so a header must
        /// already be stored, as GetFileInfo leaves one.
        /// </summary>
        public LoggerDataRecord[] GetFileData(short idx, long expectedSize)
        {
            _traceSource.TraceEvent(TraceEventType.Verbose, 0, "Loading data for file {0}", idx);
            PrepareForNewCommand();
            try
            {
                List<Detail> dets = new List<Detail>();
                Detail.RecordSeqNumber = 0;
                _readMode = ReadMode.Detail;
                byte[] cmd = new byte[3];
                cmd[0] = Commands.C_GET_FD;

                byte[] bidx = Parser.NumToBytes(idx);

                for (int i = 0; i < bidx.Length; i++)
                {
                    cmd[1 + i] = bidx[i];
                }

                int count = 0;
                // Both queues are emptied so that leftovers from an earlier capture or file are
                // not counted.
                _records.Clear();
                _details.Clear();
                if (SendCommand(cmd))
                {
                    // Each wake adds every record drained, so the total can overshoot: expecting
                    // 100 and receiving chunks of 40, 40 and 30 gives counts of 40, 80 and 110,
                    // and the loop ends with 110 records.
                    while (count < expectedSize)
                    {
                        if (_detailDataAvailable.WaitOne(_detailTimeOut))
                        {
                            // Locks the same object OnDataReceived locks while enqueuing, so a
                            // chunk is never counted half-written.
                            lock (_records)
                            {
                                count += _records.Count;
                                _traceSource.TraceEvent(TraceEventType.Verbose, 0, "Total received for file {0}: {1} out of {2}", idx, count, expectedSize);

                                while (_records.Count > 0)
                                {
                                    dets.Add(_records.Dequeue() as Detail);
                                }
                            }
                        }
                        else
                        {
                            _traceSource.TraceEvent(TraceEventType.Error, 0, "Getting file {0} info timed out.", idx);
                            break;
                        }
                    }
                }


                if (dets == null || dets.Count == 0)
                {
                    return null;
                }
                // Each detail expands to all the records its GetLoggerDataRecords returns, kept in
                // arrival order.
                List<LoggerDataRecord> res = new List<LoggerDataRecord>();
                foreach (Detail d in dets)
                {
                    res.AddRange(d.GetLoggerDataRecords());
                }
                return res.ToArray();
            }
            finally
            {
                Detail.RecordSeqNumber = 0;
                _readMode = ReadMode.None;
            }
        }

        /// <summary>
        /// The incoming value is ignored: the device is set to DateTime.Now, which is handed back
        /// through the ref parameter. The command is the opcode followed by seconds, minutes,
        /// hours, weekday, day, month and year, each passed through Parser.Number2BCD.
        /// </summary>
        public bool SetDeviceTime(ref DateTime newDeviceTime)
        {
            PrepareForNewCommand();
            newDeviceTime = DateTime.Now;
            _traceSource.TraceEvent(TraceEventType.Information, 0, "Setting device time to {0}", newDeviceTime.ToString("MM/dd/yyyy hh:mm:ss"));
            byte[] cmd = new byte[8];
            cmd[0] = Commands.C_SET_TIME;
            cmd[1] = Parser.Number2BCD((byte)newDeviceTime.Second);
            cmd[2] = Parser.Number2BCD((byte)newDeviceTime.Minute);
            cmd[3] = Parser.Number2BCD((byte)newDeviceTime.Hour);
            // DayOfWeek numbers Sunday as 0, so adding 1 sends 1 for Sunday through 7 for
            // Saturday.
            cmd[4] = Parser.Number2BCD((byte)(newDeviceTime.DayOfWeek + 1));
            cmd[5] = Parser.Number2BCD((byte)newDeviceTime.Day);
            cmd[6] = Parser.Number2BCD((byte)newDeviceTime.Month);
            // Only the years since 2000 are sent, so a year of 2000+n is sent as n.
            cmd[7] = Parser.Number2BCD((byte)(newDeviceTime.Year - 2000));

            if (SendCommand(cmd))
            {
                if (_commandDataAvailable.WaitOne(_commandTimeOut))
                {
                    if (_commandResponse.Count >= 1)
                    {
                        byte response = _commandResponse.Dequeue();
                        if (response == SendResult.CMD_OK)
                        {
                            _traceSource.TraceEvent(TraceEventType.Information, 0, "Setting device time succeeded.");
                        }
                        else
                        {
                            _traceSource.TraceEvent(TraceEventType.Error, 0, "Setting device time failed.");
                            return false;
                        }
                    }
                    else
                    {
                        _traceSource.TraceEvent(TraceEventType.Error, 0, "Device did not respond to setting time.");
                        return false;
                    }
                }
                else
                {
                    _traceSource.TraceEvent(TraceEventType.Error, 0, "Setting device time timed out.");
                    return false;
                }
            }
            else
            {
                _traceSource.TraceEvent(TraceEventType.Error, 0, "PortAmbassador.SetDeviceTime. Setting device time command could not be sent.");
                return false;
            }
            Close();
            return true;
        }
        
        /// <summary>
        /// Waits until at least seven reply bytes are queued, reading the full count again on each
        /// wake, then decodes seconds, minutes, hours, weekday, day, month and year in that order.
        /// Returns DateTime.MinValue when the send fails, too few bytes arrive, or DateTime rejects
        /// the combination.
        /// </summary>
        public DateTime GetDeviceTime()
        {
            PrepareForNewCommand();
            DateTime dtInfo = DateTime.MinValue;

            _commandDataAvailable.Reset();
            byte[] cmdTime = new byte[] { Commands.C_GET_TIME };
            if (SendCommand(cmdTime))
            {
                int recCount = 0;
                while (recCount < 7)
                {
                    if (_commandDataAvailable.WaitOne(_commandTimeOut))
                    {
                        lock (_commandResponse)
                        {
                            recCount = _commandResponse.Count;
                        }
                    }
                    else
                    {
                        _traceSource.TraceEvent(TraceEventType.Error, 0, "Getting device time timed out.");
                        break;
                    }
                }
                lock (_commandResponse)
                {
                    if (_commandResponse.Count >= 7)
                    {
                        short second = Parser.BCD2Number(_commandResponse.Dequeue());
                        short minute = Parser.BCD2Number(_commandResponse.Dequeue());
                        short hour = Parser.BCD2Number(_commandResponse.Dequeue());
                        // The weekday byte is dequeued to keep the order but is not used.
                        byte weekday = _commandResponse.Dequeue();
                        short day = Parser.BCD2Number(_commandResponse.Dequeue());
                        short month = Parser.BCD2Number(_commandResponse.Dequeue());
                        // The year byte holds years since 2000, matching what SetDeviceTime sends.
                        short year = (short)(Parser.BCD2Number(_commandResponse.Dequeue()) + 2000);
                        try
                        {
                            dtInfo = new DateTime(year, month, day, hour, minute, second);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            dtInfo = DateTime.MinValue;
                        }
                    }
                    else
                    {
                        _traceSource.TraceEvent(TraceEventType.Error, 0, "Getting device time returned invalid data.");
                    }
                }
            }
            else
            {
                dtInfo = DateTime.MinValue;
            }
            Close();
            return dtInfo;
        }

        /// <summary>
        /// Returns the first reply byte as the rate (0 to 255), or -1 when the send fails or no
        /// byte arrives within the command timeout.
        /// </summary>
        public int GetSamplingRate()
        {
            PrepareForNewCommand();
            int samplingRate = -1;
            byte[] cmdTime = new byte[] { Commands.C_GET_SR };
            if (SendCommand(cmdTime))
            {
                int recCount = 0;
                while (recCount < 1)
                {
                    if (_commandDataAvailable.WaitOne(_commandTimeOut))
                    {
                        lock (_commandResponse)
                        {
                            // Any wake that finds at least one queued byte ends the loop, since
                            // the loop's target is 1.
                            recCount += _commandResponse.Count;
                        }
                    }
                    else
                    {
                        _traceSource.TraceEvent(TraceEventType.Error, 0, "Getting sampling rate timed out.");
                        break;
                    }
                }
                lock (_commandResponse)
                {
                    if (_commandResponse.Count >= 1)
                    {
                        samplingRate = _commandResponse.Dequeue();
                    }
                    else
                    {
                        _traceSource.TraceEvent(TraceEventType.Error, 0, "Getting device time returned invalid data.");
                    }
                }
            }
            return samplingRate;
        }

        /// <summary>
        /// Only the low byte of samplingRate is sent: 300 becomes 44 in the default unchecked
        /// context, and the third command byte stays 0.
        /// </summary>
        public bool SetSamplingRate(int samplingRate)
        {
            PrepareForNewCommand();
            _traceSource.TraceEvent(TraceEventType.Information, 0, "Setting sampling rate to {0}", samplingRate);
            byte[] cmd = new byte[3];
            cmd[0] = Commands.C_SET_SR;
            cmd[1] = (byte)samplingRate;

            if (SendCommand(cmd))
            {
                if (_commandDataAvailable.WaitOne(_commandTimeOut))
                {
                    if (_commandResponse.Count >= 1)
                    {
                        byte response = _commandResponse.Dequeue();
                        if (response == SendResult.CMD_OK)
                        {
                            _traceSource.TraceEvent(TraceEventType.Information, 0, "Setting sampling rate succeeded.");
                        }
                        else
                        {
                            _traceSource.TraceEvent(TraceEventType.Error, 0, "Setting sampling rate failed.");
                            return false;
                        }
                    }
                    else
                    {
                        _traceSource.TraceEvent(TraceEventType.Error, 0, "Device did not respond to sampling rate.");
                        return false;
                    }
                }
                else
                {
                    _traceSource.TraceEvent(TraceEventType.Error, 0, "Setting sampling rate timed out.");
                    return false;
                }
            }
            else
            {
                _traceSource.TraceEvent(TraceEventType.Error, 0, "Setting device sampling rate could not be sent.");
                return false;
            }
            Close();
            return true;
        }

        public bool SetHumidity(decimal humidity)
        {
            // Humidity must be rescaled to fit into the 16 bit uint
            // A reverse scaling is used to obtain a humidity value on the client's side
            // All that is needed is to scale the value to the client's value up to 1 decimal place
            PrepareForNewCommand();
            _traceSource.TraceEvent(TraceEventType.Verbose, 0, "Setting humidity to {0}", humidity);
            // Example: 45.67 × 10 = 456.7, which the cast truncates to 456. A value below 0, or of
            // 6553.6 and above, makes the decimal-to-ushort cast throw OverflowException, which is
            // not caught here.
            ushort scaledHumidity = (ushort)(humidity * 10);
            byte[] cmdBytes = new byte[3];
            cmdBytes[0] = Commands.C_SET_HC;
            // The bytes from Parser.NumToBytes follow the opcode starting at index 1.
            byte[] humidityBytes = Parser.NumToBytes(scaledHumidity);

            for (int i = 0; i < humidityBytes.Length; i++)
            {
                cmdBytes[i + 1] = humidityBytes[i];
            }
            if (SendCommand(cmdBytes))
            {
                if (_commandDataAvailable.WaitOne(_commandTimeOut))
                {
                    if (_commandResponse.Count >= 1)
                    {
                        byte response = _commandResponse.Dequeue();
                        if (response == SendResult.CMD_OK)
                        {
                            _traceSource.TraceEvent(TraceEventType.Information, 0, "Setting humidity succeeded.");
                        }
                        else
                        {
                            _traceSource.TraceEvent(TraceEventType.Error, 0, "Setting humidity failed.");
                            return false;
                        }
                    }
                    else
                    {
                        _traceSource.TraceEvent(TraceEventType.Error, 0, "Device did not respond to setting humidity.");
                        return false;
                    }
                }
                else
                {
                    _traceSource.TraceEvent(TraceEventType.Error, 0, "Setting humidity timed out.");
                    return false;
                }
            }
            else
            {
                _traceSource.TraceEvent(TraceEventType.Error, 0, "Setting humidity command could not be sent.");
                return false;
            }
            Close();
            return true;
        }
        
        /// <summary>
        /// A one-byte clear command whose reply is checked the same way as the set commands; the
        /// port is closed only when the reply is OK.
        /// </summary>
        public bool ResetHumidity()
        {
            PrepareForNewCommand();
            _traceSource.TraceEvent(TraceEventType.Information, 0, "Resetting humidity");
            byte[] cmdBytes = new byte[1];
            cmdBytes[0] = Commands.C_CLEAR_HC;

            if (SendCommand(cmdBytes))
            {
                if (_commandDataAvailable.WaitOne(_commandTimeOut))
                {
                    if (_commandResponse.Count >= 1)
                    {
                        byte response = _commandResponse.Dequeue();
                        if (response == SendResult.CMD_OK)
                        {
                            _traceSource.TraceEvent(TraceEventType.Information, 0, "Resetting humidity succeeded.");
                        }
                        else
                        {
                            _traceSource.TraceEvent(TraceEventType.Error, 0, "Resetting humidity failed.");
                            return false;
                        }
                    }
                    else
                    {
                        _traceSource.TraceEvent(TraceEventType.Error, 0, "Device did not respond to resetting humidity.");
                        return false;
                    }
                }
                else
                {
                    _traceSource.TraceEvent(TraceEventType.Error, 0, "Resetting humidity timed out.");
                    return false;
                }
            }
            else
            {
                _traceSource.TraceEvent(TraceEventType.Error, 0, "Resetting humidity command could not be sent.");
                return false;
            }
            Close();
            return true;
        }

        /// <summary>
        /// When isCelcius is false the value is converted from Fahrenheit first: 98.6 gives (98.6 −
        /// 32) × 5 / 9 = 37, which is sent as 370.
        /// </summary>
        public bool SetTemperature(decimal temperature, bool isCelcius)
        {
            if (!isCelcius)
            {
                // Convert from F to C
                temperature = (temperature - Convert.ToDecimal(32)) * Convert.ToDecimal(5) / Convert.ToDecimal(9);
            }

            // Temperature must be rescaled to fit into the 16 bit uint
            // A reverse scaling is used to obtain temperature on the client's side
            // All that is needed is to scale the value to the client's value up to 1 decimal place
            PrepareForNewCommand();
            _traceSource.TraceEvent(TraceEventType.Verbose, 0, "Setting temperature to {0}", temperature);
            // The same cast rules as for humidity apply; any fraction left after the × 10 scaling
            // is truncated.
            ushort scaledTemperature = (ushort)(temperature * 10);
            byte[] cmdBytes = new byte[3];
            cmdBytes[0] = Commands.C_SET_TC;
            byte[] temperatureBytes = Parser.NumToBytes(scaledTemperature);

            for (int i = 0; i < temperatureBytes.Length; i++)
            {
                cmdBytes[i + 1] = temperatureBytes[i];
            }
            if (SendCommand(cmdBytes))
            {
                if (_commandDataAvailable.WaitOne(_commandTimeOut))
                {
                    if (_commandResponse.Count >= 1)
                    {
                        byte response = _commandResponse.Dequeue();
                        if (response == SendResult.CMD_OK)
                        {
                            _traceSource.TraceEvent(TraceEventType.Information, 0, "Setting temperature succeeded.");
                        }
                        else
                        {
                            _traceSource.TraceEvent(TraceEventType.Error, 0, "Setting temperature failed.");
                            return false;
                        }
                    }
                    else
                    {
                        _traceSource.TraceEvent(TraceEventType.Error, 0, "Device did not respond to setting temperature.");
                        return false;
                    }
                }
                else
                {
                    _traceSource.TraceEvent(TraceEventType.Error, 0, "Setting temperature timed out.");
                    return false;
                }
            }
            else
            {
                _traceSource.TraceEvent(TraceEventType.Error, 0, "Setting temperature command could not be sent.");
                return false;
            }
            Close();
            return true;
        }

        /// <summary>
        /// A one-byte clear command handled like ResetHumidity.
        /// </summary>
        public bool ResetTemperature()
        {
            PrepareForNewCommand();
            _traceSource.TraceEvent(TraceEventType.Information, 0, "Resetting temperature");
            byte[] cmdBytes = new byte[1];
            cmdBytes[0] = Commands.C_CLEAR_TC;

            if (SendCommand(cmdBytes))
            {
                if (_commandDataAvailable.WaitOne(_commandTimeOut))
                {
                    if (_commandResponse.Count >= 1)
                    {
                        byte response = _commandResponse.Dequeue();
                        if (response == SendResult.CMD_OK)
                        {
                            _traceSource.TraceEvent(TraceEventType.Information, 0, "Resetting temperature succeeded.");
                        }
                        else
                        {
                            _traceSource.TraceEvent(TraceEventType.Error, 0, "Resetting temperature failed.");
                            return false;
                        }
                    }
                    else
                    {
                        _traceSource.TraceEvent(TraceEventType.Error, 0, "Device did not respond to resetting temperature.");
                        return false;
                    }
                }
                else
                {
                    _traceSource.TraceEvent(TraceEventType.Error, 0, "Resetting temperature timed out.");
                    return false;
                }
            }
            else
            {
                _traceSource.TraceEvent(TraceEventType.Error, 0, "Resetting temperature command could not be sent.");
                return false;
            }
            Close();
            return true;
        }
        #endregion

        #region Misc APIs ...

        /// <summary>
        /// Only checks that the configuration and the port lookup yield a port name; it neither
        /// opens the port nor talks to the device.
        /// </summary>
        public bool IsDeviceConnected()
        {
            string PortID = GetPortID();
            if (string.IsNullOrWhiteSpace(PortID))
            {
                _traceSource.TraceEvent(TraceEventType.Error, 0, "PortAmbasador.IsDeviceConnected. Port not found");
                return false;
            }
            return true;
        }

        #endregion

        #region Callbacks ...

        /// <summary>
        /// Runs for every arrival, with _readMode choosing the parsing. When too few bytes are
        /// buffered it returns without reading, leaving them for a later call. Exceptions are
        /// logged rather than rethrown, so the delivering thread keeps running.
        /// </summary>
        private void OnDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            lock (_dataLock)
            {
                try
                {
                    Record[] recs = null;
                    switch (_readMode)
                    {
                        case ReadMode.Header:
                            // A header needs 12 buffered bytes; with fewer, the call waits for
                            // more.
                            if (_port.BytesToRead < 12)
                            {
                                return;
                            }
                            recs = new Record[] { new Header() };
                            BuildRecords(recs);
                            try
                            {
                                _lock.EnterWriteLock();
                                _header = recs[0] as Header;
                            }
                            finally
                            {
                                _lock.ExitWriteLock();
                            }
                            // After this switch, any bytes that followed the header in the same
                            // burst are parsed as details on a later call.
                            _readMode = ReadMode.Detail;
                            _headerDataAvailable.Set();
                            break;
                        case ReadMode.Detail:
                            // Each call pushes the watcher's single firing _detailTimeOut ms into
                            // the future, and a period of 0 makes it fire once, so DataStopped
                            // follows only a full timeout with no detail activity. This runs
                            // before the byte check, so even a partial record counts as activity.
                            _detailWatcher.Change(_detailTimeOut, 0);
                            if (_port.BytesToRead < 6)
                            {
                                return;
                            }
                            lock (_records)
                            {
                                // Only whole 6-byte records are taken: 20 buffered bytes give 3
                                // records and leave 2 bytes for the next call.
                                int numOfRecs = _port.BytesToRead / 6;
                                if (_isPause)
                                {
                                    DiscardData(numOfRecs * 6);
                                }
                                else
                                {
                                    recs = new Record[numOfRecs];
                                    for (int i = 0; i < numOfRecs; i++)
                                    {
                                        recs[i] = new Detail();
                                    }

                                    BuildRecords(recs);
                                    try
                                    {
                                        _lock.EnterWriteLock();
                                        foreach (Record rec in recs)
                                        {
                                            // Timestamp each detail relative to the header's read start.
                                            Detail det = (Detail)rec;                                           
                                            // ReadsInterval is used as milliseconds per record:
                                            // with 1000 and record number 5, the timestamp is
                                            // ReadStart plus 5 seconds and TimeOffset is 5000.
                                            det.Timestamp = _header.ReadStart + TimeSpan.FromMilliseconds(det.RecordNumber * _header.ReadsInterval);                                           
                                            det.TimeOffset = _header.ReadsInterval * det.RecordNumber;
                                            _details.Enqueue(det);
                                        }
                                    }
                                    finally
                                    {
                                        _lock.ExitWriteLock();
                                    }
                                    // The same objects also go to _records for GetFileData, so
                                    // both queues refer to them.
                                    foreach (Record rec in recs)
                                    {
                                        _records.Enqueue(rec);
                                    }
                                    // One Set per chunk, however many details the chunk held.
                                    _detailDataAvailable.Set();
                                }
                            }
                            break;
                        default:
                            // In any other mode every buffered byte is appended in order, and the
                            // event is set even when no byte was read.
                            lock (_commandResponse)
                            {
                                int dataSize = _port.BytesToRead;
                                if (dataSize > 0)
                                {
                                    byte[] data = new byte[dataSize];
                                    _port.Read(data, 0, dataSize);
                                    foreach (byte b in data)
                                    {
                                        _commandResponse.Enqueue(b);
                                    }
                                }
                                _commandDataAvailable.Set();
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _traceSource.TraceEvent(TraceEventType.Error, 0, ex.ToString());
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread when the timer elapses and raises DataStopped if anyone has
        /// subscribed; it does not change the read mode or close the port.
        /// </summary>
        private void OnDetailWatcher(object state)
        {
            _traceSource.TraceEvent(TraceEventType.Information, 0, "Detail watcher: the data is absent for too long");
            if (myDataStopped != null)
            {
                myDataStopped();
            }
        }


        #endregion

        #region Utility Methods ...


        /// <summary>
        /// Clears live-capture state under the write lock: mode None, no header, an empty _details
        /// queue, and the header and detail events cleared. _records and _commandResponse are left
        /// untouched.
        /// </summary>
        private void Reset()
        {
            _traceSource.TraceEvent(TraceEventType.Information, 0, "Resetting port ambasador");
            try
            {
                _isPause = false;
                _lock.EnterWriteLock();
                _readMode = ReadMode.None;
                _header = null;
                _details.Clear();
                _headerDataAvailable.Reset();
                _detailDataAvailable.Reset();
                // Setting and then resetting the stop event can release threads already blocked in
                // GetHeader or GetDetail with index 0, so they return null, while the Reset makes
                // later waits block again.
                _stopCapture.Set();
                _stopCapture.Reset();
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Reads and drops, one byte at a time, whatever the device has already sent; it does
        /// nothing when no port is open.
        /// </summary>
        private void ClearPort()
        {
            if (_port == null || !_port.IsOpen)
            {
                return;
            }
            try
            {
                while (_port.BytesToRead > 0)
                {
                    _port.ReadByte();
                }
            }
            catch (Exception ex)
            {
                _traceSource.TraceEvent(TraceEventType.Error, 0, ex.ToString());
            }
        }

        /// <summary>
        /// Runs before each command so that bytes or a pending signal from an earlier reply are not
        /// taken as this command's answer.
        /// </summary>
        private void PrepareForNewCommand()
        {
            ClearPort();
            _commandResponse.Clear();
            _commandDataAvailable.Reset();
        }

        /// <summary>
        /// Reads Length × count bytes in one Read and gives each record its slice, using
        /// recs[0].Length for every record; 3 details of 6 bytes read 18 bytes, sliced at offsets
        /// 0, 6 and 12. Callers check BytesToRead first. AddData failures are swallowed so that one
        /// bad record does not stop the rest.
        /// </summary>
        private void BuildRecords(Record[] recs)
        {
            if (recs == null || recs.Length == 0)
            {
                return;
            }

            int arrLen = recs[0].Length * recs.Length;
            byte[] data = new byte[arrLen];
            // One buffer is reused for every record and refilled before each AddData call.
            byte[] datapart = new byte[recs[0].Length];
            _port.Read(data, 0, arrLen);
            int idxPos = 0;
            foreach (Record r in recs)
            {
                Array.Copy(data, idxPos, datapart, 0, recs[0].Length);

                try
                {
                    r.AddData(datapart);
                }
                catch (Exception)
                {
                }
                idxPos += recs[0].Length;
            }
        }

        /// <summary>
        /// Reads len bytes from the port and drops them.
        /// </summary>
        private void DiscardData(int len)
        {
            byte[] data = new byte[len];
            _port.Read(data, 0, len);
        }

        /// <summary>
        /// Requires the PortPrefix setting on every runtime. On Mono it then returns the PortName
        /// setting unchecked. Elsewhere it queries WMI for Win32_SerialPort and returns the
        /// DeviceID of the first port whose Description starts with the prefix, or null when none
        /// does.
        /// </summary>
        private string GetPortID()
        {
            string sidentifyPrefix = GetPortPrefix();
            if (string.IsNullOrWhiteSpace(sidentifyPrefix))
            {
                _traceSource.TraceEvent(TraceEventType.Error, 0, "Port prefix not specified");
                return null;
            }
            _traceSource.TraceEvent(TraceEventType.Information, 0, "Port prefix found: {0}", sidentifyPrefix);
            _traceSource.TraceEvent(TraceEventType.Information, 0, "Looking for all serial ports");
            // Mono's WMI cannot list the serial ports: there the PortName setting names the port.
            if (Type.GetType("Mono.Runtime") != null)
            {
                return ConfigurationManager.AppSettings["PortName"];
            }
            string portID = null;

            ManagementObjectSearcher oSearcher = new ManagementObjectSearcher("root\\CIMV2", "Select * From Win32_SerialPort");
            ManagementObjectCollection serPorts;
            try
            {
                serPorts = oSearcher.Get();
            }
            finally
            {
                if (oSearcher != null)
                {
                    oSearcher.Dispose();
                }
            }
            _traceSource.TraceEvent(TraceEventType.Information, 0, "Analyzing serial ports");
            foreach (ManagementObject serPort in serPorts)
            {
                string device = (string)serPort.GetPropertyValue("Description");
                if (!device.StartsWith(sidentifyPrefix))
                {
                    _traceSource.TraceEvent(TraceEventType.Information, 0, "\tBypassing {0}", device);
                    continue;
                }
                portID = (string)serPort["DeviceID"];
                _traceSource.TraceEvent(TraceEventType.Information, 0, "Serial ports found: {0}", portID);
                break;

            }
            return portID;
        }

        private string GetPortPrefix()
        {
            _traceSource.TraceEvent(TraceEventType.Information, 0, "Looking up port prefix");
            return ConfigurationManager.AppSettings["PortPrefix"];
        }

        /// <summary>
        /// Reuses a port that is already open. Otherwise it looks up the port name, creates a
        /// SerialPort with the class's default line settings, and attaches the handlers before Open
        /// so that no arrival is missed. Any exception from the lookup or from Open is logged and
        /// gives false.
        /// </summary>
        private bool Open()
        {
            try
            {

                if ((_port != null) && (_port.IsOpen))
                {
                    return true;
                }
                string portID = GetPortID();
                if (string.IsNullOrWhiteSpace(portID))
                {
                    _traceSource.TraceEvent(TraceEventType.Error, 0, "PortAmbasador.Open. Port not found");
                    return false;
                }
                _traceSource.TraceEvent(TraceEventType.Verbose, 0, "Opening {0}", portID);
                _port = new SerialPort(portID);
                _port.DataReceived += _portCallback;
                _port.Disposed += new EventHandler(OnPortDisposed);
                _port.ErrorReceived += new SerialErrorReceivedEventHandler(OnPortError);
                _port.Open();
                // Mono never raises DataReceived: there a read loop hands arrived bytes to it.
                if (Type.GetType("Mono.Runtime") != null)
                {
                    new Thread(ReadLoop) { IsBackground = true }.Start(_port);
                }
            }
            catch (Exception ex)
            {
                _traceSource.TraceEvent(TraceEventType.Error, 0, ex.ToString());
                return
                    false;
            }
            return
                true;
        }

        /// <summary>
        /// Stands in for the DataReceived event where the runtime raises none: calls OnDataReceived
        /// each time more bytes wait on the port it was started for, and again for bytes left unread
        /// once the read mode has changed (a STOP answer that came with the last readings), until
        /// that port closes.
        /// </summary>
        private void ReadLoop(object port)
        {
            // seen keeps the byte count left after the last call, so a partial record that
            // OnDataReceived left buffered is not handed back until more bytes arrive. Example: 4
            // detail bytes trigger a call that returns early and seen becomes 4; at 8 bytes a call
            // reads 6 and seen becomes 2.
            SerialPort serialPort = (SerialPort)port;
            int seen = 0;
            // Keeps the mode from the last call, so bytes left unread when the mode changes are
            // offered again.
            ReadMode mode = _readMode;
            try
            {
                while (serialPort.IsOpen)
                {
                    int arrived = serialPort.BytesToRead;
                    if (arrived > seen || (arrived > 0 && _readMode != mode))
                    {
                        mode = _readMode;
                        OnDataReceived(serialPort, null);
                        arrived = serialPort.BytesToRead;
                    }
                    else
                    {
                        // A one-millisecond sleep keeps the loop from spinning while nothing new
                        // has arrived.
                        Thread.Sleep(1);
                    }
                    seen = arrived;
                }
            }
            catch (Exception ex)
            {
                // The port was closed between the check and the read.
                _traceSource.TraceEvent(TraceEventType.Verbose, 0, ex.ToString());
            }
        }

        /// <summary>
        /// Attached in Open; it takes no action.
        /// </summary>
        private void OnPortError(object sender, SerialErrorReceivedEventArgs e)
        {
        }

        /// <summary>
        /// Attached in Open; it takes no action.
        /// </summary>
        private void OnPortDisposed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Closes and disposes an open port but keeps the reference, so the next Open finds IsOpen
        /// false and builds a new port; ReadLoop ends once IsOpen turns false. Errors are logged,
        /// not thrown.
        /// </summary>
        private void Close()
        {
            try
            {
                if (_port == null)
                {
                    _traceSource.TraceEvent(TraceEventType.Information, 0, "The port has not been instantiated");
                    return;
                }
                if (_port.IsOpen)
                {
                    _traceSource.TraceEvent(TraceEventType.Information, 0, "\tClosing port");
                    _port.Close();
                    _port.Dispose();
                    _traceSource.TraceEvent(TraceEventType.Information, 0, "\tThe port is closed");
                }
                else
                {
                    _traceSource.TraceEvent(TraceEventType.Information, 0, "The port has been previosuly closed");
                }
            }
            catch (Exception ex)
            {
                _traceSource.TraceEvent(TraceEventType.Error, 0, "Error closing port");
                _traceSource.TraceEvent(TraceEventType.Error, 0, ex.ToString());
            }
        }

        /// <summary>
        /// A null or empty command is rejected before the port is touched. The port is opened here
        /// on demand, so any command can start a connection. True means the bytes were written, not
        /// that the device answered.
        /// </summary>
        private bool SendCommand(byte[] cmd)
        {
            if (cmd == null || cmd.Length == 0)
            {
                return false;
            }
            if (!Open())
            {
                return false;
            }
            try
            {
                _port.Write(cmd, 0, cmd.Length);
            }
            catch (Exception ex)
            {
                _traceSource.TraceEvent(TraceEventType.Error, 0, ex.ToString());
                return false;
            }
            return true;
        }

        #endregion
    }
}
