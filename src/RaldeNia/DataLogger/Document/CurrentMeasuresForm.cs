/*
 * Shows a small tool window with the latest voltage, temperature (Fahrenheit and Celsius) and
 * humidity readings. Callers pass SetCurrentMeasure an index that picks the reading and a raw
 * integer value. A call from another thread is queued onto the form's thread through a delegate
 * created once, and that queued call runs the same method again to format the label. Voltage
 * updates are throttled by a tick count that starts in the constructor. Closing only hides the
 * window, and SetDocument clears the readings.
 */
using System;
using System.Windows.Forms;
using RaldeNia.DataLogger;
using RaldeNia.Win32;
namespace RaldeNia.DataLogger.Document
{
	/// <summary>
	/// Summary description for CurrentMeasuresForm.
	/// </summary>
	public class CurrentMeasuresForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Matches SetCurrentMeasure's signature, so BeginInvoke can call that method again on the
		/// form's thread.
		/// </summary>
		private delegate void UpdateMeasureHandler(int index,int measureValue);
		/// <summary>
		/// Tick of the last voltage update shown on screen; after construction it is only read and
		/// written on the form's thread.
		/// </summary>
		private int _tickCount;
		UpdateMeasureHandler _updateMeasure;
		object[] _updateParams;


		private System.Windows.Forms.Label lblVoltageLabel;
		private System.Windows.Forms.Label lblTemperatureLabel;
		private System.Windows.Forms.Label lblHumidityLabel;
		private System.Windows.Forms.Label lblVoltage;
		private System.Windows.Forms.Label lblHumidity;
		private System.Windows.Forms.Label lblTemperatureF;
		private System.Windows.Forms.Label lblTemperatureC;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CurrentMeasuresForm()
		{
			//
			// Required for Designer support
			//
			InitializeComponent();

			// Starting the throttle clock here means voltage readings in the first 500 ms after
			// construction are dropped.
			_tickCount=Win32.GetTickCount();
			_updateMeasure=new UpdateMeasureHandler(SetCurrentMeasure);
			_updateParams=new Object[2];

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblVoltageLabel = new System.Windows.Forms.Label();
			this.lblTemperatureLabel = new System.Windows.Forms.Label();
			this.lblHumidityLabel = new System.Windows.Forms.Label();
			this.lblVoltage = new System.Windows.Forms.Label();
			this.lblTemperatureF = new System.Windows.Forms.Label();
			this.lblHumidity = new System.Windows.Forms.Label();
			this.lblTemperatureC = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblVoltageLabel
			// 
			this.lblVoltageLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblVoltageLabel.Location = new System.Drawing.Point(16, 8);
			this.lblVoltageLabel.Name = "lblVoltageLabel";
			this.lblVoltageLabel.Size = new System.Drawing.Size(96, 16);
			this.lblVoltageLabel.TabIndex = 0;
			this.lblVoltageLabel.Text = "Voltage [V]";
			// 
			// lblTemperatureLabel
			// 
			this.lblTemperatureLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblTemperatureLabel.Location = new System.Drawing.Point(16, 28);
			this.lblTemperatureLabel.Name = "lblTemperatureLabel";
			this.lblTemperatureLabel.Size = new System.Drawing.Size(72, 16);
			this.lblTemperatureLabel.TabIndex = 2;
			this.lblTemperatureLabel.Text = "Temp [F][C]";
			// 
			// lblHumidityLabel
			// 
			this.lblHumidityLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblHumidityLabel.Location = new System.Drawing.Point(16, 48);
			this.lblHumidityLabel.Name = "lblHumidityLabel";
			this.lblHumidityLabel.Size = new System.Drawing.Size(96, 16);
			this.lblHumidityLabel.TabIndex = 4;
			this.lblHumidityLabel.Text = "Humidity [%]";
			// 
			// lblVoltage
			// 
			this.lblVoltage.BackColor = System.Drawing.SystemColors.Window;
			this.lblVoltage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblVoltage.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblVoltage.Location = new System.Drawing.Point(112, 8);
			this.lblVoltage.Name = "lblVoltage";
			this.lblVoltage.Size = new System.Drawing.Size(56, 16);
			this.lblVoltage.TabIndex = 1;
			this.lblVoltage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblTemperatureF
			// 
			this.lblTemperatureF.BackColor = System.Drawing.SystemColors.Window;
			this.lblTemperatureF.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblTemperatureF.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblTemperatureF.Location = new System.Drawing.Point(88, 28);
			this.lblTemperatureF.Name = "lblTemperatureF";
			this.lblTemperatureF.Size = new System.Drawing.Size(40, 16);
			this.lblTemperatureF.TabIndex = 3;
			this.lblTemperatureF.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblHumidity
			// 
			this.lblHumidity.BackColor = System.Drawing.SystemColors.Window;
			this.lblHumidity.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblHumidity.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblHumidity.Location = new System.Drawing.Point(112, 48);
			this.lblHumidity.Name = "lblHumidity";
			this.lblHumidity.Size = new System.Drawing.Size(56, 16);
			this.lblHumidity.TabIndex = 5;
			this.lblHumidity.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblTemperatureC
			// 
			this.lblTemperatureC.BackColor = System.Drawing.SystemColors.Window;
			this.lblTemperatureC.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblTemperatureC.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblTemperatureC.Location = new System.Drawing.Point(128, 28);
			this.lblTemperatureC.Name = "lblTemperatureC";
			this.lblTemperatureC.Size = new System.Drawing.Size(40, 16);
			this.lblTemperatureC.TabIndex = 6;
			this.lblTemperatureC.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// CurrentMeasuresForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(178, 72);
			this.Controls.Add(this.lblTemperatureC);
			this.Controls.Add(this.lblHumidity);
			this.Controls.Add(this.lblTemperatureF);
			this.Controls.Add(this.lblVoltage);
			this.Controls.Add(this.lblVoltageLabel);
			this.Controls.Add(this.lblTemperatureLabel);
			this.Controls.Add(this.lblHumidityLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CurrentMeasuresForm";
			this.ShowInTaskbar = false;
			this.Text = "  Current Measures";
			this.ResumeLayout(false);

		}
		#endregion

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Cancelling keeps the form from being disposed, so it can be shown again.
			e.Cancel=true;
			base.Hide();
			base.OnClosing (e);
		}

		public void SetDocument(DocumentHolder document)
		{
			// Blanks all readings until new values arrive.
			lblVoltage.Text=string.Empty;
			lblTemperatureF.Text=string.Empty;
			lblTemperatureC.Text=string.Empty;
			lblHumidity.Text=string.Empty;
		}

		/// <summary>
		/// Can be called from any thread. Off the interface thread it queues itself with
		/// BeginInvoke and returns without waiting.
		/// </summary>
		public void SetCurrentMeasure(int index,int measureValue)
		{
			if(!this.InvokeRequired)
			{
				int cur=Win32.GetTickCount();
				// Only voltage (index 0) is throttled; temperature and humidity always update.
				if(index==0)
				{
					//避免更新频率过高，一般500毫秒更新一次
					if(cur-_tickCount<500)
					{
						return;
					}
					// The clock resets only when a voltage is shown: last shown at 1000, a reading
					// at 1300 is dropped, and one at 1600 is shown and becomes the new base.
					_tickCount=cur;
				}
				// An index other than 0, 1 or 2 changes nothing.
				switch(index)
				{
					case 0:
					{
						// The raw integer is shown with two zero decimals, so 12 displays as
						// 12.00.
						lblVoltage.Text=String.Format("{0:N2}",measureValue);
						break;
					}
					case 1:
					{
						// The value arrives in tenths of a degree Fahrenheit: 986 gives 98.60 F
						// and 37.00 C.
						float temperatureF=measureValue/10.0f;
						float temperatueC=5.0f*(temperatureF-32)/9;
						lblTemperatureF.Text=String.Format("{0:N2}",temperatureF);
						lblTemperatureC.Text=String.Format("{0:N2}",temperatueC);
						break;
					}
					case 2:
					{
						// Humidity arrives in tenths of a percent: 455 shows as 45.50.
						lblHumidity.Text=String.Format("{0:N2}",measureValue/10.0f);
						break;
					}
				}
				return;
			}
			object[] updateParams=new Object[2];
			// Arguments go in the delegate's order, index first and then value.
			updateParams[0]=index;
			updateParams[1]=measureValue;
			// The queued call finds InvokeRequired false and takes the display branch above.
			this.BeginInvoke(_updateMeasure,updateParams);
		}
	}
}
