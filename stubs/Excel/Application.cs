// Stand-in for Microsoft.Office.Interop.Excel (the Excel host program, which these machines
// lack). Written from the program's own calls in ImportFromExcelForm, not from the real interop
// assembly: it declares only the members those calls use. Workbooks are read with
// ExcelDataReader and shown, read-only, in a WinForms window of their own, on the caller's UI
// thread, where the user selects the cells that Selection then returns.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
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
    /// The Excel application. Its workbook windows are made on the thread that makes it (the
    /// caller's UI thread) and run in that thread's message loop, the caller's modal dialogs'
    /// loops too, which a window keeps usable (SheetWindow.KeepEnabled). Mono's Windows Forms
    /// keeps its state once per process, so no second UI thread can stand for Excel's process.
    /// </summary>
    public class Application
    {
        readonly List<Workbook> _workbooks = new List<Workbook>();
        Workbook _active;
        bool _visible;

        public Application()
        {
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
                foreach (Workbook workbook in _workbooks.ToArray())
                {
                    if (value && workbook.Window == null)
                        workbook.Window = new SheetWindow(this, workbook);
                    if (workbook.Window != null)
                        workbook.Window.Visible = value;
                }
                if (value && _active != null)
                    _active.Window.Activate();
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
                SheetWindow window = _active == null ? null : _active.Window;
                if (window == null || window.IsDisposed || !window.Visible)
                    return null;
                return window.ReadSelection();
            }
        }

        /// <summary>
        /// Raised when the user closes a workbook window, once that close has come back to the
        /// message loop. Closing through <see cref="Quit"/> does not raise it.
        /// </summary>
        public event WorkbookBeforeCloseEventHandler WorkbookBeforeClose;

        /// <summary>Closes every workbook window without asking. A later call on this object
        /// starts afresh with no workbooks.</summary>
        public void Quit()
        {
            Workbook[] workbooks = _workbooks.ToArray();
            _workbooks.Clear();
            _active = null;
            _visible = false;
            foreach (Workbook workbook in workbooks)
            {
                SheetWindow window = workbook.Window;
                workbook.Window = null;
                if (window != null)
                    window.CloseFromCode();
            }
        }

        internal Workbook Open(string fileName)
        {
            string fullName = Path.GetFullPath(fileName);
            Workbook workbook = _workbooks.Find(w => String.Equals(w.FullName, fullName, StringComparison.Ordinal));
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
                _workbooks.Add(workbook);
            }
            _active = workbook;
            if (_visible)
                Visible = true;
            return workbook;
        }

        // Called by a window when the user asks to close it. The close itself was cancelled; it
        // is carried out by CloseFromCode unless a handler sets Cancel. Posted, since a handler
        // may close the window (Quit), which it cannot do from within the window's closing.
        internal void RequestClose(SheetWindow window, Workbook workbook)
        {
            window.BeginInvoke((MethodInvoker)(() =>
            {
                bool cancel = false;
                if (WorkbookBeforeClose != null)
                    WorkbookBeforeClose(workbook, ref cancel);
                if (window.IsDisposed)
                    return;
                if (cancel)
                    window.CloseRequested = false;
                else
                    window.CloseFromCode();
            }));
        }

        internal void WindowClosed(Workbook workbook)
        {
            _workbooks.Remove(workbook);
            if (_active == workbook)
                _active = _workbooks.Count > 0 ? _workbooks[_workbooks.Count - 1] : null;
            workbook.Window = null;
        }

        internal void WindowActivated(Workbook workbook)
        {
            if (_workbooks.Contains(workbook))
                _active = workbook;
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
        internal SheetWindow Window { get; set; }
    }
}
