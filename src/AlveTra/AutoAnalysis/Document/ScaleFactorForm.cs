/*
 * Dialog that edits three scale factors, for voltage, temperature and humidity readings, and picks
 * which voltage meter is used. The public properties read and write the controls directly, so the
 * form keeps no state of its own and the values live only in the NumericUpDown boxes and radio
 * buttons. The voltage radio handlers tie the voltage box to the meter choice: a device choice
 * writes its fixed factor and leaves the box disabled, and Manual enables it for editing. OK and
 * Cancel close the dialog through their DialogResult.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using AlveTra.AutoAnalysis;

namespace AlveTra.AutoAnalysis.Document
{
	/// <summary>
	/// Summary description for ScaleFactorForm.
	/// </summary>
	public class ScaleFactorForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox gpbVoltageMeter;
		private System.Windows.Forms.Panel pnlSeparator;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.GroupBox gpbTemperatureMeter;
		private System.Windows.Forms.GroupBox gpbHumidityMeter;
		private System.Windows.Forms.RadioButton rdbDevice1;
		private System.Windows.Forms.Label lblTemperatureScaleFactor;
		private System.Windows.Forms.Label lblHumidityScaleFactor;
		private System.Windows.Forms.RadioButton rdbDevice2;
		private System.Windows.Forms.NumericUpDown nudHumidityScaleFactor;
		private System.Windows.Forms.NumericUpDown nudTemperatureScaleFactor;
		private System.Windows.Forms.NumericUpDown nudVoltageScaleFactor;
		private System.Windows.Forms.RadioButton rdbManual;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region InitializeComponent
		/// <summary>
		/// Each scale factor box allows 0.1 to 10 with four decimals, steps by 0.1 and starts at 1.
		/// The Decimal int[] form { 1, 0, 0, 65536 } is 1 with scale 1, which is 0.1.
		/// </summary>
		private void InitializeComponent()
		{
			this.gpbVoltageMeter = new System.Windows.Forms.GroupBox();
			this.rdbManual = new System.Windows.Forms.RadioButton();
			this.nudVoltageScaleFactor = new System.Windows.Forms.NumericUpDown();
			this.rdbDevice2 = new System.Windows.Forms.RadioButton();
			this.rdbDevice1 = new System.Windows.Forms.RadioButton();
			this.gpbTemperatureMeter = new System.Windows.Forms.GroupBox();
			this.nudTemperatureScaleFactor = new System.Windows.Forms.NumericUpDown();
			this.lblTemperatureScaleFactor = new System.Windows.Forms.Label();
			this.gpbHumidityMeter = new System.Windows.Forms.GroupBox();
			this.nudHumidityScaleFactor = new System.Windows.Forms.NumericUpDown();
			this.lblHumidityScaleFactor = new System.Windows.Forms.Label();
			this.pnlSeparator = new System.Windows.Forms.Panel();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.gpbVoltageMeter.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudVoltageScaleFactor)).BeginInit();
			this.gpbTemperatureMeter.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudTemperatureScaleFactor)).BeginInit();
			this.gpbHumidityMeter.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudHumidityScaleFactor)).BeginInit();
			this.SuspendLayout();
			// 
			// gpbVoltageMeter
			// 
			this.gpbVoltageMeter.Controls.AddRange(
				new System.Windows.Forms.Control[] { this.rdbManual, this.nudVoltageScaleFactor, this.rdbDevice2, this.rdbDevice1 });
			this.gpbVoltageMeter.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.gpbVoltageMeter.Location = new System.Drawing.Point(16, 8);
			this.gpbVoltageMeter.Name = "gpbVoltageMeter";
			this.gpbVoltageMeter.Size = new System.Drawing.Size(200, 120);
			this.gpbVoltageMeter.TabIndex = 0;
			this.gpbVoltageMeter.TabStop = false;
			this.gpbVoltageMeter.Text = "Voltage Meter";
			// 
			// rdbManual
			// 
			this.rdbManual.Location = new System.Drawing.Point(16, 88);
			this.rdbManual.Name = "rdbManual";
			this.rdbManual.Size = new System.Drawing.Size(80, 16);
			this.rdbManual.TabIndex = 2;
			this.rdbManual.Text = "Manual";
			this.rdbManual.CheckedChanged += new System.EventHandler(this.rdbManual_CheckedChanged);
			// 
			// nudVoltageScaleFactor
			// 
			this.nudVoltageScaleFactor.DecimalPlaces = 4;
			this.nudVoltageScaleFactor.Increment = new System.Decimal(new int[] { 1, 0, 0, 65536 });
			this.nudVoltageScaleFactor.Location = new System.Drawing.Point(104, 84);
			this.nudVoltageScaleFactor.Maximum = new System.Decimal(new int[] { 10, 0, 0, 0 });
			this.nudVoltageScaleFactor.Minimum = new System.Decimal(new int[] { 1, 0, 0, 65536 });
			this.nudVoltageScaleFactor.Name = "nudVoltageScaleFactor";
			this.nudVoltageScaleFactor.Size = new System.Drawing.Size(80, 20);
			this.nudVoltageScaleFactor.TabIndex = 3;
			this.nudVoltageScaleFactor.TextAlign = HorizontalAlignment.Right;
			this.nudVoltageScaleFactor.Value = new System.Decimal(new int[] { 1, 0, 0, 0 });
			// 
			// rdbDevice2
			// 
			this.rdbDevice2.Location = new System.Drawing.Point(16, 48);
			this.rdbDevice2.Name = "rdbDevice2";
			this.rdbDevice2.Size = new System.Drawing.Size(80, 16);
			this.rdbDevice2.TabIndex = 1;
			this.rdbDevice2.Text = "Device 2";
			this.rdbDevice2.CheckedChanged += new System.EventHandler(this.rdbDevice2_CheckedChanged);
			// 
			// rdbDevice1
			// 
			this.rdbDevice1.Location = new System.Drawing.Point(16, 24);
			this.rdbDevice1.Name = "rdbDevice1";
			this.rdbDevice1.Size = new System.Drawing.Size(136, 16);
			this.rdbDevice1.TabIndex = 0;
			this.rdbDevice1.Text = "PFM-711A FieldMeter";
			this.rdbDevice1.CheckedChanged += new System.EventHandler(this.rdbDevice1_CheckedChanged);
			// 
			// gpbTemperatureMeter
			// 
			this.gpbTemperatureMeter.Controls.AddRange(
				new System.Windows.Forms.Control[] { this.nudTemperatureScaleFactor, this.lblTemperatureScaleFactor });
			this.gpbTemperatureMeter.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.gpbTemperatureMeter.Location = new System.Drawing.Point(224, 8);
			this.gpbTemperatureMeter.Name = "gpbTemperatureMeter";
			this.gpbTemperatureMeter.Size = new System.Drawing.Size(200, 56);
			this.gpbTemperatureMeter.TabIndex = 1;
			this.gpbTemperatureMeter.TabStop = false;
			this.gpbTemperatureMeter.Text = "Temperature Meter";
			// 
			// nudTemperatureScaleFactor
			// 
			this.nudTemperatureScaleFactor.DecimalPlaces = 4;
			this.nudTemperatureScaleFactor.Increment = new System.Decimal(new int[] { 1, 0, 0, 65536 });
			this.nudTemperatureScaleFactor.Location = new System.Drawing.Point(104, 20);
			this.nudTemperatureScaleFactor.Maximum = new System.Decimal(new int[] { 10, 0, 0, 0 });
			this.nudTemperatureScaleFactor.Minimum = new System.Decimal(new int[] { 1, 0, 0, 65536 });
			this.nudTemperatureScaleFactor.Name = "nudTemperatureScaleFactor";
			this.nudTemperatureScaleFactor.Size = new System.Drawing.Size(80, 20);
			this.nudTemperatureScaleFactor.TabIndex = 1;
			this.nudTemperatureScaleFactor.TextAlign = HorizontalAlignment.Right;
			this.nudTemperatureScaleFactor.Value = new System.Decimal(new int[] { 1, 0, 0, 0 });
			// 
			// lblTemperatureScaleFactor
			// 
			this.lblTemperatureScaleFactor.Location = new System.Drawing.Point(16, 24);
			this.lblTemperatureScaleFactor.Name = "lblTemperatureScaleFactor";
			this.lblTemperatureScaleFactor.Size = new System.Drawing.Size(72, 16);
			this.lblTemperatureScaleFactor.TabIndex = 0;
			this.lblTemperatureScaleFactor.Text = "Scale Factor";
			// 
			// gpbHumidityMeter
			// 
			this.gpbHumidityMeter.Controls.AddRange(
				new System.Windows.Forms.Control[] { this.nudHumidityScaleFactor, this.lblHumidityScaleFactor });
			this.gpbHumidityMeter.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.gpbHumidityMeter.Location = new System.Drawing.Point(224, 72);
			this.gpbHumidityMeter.Name = "gpbHumidityMeter";
			this.gpbHumidityMeter.Size = new System.Drawing.Size(200, 56);
			this.gpbHumidityMeter.TabIndex = 2;
			this.gpbHumidityMeter.TabStop = false;
			this.gpbHumidityMeter.Text = "Humidity Meter";
			// 
			// nudHumidityScaleFactor
			// 
			this.nudHumidityScaleFactor.DecimalPlaces = 4;
			this.nudHumidityScaleFactor.Increment = new System.Decimal(new int[] { 1, 0, 0, 65536 });
			this.nudHumidityScaleFactor.Location = new System.Drawing.Point(104, 20);
			this.nudHumidityScaleFactor.Maximum = new System.Decimal(new int[] { 10, 0, 0, 0 });
			this.nudHumidityScaleFactor.Minimum = new System.Decimal(new int[] { 1, 0, 0, 65536 });
			this.nudHumidityScaleFactor.Name = "nudHumidityScaleFactor";
			this.nudHumidityScaleFactor.Size = new System.Drawing.Size(80, 20);
			this.nudHumidityScaleFactor.TabIndex = 1;
			this.nudHumidityScaleFactor.TextAlign = HorizontalAlignment.Right;
			this.nudHumidityScaleFactor.Value = new System.Decimal(new int[] { 1, 0, 0, 0 });
			// 
			// lblHumidityScaleFactor
			// 
			this.lblHumidityScaleFactor.Location = new System.Drawing.Point(16, 24);
			this.lblHumidityScaleFactor.Name = "lblHumidityScaleFactor";
			this.lblHumidityScaleFactor.Size = new System.Drawing.Size(72, 16);
			this.lblHumidityScaleFactor.TabIndex = 0;
			this.lblHumidityScaleFactor.Text = "Scale Factor";
			// 
			// pnlSeparator
			// 
			this.pnlSeparator.BorderStyle = BorderStyle.Fixed3D;
			this.pnlSeparator.Location = new System.Drawing.Point(8, 136);
			this.pnlSeparator.Name = "pnlSeparator";
			this.pnlSeparator.Size = new System.Drawing.Size(424, 4);
			this.pnlSeparator.TabIndex = 4;
			// 
			// btnCancel
			// 
			this.btnCancel.AutoEllipsis = true;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.btnCancel.Location = new System.Drawing.Point(272, 152);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 23);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Cancel";
			// 
			// btnOk
			// 
			this.btnOk.AutoEllipsis = true;
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnOk.FlatStyle = FlatStyle.Standard;
			this.btnOk.Location = new System.Drawing.Point(352, 152);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(72, 23);
			this.btnOk.TabIndex = 6;
			this.btnOk.Text = "OK";
			// 
			// ScaleFactorForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(442, 184);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.pnlSeparator);
			this.Controls.Add(this.gpbHumidityMeter);
			this.Controls.Add(this.gpbTemperatureMeter);
			this.Controls.Add(this.gpbVoltageMeter);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ScaleFactorForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Scale Factors";
			this.gpbVoltageMeter.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudVoltageScaleFactor)).EndInit();
			this.gpbTemperatureMeter.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudTemperatureScaleFactor)).EndInit();
			this.gpbHumidityMeter.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudHumidityScaleFactor)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		public ScaleFactorForm()
		{
			InitializeComponent();
			// Must follow InitializeComponent, because it writes captions onto controls that exist
			// only once that method has built them.
			LoadLanguageResources();
		}

		#region Disposal
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		private void ReportError(Exception ex)
		{
			// The user sees only the message, while the trace below records ex.ToString(), which
			// adds the exception type and stack trace.
			MessageBox.Show(
				ex.Message,
				AutoAnalysis.ERROR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			Tracer.TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 0, ex.ToString());
		}

		#region Event Handling

		/// <summary>
		/// CheckedChanged fires when this button is checked and also when it is unchecked, so
		/// leaving Device1 also writes 1 into the voltage factor.
		/// </summary>
		private void rdbDevice1_CheckedChanged(object sender, System.EventArgs e)
		{
			// The voltage factor can be edited only while Manual is checked. The device choices
			// fix its value.
			nudVoltageScaleFactor.Enabled = rdbManual.Checked;
			nudVoltageScaleFactor.Value = 1;
		}

		/// <summary>
		/// Same as Device1, but the fixed factor is 2. It is also written when this button loses
		/// its check.
		/// </summary>
		private void rdbDevice2_CheckedChanged(object sender, System.EventArgs e)
		{
			nudVoltageScaleFactor.Enabled = rdbManual.Checked;
			// Like Device1, this runs on both check and uncheck, so whichever device handler runs
			// last decides the value left in the box.
			nudVoltageScaleFactor.Value = 2;
		}

		private void rdbManual_CheckedChanged(object sender, System.EventArgs e)
		{
			// Only toggles Enabled. The box keeps whatever value a device handler last wrote, so
			// Manual starts from that value.
			nudVoltageScaleFactor.Enabled = rdbManual.Checked;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// If no radio button is checked, the getter returns Other.
		/// </summary>
		public VoltageMeterType VoltageMeter
		{
			get
			{
				if (rdbDevice1.Checked)
					return VoltageMeterType.Device1;
				else if (rdbDevice2.Checked)
					return VoltageMeterType.Device2;
				else
					return VoltageMeterType.Other;
			}
			// Setting a button that is already checked raises no CheckedChanged, so the fixed
			// device factor is not rewritten then. Because the device handlers overwrite the
			// voltage factor, set this before VoltageFactor; the reverse order can lose a manual
			// value.
			set
			{
				// An enum value not listed here leaves the current selection unchanged.
				switch (value)
				{
					case VoltageMeterType.Device1:
						rdbDevice1.Checked = true;
						break;

					case VoltageMeterType.Device2:
						rdbDevice2.Checked = true;
						break;

					case VoltageMeterType.Other:
						rdbManual.Checked = true;
						break;
				}
			}
		}

		/// <summary>
		/// The setter goes through NumericUpDown.Value, so a value outside 0.1 to 10 throws
		/// ArgumentOutOfRangeException. The float is converted to decimal, so 0.3f may not come
		/// back exactly.
		/// </summary>
		public float VoltageFactor
		{
			get
			{
				// A four-decimal value such as 0.3000 becomes the nearest float, so the result can
				// differ slightly from what the box shows.
				return (float) (decimal) nudVoltageScaleFactor.Value;
			}
			set
			{
				nudVoltageScaleFactor.Value = (decimal)value;
			}
		}

		/// <summary>
		/// Uses the same 0.1 to 10 range and float conversion as VoltageFactor, applied to the
		/// temperature box.
		/// </summary>
		public float TemperatureFactor
		{
			get
			{
				return (float) (decimal) nudTemperatureScaleFactor.Value;
			}
			set
			{
				nudTemperatureScaleFactor.Value = (decimal)value;
			}
		}

		/// <summary>
		/// Same as TemperatureFactor, for the humidity box.
		/// </summary>
		public float HumidityFactor
		{
			get
			{
				return (float) (decimal) nudHumidityScaleFactor.Value;
			}
			set
			{
				nudHumidityScaleFactor.Value = (decimal)value;
			}
		}

		/// <summary>
		/// Marshals itself onto the UI thread when called from another thread. It replaces every
		/// designer caption with the localized text.
		/// </summary>
		public void LoadLanguageResources()
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new Action(this.LoadLanguageResources));
				return;
			}
			this.Text = AutoAnalysis.SF_TITLE;
			gpbVoltageMeter.Text = AutoAnalysis.VOLTAGE_METER;
			rdbDevice1.Text = AutoAnalysis.PFM_FIELD_METER;
			rdbDevice2.Text = AutoAnalysis.DEVICE_2;
			rdbManual.Text = AutoAnalysis.MANUAL;
			gpbTemperatureMeter.Text = AutoAnalysis.TEMPERATURE_METER;
			lblTemperatureScaleFactor.Text = AutoAnalysis.SCALE_FACTOR;
			gpbHumidityMeter.Text = AutoAnalysis.HUMIDITY_METER;
			// Both scale factor labels share one localized string.
			lblHumidityScaleFactor.Text = AutoAnalysis.SCALE_FACTOR;
			btnOk.Text = AutoAnalysis.OK;
			btnCancel.Text = AutoAnalysis.CANCEL;
		}
		#endregion
	}
}
