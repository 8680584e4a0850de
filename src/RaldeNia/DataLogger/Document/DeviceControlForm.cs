/*
 * A fixed-size modal dialog that sends calibration and configuration commands to the logger
 * reached through MainForm.Logger. It can zero the voltage, set or clear the humidity and
 * temperature offsets, read or choose a sampling rate, and read or set the device clock. Each
 * click handler wraps its logger calls in try/catch and passes any exception to ReportError, so a
 * failed command leaves the dialog open. Done closes the dialog with DialogResult.OK, and as
 * AcceptButton it also responds to Enter.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RaldeNia.DataLogger.Document
{
	/// <summary>
	/// Device Control Dialog
	/// </summary>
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

        private System.ComponentModel.Container components = null;
		/// <summary>
		/// Default Constructor
		/// </summary>
		public DeviceControlForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Override of Dispose
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Designer Code

		private void InitializeComponent() {
			gpbVoltage = new System.Windows.Forms.GroupBox();
			btnVoltageResetZero = new System.Windows.Forms.Button();
			btnVoltageSetZero = new System.Windows.Forms.Button();
			gpbTemperature = new System.Windows.Forms.GroupBox();
			btnTemperatureReset = new System.Windows.Forms.Button();
			btnTemperatureSet = new System.Windows.Forms.Button();
			nudTemperatureOffset = new System.Windows.Forms.NumericUpDown();
			lblTemperatureOffset = new System.Windows.Forms.Label();
			gpbHumidity = new System.Windows.Forms.GroupBox();
			btnHumidityReset = new System.Windows.Forms.Button();
			btnHumiditySet = new System.Windows.Forms.Button();
			nudHumidityOffset = new System.Windows.Forms.NumericUpDown();
			lblHumidityOffset = new System.Windows.Forms.Label();
			gpbDeviceTime = new System.Windows.Forms.GroupBox();
			btnSetDeviceTime = new System.Windows.Forms.Button();
			btnReadDeviceTime = new System.Windows.Forms.Button();
			lblDeviceTime = new System.Windows.Forms.Label();
			pnlSeparator = new System.Windows.Forms.Panel();
			gpbSamplingRate = new System.Windows.Forms.GroupBox();
			btnSamplingRateRead = new System.Windows.Forms.Button();
			btnSamplingRateSet = new System.Windows.Forms.Button();
			cmbSamplingRates = new System.Windows.Forms.ComboBox();
			btnDone = new System.Windows.Forms.Button();
			gpbVoltage.SuspendLayout();
			gpbTemperature.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)nudTemperatureOffset).BeginInit();
			gpbHumidity.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)nudHumidityOffset).BeginInit();
			gpbDeviceTime.SuspendLayout();
			gpbSamplingRate.SuspendLayout();
			SuspendLayout();
			// 
			// gpbVoltage
			// 
			this.gpbVoltage.Controls.Add(btnVoltageResetZero);
			this.gpbVoltage.Controls.Add(btnVoltageSetZero);
			this.gpbVoltage.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gpbVoltage.Location = new System.Drawing.Point(16, 8);
			this.gpbVoltage.Name = "gpbVoltage";
			this.gpbVoltage.Size = new System.Drawing.Size(224, 56);
			this.gpbVoltage.TabIndex = 0;
			this.gpbVoltage.TabStop = false;
			this.gpbVoltage.Text = "Voltage";
			// 
			// btnVoltageResetZero
			// 
			this.btnVoltageResetZero.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnVoltageResetZero.Location = new System.Drawing.Point(136, 20);
			this.btnVoltageResetZero.Name = "btnVoltageResetZero";
			this.btnVoltageResetZero.Size = new System.Drawing.Size(72, 23);
			this.btnVoltageResetZero.TabIndex = 1;
			this.btnVoltageResetZero.Text = "Clear Zero";
			this.btnVoltageResetZero.Click += new System.EventHandler(this.btnVoltageResetZero_Click);
			// 
			// btnVoltageSetZero
			// 
			this.btnVoltageSetZero.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnVoltageSetZero.Location = new System.Drawing.Point(56, 20);
			this.btnVoltageSetZero.Name = "btnVoltageSetZero";
			this.btnVoltageSetZero.Size = new System.Drawing.Size(72, 23);
			this.btnVoltageSetZero.TabIndex = 0;
			this.btnVoltageSetZero.Text = "Set Zero";
			this.btnVoltageSetZero.Click += new System.EventHandler(this.btnVoltageSetZero_Click);
			// 
			// gpbTemperature
			// 
			this.gpbTemperature.Controls.Add(btnTemperatureReset);
			this.gpbTemperature.Controls.Add(btnTemperatureSet);
			this.gpbTemperature.Controls.Add(nudTemperatureOffset);
			this.gpbTemperature.Controls.Add(lblTemperatureOffset);
			this.gpbTemperature.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gpbTemperature.Location = new System.Drawing.Point(248, 72);
			this.gpbTemperature.Name = "gpbTemperature";
			this.gpbTemperature.Size = new System.Drawing.Size(224, 56);
			this.gpbTemperature.TabIndex = 3;
			this.gpbTemperature.TabStop = false;
			this.gpbTemperature.Text = "Temperature [F]";
			// 
			// btnTemperatureReset
			// 
			this.btnTemperatureReset.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnTemperatureReset.Location = new System.Drawing.Point(160, 20);
			this.btnTemperatureReset.Name = "btnTemperatureReset";
			this.btnTemperatureReset.Size = new System.Drawing.Size(48, 23);
			this.btnTemperatureReset.TabIndex = 3;
			this.btnTemperatureReset.Text = "Clear";
			this.btnTemperatureReset.Click += new System.EventHandler(this.btnTemperatureReset_Click);
			// 
			// btnTemperatureSet
			// 
			this.btnTemperatureSet.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnTemperatureSet.Location = new System.Drawing.Point(104, 20);
			this.btnTemperatureSet.Name = "btnTemperatureSet";
			this.btnTemperatureSet.Size = new System.Drawing.Size(48, 23);
			this.btnTemperatureSet.TabIndex = 2;
			this.btnTemperatureSet.Text = "Set";
			this.btnTemperatureSet.Click += new System.EventHandler(this.btnTemperatureSet_Click);
			// 
			// nudTemperatureOffset
			// 
			this.nudTemperatureOffset.DecimalPlaces = 1;
			this.nudTemperatureOffset.Location = new System.Drawing.Point(48, 20);
			this.nudTemperatureOffset.Maximum = new decimal(new int[] {200,
																		  0,
																		  0,
																		  0});
			this.nudTemperatureOffset.Name = "nudTemperatureOffset";
			this.nudTemperatureOffset.Size = new System.Drawing.Size(48, 20);
			this.nudTemperatureOffset.TabIndex = 1;
			this.nudTemperatureOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// lblTemperatureOffset
			// 
			this.lblTemperatureOffset.Location = new System.Drawing.Point(8, 24);
			this.lblTemperatureOffset.Name = "lblTemperatureOffset";
			this.lblTemperatureOffset.Size = new System.Drawing.Size(40, 16);
			this.lblTemperatureOffset.TabIndex = 0;
			this.lblTemperatureOffset.Text = "Value";
			// 
			// gpbHumidity
			// 
			this.gpbHumidity.Controls.Add(btnHumidityReset);
			this.gpbHumidity.Controls.Add(btnHumiditySet);
			this.gpbHumidity.Controls.Add(nudHumidityOffset);
			this.gpbHumidity.Controls.Add(lblHumidityOffset);
			this.gpbHumidity.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gpbHumidity.Location = new System.Drawing.Point(16, 72);
			this.gpbHumidity.Name = "gpbHumidity";
			this.gpbHumidity.Size = new System.Drawing.Size(224, 56);
			this.gpbHumidity.TabIndex = 2;
			this.gpbHumidity.TabStop = false;
			this.gpbHumidity.Text = "Humidity [Rh%]";
			// 
			// btnHumidityReset
			// 
			this.btnHumidityReset.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnHumidityReset.Location = new System.Drawing.Point(160, 20);
			this.btnHumidityReset.Name = "btnHumidityReset";
			this.btnHumidityReset.Size = new System.Drawing.Size(48, 23);
			this.btnHumidityReset.TabIndex = 3;
			this.btnHumidityReset.Text = "Clear";
			this.btnHumidityReset.Click += new System.EventHandler(this.btnHumidityReset_Click);
			// 
			// btnHumiditySet
			// 
			this.btnHumiditySet.FlatStyle = System.Windows.Forms.FlatStyle.System;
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
			this.nudHumidityOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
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
			this.gpbDeviceTime.Controls.Add(btnSetDeviceTime);
			this.gpbDeviceTime.Controls.Add(btnReadDeviceTime);
			this.gpbDeviceTime.Controls.Add(lblDeviceTime);
			this.gpbDeviceTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gpbDeviceTime.Location = new System.Drawing.Point(16, 136);
			this.gpbDeviceTime.Name = "gpbDeviceTime";
			this.gpbDeviceTime.Size = new System.Drawing.Size(456, 56);
			this.gpbDeviceTime.TabIndex = 4;
			this.gpbDeviceTime.TabStop = false;
			this.gpbDeviceTime.Text = "Device Time";
			// 
			// btnSetDeviceTime
			// 
			this.btnSetDeviceTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSetDeviceTime.Location = new System.Drawing.Point(336, 20);
			this.btnSetDeviceTime.Name = "btnSetDeviceTime";
			this.btnSetDeviceTime.Size = new System.Drawing.Size(104, 23);
			this.btnSetDeviceTime.TabIndex = 2;
			this.btnSetDeviceTime.Text = "Set Device Time";
			this.btnSetDeviceTime.Click += new System.EventHandler(this.btnSetDeviceTime_Click);
			// 
			// btnReadDeviceTime
			// 
			this.btnReadDeviceTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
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
			this.lblDeviceTime.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblDeviceTime.Location = new System.Drawing.Point(16, 24);
			this.lblDeviceTime.Name = "lblDeviceTime";
			this.lblDeviceTime.Size = new System.Drawing.Size(152, 16);
			this.lblDeviceTime.TabIndex = 0;
			this.lblDeviceTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pnlSeparator
			// 
			this.pnlSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlSeparator.Location = new System.Drawing.Point(8, 200);
			this.pnlSeparator.Name = "pnlSeparator";
			this.pnlSeparator.Size = new System.Drawing.Size(472, 4);
			this.pnlSeparator.TabIndex = 5;
			// 
			// gpbSamplingRate
			// 
			this.gpbSamplingRate.Controls.Add(btnSamplingRateRead);
			this.gpbSamplingRate.Controls.Add(btnSamplingRateSet);
			this.gpbSamplingRate.Controls.Add(cmbSamplingRates);
			this.gpbSamplingRate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gpbSamplingRate.Location = new System.Drawing.Point(248, 8);
			this.gpbSamplingRate.Name = "gpbSamplingRate";
			this.gpbSamplingRate.Size = new System.Drawing.Size(224, 56);
			this.gpbSamplingRate.TabIndex = 1;
			this.gpbSamplingRate.TabStop = false;
			this.gpbSamplingRate.Text = "Sampling Rate";
			// 
			// btnSamplingRateRead
			// 
			this.btnSamplingRateRead.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSamplingRateRead.Location = new System.Drawing.Point(160, 20);
			this.btnSamplingRateRead.Name = "btnSamplingRateRead";
			this.btnSamplingRateRead.Size = new System.Drawing.Size(48, 23);
			this.btnSamplingRateRead.TabIndex = 2;
			this.btnSamplingRateRead.Text = "Read";
			this.btnSamplingRateRead.Click += new System.EventHandler(this.btnSamplingRateRead_Click);
			// 
			// btnSamplingRateSet
			// 
			this.btnSamplingRateSet.Enabled = false;
			this.btnSamplingRateSet.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSamplingRateSet.Location = new System.Drawing.Point(104, 20);
			this.btnSamplingRateSet.Name = "btnSamplingRateSet";
			this.btnSamplingRateSet.Size = new System.Drawing.Size(48, 23);
			this.btnSamplingRateSet.TabIndex = 1;
			this.btnSamplingRateSet.Text = "Set";
			this.btnSamplingRateSet.Click += new System.EventHandler(this.btnSamplingRateSet_Click);
			// 
			// cmbSamplingRates
			// 
			this.cmbSamplingRates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbSamplingRates.Items.AddRange(new object[] {
																  "50",
																  "100",
																  "200"});
			this.cmbSamplingRates.Location = new System.Drawing.Point(16, 20);
			this.cmbSamplingRates.Name = "cmbSamplingRates";
			this.cmbSamplingRates.Size = new System.Drawing.Size(80, 21);
			this.cmbSamplingRates.TabIndex = 0;
			this.cmbSamplingRates.SelectedIndexChanged += new System.EventHandler(this.cmbSamplingRates_SelectedIndexChanged);
			// 
			// btnDone
			// 
			this.btnDone.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnDone.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDone.Location = new System.Drawing.Point(400, 216);
			this.btnDone.Name = "btnDone";
			this.btnDone.TabIndex = 6;
			this.btnDone.Text = "Done";
			// 
			// DeviceControlForm
			// 
			this.AcceptButton = this.btnDone;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(490, 256);
			this.Controls.Add(btnDone);
			this.Controls.Add(gpbSamplingRate);
			this.Controls.Add(pnlSeparator);
			this.Controls.Add(gpbDeviceTime);
			this.Controls.Add(gpbHumidity);
			this.Controls.Add(gpbTemperature);
			this.Controls.Add(gpbVoltage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DeviceControlForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Device Control";
			gpbVoltage.ResumeLayout(false);
			gpbTemperature.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)nudTemperatureOffset).EndInit();
			gpbHumidity.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)nudHumidityOffset).EndInit();
			gpbDeviceTime.ResumeLayout(false);
			gpbSamplingRate.ResumeLayout(false);
			ResumeLayout(false);

		}
		#endregion

		#region Event Handlers

		/// <summary>
		/// Shows only the exception's message text, without its type or stack trace.
		/// </summary>
		private void ReportError( Exception ex )
		{
			MessageBox.Show( ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
		}

		private void btnVoltageSetZero_Click(object sender, System.EventArgs e) 
		{
			try						{ MainForm.Logger.SetZeroVoltage();		}
			catch ( Exception ex )	{ ReportError( ex );					}
		}

		private void btnVoltageResetZero_Click(object sender, System.EventArgs e) 
		{
			try						{ MainForm.Logger.ResetZeroVoltage();	}
			catch ( Exception ex )	{ ReportError( ex );					}
		}

		private void btnSamplingRateSet_Click(object sender, System.EventArgs e) 
		{
			try						
			{ 
				// Sends the list position (0, 1 or 2 for "50", "100", "200"), not the rate text.
				// Set is enabled only once SelectedIndex is at least 0, so -1 is not sent from the
				// UI.
				MainForm.Logger.SetSamplingRate( cmbSamplingRates.SelectedIndex );
			}
			catch ( Exception ex )	{ ReportError( ex );					}
		}

		private void btnSamplingRateRead_Click(object sender, System.EventArgs e) 
		{
			try
			{
				// The logger's value is used as a list position, so it must follow the item order.
				// A value outside 0..2 makes the SelectedIndex setter throw, and that error is
				// reported. A successful read also raises SelectedIndexChanged, which enables Set.
				cmbSamplingRates.SelectedIndex = (int)MainForm.Logger.GetSamplingRate();
			}
			catch( Exception ex )	{ ReportError( ex ); }
		}

		private void btnHumiditySet_Click(object sender, System.EventArgs e) 
		{
			try
			{
				// The offset is sent in tenths as an int, so 2.5 becomes 25. With one decimal
				// place the cast loses nothing. This control keeps the NumericUpDown default
				// range, 0 to 100.
				MainForm.Logger.SetHumidityOffset( (int)(new decimal( 10 ) * this.nudHumidityOffset.Value) );
			}
			catch( Exception ex )	{ ReportError( ex ); }		
		}

		private void btnHumidityReset_Click(object sender, System.EventArgs e) 
		{
			try						
			{ 
				MainForm.Logger.ResetHumidityOffset();
			}
			catch ( Exception ex )	{ ReportError( ex );					}		
		}

		private void btnTemperatureSet_Click(object sender, System.EventArgs e) 
		{
			try						
			{ 
				// Uses the same tenths scaling as humidity. The Maximum of 200 allows values up to
				// 2000.
				MainForm.Logger.SetTemperatureOffset( 
					(int)(new decimal( 10 ) * this.nudTemperatureOffset.Value) );
			}	
			catch ( Exception ex )	{ ReportError( ex );					}			
		}

		private void btnTemperatureReset_Click(object sender, System.EventArgs e) 
		{
			try						
			{ 
				MainForm.Logger.ResetTemperatureOffset();
			}	
			catch ( Exception ex )	{ ReportError( ex );					}
		}

		private void btnReadDeviceTime_Click(object sender, System.EventArgs e) 
		{
			try						
			{ 
				// The device counts milliseconds from this fixed epoch. For example, 3,600,000
				// gives one hour past it. The result has Unspecified kind, which ToLocalTime
				// treats as UTC.
				DateTime utcDeviceTime = new DateTime( 2001, 1, 1, 6, 0, 0, 0 ) + 
					 TimeSpan.FromMilliseconds( (double)MainForm.Logger.GetDeviceTime() );
				lblDeviceTime.Text = utcDeviceTime.ToLocalTime().ToString();
			}

			catch ( Exception ex )	{ ReportError( ex );					}		
		}

		private void btnSetDeviceTime_Click(object sender, System.EventArgs e) 
		{
			try						
			{ 
				DateTime utcDeviceTime = DateTime.Now.ToUniversalTime();
				// This is the inverse of the read handler, and the two epochs must stay identical.
				// The long cast drops fractions of a millisecond.
				MainForm.Logger.SetDeviceTime( (long)(utcDeviceTime-
					new DateTime( 2001, 1, 1, 6, 0, 0, 0 )).
					TotalMilliseconds );
			}

			catch ( Exception ex )	{ ReportError( ex );					}		
		}
		#endregion

		private void cmbSamplingRates_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Set starts disabled in the designer code and turns on once a rate is selected.
			btnSamplingRateSet.Enabled = cmbSamplingRates.SelectedIndex >= 0;
		}

	}
}
