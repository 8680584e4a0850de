/*
 * Lets the user open a workbook in Excel, pick a time range and a voltage range from Excel's
 * selection, and turn them into an import for the caller. Setting FileName starts Excel through
 * ExcelApplication, opens the file and resets earlier selections. Each Select button passes the
 * current selection through GetDataArray and stores the resulting int array in _importData.
 * OnClosing checks both arrays on Import and then copies test type, date, temperature and humidity
 * into the same object, which callers read through ImportData. FileName must be set before either
 * Select button is used, because GetDataArray reads _excelApp directly and only the
 * ExcelApplication getter creates it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;

using AlveTra;
using AlveTra.AutoAnalysis.Document;

namespace AlveTra.AutoAnalysis.Import
{
    /// <summary>
    /// Form for date & ranges import from Excel document
    /// </summary>
    public partial class ImportFromExcelForm : Form
    {
        /// <summary>
        /// Null until the ExcelApplication getter first runs, and set back to null when OnClosing
        /// quits Excel.
        /// </summary>
        Excel.Application _excelApp;
        /// <summary>
        /// Created once in the constructor and filled in by the Select handlers and OnClosing; the
        /// FileName setter clears its two arrays.
        /// </summary>
        DocumentImportData _importData;

        /// <summary>
        /// Constructor
        /// </summary>
        public ImportFromExcelForm()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it writes to controls that method creates.
            LoadLanguageResources();
            // Index 1 makes Charge the default test type.
            cmbTestType.SelectedIndex = 1;
            _importData = new DocumentImportData();
        }

        /// <summary>
        /// Disposer
        /// </summary>
        /// <param name="disposing">release managed resources too</param>
        protected override void Dispose(bool disposing)
        {
            // Excel is not quit here; only OnClosing quits it, and only when the check box is
            // ticked.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Event Handlers
        /// <summary>
        /// Shows a modal error box and also writes the same text to the trace source as an Error
        /// event with id 0.
        /// </summary>
        void ReportError(string errMsg)
        {
            MessageBox.Show(errMsg, AutoAnalysis.ERROR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Hand);

            Tracer.TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 0, errMsg);
        }
        #endregion

        /// <summary>
        /// The dialog closes itself when the user closes the workbook, since no range could be
        /// selected after that. A hidden dialog is left alone: closing it would dispose the
        /// dialog that the main window shows again at the next import.
        /// </summary>
        private void excelApp_WorkbookBeforeClose(Excel.Workbook workbook, ref bool cancel)
        {
            if (Visible)
                Close();
        }
        private void btnGetTimeRange_Click(object sender, EventArgs e)
        {
            string rangeAddress;
            // A factor of 1.0 leaves the cell values unscaled, so times keep the sheet's units,
            // truncated to whole numbers.
            int[] dataArray = GetDataArray(1.0f, out rangeAddress);
            // A failed selection leaves rangeAddress empty, so the label is cleared together with
            // the stored array.
            lblTimeRange.Text = rangeAddress;
            // A null array is shown as 0 cells selected instead of failing on Length.
            gpbTimeRange.Text = String.Format("Time [ms] - {0} cells selected", dataArray == null ? 0 : dataArray.Length);
            _importData.TimeData = dataArray;
            // OK needs both ranges; a selection that yields null turns it off again.
            btnOk.Enabled = (_importData.TimeData != null && _importData.VoltageData != null);
        }

        private void btnGetVoltageRange_Click(object sender, EventArgs e)
        {
            string rangeAddress;
            // Voltages are also unscaled and truncated, so a cell holding 3.9 is stored as 3.
            int[] dataArray = GetDataArray(1.0f, out rangeAddress);
            lblVoltageRange.Text = rangeAddress;
            gpbVoltageRange.Text = String.Format("Voltage [V] - {0} cells selected", dataArray == null ? 0 : dataArray.Length);
            _importData.VoltageData = dataArray;
            btnOk.Enabled = (_importData.TimeData != null && _importData.VoltageData != null);
        }

        /// <summary>
        /// Handler of OnClosing
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Only the Import button sets DialogResult.OK, directly or as AcceptButton, so Cancel
            // skips every check below.
            if (DialogResult == DialogResult.OK)
            {
                // Both arrays are non-null here, since OK is enabled only once both ranges have
                // been chosen and picking a new file clears them and disables OK again.
                if (_importData.TimeData.Length != _importData.VoltageData.Length)
                {
                    ReportError("Number of selected cells must be equal");
                    e.Cancel = true;
                }
                else if (lblTimeRange.Text == lblVoltageRange.Text)
                {
                    // The two address strings from GetDataArray are compared as text, so this
                    // catches only the same cells picked twice; overlapping ranges with different
                    // addresses pass.
                    ReportError("Ranges cannot be equal");
                    e.Cancel = true;
                }
                else
                {
                    // The combo index is cast straight to DocumentType, so the order of Generic,
                    // Charge, Decay in the list must follow that enum's values.
                    _importData.TestType = (DocumentType)(short)cmbTestType.SelectedIndex;
                    // Defaults to the file's creation time set in the FileName setter, unless the
                    // user changed it.
                    _importData.TestDateTime = dtpTestDateTime.Value;
                    // Stored in tenths of the entered unit, so 77.00 becomes 770; any digit past
                    // the first decimal is truncated, e.g. 77.05 becomes 770.
                    _importData.Temperature = (int)(10 * nudTemperature.Value);
                    // Uses the same tenths scaling as temperature, so the default 45.00 is stored
                    // as 450.
                    _importData.Humidity = (int)(10 * nudHumidity.Value);
                }
            }
            
            // Excel shutdown and restoring the main window happen only when the close goes ahead;
            // a cancelled OK leaves both as they are for the user to correct the ranges.
            if (!e.Cancel)
            {
                if (chbCloseExcelOnExit.Checked)
                {
                    // Quitting Excel also closes the workbook opened by the FileName setter.
                    _excelApp.Quit();
                    // With the field null, the next FileName starts a fresh Excel and subscribes
                    // WorkbookBeforeClose again; if the box is unticked, the running Excel is kept
                    // and reused.
                    _excelApp = null;
                }
                
                // Undoes the minimise done when the workbook was opened, on both import and
                // cancel.
                MainForm.Form.WindowState = FormWindowState.Normal;
            }

            // Raises the Closing event with the cancel decision made above.
            base.OnClosing(e);
        }

        /// <summary>
        /// Opens the given workbook in Excel for range selection
        /// </summary>
        public string FileName
        {
            // This setter is where Excel first starts, through the ExcelApplication getter.
            set
            {
                // The third argument opens the workbook read-only, and the delimiter argument is a
                // tab.
                ExcelApplication.Workbooks._Open(value,
                                                 0,
                                                 true,
                                                 5,
                                                 String.Empty,
                                                 String.Empty,
                                                 true,
                                                 Excel.XlPlatform.xlWindows,
                                                 "\t",
                                                 false,
                                                 false,
                                                 0,
                                                 true);

                // Minimises the main window so the visible Excel window is free for range
                // selection; OnClosing restores it.
                MainForm.Form.WindowState = FormWindowState.Minimized;
                // Earlier selections are dropped so ranges from a previously opened workbook
                // cannot be imported with this one.
                _importData.TimeData = null;
                _importData.VoltageData = null;
                lblTimeRange.Text = String.Empty;
                lblVoltageRange.Text = String.Empty;
                // The file's creation time is only a default test date; the user can change it
                // before importing.
                dtpTestDateTime.Value = System.IO.File.GetCreationTime(value);
                // Excel is shown only after the workbook has opened, so the user selects the
                // ranges in that window.
                ExcelApplication.Visible = true;
                // Import stays disabled until both Select buttons have produced arrays for this
                // workbook.
                btnOk.Enabled = false;
            }
        }

        /// <summary>
        /// Import data contained in ImportData class
        /// </summary>
        public DocumentImportData ImportData
        {
            get
            {
                // Meaningful only after the dialog has closed with OK, because OnClosing fills in
                // the test fields at that point.
                return _importData;
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
		/// Required designer variable.
		/// </summary>
		private System.Windows.Forms.Button btnGetTimeRange;
		private System.Windows.Forms.GroupBox gpbTimeRange;
		private System.Windows.Forms.Label lblTimeRangeLabel;
		private System.Windows.Forms.Label lblTimeRange;
        private System.Windows.Forms.GroupBox gpbVoltageRange;
        private System.Windows.Forms.Label lblVoltageRange;
        private System.Windows.Forms.Label lblVoltageRangeLabel;
        private System.Windows.Forms.Button btnGetVoltageRange;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblDateLabel;
        private System.Windows.Forms.Label lblTestType;
        private System.Windows.Forms.GroupBox gpbTest;
        private System.Windows.Forms.GroupBox gpbConditions;
		private System.Windows.Forms.DateTimePicker dtpTestDateTime;
        private System.Windows.Forms.ComboBox cmbTestType;
        /// <summary>
        /// No limits are set for this control, so NumericUpDown's default range of 0 to 100 applies
        /// and the stored tenths run from 0 to 1000.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudHumidity;
        /// <summary>
        /// Limited to 32 through 120 with two decimals, so the stored tenths run from 320 to 1200.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudTemperature;
        private System.Windows.Forms.CheckBox chbCloseExcelOnExit;
        private System.Windows.Forms.Panel panel1;

        private Label lblHumidity;
        private Label lblTemperature;
        private System.ComponentModel.Container components = null;

		/// <summary>
		/// Builds the controls with English default texts that LoadLanguageResources then replaces.
		/// btnOk and btnCancel carry DialogResult values, which close the modal dialog and are read
		/// in OnClosing.
		/// </summary>
		private void InitializeComponent()
		{
            this.btnGetTimeRange = new System.Windows.Forms.Button();
            this.gpbTimeRange = new System.Windows.Forms.GroupBox();
            this.lblTimeRange = new System.Windows.Forms.Label();
            this.lblTimeRangeLabel = new System.Windows.Forms.Label();
            this.gpbVoltageRange = new System.Windows.Forms.GroupBox();
            this.lblVoltageRange = new System.Windows.Forms.Label();
            this.lblVoltageRangeLabel = new System.Windows.Forms.Label();
            this.btnGetVoltageRange = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblDateLabel = new System.Windows.Forms.Label();
            this.dtpTestDateTime = new System.Windows.Forms.DateTimePicker();
            this.cmbTestType = new System.Windows.Forms.ComboBox();
            this.lblTestType = new System.Windows.Forms.Label();
            this.gpbTest = new System.Windows.Forms.GroupBox();
            this.gpbConditions = new System.Windows.Forms.GroupBox();
            this.nudHumidity = new System.Windows.Forms.NumericUpDown();
            this.lblHumidity = new System.Windows.Forms.Label();
            this.nudTemperature = new System.Windows.Forms.NumericUpDown();
            this.lblTemperature = new System.Windows.Forms.Label();
            this.chbCloseExcelOnExit = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.gpbTimeRange.SuspendLayout();
            this.gpbVoltageRange.SuspendLayout();
            this.gpbTest.SuspendLayout();
            this.gpbConditions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudHumidity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTemperature)).BeginInit();
            this.SuspendLayout();
            // 
            // btnGetTimeRange
            // 
            this.btnGetTimeRange.AutoEllipsis = true;
            this.btnGetTimeRange.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.btnGetTimeRange.Location = new System.Drawing.Point(160, 16);
            this.btnGetTimeRange.Name = "btnGetTimeRange";
            this.btnGetTimeRange.Size = new System.Drawing.Size(56, 23);
            this.btnGetTimeRange.TabIndex = 2;
            this.btnGetTimeRange.Text = "Select";
            this.btnGetTimeRange.Click += new System.EventHandler(this.btnGetTimeRange_Click);
            // 
            // gpbTimeRange
            // 
            this.gpbTimeRange.Controls.Add(this.lblTimeRange);
            this.gpbTimeRange.Controls.Add(this.lblTimeRangeLabel);
            this.gpbTimeRange.Controls.Add(this.btnGetTimeRange);
            this.gpbTimeRange.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.gpbTimeRange.Location = new System.Drawing.Point(248, 8);
            this.gpbTimeRange.Name = "gpbTimeRange";
            this.gpbTimeRange.Size = new System.Drawing.Size(232, 48);
            this.gpbTimeRange.TabIndex = 2;
            this.gpbTimeRange.TabStop = false;
            this.gpbTimeRange.Text = "Time [ms]";
            // 
            // lblTimeRange
            // 
            this.lblTimeRange.BackColor = System.Drawing.Color.White;
            this.lblTimeRange.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblTimeRange.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.lblTimeRange.Location = new System.Drawing.Point(56, 20);
            this.lblTimeRange.Name = "lblTimeRange";
            this.lblTimeRange.Size = new System.Drawing.Size(88, 16);
            this.lblTimeRange.TabIndex = 1;
            this.lblTimeRange.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblTimeRangeLabel
            // 
            this.lblTimeRangeLabel.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.lblTimeRangeLabel.Location = new System.Drawing.Point(16, 20);
            this.lblTimeRangeLabel.Name = "lblTimeRangeLabel";
            this.lblTimeRangeLabel.Size = new System.Drawing.Size(40, 16);
            this.lblTimeRangeLabel.TabIndex = 0;
            this.lblTimeRangeLabel.Text = "Range";
            // 
            // gpbVoltageRange
            // 
            this.gpbVoltageRange.Controls.Add(this.lblVoltageRange);
            this.gpbVoltageRange.Controls.Add(this.lblVoltageRangeLabel);
            this.gpbVoltageRange.Controls.Add(this.btnGetVoltageRange);
            this.gpbVoltageRange.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.gpbVoltageRange.Location = new System.Drawing.Point(248, 64);
            this.gpbVoltageRange.Name = "gpbVoltageRange";
            this.gpbVoltageRange.Size = new System.Drawing.Size(232, 48);
            this.gpbVoltageRange.TabIndex = 3;
            this.gpbVoltageRange.TabStop = false;
            this.gpbVoltageRange.Text = "Voltage [V]";
            // 
            // lblVoltageRange
            // 
            this.lblVoltageRange.BackColor = System.Drawing.Color.White;
            this.lblVoltageRange.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblVoltageRange.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.lblVoltageRange.Location = new System.Drawing.Point(56, 20);
            this.lblVoltageRange.Name = "lblVoltageRange";
            this.lblVoltageRange.Size = new System.Drawing.Size(88, 16);
            this.lblVoltageRange.TabIndex = 1;
            this.lblVoltageRange.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblVoltageRangeLabel
            // 
            this.lblVoltageRangeLabel.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.lblVoltageRangeLabel.Location = new System.Drawing.Point(16, 20);
            this.lblVoltageRangeLabel.Name = "lblVoltageRangeLabel";
            this.lblVoltageRangeLabel.Size = new System.Drawing.Size(40, 16);
            this.lblVoltageRangeLabel.TabIndex = 0;
            this.lblVoltageRangeLabel.Text = "Range";
            // 
            // btnGetVoltageRange
            // 
            this.btnGetVoltageRange.AutoEllipsis = true;
            this.btnGetVoltageRange.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.btnGetVoltageRange.Location = new System.Drawing.Point(160, 16);
            this.btnGetVoltageRange.Name = "btnGetVoltageRange";
            this.btnGetVoltageRange.Size = new System.Drawing.Size(56, 23);
            this.btnGetVoltageRange.TabIndex = 2;
            this.btnGetVoltageRange.Text = "Select";
            this.btnGetVoltageRange.Click += new System.EventHandler(this.btnGetVoltageRange_Click);
            // 
            // btnOk
            // 
            this.btnOk.AutoEllipsis = true;
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Enabled = false;
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.btnOk.Location = new System.Drawing.Point(400, 156);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(72, 23);
            this.btnOk.TabIndex = 7;
            this.btnOk.Text = "Import";
            // 
            // btnCancel
            // 
            this.btnCancel.AutoEllipsis = true;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.btnCancel.Location = new System.Drawing.Point(320, 156);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            // 
            // lblDateLabel
            // 
            this.lblDateLabel.Location = new System.Drawing.Point(16, 44);
            this.lblDateLabel.Name = "lblDateLabel";
            this.lblDateLabel.Size = new System.Drawing.Size(40, 16);
            this.lblDateLabel.TabIndex = 2;
            this.lblDateLabel.Text = "Date";
            // 
            // dtpTestDateTime
            // 
            this.dtpTestDateTime.CustomFormat = "MM/dd/yyyy HH:mm:ss";
            this.dtpTestDateTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpTestDateTime.Location = new System.Drawing.Point(56, 40);
            this.dtpTestDateTime.Name = "dtpTestDateTime";
            this.dtpTestDateTime.Size = new System.Drawing.Size(136, 20);
            this.dtpTestDateTime.TabIndex = 3;
            // 
            // cmbTestType
            // 
            this.cmbTestType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTestType.Items.AddRange(new object[] {
            "Generic",
            "Charge",
            "Decay"});
            this.cmbTestType.Location = new System.Drawing.Point(56, 16);
            this.cmbTestType.Name = "cmbTestType";
            this.cmbTestType.Size = new System.Drawing.Size(88, 21);
            this.cmbTestType.TabIndex = 1;
            // 
            // lblTestType
            // 
            this.lblTestType.Location = new System.Drawing.Point(16, 20);
            this.lblTestType.Name = "lblTestType";
            this.lblTestType.Size = new System.Drawing.Size(40, 16);
            this.lblTestType.TabIndex = 0;
            this.lblTestType.Text = "Type";
            // 
            // gpbTest
            // 
            this.gpbTest.Controls.Add(this.lblTestType);
            this.gpbTest.Controls.Add(this.cmbTestType);
            this.gpbTest.Controls.Add(this.lblDateLabel);
            this.gpbTest.Controls.Add(this.dtpTestDateTime);
            this.gpbTest.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.gpbTest.Location = new System.Drawing.Point(8, 8);
            this.gpbTest.Name = "gpbTest";
            this.gpbTest.Size = new System.Drawing.Size(232, 72);
            this.gpbTest.TabIndex = 0;
            this.gpbTest.TabStop = false;
            this.gpbTest.Text = "Test";
            // 
            // gpbConditions
            // 
            this.gpbConditions.Controls.Add(this.nudHumidity);
            this.gpbConditions.Controls.Add(this.lblHumidity);
            this.gpbConditions.Controls.Add(this.nudTemperature);
            this.gpbConditions.Controls.Add(this.lblTemperature);
            this.gpbConditions.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.gpbConditions.Location = new System.Drawing.Point(8, 88);
            this.gpbConditions.Name = "gpbConditions";
            this.gpbConditions.Size = new System.Drawing.Size(232, 48);
            this.gpbConditions.TabIndex = 1;
            this.gpbConditions.TabStop = false;
            this.gpbConditions.Text = "Conditions";
            // 
            // nudHumidity
            // 
            this.nudHumidity.DecimalPlaces = 2;
            this.nudHumidity.Location = new System.Drawing.Point(160, 16);
            this.nudHumidity.Name = "nudHumidity";
            this.nudHumidity.Size = new System.Drawing.Size(56, 20);
            this.nudHumidity.TabIndex = 3;
            this.nudHumidity.TextAlign = HorizontalAlignment.Right;
            this.nudHumidity.Value = new decimal(new int[] {
            4500,
            0,
            0,
            131072});
            // 
            // lblHumidity
            // 
            this.lblHumidity.Location = new System.Drawing.Point(120, 20);
            this.lblHumidity.Name = "lblHumidity";
            this.lblHumidity.Size = new System.Drawing.Size(40, 16);
            this.lblHumidity.TabIndex = 2;
            this.lblHumidity.Text = "Rh[%]";
            // 
            // nudTemperature
            // 
            this.nudTemperature.DecimalPlaces = 2;
            this.nudTemperature.Location = new System.Drawing.Point(56, 16);
            this.nudTemperature.Maximum = new decimal(new int[] {
            120,
            0,
            0,
            0});
            this.nudTemperature.Minimum = new decimal(new int[] {
            32,
            0,
            0,
            0});
            this.nudTemperature.Name = "nudTemperature";
            this.nudTemperature.Size = new System.Drawing.Size(56, 20);
            this.nudTemperature.TabIndex = 1;
            this.nudTemperature.TextAlign = HorizontalAlignment.Right;
            this.nudTemperature.Value = new decimal(new int[] {
            7700,
            0,
            0,
            131072});
            // 
            // lblTemperature
            // 
            this.lblTemperature.Location = new System.Drawing.Point(16, 20);
            this.lblTemperature.Name = "lblTemperature";
            this.lblTemperature.Size = new System.Drawing.Size(40, 16);
            this.lblTemperature.TabIndex = 0;
            this.lblTemperature.Text = "T[F]";
            // 
            // chbCloseExcelOnExit
            // 
            this.chbCloseExcelOnExit.Checked = true;
            this.chbCloseExcelOnExit.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbCloseExcelOnExit.Location = new System.Drawing.Point(16, 160);
            this.chbCloseExcelOnExit.Name = "chbCloseExcelOnExit";
            this.chbCloseExcelOnExit.Size = new System.Drawing.Size(128, 16);
            this.chbCloseExcelOnExit.TabIndex = 5;
            this.chbCloseExcelOnExit.Text = "Close Excel on Exit";
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Location = new System.Drawing.Point(8, 144);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(472, 4);
            this.panel1.TabIndex = 4;
            // 
            // ImportFromExcelForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(490, 192);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.chbCloseExcelOnExit);
            this.Controls.Add(this.gpbConditions);
            this.Controls.Add(this.gpbTest);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.gpbVoltageRange);
            this.Controls.Add(this.gpbTimeRange);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportFromExcelForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Import From Excel Spreadsheet";
            this.TopMost = true;
            this.gpbTimeRange.ResumeLayout(false);
            this.gpbVoltageRange.ResumeLayout(false);
            this.gpbTest.ResumeLayout(false);
            this.gpbConditions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudHumidity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTemperature)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Sets the form's visible texts from AutoAnalysis string members, which also overwrites
        /// any cell counts the Select handlers wrote into the group titles. The test-type combo
        /// items are not set here and keep their designer texts.
        /// </summary>
        public void LoadLanguageResources()
        {
            // Marshals to the UI thread when called from another thread; the texts are then set
            // asynchronously.
            if (this.InvokeRequired)
            {
                BeginInvoke(new Action(LoadLanguageResources));
                return;
            }
             
            this.Text = AutoAnalysis.IMPRT_EXCL_TITLE;
            gpbTest.Text = AutoAnalysis.TEST;
            lblTestType.Text = AutoAnalysis.TYPE;
            lblDateLabel.Text = AutoAnalysis.DATE;
            gpbTimeRange.Text = AutoAnalysis.TIME_MS;
            lblTimeRangeLabel.Text = AutoAnalysis.RANGE;
            btnGetTimeRange.Text = AutoAnalysis.SELECT;
            gpbVoltageRange.Text = AutoAnalysis.VOLTAGE_V;
            lblVoltageRangeLabel.Text = AutoAnalysis.RANGE;
            btnGetVoltageRange.Text = AutoAnalysis.SELECT;
            gpbConditions.Text = AutoAnalysis.CONDITIONS;
            lblTemperature.Text = AutoAnalysis.T_F;
            lblHumidity.Text = AutoAnalysis.RH_PCT;
            chbCloseExcelOnExit.Text = AutoAnalysis.CLOSE_EXCL_ON_EXIT;
            btnOk.Text = AutoAnalysis.IMPORT;
            btnCancel.Text = AutoAnalysis.CANCEL;
        }
    }
}
