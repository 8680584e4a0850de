// Stand-in for Microsoft.Office.Interop.Excel (the Excel host program, which these machines
// lack), written from the program's own calls in ImportFromExcelForm: this part is the
// workbook window that Excel would show, one tab a sheet, where the user selects the cells
// that Application.Selection returns. It lives on the thread that made the Application.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Excel
{
    internal sealed class SheetWindow : Form
    {
        readonly Application _application;
        readonly Workbook _workbook;
        readonly TabControl _tabs;
        readonly Timer _enabler;
        readonly List<Form> _ownedForms = new List<Form>();
        bool _closingFromCode;

        public SheetWindow(Application application, Workbook workbook)
        {
            _application = application;
            _workbook = workbook;

            Text = workbook.Name + " [Read-Only] - Excel (stand-in)";
            Size = new Size(800, 600);
            StartPosition = FormStartPosition.WindowsDefaultLocation;

            _tabs = new TabControl();
            _tabs.Dock = DockStyle.Fill;
            _tabs.Alignment = TabAlignment.Bottom;
            foreach (Sheet sheet in workbook.Sheets)
            {
                TabPage page = new TabPage(sheet.Name);
                DataGridView grid = CreateGrid(sheet);
                page.Controls.Add(grid);
                page.Tag = grid;
                _tabs.TabPages.Add(page);
            }
            Controls.Add(_tabs);

            _enabler = new Timer();
            _enabler.Interval = 100;
            _enabler.Tick += KeepEnabled;
            _enabler.Start();
        }

        /// <summary>Set while a user's close waits for the WorkbookBeforeClose handlers.</summary>
        public bool CloseRequested { get; set; }

        /// <summary>The selected cells of the shown sheet, or its current cell when none is
        /// selected; null when the sheet has neither.</summary>
        public Range ReadSelection()
        {
            TabPage page = _tabs.SelectedTab;
            if (page == null)
                return null;
            DataGridView grid = (DataGridView)page.Tag;
            Sheet sheet = (Sheet)grid.Tag;
            List<KeyValuePair<int, int>> cells = new List<KeyValuePair<int, int>>();
            foreach (DataGridViewCell cell in grid.SelectedCells)
            {
                if (cell.RowIndex >= 0 && cell.ColumnIndex >= 0)
                    cells.Add(new KeyValuePair<int, int>(cell.RowIndex, cell.ColumnIndex));
            }
            if (cells.Count == 0)
            {
                DataGridViewCell current = grid.CurrentCell;
                if (current == null)
                    return null;
                cells.Add(new KeyValuePair<int, int>(current.RowIndex, current.ColumnIndex));
            }
            return new Range(sheet, Area.FromCells(cells));
        }

        /// <summary>Closes the window without raising WorkbookBeforeClose.</summary>
        public void CloseFromCode()
        {
            _closingFromCode = true;
            Close();
            NoteOwnedForms();
            foreach (Form form in _ownedForms)
            {
                if (form.Owner == this)
                    form.Owner = null;
            }
            Dispose();
        }

        protected override void OnActivated(EventArgs e)
        {
            _application.WindowActivated(_workbook);
            base.OnActivated(e);
        }

        // Mono's ShowDialog turns every other open form off, and its modal loop then disables
        // them once more in its window-system layer (XplatUI), which raises no event. This window
        // stands for another program's, which a modal dialog must not block, so a timer switches
        // it back on at both levels.
        void KeepEnabled(object sender, EventArgs e)
        {
            Enabled = true;
            MethodInfo enableWindow = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI")?
                .GetMethod("EnableWindow", BindingFlags.NonPublic | BindingFlags.Static);
            if (enableWindow != null && IsHandleCreated)
                enableWindow.Invoke(null, new object[] { Handle, true });
            NoteOwnedForms();
        }

        // Mono's ShowDialog, given no owner, makes the form of the active window the dialog's
        // owner, this window too, and keeps that owner for the dialog's later shows while no
        // window is active. Another program's window can own no form of the program, so the
        // forms that took this one are noted and let go when it closes (CloseFromCode).
        void NoteOwnedForms()
        {
            lock (System.Windows.Forms.Application.OpenForms)
            {
                foreach (Form form in System.Windows.Forms.Application.OpenForms)
                {
                    if (form.Owner == this && !_ownedForms.Contains(form))
                        _ownedForms.Add(form);
                }
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (_closingFromCode || e.Cancel)
                return;
            // The user's close is held back until the WorkbookBeforeClose handlers have had their
            // say.
            e.Cancel = true;
            if (!CloseRequested)
            {
                CloseRequested = true;
                _application.RequestClose(this, _workbook);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _enabler.Dispose();
            _application.WindowClosed(_workbook);
            base.OnFormClosed(e);
        }

        static DataGridView CreateGrid(Sheet sheet)
        {
            DataGridView grid = new DataGridView();
            grid.Dock = DockStyle.Fill;
            grid.Tag = sheet;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.MultiSelect = true;
            grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grid.RowHeadersWidth = 60;
            grid.RowHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            grid.VirtualMode = true;

            int columnCount = Math.Max(sheet.ColumnCount, 1);
            for (int c = 0; c < columnCount; c++)
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.HeaderText = Range.ColumnName(c + 1);
                column.Name = column.HeaderText;
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                column.Width = 80;
                grid.Columns.Add(column);
            }
            grid.RowCount = Math.Max(sheet.RowCount, 1);
            for (int r = 0; r < grid.RowCount; r++)
                grid.Rows[r].HeaderCell.Value = (r + 1).ToString();

            grid.CellValueNeeded += (sender, e) =>
            {
                e.Value = sheet.DisplayText(e.RowIndex + 1, e.ColumnIndex + 1);
            };
            grid.CellFormatting += (sender, e) =>
            {
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && sheet.IsNumeric(e.RowIndex + 1, e.ColumnIndex + 1))
                    e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            };
            // A click on a column or row header selects that whole column or row of the data,
            // as in Excel; with Ctrl held the earlier selection is kept.
            grid.ColumnHeaderMouseClick += (sender, e) =>
            {
                if (e.ColumnIndex < 0 || e.Button != MouseButtons.Left)
                    return;
                if ((Control.ModifierKeys & Keys.Control) == 0)
                {
                    grid.ClearSelection();
                    grid.CurrentCell = grid[e.ColumnIndex, 0];
                }
                for (int r = 0; r < grid.RowCount; r++)
                    grid[e.ColumnIndex, r].Selected = true;
            };
            grid.RowHeaderMouseClick += (sender, e) =>
            {
                if (e.RowIndex < 0 || e.Button != MouseButtons.Left)
                    return;
                if ((Control.ModifierKeys & Keys.Control) == 0)
                {
                    grid.ClearSelection();
                    grid.CurrentCell = grid[0, e.RowIndex];
                }
                for (int c = 0; c < grid.ColumnCount; c++)
                    grid[c, e.RowIndex].Selected = true;
            };
            AddDragSelection(grid);
            return grid;
        }

        // Dragging with the left button selects the rectangle from the pressed cell to the one
        // under the mouse (Mono's DataGridView selects only the pressed cell); with Ctrl held the
        // rectangle is added to the earlier selection.
        static void AddDragSelection(DataGridView grid)
        {
            Point? anchor = null;   // X = column, Y = row
            Point last = Point.Empty;
            bool adding = false;
            grid.CellMouseDown += (sender, e) =>
            {
                anchor = null;
                if (e.Button != MouseButtons.Left || e.RowIndex < 0 || e.ColumnIndex < 0
                    || (Control.ModifierKeys & Keys.Shift) != 0)
                    return;
                anchor = new Point(e.ColumnIndex, e.RowIndex);
                last = anchor.Value;
                adding = (Control.ModifierKeys & Keys.Control) != 0;
            };
            grid.MouseMove += (sender, e) =>
            {
                if (anchor == null || (Control.MouseButtons & MouseButtons.Left) == 0)
                    return;
                DataGridView.HitTestInfo hit = grid.HitTest(e.X, e.Y);
                if (hit.Type != DataGridViewHitTestType.Cell)
                    return;
                Point cell = new Point(hit.ColumnIndex, hit.RowIndex);
                if (cell == last)
                    return;
                last = cell;
                Point from = anchor.Value;
                if (!adding)
                    grid.ClearSelection();
                for (int r = Math.Min(from.Y, cell.Y); r <= Math.Max(from.Y, cell.Y); r++)
                {
                    for (int c = Math.Min(from.X, cell.X); c <= Math.Max(from.X, cell.X); c++)
                        grid[c, r].Selected = true;
                }
            };
            grid.MouseUp += (sender, e) =>
            {
                if (e.Button == MouseButtons.Left)
                    anchor = null;
            };
        }
    }
}
