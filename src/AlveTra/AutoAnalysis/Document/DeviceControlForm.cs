/*
 * A dialog that sends calibration and configuration commands to a connected logger: voltage zero,
 * sampling rate, humidity and temperature offsets, and the device clock. Each button handler makes
 * one call on MainForm.Logger or PortAmbasador.Instance inside try/catch, so a device exception
 * becomes a message box and a trace entry instead of leaving the UI event. The chosen temperature
 * unit lives in MainForm.Settings. The radio buttons write it, and the temperature Set handler
 * reads it. The constructor must run InitializeComponent before LoadLanguageResources, because the
 * latter writes captions onto the controls created there.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

using AlveTra.Polyglot;
using AlveTra.Port.IO;

namespace AlveTra.AutoAnalysis.Document
{
	public class DeviceControlForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel pnlSeparator;
		private System.Windows.Forms.GroupBox gpbDeviceTime;
		private System.Windows.Forms.Label lblDeviceTime;
		private System.Windows.Forms.Button btnReadDeviceTime;
		private System.Windows.Forms.Button btnSetDeviceTime;
		private System.Windows.Forms.GroupBox gpbVoltage;
		private System.Windows.Forms.GroupBox gpbTemperature;
		private System.Windows.Forms.NumericUpDown nudTemperatureOffset;
		private System.Windows.Forms.Label lblTemperatureOffset;
		private System.Windows.Forms.GroupBox gpbHumidity;
		private System.Windows.Forms.NumericUpDown nudHumidityOffset;
		private System.Windows.Forms.Label lblHumidityOffset;
		private System.Windows.Forms.GroupBox gpbSamplingRate;
		private System.Windows.Forms.Button btnHumiditySet;
		private System.Windows.Forms.Button btnHumidityReset;
		private System.Windows.Forms.Button btnTemperatureReset;
		private System.Windows.Forms.Button btnTemperatureSet;
		private System.Windows.Forms.ComboBox cmbSamplingRates;
		private System.Windows.Forms.Button btnSamplingRateSet;
		private System.Windows.Forms.Button btnSamplingRateRead;
		private System.Windows.Forms.Button btnVoltageSetZero;
		private System.Windows.Forms.Button btnVoltageResetZero;
		private System.Windows.Forms.Button btnDone;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The two radio buttons share the temperature group box as their container, so checking
		/// one unchecks the other. Their Y position of -2 places them on the group's caption line.
		/// </summary>
		private System.Windows.Forms.RadioButton _optFahrenheit;
		private System.Windows.Forms.RadioButton _optCelcius;

		/// <summary>
		/// Switching the unit raises CheckedChanged on both radio buttons, and both handlers write
		/// the same value. For example, clicking F unchecks C, which stores 'F', and then checks F,
		/// which stores 'F' again.
		/// </summary>
		public DeviceControlForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			LoadLanguageResources();
			
			// The first time the dialog opens, the unit follows the regional temperature scale;
			// afterwards the saved choice wins, so the user's last pick persists.
			if (MainForm.Settings.FirstLoadDeviceControlTemeratureUnit)
			{
				// Only a Fahrenheit regional scale gives 'F'; every other scale stores 'C'.
				MainForm.Settings.DeviceControlTemeratureUnit = RegionalManager.Instance.TermeratureScale== TermeratureScale.Fahrenheit ? 'F' : 'C';
				MainForm.Settings.FirstLoadDeviceControlTemeratureUnit = false;
			}
			
			// Any stored value other than 'C' shows Fahrenheit.
			if (MainForm.Settings.DeviceControlTemeratureUnit == 'C')
				_optCelcius.Checked = true;
			else
				_optFahrenheit.Checked = true;
			
			// Handlers are attached only after the initial Checked assignment, so setting the
			// default above does not write the setting back.
			_optCelcius.CheckedChanged += (s, e) => MainForm.Settings.DeviceControlTemeratureUnit = _optCelcius.Checked ? 'C':'F';
			_optFahrenheit.CheckedChanged += (s, e) => MainForm.Settings.DeviceControlTemeratureUnit = _optFahrenheit.Checked?'F':'C';
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on the Dispose() path. When disposing is false,
			// only the base form cleanup runs.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// Shows only the message to the user but traces the full exception, including the stack,
		/// for diagnosis.
		/// </summary>
		private void ReportError(Exception ex)
		{
			// The full exception text, including inner exceptions, goes to the trace source. The
			// message box shows only the top-level message.
			MessageBox.Show(ex.Message, AutoAnalysis.ERROR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
			Tracer.TraceSource.TraceEvent(TraceEventType.Error, 0, ex.ToString());
		}
		
		#region Event Handlers

		private void btnVoltageSetZero_Click(object sender, System.EventArgs e)
		{
			try
			{
				// A false return is a device refusal rather than an exception, so it gets the
				// generic failure message instead of ReportError.
				if (!MainForm.Logger.SetZeroVoltage())
					MessageBox.Show(AutoAnalysis.MSG_OPERATION_FAILED, AutoAnalysis.ERROR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}				
		}

		/// <summary>
		/// Unlike Set Zero, this handler checks no success flag, so only an exception reaches the
		/// user. The button is created with Visible set to false.
		/// </summary>
		private void btnVoltageResetZero_Click(object sender, System.EventArgs e)
		{
			try
			{
				MainForm.Logger.ResetZeroVoltage();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}				
		}

		private void btnSamplingRateSet_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The Set button is disabled with no selection, but this guard also covers a
				// programmatic call with index -1.
				if (cmbSamplingRates.SelectedIndex < 0)
					return;
				
				// The list is DropDownList with only numeric items, so Text is always one of the
				// listed values when an item is selected.
				int interval = int.Parse(cmbSamplingRates.Text);
				// The parsed item is sent as is. Selecting "100" sends 100, and only 50, 100 or
				// 200 can arrive here.
				PortAmbasador.Instance.SetSamplingRate(interval);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}				
		}

		private void btnSamplingRateRead_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Example: a device reply of 200 makes FindStringExact return 2, which selects
				// "200" and enables Set. A reply of 75 yields -1 and clears the selection.
				int interval = PortAmbasador.Instance.GetSamplingRate();
				// A rate of -1 clears the selection; a rate not in the list also yields -1 from
				// FindStringExact, which disables Set through SelectedIndexChanged.
				cmbSamplingRates.SelectedIndex = (interval == -1) ? -1 : cmbSamplingRates.FindStringExact(interval.ToString());
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}				
		}

		private void btnHumiditySet_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The NumericUpDown keeps its default range of 0 to 100 with one decimal place, so
				// negative humidity offsets cannot be entered.
				PortAmbasador.Instance.SetHumidity(nudHumidityOffset.Value);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		private void btnHumidityReset_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The Clear buttons go through MainForm.Logger, while the Set buttons go through
				// PortAmbasador.
				MainForm.Logger.ResetHumidityOffset();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		private void btnTemperatureSet_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The unit is read from the settings, which the radio buttons keep in step, so the
				// offset is sent in the unit the user sees.
				bool isCelsius = MainForm.Settings.DeviceControlTemeratureUnit=='C';
				// The offset can be 0.0 to 200.0 with one decimal place; the maximum is set in
				// InitializeComponent and the minimum is the control's default.
				PortAmbasador.Instance.SetTemperature(nudTemperatureOffset.Value, isCelsius);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		private void btnTemperatureReset_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Clearing sends no unit, unlike Set, so the current radio selection does not
				// matter here.
				MainForm.Logger.ResetTemperatureOffset();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		private void btnReadDeviceTime_Click(object sender, System.EventArgs e)
		{
			try
			{
				DateTime time = PortAmbasador.Instance.GetDeviceTime();
				// DateTime.MinValue means the device clock has never been set.
				lblDeviceTime.Text = time==DateTime.MinValue ? AutoAnalysis.MSG_DEVICE_TIME_NOT_SET : time.ToString();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		private void btnSetDeviceTime_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The trace is written before the device call, so a failure or exception can be
				// matched to this attempt in the log.
				Tracer.TraceSource.TraceEvent(TraceEventType.Information, (int)TraceMsg.Information, "DeviceControlForm.btnSetDeviceTime_Click. Setting device time");
				// The value passed in is a placeholder; on success it holds the time written to
				// the device, which is shown.
				DateTime time = DateTime.MinValue;
				if (PortAmbasador.Instance.SetDeviceTime(ref time))
					lblDeviceTime.Text = time.ToString();
				else
					MessageBox.Show(AutoAnalysis.MSG_OPERATION_FAILED, AutoAnalysis.ERROR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}
		
		#endregion
			
		/// <summary>
		/// Keeps Set enabled only while a rate is selected, including after Read clears the
		/// selection.
		/// </summary>
		private void cmbSamplingRates_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			btnSamplingRateSet.Enabled = cmbSamplingRates.SelectedIndex >= 0;		
		}

		/// <summary>
		/// Closing is done by DialogResult.OK on the button, so this handler needs no body.
		/// </summary>
		private void btnDone_Click(object sender, System.EventArgs e)
		{
				
		}
		
		public void LoadLanguageResources()
		{
			// May be called from another thread on a language change; the work is marshalled to
			// the UI thread and run asynchronously.
			if (InvokeRequired)
			{
				BeginInvoke(new Action( LoadLanguageResources));
				return;
			}
			// These strings replace the captions assigned in InitializeComponent, including the
			// form title. The "Value" labels and the C/F radio captions are not set here and keep
			// their designer text.
			Text							= AutoAnalysis.DC_TITLE;
			gpbVoltage.Text					= AutoAnalysis.VOLTAGE;
			btnVoltageSetZero.Text			= AutoAnalysis.SET_ZERO;
			btnVoltageResetZero.Text		= AutoAnalysis.RESET_ZERO;
			gpbSamplingRate.Text			= AutoAnalysis.SAMPLING_RATE ;
			btnSamplingRateRead.Text		= AutoAnalysis.READ;
			btnSamplingRateSet.Text			= AutoAnalysis.SET;
			gpbHumidity.Text				= AutoAnalysis.HUMIDITY_RH;
			btnHumiditySet.Text				= AutoAnalysis.SET;
			btnHumidityReset.Text			= AutoAnalysis.CLEAR;
			gpbTemperature.Text				= AutoAnalysis.TEMPERATURE;
			btnTemperatureSet.Text			= AutoAnalysis.SET;
			btnTemperatureReset.Text		= AutoAnalysis.CLEAR;
			gpbDeviceTime.Text				= AutoAnalysis.DEVICE_TIME;
			btnReadDeviceTime.Text			= AutoAnalysis.READ;
			btnSetDeviceTime.Text			= AutoAnalysis.SET_DEVICE_TIME;
			btnDone.Text					= AutoAnalysis.DONE;
		}
		
		#region Visual Studio generated code

		/// <summary>
		/// Each group box suspends layout while its children are created and configured. Each
		/// NumericUpDown is wrapped in BeginInit/EndInit, and all of these are resumed together at
		/// the end. The sampling list is a DropDownList holding only 50, 100 and 200, and its Set
		/// button starts disabled until a selection exists. Done carries DialogResult.OK and is the
		/// AcceptButton, so pressing Enter or clicking it closes the dialog. The form is a fixed
		/// dialog centred on screen with no taskbar entry.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			//
			// gpbVoltage
			//
			this.gpbVoltage = new GroupBox();
			this.btnVoltageSetZero = new System.Windows.Forms.Button();
			this.btnVoltageResetZero = new System.Windows.Forms.Button();
			this.gpbVoltage.SuspendLayout();
			this.gpbVoltage.Controls.Add(this.btnVoltageSetZero);
			this.gpbVoltage.Controls.Add(this.btnVoltageResetZero);
			this.gpbVoltage.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.gpbVoltage.Location = new System.Drawing.Point(16, 8);
			this.gpbVoltage.Name = "gpbVoltage";
			this.gpbVoltage.Size = new System.Drawing.Size(224, 56);
			this.gpbVoltage.TabIndex = 0;
			this.gpbVoltage.TabStop = false;
			this.gpbVoltage.Text = "Voltage";
			//
			// btnVoltageSetZero
			//
			this.btnVoltageSetZero.AutoEllipsis = true;
			this.btnVoltageSetZero.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.btnVoltageSetZero.Location = new System.Drawing.Point(76, 20);
			this.btnVoltageSetZero.Name = "btnVoltageSetZero";
			this.btnVoltageSetZero.Size = new System.Drawing.Size(72, 23);
			this.btnVoltageSetZero.TabIndex = 0;
			this.btnVoltageSetZero.Text = "Set Zero";
			this.btnVoltageSetZero.Click += new System.EventHandler(this.btnVoltageSetZero_Click);
			//
			// btnVoltageResetZero
			//
			this.btnVoltageResetZero.AutoEllipsis = true;
			this.btnVoltageResetZero.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.btnVoltageResetZero.Location = new System.Drawing.Point(136, 20);
			this.btnVoltageResetZero.Name = "btnVoltageResetZero";
			this.btnVoltageResetZero.Size = new System.Drawing.Size(72, 23);
			this.btnVoltageResetZero.TabIndex = 1;
			this.btnVoltageResetZero.Text = "Clear Zero";
			this.btnVoltageResetZero.Visible = false;
			this.btnVoltageResetZero.Click += new System.EventHandler(this.btnVoltageResetZero_Click);
			//
			// gpbTemperature
			//
			this.gpbTemperature = new GroupBox();
			
			this.btnTemperatureReset			= new System.Windows.Forms.Button();
			this.btnTemperatureSet				= new System.Windows.Forms.Button();
			this.nudTemperatureOffset			= new System.Windows.Forms.NumericUpDown();
			this.lblTemperatureOffset			= new System.Windows.Forms.Label();
			
			this._optFahrenheit 				= new System.Windows.Forms.RadioButton();
			this._optCelcius 					= new System.Windows.Forms.RadioButton();
			
			this.gpbTemperature.SuspendLayout();
			this.nudTemperatureOffset.BeginInit();
			this.gpbTemperature.Controls.Add(this._optFahrenheit);
			this.gpbTemperature.Controls.Add(this._optCelcius);
			this.gpbTemperature.Controls.Add(this.btnTemperatureReset);
			this.gpbTemperature.Controls.Add(this.btnTemperatureSet);
			this.gpbTemperature.Controls.Add(this.nudTemperatureOffset);
			this.gpbTemperature.Controls.Add(this.lblTemperatureOffset);
			this.gpbTemperature.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.gpbTemperature.Location = new System.Drawing.Point(248, 72);
			this.gpbTemperature.Name = "gpbTemperature";
			this.gpbTemperature.Size = new System.Drawing.Size(224, 56);
			this.gpbTemperature.TabIndex = 3;
			this.gpbTemperature.TabStop = false;
			this.gpbTemperature.Text = "Temperature";
			
			//
			// _optFahrenheit
			//
			this._optFahrenheit.AutoSize = true;
			this._optFahrenheit.Location = new System.Drawing.Point(107, -2);
			this._optFahrenheit.Name = "_optFahrenheit";
			this._optFahrenheit.Size = new System.Drawing.Size(31, 17);
			this._optFahrenheit.TabIndex = 5;
			this._optFahrenheit.TabStop = true;
			this._optFahrenheit.Text = "F";
			this._optFahrenheit.UseVisualStyleBackColor = true;

			//
			// _optCelcius
			//
			this._optCelcius.AutoSize = true;
			this._optCelcius.Location = new System.Drawing.Point(74, -2);
			this._optCelcius.Name = "_optCelcius";
			this._optCelcius.Size = new System.Drawing.Size(32, 17);
			this._optCelcius.TabIndex = 4;
			this._optCelcius.TabStop = true;
			this._optCelcius.Text = "C";
			this._optCelcius.UseVisualStyleBackColor = true;			
			//
			// btnTemperatureReset
			//
			this.btnTemperatureReset.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.btnTemperatureReset.AutoEllipsis = true;
			this.btnTemperatureReset.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.btnTemperatureReset.Location = new System.Drawing.Point(160, 20);
			this.btnTemperatureReset.Name = "btnTemperatureReset";
			this.btnTemperatureReset.Size = new System.Drawing.Size(48, 23);
			this.btnTemperatureReset.TabIndex = 3;
			this.btnTemperatureReset.Text = "Clear";
			this.btnTemperatureReset.Click += new System.EventHandler(this.btnTemperatureReset_Click);
			//
			// btnTemperatureSet
			//
			this.btnTemperatureSet.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.btnTemperatureSet.AutoEllipsis = true;
			this.btnTemperatureSet.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.btnTemperatureSet.Location = new System.Drawing.Point(104, 20);
			this.btnTemperatureSet.Name = "btnTemperatureSet";
			this.btnTemperatureSet.Size = new System.Drawing.Size(48, 23);
			this.btnTemperatureSet.TabIndex = 2;
			this.btnTemperatureSet.Text = "Set";
			this.btnTemperatureSet.Click += new System.EventHandler(this.btnTemperatureSet_Click);
			//
			// nudTemperatureOffset
			//
			this.nudTemperatureOffset.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.nudTemperatureOffset.DecimalPlaces = 1;
			this.nudTemperatureOffset.Location = new System.Drawing.Point(48, 20);
			this.nudTemperatureOffset.Maximum = new decimal(new int[] {
																		  200,
																		  0,
																		  0,
																		  0});
			this.nudTemperatureOffset.Name = "nudTemperatureOffset";
			this.nudTemperatureOffset.Size = new System.Drawing.Size(48, 20);
			this.nudTemperatureOffset.TabIndex = 1;
			this.nudTemperatureOffset.TextAlign = HorizontalAlignment.Center;
			//
			// lblTemperatureOffset
			//
			this.lblTemperatureOffset.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.lblTemperatureOffset.Location = new System.Drawing.Point(8, 24);
			this.lblTemperatureOffset.Name = "lblTemperatureOffset";
			this.lblTemperatureOffset.Size = new System.Drawing.Size(40, 16);
			this.lblTemperatureOffset.TabIndex = 0;
			this.lblTemperatureOffset.Text = "Value";

			//
			// gpbHumidity
			//
			this.gpbHumidity = new GroupBox();
			
			this.btnHumidityReset	= new System.Windows.Forms.Button();
			this.btnHumiditySet		= new System.Windows.Forms.Button();
			this.nudHumidityOffset	= new System.Windows.Forms.NumericUpDown();
			this.lblHumidityOffset	= new System.Windows.Forms.Label();
			
			this.gpbHumidity.SuspendLayout();
			this.nudHumidityOffset.BeginInit();
			
			this.gpbHumidity.Controls.Add(this.btnHumidityReset);
			this.gpbHumidity.Controls.Add(this.btnHumiditySet);
			this.gpbHumidity.Controls.Add(this.nudHumidityOffset);
			this.gpbHumidity.Controls.Add(this.lblHumidityOffset);
			this.gpbHumidity.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.gpbHumidity.Location = new System.Drawing.Point(16, 72);
			this.gpbHumidity.Name = "gpbHumidity";
			this.gpbHumidity.Size = new System.Drawing.Size(224, 56);
			this.gpbHumidity.TabIndex = 2;
			this.gpbHumidity.TabStop = false;
			this.gpbHumidity.Text = "Humidity [Rh%]";
			//
			// btnHumidityReset
			//
			this.btnHumidityReset.AutoEllipsis = true;
			this.btnHumidityReset.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.btnHumidityReset.Location = new System.Drawing.Point(160, 20);
			this.btnHumidityReset.Name = "btnHumidityReset";
			this.btnHumidityReset.Size = new System.Drawing.Size(48, 23);
			this.btnHumidityReset.TabIndex = 3;
			this.btnHumidityReset.Text = "Clear";
			this.btnHumidityReset.Click += new System.EventHandler(this.btnHumidityReset_Click);
			//
			// btnHumiditySet
			//
			this.btnHumiditySet.AutoEllipsis = true;
			this.btnHumiditySet.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.btnHumiditySet.Location = new System.Drawing.Point(104, 20);
			this.btnHumiditySet.Name = "btnHumiditySet";
			this.btnHumiditySet.Size = new System.Drawing.Size(48, 23);
			this.btnHumiditySet.TabIndex = 2;
			this.btnHumiditySet.Text = "Set";
			this.btnHumiditySet.Click += new System.EventHandler(this.btnHumiditySet_Click);
			//
			// nudHumidityOffset
			//
			this.nudHumidityOffset.DecimalPlaces = 1;
			this.nudHumidityOffset.Location = new System.Drawing.Point(48, 20);
			this.nudHumidityOffset.Name = "nudHumidityOffset";
			this.nudHumidityOffset.Size = new System.Drawing.Size(48, 20);
			this.nudHumidityOffset.TabIndex = 1;
			this.nudHumidityOffset.TextAlign = HorizontalAlignment.Center;
			//
			// lblHumidityOffset
			//
			this.lblHumidityOffset.Location = new System.Drawing.Point(8, 24);
			this.lblHumidityOffset.Name = "lblHumidityOffset";
			this.lblHumidityOffset.Size = new System.Drawing.Size(40, 16);
			this.lblHumidityOffset.TabIndex = 0;
			this.lblHumidityOffset.Text = "Value";
			//
			// gpbDeviceTime
			//
			this.gpbDeviceTime = new GroupBox();
			
			this.btnSetDeviceTime	= new System.Windows.Forms.Button();
			this.btnReadDeviceTime	= new System.Windows.Forms.Button();
			this.lblDeviceTime		= new System.Windows.Forms.Label();	
						
			this.gpbDeviceTime.SuspendLayout();
			this.gpbDeviceTime.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.gpbDeviceTime.Controls.Add(this.btnSetDeviceTime);
			this.gpbDeviceTime.Controls.Add(this.btnReadDeviceTime);
			this.gpbDeviceTime.Controls.Add(this.lblDeviceTime);
			this.gpbDeviceTime.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.gpbDeviceTime.Location = new System.Drawing.Point(16, 136);
			this.gpbDeviceTime.Name = "gpbDeviceTime";
			this.gpbDeviceTime.Size = new System.Drawing.Size(456, 56);
			this.gpbDeviceTime.TabIndex = 4;
			this.gpbDeviceTime.TabStop = false;
			this.gpbDeviceTime.Text = "Device Time";
			//
			// btnSetDeviceTime
			//
			this.btnSetDeviceTime.AutoEllipsis = true;
			this.btnSetDeviceTime.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.btnSetDeviceTime.Location = new System.Drawing.Point(336, 20);
			this.btnSetDeviceTime.Name = "btnSetDeviceTime";
			this.btnSetDeviceTime.Size = new System.Drawing.Size(104, 23);
			this.btnSetDeviceTime.TabIndex = 2;
			this.btnSetDeviceTime.Text = "Set Device Time";
			this.btnSetDeviceTime.Click += new System.EventHandler(this.btnSetDeviceTime_Click);
			//
			// btnReadDeviceTime
			//
			this.btnReadDeviceTime.AutoEllipsis = true;
			this.btnReadDeviceTime.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.btnReadDeviceTime.Location = new System.Drawing.Point(184, 20);
			this.btnReadDeviceTime.Name = "btnReadDeviceTime";
			this.btnReadDeviceTime.Size = new System.Drawing.Size(48, 23);
			this.btnReadDeviceTime.TabIndex = 1;
			this.btnReadDeviceTime.Text = "Read";
			this.btnReadDeviceTime.Click += new System.EventHandler(this.btnReadDeviceTime_Click);
			//
			// lblDeviceTime
			//
			this.lblDeviceTime.BackColor = System.Drawing.SystemColors.Window;
			this.lblDeviceTime.BorderStyle = BorderStyle.Fixed3D;
			this.lblDeviceTime.Location = new System.Drawing.Point(16, 24);
			this.lblDeviceTime.Name = "lblDeviceTime";
			this.lblDeviceTime.Size = new System.Drawing.Size(152, 16);
			this.lblDeviceTime.TabIndex = 0;
			this.lblDeviceTime.TextAlign = ContentAlignment.TopCenter;
			//
			// pnlSeparator
			//
			this.pnlSeparator = new System.Windows.Forms.Panel();
			this.pnlSeparator.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.pnlSeparator.BorderStyle = BorderStyle.Fixed3D;
			this.pnlSeparator.Location = new System.Drawing.Point(8, 200);
			this.pnlSeparator.Name = "pnlSeparator";
			this.pnlSeparator.Size = new System.Drawing.Size(472, 4);
			this.pnlSeparator.TabIndex = 5;

			//
			// gpbSamplingRate
			//
			this.gpbSamplingRate = new GroupBox();
			this.btnSamplingRateRead	= new System.Windows.Forms.Button();
			this.btnSamplingRateSet		= new System.Windows.Forms.Button();
			this.cmbSamplingRates		= new System.Windows.Forms.ComboBox();
			
			gpbSamplingRate.SuspendLayout();
			gpbSamplingRate.Controls.Add(this.btnSamplingRateRead);
			gpbSamplingRate.Controls.Add(this.btnSamplingRateSet);
			gpbSamplingRate.Controls.Add(this.cmbSamplingRates);
			gpbSamplingRate.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			gpbSamplingRate.Location = new System.Drawing.Point(248, 8);
			gpbSamplingRate.Name = "gpbSamplingRate";
			gpbSamplingRate.Size = new System.Drawing.Size(224, 56);
			gpbSamplingRate.TabIndex = 1;
			gpbSamplingRate.TabStop = false;
			gpbSamplingRate.Text = "Sampling Rate";
			//
			// btnSamplingRateRead
			//
			btnSamplingRateRead.AutoEllipsis = true;
			btnSamplingRateRead.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			btnSamplingRateRead.Location = new System.Drawing.Point(160, 20);
			btnSamplingRateRead.Name = "btnSamplingRateRead";
			btnSamplingRateRead.Size = new System.Drawing.Size(48, 23);
			btnSamplingRateRead.TabIndex = 2;
			btnSamplingRateRead.Text = "Read";
			btnSamplingRateRead.Click += new System.EventHandler(this.btnSamplingRateRead_Click);
			//
			// btnSamplingRateSet
			//
			btnSamplingRateSet.AutoEllipsis = true;
			btnSamplingRateSet.Enabled = false;
			btnSamplingRateSet.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			btnSamplingRateSet.Location = new System.Drawing.Point(104, 20);
			btnSamplingRateSet.Name = "btnSamplingRateSet";
			btnSamplingRateSet.Size = new System.Drawing.Size(48, 23);
			btnSamplingRateSet.TabIndex = 1;
			btnSamplingRateSet.Text = "Set";
			btnSamplingRateSet.Click += new System.EventHandler(this.btnSamplingRateSet_Click);
			//
			// cmbSamplingRates
			//
			cmbSamplingRates.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbSamplingRates.Items.AddRange(new object[] {
															 "50",
															 "100",
															 "200"});
			cmbSamplingRates.Location = new System.Drawing.Point(16, 20);
			cmbSamplingRates.Name = "cmbSamplingRates";
			cmbSamplingRates.Size = new System.Drawing.Size(80, 21);
			cmbSamplingRates.TabIndex = 0;
			cmbSamplingRates.SelectedIndexChanged += new System.EventHandler(this.cmbSamplingRates_SelectedIndexChanged);
			
			//
			// btnDone
			//
			this.btnDone = new System.Windows.Forms.Button();
			this.btnDone.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.btnDone.AutoEllipsis = true;
			this.btnDone.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnDone.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.btnDone.Location = new System.Drawing.Point(400, 216);
			this.btnDone.Name = "btnDone";
			this.btnDone.Size = new System.Drawing.Size(75, 23);
			this.btnDone.TabIndex = 6;
			this.btnDone.Text = "Done";
			this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
			//
			// DeviceControlForm
			//
			this.AcceptButton = this.btnDone;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(490, 256);
			this.Controls.Add(this.btnDone);
			this.Controls.Add(this.gpbSamplingRate);
			this.Controls.Add(this.pnlSeparator);
			this.Controls.Add(this.gpbDeviceTime);
			this.Controls.Add(this.gpbHumidity);
			this.Controls.Add(this.gpbTemperature);
			this.Controls.Add(this.gpbVoltage);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DeviceControlForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "tst";
			this.gpbVoltage.ResumeLayout(false);
			this.gpbTemperature.ResumeLayout(false);
			this.gpbTemperature.PerformLayout();
			this.nudTemperatureOffset.EndInit();
			this.gpbHumidity.ResumeLayout(false);
			this.nudHumidityOffset.EndInit();
			this.gpbDeviceTime.ResumeLayout(false);
			this.gpbSamplingRate.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
