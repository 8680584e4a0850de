// Stand-in for Microsoft.Office.Interop.Excel (the Excel host program, which these machines
// lack). Written from the program's own calls in ImportFromExcelForm, not from the real interop
// assembly: it declares only the members those calls use. Workbooks are read with
// ExcelDataReader and shown, read-only, in a WinForms window of their own, on a UI thread of
// their own, where the user selects the cells that Selection then returns.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>Handler of <see cref="Application.WorkbookBeforeClose"/>; setting
    /// <paramref name="Cancel"/> keeps the workbook open.</summary>
    public delegate void WorkbookBeforeCloseEventHandler(Workbook Wb, ref bool Cancel);

    /// <summary>File origin passed to <see cref="Workbooks._Open"/>; ignored here.</summary>
    public enum XlPlatform
    {
        xlWindows
    }

    /// <summary>Reference style of <see cref="Range.get_Address"/>; only A1 is used.</summary>
    public enum XlReferenceStyle
    {
        xlA1
    }

    /// <summary>
    /// The Excel application. Its workbook windows run on one STA thread of their own with its
    /// own message loop, so they stay usable while the caller shows a modal dialog. Members may
    /// be called from any thread; window work is marshalled to the window thread.
    /// </summary>
    public class Application
    {
        readonly object _sync = new object();
        readonly List<Workbook> _workbooks = new List<Workbook>();
        Workbook _active;
        bool _visible;
        // Where WorkbookBeforeClose is raised: the caller's UI thread, as COM events reach an
        // STA client. Null when the caller has none; the event is then raised on the window thread.
        Control _caller;
        WorkbookBeforeCloseEventHandler _workbookBeforeClose;
        // Created on the window thread; null while no window thread runs.
        Control _marshal;
        ApplicationContext _loop;

        public Application()
        {
            _caller = CreateCallerMarshal();
            Workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks { get; }

        /// <summary>Shows (true) or hides (false) the workbook windows.</summary>
        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                if (value)
                    OnWindowThread(ShowWindows);
                else if (_marshal != null)
                    OnWindowThread(HideWindows);
            }
        }

        /// <summary>
        /// The cells selected in the active workbook window as a <see cref="Range"/> (each
        /// separate rectangle is one of its Areas), or null when no workbook window is shown.
        /// </summary>
        public object Selection
        {
            get
            {
                Workbook workbook;
                Control marshal;
                lock (_sync)
                {
                    workbook = _active;
                    marshal = _marshal;
                }
                if (workbook == null || marshal == null)
                    return null;
                Range range = null;
                try
                {
                    Invoke(marshal, () =>
                    {
                        SheetWindow window = workbook.Window;
                        if (window != null && !window.IsDisposed && window.Visible)
                            range = window.ReadSelection();
                    });
                }
                catch (ObjectDisposedException)
                {
                    // Quit ended the window thread meanwhile.
                }
                catch (InvalidOperationException)
                {
                }
                return range;
            }
        }

        /// <summary>
        /// Raised on the caller's UI thread when the user closes a workbook window. Closing
        /// through <see cref="Quit"/> does not raise it.
        /// </summary>
        public event WorkbookBeforeCloseEventHandler WorkbookBeforeClose
        {
            add
            {
                lock (_sync)
                {
                    if (_caller == null)
                        _caller = CreateCallerMarshal();
                    _workbookBeforeClose += value;
                }
            }
            remove
            {
                lock (_sync)
                    _workbookBeforeClose -= value;
            }
        }

        /// <summary>Closes every workbook window without asking and ends the window thread.
        /// A later call on this object starts afresh with no workbooks.</summary>
        public void Quit()
        {
            Control marshal;
            ApplicationContext loop;
            Workbook[] workbooks;
            lock (_sync)
            {
                marshal = _marshal;
                loop = _loop;
                workbooks = _workbooks.ToArray();
                _marshal = null;
                _loop = null;
                _workbooks.Clear();
                _active = null;
                _visible = false;
            }
            if (marshal == null)
                return;
            Invoke(marshal, () =>
            {
                foreach (Workbook workbook in workbooks)
                {
                    SheetWindow window = workbook.Window;
                    workbook.Window = null;
                    if (window != null)
                        window.CloseFromCode();
                }
                loop.MainForm = (Form)marshal;
                loop.ExitThread();
            });
        }

        internal Workbook Open(string fileName)
        {
            string fullName = Path.GetFullPath(fileName);
            Workbook workbook;
            lock (_sync)
                workbook = _workbooks.Find(w => String.Equals(w.FullName, fullName, StringComparison.Ordinal));
            if (workbook == null)
            {
                try
                {
                    workbook = WorkbookReader.Read(fullName);
                }
                catch (Exception ex)
                {
                    throw new COMException(String.Format("Cannot open '{0}': {1}", fullName, ex.Message), ex);
                }
                lock (_sync)
                    _workbooks.Add(workbook);
            }
            lock (_sync)
                _active = workbook;
            if (_visible)
                OnWindowThread(ShowWindows);
            return workbook;
        }

        // Window thread: called by a window when the user asks to close it. The close itself was
        // cancelled; it is carried out by CloseFromCode unless a handler sets Cancel.
        internal void RequestClose(SheetWindow window, Workbook workbook)
        {
            Control caller = _caller;
            if (caller == null)
            {
                Finish(window, RaiseWorkbookBeforeClose(workbook));
                return;
            }
            // Posted, not sent: the window thread never waits for the caller's thread, so the
            // caller may block on the window thread (Selection, Quit) at any time.
            caller.BeginInvoke((MethodInvoker)(() =>
            {
                bool cancel = RaiseWorkbookBeforeClose(workbook);
                try
                {
                    if (!window.IsDisposed)
                        window.BeginInvoke((MethodInvoker)(() => Finish(window, cancel)));
                }
                catch (InvalidOperationException)
                {
                    // The window went away meanwhile (e.g. the handler called Quit).
                }
            }));
        }

        // A control on the calling thread where that thread runs a UI message loop, else null.
        // Mono's WindowsFormsSynchronizationContext posts to the first UI thread of the process
        // (here the splash screen's, which has ended), so its Post cannot reach the caller.
        static Control CreateCallerMarshal()
        {
            if (!(SynchronizationContext.Current is WindowsFormsSynchronizationContext))
                return null;
            Control control = new Control();
            control.CreateControl();
            return control;
        }

        // Window thread.
        internal void WindowClosed(Workbook workbook)
        {
            lock (_sync)
            {
                _workbooks.Remove(workbook);
                if (_active == workbook)
                    _active = _workbooks.Count > 0 ? _workbooks[_workbooks.Count - 1] : null;
            }
            workbook.Window = null;
        }

        // Window thread.
        internal void WindowActivated(Workbook workbook)
        {
            lock (_sync)
            {
                if (_workbooks.Contains(workbook))
                    _active = workbook;
            }
        }

        bool RaiseWorkbookBeforeClose(Workbook workbook)
        {
            WorkbookBeforeCloseEventHandler handler;
            lock (_sync)
                handler = _workbookBeforeClose;
            bool cancel = false;
            if (handler != null)
                handler(workbook, ref cancel);
            return cancel;
        }

        static void Finish(SheetWindow window, bool cancel)
        {
            if (window.IsDisposed)
                return;
            if (cancel)
                window.CloseRequested = false;
            else
                window.CloseFromCode();
        }

        // Window thread.
        void ShowWindows()
        {
            Workbook[] workbooks;
            Workbook active;
            lock (_sync)
            {
                workbooks = _workbooks.ToArray();
                active = _active;
            }
            foreach (Workbook workbook in workbooks)
            {
                if (workbook.Window == null)
                    workbook.Window = new SheetWindow(this, workbook);
                workbook.Window.Show();
            }
            if (active != null && active.Window != null)
                active.Window.Activate();
        }

        // Window thread.
        void HideWindows()
        {
            Workbook[] workbooks;
            lock (_sync)
                workbooks = _workbooks.ToArray();
            foreach (Workbook workbook in workbooks)
            {
                if (workbook.Window != null)
                    workbook.Window.Hide();
            }
        }

        void OnWindowThread(Action action)
        {
            Invoke(StartWindowThread(), action);
        }

        static void Invoke(Control marshal, Action action)
        {
            if (marshal.InvokeRequired)
                marshal.Invoke(action);
            else
                action();
        }

        Control StartWindowThread()
        {
            lock (_sync)
            {
                if (_marshal != null)
                    return _marshal;
                using (ManualResetEvent ready = new ManualResetEvent(false))
                {
                    Thread thread = new Thread(() =>
                    {
                        // A form, never shown: ending the loop posts its quit to the loop's main form,
                        // and with none Mono posts it to the caller's thread too.
                        Form marshal = new Form();
                        marshal.CreateControl();
                        IntPtr handle = marshal.Handle;
                        ApplicationContext loop = new ApplicationContext();
                        _marshal = marshal;
                        _loop = loop;
                        ready.Set();
                        try
                        {
                            System.Windows.Forms.Application.Run(loop);
                        }
                        finally
                        {
                            marshal.Dispose();
                        }
                    });
                    thread.Name = "Excel stand-in windows";
                    // Background, so an Excel left open does not keep the caller's process alive.
                    thread.IsBackground = true;
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start();
                    ready.WaitOne();
                }
                return _marshal;
            }
        }
    }

    /// <summary>The application's open workbooks.</summary>
    public class Workbooks
    {
        readonly Application _application;

        internal Workbooks(Application application)
        {
            _application = application;
        }

        /// <summary>
        /// Opens the workbook read-only (.xlsx, .xls, or .csv) and makes it the active one; a
        /// workbook already open is only made active. Only <paramref name="Filename"/> is used:
        /// the other arguments are accepted as the program passes them and ignored. A file that
        /// cannot be read throws a <see cref="COMException"/>.
        /// </summary>
        public Workbook _Open(string Filename, object UpdateLinks, object ReadOnly, object Format,
                              object Password, object WriteResPassword, object IgnoreReadOnlyRecommended,
                              object Origin, object Delimiter, object Editable, object Notify,
                              object Converter, object AddToMru)
        {
            return _application.Open(Filename);
        }
    }

    /// <summary>An open workbook: its file and the cell values of its sheets.</summary>
    public class Workbook
    {
        internal Workbook(string fullName, IList<Sheet> sheets)
        {
            FullName = fullName;
            Sheets = sheets;
            foreach (Sheet sheet in sheets)
                sheet.Workbook = this;
        }

        internal string FullName { get; }
        internal string Name => Path.GetFileName(FullName);
        internal IList<Sheet> Sheets { get; }
        // Used on the window thread only.
        internal SheetWindow Window { get; set; }
    }
}
