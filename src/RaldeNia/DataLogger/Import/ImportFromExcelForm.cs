/*
 * Lets the user pick a time range and a voltage range from a workbook, plus test type, date,
 * temperature and humidity, and gathers them in one DocumentImportData that ImportData returns.
 * Setting FileName opens the workbook, minimizes the main window, clears earlier selections and
 * disables Import. Each Select button then fills one array of the import data, and Import is
 * enabled only while both arrays are non-null. OnClosing checks the selections on an OK close,
 * copies the remaining fields, may quit Excel and restores the main window.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RaldeNia.DataLogger.Document;

namespace RaldeNia.DataLogger.Import
{
	/// <summary>
	/// The import from Excel dialog.
	/// </summary>
	public partial class ImportFromExcelForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Excel instance that OnClosing quits when the close-Excel box is checked, after which the
		/// field is cleared.
		/// </summary>
		private Excel.Application _excelApp;
		/// <summary>
		/// Created once in the constructor and returned as is by ImportData, so the caller reads
		/// the same object that the Select handlers and OnClosing filled.
		/// </summary>
		private DocumentImportData _importData;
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
		private System.Windows.Forms.NumericUpDown nudHumidity;
		private System.Windows.Forms.NumericUpDown nudTemperature;
		private System.Windows.Forms.CheckBox chbCloseExcelOnExit;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblHumidity;
		private System.Windows.Forms.Label lblTemperature;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Creates a new instance.
		/// </summary>
		public ImportFromExcelForm()
		{
			InitializeComponent();
			// Index 1 makes "Charge" the default test type.
			cmbTestType.SelectedIndex = 1;
			// The Select handlers and OnClosing write into this object, and the FileName setter
			// clears its two arrays.
			_importData = new DocumentImportData();
		}
		
		#region Overrides


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}		


		#endregion
		
		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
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
			this.btnGetTimeRange.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnGetTimeRange.Location = new System.Drawing.Point(160, 16);
			this.btnGetTimeRange.Name = "btnGetTimeRange";
			this.btnGetTimeRange.Size = new System.Drawing.Size(56, 23);
			this.btnGetTimeRange.TabIndex = 2;
			this.btnGetTimeRange.Text = "Select";
			this.btnGetTimeRange.Click += new System.EventHandler(this.btnGetTimeRange_Click);
			// 
			// gpbTimeRange
			// 
			this.gpbTimeRange.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.lblTimeRange,
																					   this.lblTimeRangeLabel,
																					   this.btnGetTimeRange});
			this.gpbTimeRange.FlatStyle = System.Windows.Forms.FlatStyle.System;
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
			this.lblTimeRange.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblTimeRange.Location = new System.Drawing.Point(56, 20);
			this.lblTimeRange.Name = "lblTimeRange";
			this.lblTimeRange.Size = new System.Drawing.Size(88, 16);
			this.lblTimeRange.TabIndex = 1;
			this.lblTimeRange.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblTimeRangeLabel
			// 
			this.lblTimeRangeLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblTimeRangeLabel.Location = new System.Drawing.Point(16, 20);
			this.lblTimeRangeLabel.Name = "lblTimeRangeLabel";
			this.lblTimeRangeLabel.Size = new System.Drawing.Size(40, 16);
			this.lblTimeRangeLabel.TabIndex = 0;
			this.lblTimeRangeLabel.Text = "Range";
			// 
			// gpbVoltageRange
			// 
			this.gpbVoltageRange.Controls.AddRange(new System.Windows.Forms.Control[] {
																						  this.lblVoltageRange,
																						  this.lblVoltageRangeLabel,
																						  this.btnGetVoltageRange});
			this.gpbVoltageRange.FlatStyle = System.Windows.Forms.FlatStyle.System;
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
			this.lblVoltageRange.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblVoltageRange.Location = new System.Drawing.Point(56, 20);
			this.lblVoltageRange.Name = "lblVoltageRange";
			this.lblVoltageRange.Size = new System.Drawing.Size(88, 16);
			this.lblVoltageRange.TabIndex = 1;
			this.lblVoltageRange.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblVoltageRangeLabel
			// 
			this.lblVoltageRangeLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblVoltageRangeLabel.Location = new System.Drawing.Point(16, 20);
			this.lblVoltageRangeLabel.Name = "lblVoltageRangeLabel";
			this.lblVoltageRangeLabel.Size = new System.Drawing.Size(40, 16);
			this.lblVoltageRangeLabel.TabIndex = 0;
			this.lblVoltageRangeLabel.Text = "Range";
			// 
			// btnGetVoltageRange
			// 
			this.btnGetVoltageRange.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnGetVoltageRange.Location = new System.Drawing.Point(160, 16);
			this.btnGetVoltageRange.Name = "btnGetVoltageRange";
			this.btnGetVoltageRange.Size = new System.Drawing.Size(56, 23);
			this.btnGetVoltageRange.TabIndex = 2;
			this.btnGetVoltageRange.Text = "Select";
			this.btnGetVoltageRange.Click += new System.EventHandler(this.btnGetVoltageRange_Click);
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Enabled = false;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOk.Location = new System.Drawing.Point(400, 156);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(72, 23);
			this.btnOk.TabIndex = 7;
			this.btnOk.Text = "Import";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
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
			this.dtpTestDateTime.CustomFormat = "MM/dd/yyyy hh:mm:ss";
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
			this.gpbTest.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.lblTestType,
																				  this.cmbTestType,
																				  this.lblDateLabel,
																				  this.dtpTestDateTime});
			this.gpbTest.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gpbTest.Location = new System.Drawing.Point(8, 8);
			this.gpbTest.Name = "gpbTest";
			this.gpbTest.Size = new System.Drawing.Size(232, 72);
			this.gpbTest.TabIndex = 0;
			this.gpbTest.TabStop = false;
			this.gpbTest.Text = "Test";
			// 
			// gpbConditions
			// 
			this.gpbConditions.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.nudHumidity,
																						this.lblHumidity,
																						this.nudTemperature,
																						this.lblTemperature});
			this.gpbConditions.FlatStyle = System.Windows.Forms.FlatStyle.System;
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
			this.nudHumidity.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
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
			this.nudTemperature.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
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
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panel1,
																		  this.chbCloseExcelOnExit,
																		  this.gpbConditions,
																		  this.gpbTest,
																		  this.btnCancel,
																		  this.btnOk,
																		  this.gpbVoltageRange,
																		  this.gpbTimeRange});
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
		
		#region Helper methods etc.
		

		/// <summary>
		/// Modal error box. OnClosing shows it before cancelling the close.
		/// </summary>
		private void ReportError(string errMsg)
		{
			MessageBox.Show(errMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}		
		
		/// <summary>
		/// Cancel is left unchanged, so the workbook still closes; the dialog closes with it.
		/// </summary>
		private void excelApp_WorkbookBeforeClose(Excel.Workbook workbook, ref bool cancel)
		{
			Close();
		}
		
		#endregion

		#region User interface events
		
		private void btnGetTimeRange_Click(object sender, System.EventArgs e)
		{
			// Get data range for time.
			string rangeStr;
			// When the returned array is null, the caption below shows 0 cells and Import stays
			// disabled.
			_importData.TimeData = GetDataArray(1f, out rangeStr);
			
			// Update UI.
			lblTimeRange.Text = rangeStr;
			// With 250 cells picked, the caption reads "Time [ms] - 250 cells selected".
			gpbTimeRange.Text = String.Format("Time [ms] - {0} cells selected", _importData.TimeData != null ? _importData.TimeData.Length : 0);
			
			// Enable OK button.
			btnOk.Enabled = ((_importData.TimeData != null) && (_importData.VoltageData != null));
		}

		private void btnGetVoltageRange_Click(object sender, System.EventArgs e)
		{
			// Get data range for voltage.
			string rangeStr;
			// Same steps as the time handler, but they fill VoltageData and the voltage labels.
			_importData.VoltageData = GetDataArray(1, out rangeStr);

			// Update UI.
			lblVoltageRange.Text = rangeStr;
			gpbVoltageRange.Text = String.Format("Voltage [V] - {0} cells selected", _importData.VoltageData != null ? _importData.VoltageData.Length : 0);

			// Enable OK button.
			btnOk.Enabled = ((_importData.TimeData != null) && (_importData.VoltageData != null));
		}

		/// <summary>
		/// Runs on every close: Import, Cancel, or Close() from the workbook-close handler. Only an
		/// OK result is checked. Setting e.Cancel keeps the dialog open for a new pick and skips
		/// the cleanup below.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// If OK selected do some checking.
			if (DialogResult ==  DialogResult.OK)
			{
				//  Check if time and voltage has same length.
				if (_importData.TimeData.Length != _importData.VoltageData.Length)
				{
					// For example, 100 time cells against 99 voltage cells fail here.
					ReportError("Number of selected cells must be equal");
					e.Cancel = true;
				}
				
				// Check if ranges are not the same.
				else if (lblTimeRange.Text == lblVoltageRange.Text)
				{
					// The check compares the range text shown in the two labels, so picking the
					// same cells for both is refused.
					ReportError("Ranges cannot be equal");
					e.Cancel = true;
				}
				
				// Get other data.
				else
				{
					// Relies on the combo items being in DocumentType order; reordering the items
					// changes the stored type.
					_importData.TestType = (DocumentType) cmbTestType.SelectedIndex;
					// Defaults to the file's creation time, set by the FileName setter, unless the
					// user changes it.
					_importData.TestDateTime = dtpTestDateTime.Value;
					// Stored in tenths as a truncated int: 77.00 becomes 770 and 45.67 becomes
					// 456.
					_importData.Temperature = (int)(new decimal(10) * nudTemperature.Value);
					_importData.Humidity = (int)(new decimal(10) * nudHumidity.Value);
				}
			}
			
			// Cleanup.
			if (!e.Cancel)
			{
				// Cleanup runs only when the close goes ahead, whatever the dialog result.
				if (chbCloseExcelOnExit.Checked)
				{
					// After Quit the field is cleared so the closed instance is not used again.
					_excelApp.Quit();
					_excelApp = null;
				}
				
				// Restore main window.
				MainForm.Form.WindowState = FormWindowState.Normal;
			}
			
			// The base call raises the Closing event with e.Cancel as set above.
			base.OnClosing(e);
		}
		
		#endregion

		#region Public interface
				
		/// <summary>
		/// Write-only. Each assignment reopens a workbook and resets the selections, the date and
		/// the Import button.
		/// </summary>
		public string FileName
		{
			set
			{
				// The workbook is opened read-only.
				ExcelApplication.Workbooks._Open(value, 0, true, 5, String.Empty, String.Empty, true, Excel.XlPlatform.xlWindows, "\t", false, false, 0, true);
				
				// Minimize main window.
				MainForm.Form.WindowState = FormWindowState.Minimized;
				
				// Clear previously selected ranges.
				_importData.TimeData = null;
				// A new file invalidates earlier selections, so OK stays disabled until both
				// ranges are picked again.
				_importData.VoltageData = null;
				// Only the range labels are cleared. The group box captions keep their last cell
				// counts until a range is picked again.
				lblTimeRange.Text = String.Empty;
				lblVoltageRange.Text = String.Empty;

				// Set date time.
				dtpTestDateTime.Value = System.IO.File.GetCreationTime(value);
							
				// Show Excel.
				ExcelApplication.Visible = true;
				
				// Enable OK button.
				btnOk.Enabled = false;
			}
		}
		
		/// <summary>
		/// The same instance for the life of the form. Type, date, temperature and humidity are
		/// filled only by an OK close that passes the checks.
		/// </summary>
		public DocumentImportData ImportData
		{
			get {return _importData;}
		}
		
		#endregion
	}
}
