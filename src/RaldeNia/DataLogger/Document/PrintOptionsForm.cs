/*
 * Provides a modal dialog for editing a PrintOptions object: axis ranges for time, voltage,
 * temperature and humidity, reference-line flags, and an appearance scheme. The caller assigns
 * PrintOptions, which hands the values to an internal instance and loads them into the controls,
 * then shows the dialog and reads PrintOptions back. When the dialog closes with any result other
 * than Cancel, OnClosing checks each enabled range with ValidateRange and writes the choices into
 * that internal instance. If any range is invalid, it cancels the close. The scheme list and the
 * initial "use scheme" state come from Config in the constructor.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using RaldeNia.Windows.Forms;
using RaldeNia.Config;

namespace RaldeNia.DataLogger.Document
{
	public class PrintOptionsForm : Form
	{
		/// <summary>
		/// Internal instance owned by the form. The PrintOptions getter creates it on first access,
		/// the setter fills it, and OnClosing writes the user's choices into it.
		/// </summary>
		private PrintOptions _printOptions = null;

		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnPrint;
		private System.Windows.Forms.GroupBox gpbTime;
		private System.Windows.Forms.Label lblTimeFrom;
		private System.Windows.Forms.Label lblTimeTo;
		private System.Windows.Forms.TextBox txbTimeFrom;
		private System.Windows.Forms.TextBox txbTimeTo;
		private System.Windows.Forms.CheckBox chbPrintMaxRefLines;
		private System.Windows.Forms.CheckBox chbPrintMinRefLines;
		private System.Windows.Forms.GroupBox gpbTemperature;
		private System.Windows.Forms.Label lblTemperatureFrom;
		private System.Windows.Forms.Label lblTemperatureTo;
		private System.Windows.Forms.TextBox txbTemperatureFrom;
		private System.Windows.Forms.TextBox txbTemperatureTo;
		private System.Windows.Forms.GroupBox gpbHumidity;
		private System.Windows.Forms.Label lblHumidityTo;
		private System.Windows.Forms.Label lblHumidityFrom;
		private System.Windows.Forms.TextBox txbHumidityFrom;
		private System.Windows.Forms.TextBox txbHumidityTo;
		private System.Windows.Forms.GroupBox gpbOptions;
		private System.Windows.Forms.RadioButton rdbTimeRange;
		private System.Windows.Forms.RadioButton rdbTimeTrimmed;
		private System.Windows.Forms.RadioButton rdbTimeAllRecorded;
		private System.Windows.Forms.GroupBox gpbVoltage;
		private System.Windows.Forms.TextBox txbVoltageFrom;
		private System.Windows.Forms.TextBox txbVoltageTo;
		private System.Windows.Forms.RadioButton rdbVoltageMinMax;
		private System.Windows.Forms.RadioButton rdbVoltageRange;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private System.Windows.Forms.GroupBox gpbScheme;
		private System.Windows.Forms.CheckBox chbUsePrintAppearanceScheme;
		private System.Windows.Forms.ComboBox cmbPrintAppearanceScheme;
		private System.Windows.Forms.Label lblVoltageTo;
		private System.Windows.Forms.Label lblVoltageFrom;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="PrintOptionsForm"/> class.
		/// </summary>
		public PrintOptionsForm()
		{
			InitializeComponent();

			// Must follow InitializeComponent because it fills the checkbox and combo box created
			// there. A later PrintOptions assignment overrides the checkbox state read here.
			ReadAppearanceSchemes();
		}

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
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnPrint = new System.Windows.Forms.Button();
			this.gpbTime = new System.Windows.Forms.GroupBox();
			this.txbTimeTo = new System.Windows.Forms.TextBox();
			this.txbTimeFrom = new System.Windows.Forms.TextBox();
			this.lblTimeTo = new System.Windows.Forms.Label();
			this.lblTimeFrom = new System.Windows.Forms.Label();
			this.rdbTimeRange = new System.Windows.Forms.RadioButton();
			this.rdbTimeTrimmed = new System.Windows.Forms.RadioButton();
			this.rdbTimeAllRecorded = new System.Windows.Forms.RadioButton();
			this.chbPrintMaxRefLines = new System.Windows.Forms.CheckBox();
			this.chbPrintMinRefLines = new System.Windows.Forms.CheckBox();
			this.gpbTemperature = new System.Windows.Forms.GroupBox();
			this.lblTemperatureTo = new System.Windows.Forms.Label();
			this.lblTemperatureFrom = new System.Windows.Forms.Label();
			this.txbTemperatureFrom = new System.Windows.Forms.TextBox();
			this.txbTemperatureTo = new System.Windows.Forms.TextBox();
			this.gpbHumidity = new System.Windows.Forms.GroupBox();
			this.lblHumidityTo = new System.Windows.Forms.Label();
			this.lblHumidityFrom = new System.Windows.Forms.Label();
			this.txbHumidityFrom = new System.Windows.Forms.TextBox();
			this.txbHumidityTo = new System.Windows.Forms.TextBox();
			this.gpbOptions = new System.Windows.Forms.GroupBox();
			this.gpbVoltage = new System.Windows.Forms.GroupBox();
			this.rdbVoltageRange = new System.Windows.Forms.RadioButton();
			this.rdbVoltageMinMax = new System.Windows.Forms.RadioButton();
			this.lblVoltageTo = new System.Windows.Forms.Label();
			this.lblVoltageFrom = new System.Windows.Forms.Label();
			this.txbVoltageFrom = new System.Windows.Forms.TextBox();
			this.txbVoltageTo = new System.Windows.Forms.TextBox();
			this.errorProvider = new System.Windows.Forms.ErrorProvider();
			this.chbUsePrintAppearanceScheme = new System.Windows.Forms.CheckBox();
			this.cmbPrintAppearanceScheme = new System.Windows.Forms.ComboBox();
			this.gpbScheme = new System.Windows.Forms.GroupBox();
			this.gpbTime.SuspendLayout();
			this.gpbTemperature.SuspendLayout();
			this.gpbHumidity.SuspendLayout();
			this.gpbOptions.SuspendLayout();
			this.gpbVoltage.SuspendLayout();
			this.gpbScheme.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnOk.Location = new System.Drawing.Point(448, 16);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 23);
			this.btnOk.TabIndex = 6;
			this.btnOk.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnCancel.Location = new System.Drawing.Point(448, 40);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 23);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			// 
			// btnPrint
			// 
			this.btnPrint.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.btnPrint.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPrint.Location = new System.Drawing.Point(448, 88);
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.Size = new System.Drawing.Size(80, 23);
			this.btnPrint.TabIndex = 8;
			this.btnPrint.Text = "Print";
			// 
			// gpbTime
			// 
			this.gpbTime.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.txbTimeTo,
																				  this.txbTimeFrom,
																				  this.lblTimeTo,
																				  this.lblTimeFrom,
																				  this.rdbTimeRange,
																				  this.rdbTimeTrimmed,
																				  this.rdbTimeAllRecorded});
			this.gpbTime.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.gpbTime.Location = new System.Drawing.Point(16, 8);
			this.gpbTime.Name = "gpbTime";
			this.gpbTime.Size = new System.Drawing.Size(200, 128);
			this.gpbTime.TabIndex = 0;
			this.gpbTime.TabStop = false;
			this.gpbTime.Text = "Time [s]";
			// 
			// txbTimeTo
			// 
			this.txbTimeTo.Enabled = false;
			this.txbTimeTo.Location = new System.Drawing.Point(128, 96);
			this.txbTimeTo.Name = "txbTimeTo";
			this.txbTimeTo.Size = new System.Drawing.Size(48, 20);
			this.txbTimeTo.TabIndex = 6;
			this.txbTimeTo.Text = "";
			this.txbTimeTo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txbTimeFrom
			// 
			this.txbTimeFrom.Enabled = false;
			this.txbTimeFrom.Location = new System.Drawing.Point(128, 72);
			this.txbTimeFrom.Name = "txbTimeFrom";
			this.txbTimeFrom.Size = new System.Drawing.Size(48, 20);
			this.txbTimeFrom.TabIndex = 4;
			this.txbTimeFrom.Text = "";
			this.txbTimeFrom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// lblTimeTo
			// 
			this.lblTimeTo.Location = new System.Drawing.Point(96, 100);
			this.lblTimeTo.Name = "lblTimeTo";
			this.lblTimeTo.Size = new System.Drawing.Size(32, 16);
			this.lblTimeTo.TabIndex = 5;
			this.lblTimeTo.Text = "To";
			// 
			// lblTimeFrom
			// 
			this.lblTimeFrom.Location = new System.Drawing.Point(96, 76);
			this.lblTimeFrom.Name = "lblTimeFrom";
			this.lblTimeFrom.Size = new System.Drawing.Size(32, 16);
			this.lblTimeFrom.TabIndex = 3;
			this.lblTimeFrom.Text = "From";
			// 
			// rdbTimeRange
			// 
			this.rdbTimeRange.Location = new System.Drawing.Point(16, 72);
			this.rdbTimeRange.Name = "rdbTimeRange";
			this.rdbTimeRange.Size = new System.Drawing.Size(72, 16);
			this.rdbTimeRange.TabIndex = 2;
			this.rdbTimeRange.Text = "Range";
			this.rdbTimeRange.CheckedChanged += new System.EventHandler(this.rdbTimeRange_CheckedChanged);
			// 
			// rdbTimeTrimmed
			// 
			this.rdbTimeTrimmed.Location = new System.Drawing.Point(16, 48);
			this.rdbTimeTrimmed.Name = "rdbTimeTrimmed";
			this.rdbTimeTrimmed.Size = new System.Drawing.Size(72, 16);
			this.rdbTimeTrimmed.TabIndex = 1;
			this.rdbTimeTrimmed.Text = "Trimmed";
			// 
			// rdbTimeAllRecorded
			// 
			this.rdbTimeAllRecorded.Checked = true;
			this.rdbTimeAllRecorded.Location = new System.Drawing.Point(16, 24);
			this.rdbTimeAllRecorded.Name = "rdbTimeAllRecorded";
			this.rdbTimeAllRecorded.Size = new System.Drawing.Size(88, 16);
			this.rdbTimeAllRecorded.TabIndex = 0;
			this.rdbTimeAllRecorded.TabStop = true;
			this.rdbTimeAllRecorded.Text = "All Recorded";
			// 
			// chbPrintMaxRefLines
			// 
			this.chbPrintMaxRefLines.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.chbPrintMaxRefLines.Location = new System.Drawing.Point(16, 48);
			this.chbPrintMaxRefLines.Name = "chbPrintMaxRefLines";
			this.chbPrintMaxRefLines.Size = new System.Drawing.Size(160, 16);
			this.chbPrintMaxRefLines.TabIndex = 1;
			this.chbPrintMaxRefLines.Text = "Print Max Reference Lines";
			// 
			// chbPrintMinRefLines
			// 
			this.chbPrintMinRefLines.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.chbPrintMinRefLines.Location = new System.Drawing.Point(16, 24);
			this.chbPrintMinRefLines.Name = "chbPrintMinRefLines";
			this.chbPrintMinRefLines.Size = new System.Drawing.Size(160, 16);
			this.chbPrintMinRefLines.TabIndex = 0;
			this.chbPrintMinRefLines.Text = "Print Min Reference Lines";
			// 
			// gpbTemperature
			// 
			this.gpbTemperature.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.lblTemperatureTo,
																						 this.lblTemperatureFrom,
																						 this.txbTemperatureFrom,
																						 this.txbTemperatureTo});
			this.gpbTemperature.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.gpbTemperature.Location = new System.Drawing.Point(224, 120);
			this.gpbTemperature.Name = "gpbTemperature";
			this.gpbTemperature.Size = new System.Drawing.Size(208, 56);
			this.gpbTemperature.TabIndex = 4;
			this.gpbTemperature.TabStop = false;
			this.gpbTemperature.Text = "Temperature [F]";
			// 
			// lblTemperatureTo
			// 
			this.lblTemperatureTo.Location = new System.Drawing.Point(112, 28);
			this.lblTemperatureTo.Name = "lblTemperatureTo";
			this.lblTemperatureTo.Size = new System.Drawing.Size(24, 16);
			this.lblTemperatureTo.TabIndex = 2;
			this.lblTemperatureTo.Text = "To";
			// 
			// lblTemperatureFrom
			// 
			this.lblTemperatureFrom.Location = new System.Drawing.Point(16, 28);
			this.lblTemperatureFrom.Name = "lblTemperatureFrom";
			this.lblTemperatureFrom.Size = new System.Drawing.Size(32, 16);
			this.lblTemperatureFrom.TabIndex = 0;
			this.lblTemperatureFrom.Text = "From";
			// 
			// txbTemperatureFrom
			// 
			this.txbTemperatureFrom.Location = new System.Drawing.Point(48, 24);
			this.txbTemperatureFrom.Name = "txbTemperatureFrom";
			this.txbTemperatureFrom.Size = new System.Drawing.Size(48, 20);
			this.txbTemperatureFrom.TabIndex = 1;
			this.txbTemperatureFrom.Text = "";
			this.txbTemperatureFrom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txbTemperatureTo
			// 
			this.txbTemperatureTo.Location = new System.Drawing.Point(136, 24);
			this.txbTemperatureTo.Name = "txbTemperatureTo";
			this.txbTemperatureTo.Size = new System.Drawing.Size(48, 20);
			this.txbTemperatureTo.TabIndex = 3;
			this.txbTemperatureTo.Text = "";
			this.txbTemperatureTo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// gpbHumidity
			// 
			this.gpbHumidity.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.lblHumidityTo,
																					  this.lblHumidityFrom,
																					  this.txbHumidityFrom,
																					  this.txbHumidityTo});
			this.gpbHumidity.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.gpbHumidity.Location = new System.Drawing.Point(224, 184);
			this.gpbHumidity.Name = "gpbHumidity";
			this.gpbHumidity.Size = new System.Drawing.Size(208, 56);
			this.gpbHumidity.TabIndex = 5;
			this.gpbHumidity.TabStop = false;
			this.gpbHumidity.Text = "Humidity [%]";
			// 
			// lblHumidityTo
			// 
			this.lblHumidityTo.Location = new System.Drawing.Point(112, 28);
			this.lblHumidityTo.Name = "lblHumidityTo";
			this.lblHumidityTo.Size = new System.Drawing.Size(24, 16);
			this.lblHumidityTo.TabIndex = 2;
			this.lblHumidityTo.Text = "To";
			// 
			// lblHumidityFrom
			// 
			this.lblHumidityFrom.Location = new System.Drawing.Point(16, 28);
			this.lblHumidityFrom.Name = "lblHumidityFrom";
			this.lblHumidityFrom.Size = new System.Drawing.Size(32, 16);
			this.lblHumidityFrom.TabIndex = 0;
			this.lblHumidityFrom.Text = "From";
			// 
			// txbHumidityFrom
			// 
			this.txbHumidityFrom.Location = new System.Drawing.Point(48, 24);
			this.txbHumidityFrom.Name = "txbHumidityFrom";
			this.txbHumidityFrom.Size = new System.Drawing.Size(48, 20);
			this.txbHumidityFrom.TabIndex = 1;
			this.txbHumidityFrom.Text = "";
			this.txbHumidityFrom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txbHumidityTo
			// 
			this.txbHumidityTo.Location = new System.Drawing.Point(136, 24);
			this.txbHumidityTo.Name = "txbHumidityTo";
			this.txbHumidityTo.Size = new System.Drawing.Size(48, 20);
			this.txbHumidityTo.TabIndex = 3;
			this.txbHumidityTo.Text = "";
			this.txbHumidityTo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// gpbOptions
			// 
			this.gpbOptions.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.chbPrintMinRefLines,
																					 this.chbPrintMaxRefLines});
			this.gpbOptions.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.gpbOptions.Location = new System.Drawing.Point(16, 144);
			this.gpbOptions.Name = "gpbOptions";
			this.gpbOptions.Size = new System.Drawing.Size(200, 96);
			this.gpbOptions.TabIndex = 1;
			this.gpbOptions.TabStop = false;
			this.gpbOptions.Text = "Options";
			// 
			// gpbVoltage
			// 
			this.gpbVoltage.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.rdbVoltageRange,
																					 this.rdbVoltageMinMax,
																					 this.lblVoltageTo,
																					 this.lblVoltageFrom,
																					 this.txbVoltageFrom,
																					 this.txbVoltageTo});
			this.gpbVoltage.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.gpbVoltage.Location = new System.Drawing.Point(224, 8);
			this.gpbVoltage.Name = "gpbVoltage";
			this.gpbVoltage.Size = new System.Drawing.Size(208, 104);
			this.gpbVoltage.TabIndex = 3;
			this.gpbVoltage.TabStop = false;
			this.gpbVoltage.Text = "Voltage [V]";
			// 
			// rdbVoltageRange
			// 
			this.rdbVoltageRange.Location = new System.Drawing.Point(16, 48);
			this.rdbVoltageRange.Name = "rdbVoltageRange";
			this.rdbVoltageRange.Size = new System.Drawing.Size(72, 16);
			this.rdbVoltageRange.TabIndex = 1;
			this.rdbVoltageRange.Text = "Range";
			this.rdbVoltageRange.CheckedChanged += new System.EventHandler(this.rdbVoltageRange_CheckedChanged);
			// 
			// rdbVoltageMinMax
			// 
			this.rdbVoltageMinMax.Checked = true;
			this.rdbVoltageMinMax.Location = new System.Drawing.Point(16, 24);
			this.rdbVoltageMinMax.Name = "rdbVoltageMinMax";
			this.rdbVoltageMinMax.Size = new System.Drawing.Size(72, 16);
			this.rdbVoltageMinMax.TabIndex = 0;
			this.rdbVoltageMinMax.TabStop = true;
			this.rdbVoltageMinMax.Text = "Min - Max";
			// 
			// lblVoltageTo
			// 
			this.lblVoltageTo.Location = new System.Drawing.Point(96, 76);
			this.lblVoltageTo.Name = "lblVoltageTo";
			this.lblVoltageTo.Size = new System.Drawing.Size(24, 16);
			this.lblVoltageTo.TabIndex = 4;
			this.lblVoltageTo.Text = "To";
			// 
			// lblVoltageFrom
			// 
			this.lblVoltageFrom.Location = new System.Drawing.Point(88, 52);
			this.lblVoltageFrom.Name = "lblVoltageFrom";
			this.lblVoltageFrom.Size = new System.Drawing.Size(32, 16);
			this.lblVoltageFrom.TabIndex = 2;
			this.lblVoltageFrom.Text = "From";
			// 
			// txbVoltageFrom
			// 
			this.txbVoltageFrom.Enabled = false;
			this.txbVoltageFrom.Location = new System.Drawing.Point(120, 48);
			this.txbVoltageFrom.Name = "txbVoltageFrom";
			this.txbVoltageFrom.Size = new System.Drawing.Size(64, 20);
			this.txbVoltageFrom.TabIndex = 3;
			this.txbVoltageFrom.Text = "";
			this.txbVoltageFrom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txbVoltageTo
			// 
			this.txbVoltageTo.Enabled = false;
			this.txbVoltageTo.Location = new System.Drawing.Point(120, 72);
			this.txbVoltageTo.Name = "txbVoltageTo";
			this.txbVoltageTo.Size = new System.Drawing.Size(64, 20);
			this.txbVoltageTo.TabIndex = 5;
			this.txbVoltageTo.Text = "";
			this.txbVoltageTo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// chbUsePrintAppearanceScheme
			// 
			this.chbUsePrintAppearanceScheme.Location = new System.Drawing.Point(16, 24);
			this.chbUsePrintAppearanceScheme.Name = "chbUsePrintAppearanceScheme";
			this.chbUsePrintAppearanceScheme.Size = new System.Drawing.Size(88, 16);
			this.chbUsePrintAppearanceScheme.TabIndex = 0;
			this.chbUsePrintAppearanceScheme.Text = "Use Scheme";
			this.chbUsePrintAppearanceScheme.CheckedChanged += new System.EventHandler(this.chbUseScheme_CheckedChanged);
			// 
			// cmbPrintAppearanceScheme
			// 
			this.cmbPrintAppearanceScheme.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPrintAppearanceScheme.Location = new System.Drawing.Point(112, 24);
			this.cmbPrintAppearanceScheme.Name = "cmbPrintAppearanceScheme";
			this.cmbPrintAppearanceScheme.Size = new System.Drawing.Size(152, 21);
			this.cmbPrintAppearanceScheme.TabIndex = 1;
			// 
			// gpbScheme
			// 
			this.gpbScheme.Controls.AddRange(new System.Windows.Forms.Control[] {
																					chbUsePrintAppearanceScheme,
																					cmbPrintAppearanceScheme});
			this.gpbScheme.Location = new System.Drawing.Point(16, 248);
			this.gpbScheme.Name = "gpbScheme";
			this.gpbScheme.Size = new System.Drawing.Size(416, 56);
			this.gpbScheme.TabIndex = 2;
			this.gpbScheme.TabStop = false;
			this.gpbScheme.Text = "Scheme";
			// 
			// PrintOptionsForm
			// 
			this.AcceptButton = this.btnOk;
			this.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(546, 320);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.gpbScheme,
																		  this.gpbVoltage,
																		  this.gpbOptions,
																		  this.gpbHumidity,
																		  this.gpbTemperature,
																		  this.gpbTime,
																		  this.btnPrint,
																		  this.btnCancel,
																		  this.btnOk});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PrintOptionsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Print Options";
			this.gpbTime.ResumeLayout(false);
			this.gpbTemperature.ResumeLayout(false);
			this.gpbHumidity.ResumeLayout(false);
			this.gpbOptions.ResumeLayout(false);
			this.gpbVoltage.ResumeLayout(false);
			this.gpbScheme.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void ReadAppearanceSchemes()
		{
			chbUsePrintAppearanceScheme.Checked = Config.GetBool("UsePrintAppearanceScheme", true);
			// The cap of 100 fits the two-digit key suffix; for example, i = 3 reads key
			// "AppearanceScheme.03". A missing key (null) or an empty name ends the list, and
			// since nothing follows the loop, both cases have the same effect.
			for(int i = 0; i < 100; i++)
			{
				string strKey = string.Format("{0}.{1:D2}", "AppearanceScheme", i);
				string strSchemeName = Config.GetString(strKey, null);
				if(strSchemeName == null)
					break;
				if(strSchemeName == string.Empty)
					return;
				cmbPrintAppearanceScheme.Items.Add(strSchemeName);
			}
		}

		/// <summary>
		/// Parses both boxes, requires each value to lie within [minValue, maxValue] inclusive, and
		/// then requires min &lt; max. For example, "5" and "5" pass both bound checks but fail the
		/// order check, so both boxes get an error. The method only sets errors and never clears
		/// them. If parsing fails, the out values keep the sentinels float.MaxValue and
		/// float.MinValue.
		/// </summary>
		private bool ValidateRange(TextBox txbMin, TextBox txbMax, float minValue, float maxValue,
			out float min, out float max)
		{
			bool blnMinOk = true;
			bool blnMaxOk = true;
			min = float.MaxValue;
			max = float.MinValue;

			try
			{
				// NumberStyles.Number accepts group separators, so text such as "1,000.000"
				// written back by the N formats parses again.
				min = float.Parse(txbMin.Text, NumberStyles.Number);
				if(min < minValue || min > maxValue)
				{
					errorProvider.SetError(txbMin, string.Format("Number must be within {0} - {1} range", 
						minValue, maxValue));
					blnMinOk = false;
				}
			}
			catch (FormatException)
			{
				errorProvider.SetError(txbMin, "Non numeric value");
				blnMinOk = false;
			}

			try
			{
				max = float.Parse(txbMax.Text, NumberStyles.Number);
				if(max < minValue || max > maxValue)
				{
					errorProvider.SetError(txbMax, string.Format("Number must be within {0} - {1} range", 
						minValue, maxValue));
					blnMaxOk = false;
				}
			}
			catch (FormatException)
			{
				errorProvider.SetError(txbMax, "Non numeric value");
				blnMaxOk = false;
			}

			// The min/max order is only checked once both values parsed and passed the bound
			// checks.
			if(!blnMinOk || !blnMaxOk) 
				return false;
			if(min >= max) 
			{
				errorProvider.SetError(txbMin, "Minimum must be less than maximum");
				errorProvider.SetError(txbMax, "Maximum must be greater than minimum");
				return false;
			}

			return true;
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			DialogResult drResult = DialogResult;

			// Errors from an earlier failed attempt are cleared first because ValidateRange never
			// removes them, so a corrected box would otherwise keep its icon.
			errorProvider.SetError(txbTimeFrom, string.Empty);
			errorProvider.SetError(txbTimeTo, string.Empty);
			errorProvider.SetError(txbVoltageFrom, string.Empty);
			errorProvider.SetError(txbVoltageTo, string.Empty);
			errorProvider.SetError(txbTemperatureFrom, string.Empty);
			errorProvider.SetError(txbTemperatureTo, string.Empty);
			errorProvider.SetError(txbHumidityFrom, string.Empty);
			errorProvider.SetError(txbHumidityTo, string.Empty);

			if(drResult != DialogResult.Cancel)
			{
				float fltValueFrom = 0;
				float fltValueTo = 0;
				bool blnAllOk = true;

				if(rdbTimeRange.Checked)
				{
					_printOptions.TimeFitParams.FitOption = FitOption.FitMinMax;
					_printOptions.TimeFitParams.LowMargin = 0;
					_printOptions.TimeFitParams.HighMargin = 0;
					// The & in &= does not short-circuit, so every group's ValidateRange still
					// runs and shows its errors. The == true test, however, checks the combined
					// flag: once an earlier group has failed, later valid groups are neither
					// stored nor reformatted on this attempt.
					if((blnAllOk &= ValidateRange(txbTimeFrom, txbTimeTo, 0, 999, 
						out fltValueFrom, out fltValueTo)) == true)
					{
						_printOptions.TimeFitParams.Min = fltValueFrom;
						_printOptions.TimeFitParams.Max = fltValueTo;
						// Rewrites the text in the same format the setter uses; for example, "2.5"
						// becomes "2.500".
						txbTimeFrom.Text = string.Format("{0:N3}", fltValueFrom);
						txbTimeTo.Text = string.Format("{0:N3}", fltValueTo);
					}
				}
				else if(rdbTimeTrimmed.Checked)
				{
					_printOptions.TimeFitParams.FitOption = FitOption.FitTrimmed;
					_printOptions.TimeFitParams.LowMargin = 16;
					_printOptions.TimeFitParams.HighMargin = 16;
				}
				else 
				{
					_printOptions.TimeFitParams.FitOption = FitOption.FitAll;
					_printOptions.TimeFitParams.LowMargin = 0;
					_printOptions.TimeFitParams.HighMargin = 0;
				}

				if(rdbVoltageRange.Checked)
				{
					_printOptions.VoltageFitParams.FitOption = FitOption.FitMinMax;
					if((blnAllOk &= ValidateRange(txbVoltageFrom, txbVoltageTo, -20000, 20000, 
						out fltValueFrom, out fltValueTo)) == true)
					{
						_printOptions.VoltageFitParams.Min = fltValueFrom;
						_printOptions.VoltageFitParams.Max = fltValueTo;
						txbVoltageFrom.Text = string.Format("{0:N2}", fltValueFrom);
						txbVoltageTo.Text = string.Format("{0:N2}", fltValueTo);
					}
				}
				else _printOptions.VoltageFitParams.FitOption = FitOption.FitAll;

				// Temperature and humidity have no radio choice, so they are always FitMinMax and
				// are always validated, with bounds 0–150 and 0–100.
				_printOptions.TemperatureFitParams.FitOption = FitOption.FitMinMax;
				if((blnAllOk &= ValidateRange(txbTemperatureFrom, txbTemperatureTo, 0, 150, 
					out fltValueFrom, out fltValueTo)) == true)
				{
					_printOptions.TemperatureFitParams.Min = fltValueFrom;
					_printOptions.TemperatureFitParams.Max = fltValueTo;
					// N0 only rounds the displayed text: 72.6 is stored as 72.6 but shown as "73".
					// Reopening through the setter shows "72.60".
					txbTemperatureFrom.Text = string.Format("{0:N0}", fltValueFrom);
					txbTemperatureTo.Text = string.Format("{0:N0}", fltValueTo);
				}

				_printOptions.HumidityFitParams.FitOption = FitOption.FitMinMax;
				if((blnAllOk &= ValidateRange(txbHumidityFrom, txbHumidityTo, 0, 100, 
					out fltValueFrom, out fltValueTo)) == true)
				{
					_printOptions.HumidityFitParams.Min = fltValueFrom;
					_printOptions.HumidityFitParams.Max = fltValueTo;
					txbHumidityFrom.Text = string.Format("{0:N0}", fltValueFrom);
					txbHumidityTo.Text = string.Format("{0:N0}", fltValueTo);
				}

				// These values are stored even when validation failed; the close is then
				// cancelled, and they are written again on the next attempt.
				_printOptions.PrintMinRefLines = chbPrintMinRefLines.Checked;
				_printOptions.PrintMaxRefLines = chbPrintMaxRefLines.Checked;
				_printOptions.UsePrintAppearanceScheme = chbUsePrintAppearanceScheme.Checked;
				// SelectedIndex is -1 when no scheme is selected.
				_printOptions.PrintAppearanceScheme = cmbPrintAppearanceScheme.SelectedIndex;

				if(!blnAllOk)
				{
					MessageBox.Show("Invalid parameters", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					// Cancelling keeps the dialog open so the user can correct the boxes marked by
					// errorProvider.
					e.Cancel = true;
				}
			}

			base.OnClosing(e);
		}

		private void rdbTimeRange_CheckedChanged(object sender, EventArgs e)
		{
			// This handler also runs when another radio button takes the check, so the boxes are
			// disabled again whenever Range is unchecked.
			txbTimeFrom.Enabled = txbTimeTo.Enabled = rdbTimeRange.Checked;
		}

		private void rdbVoltageRange_CheckedChanged(object sender, EventArgs e)
		{
			txbVoltageFrom.Enabled = txbVoltageTo.Enabled = rdbVoltageRange.Checked;
		}

		private void chbUseScheme_CheckedChanged(object sender, EventArgs e)
		{
			cmbPrintAppearanceScheme.Enabled = chbUsePrintAppearanceScheme.Checked;
		}

		/// <summary>
		/// The getter creates the instance lazily, so the caller can read the result after the
		/// dialog closes. The setter goes through the getter so that CopyFrom has a target, and it
		/// keeps the caller's object out of the form rather than storing its reference.
		/// </summary>
		public PrintOptions PrintOptions
		{
			get 
			{
				if(_printOptions == null)
					_printOptions = new PrintOptions();
				return _printOptions;
			}
			set 
			{
				PrintOptions.CopyFrom(value);

				// Each radio button is assigned the comparison result; when one is set true, the
				// others in the same group box are unchecked automatically.
				rdbTimeAllRecorded.Checked = value.TimeFitParams.FitOption == FitOption.FitAll;
				rdbTimeTrimmed.Checked = value.TimeFitParams.FitOption == FitOption.FitTrimmed;
				rdbTimeRange.Checked = value.TimeFitParams.FitOption == FitOption.FitMinMax;
				txbTimeFrom.Text = string.Format("{0:N3}", value.TimeFitParams.Min);
				txbTimeTo.Text = string.Format("{0:N3}", value.TimeFitParams.Max);

				// The voltage "Min - Max" radio corresponds to FitAll, matching OnClosing, which
				// maps any non-Range choice back to FitAll.
				rdbVoltageMinMax.Checked = value.VoltageFitParams.FitOption == FitOption.FitAll;
				rdbVoltageRange.Checked = value.VoltageFitParams.FitOption == FitOption.FitMinMax;
				txbVoltageFrom.Text = string.Format("{0:N2}", value.VoltageFitParams.Min);
				txbVoltageTo.Text = string.Format("{0:N2}", value.VoltageFitParams.Max);

				txbTemperatureFrom.Text = string.Format("{0:N2}", value.TemperatureFitParams.Min);
				txbTemperatureTo.Text = string.Format("{0:N2}", value.TemperatureFitParams.Max);

				txbHumidityFrom.Text = string.Format("{0:N2}", value.HumidityFitParams.Min);
				txbHumidityTo.Text = string.Format("{0:N2}", value.HumidityFitParams.Max);

				chbPrintMinRefLines.Checked = value.PrintMinRefLines;
				chbPrintMaxRefLines.Checked = value.PrintMaxRefLines;

				chbUsePrintAppearanceScheme.Checked = value.UsePrintAppearanceScheme;
				int index = value.PrintAppearanceScheme;
				// The saved index is applied only if the scheme list read from Config is long
				// enough; otherwise the combo box keeps its current selection.
				if(index >= 0 && index < cmbPrintAppearanceScheme.Items.Count)
					cmbPrintAppearanceScheme.SelectedIndex = index;
			}
		}
	}
}
