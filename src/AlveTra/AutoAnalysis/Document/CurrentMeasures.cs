/*
 * Shows live voltage, temperature and humidity readings in a tool window that hosts a user
 * control. Closing the window only hides it, so the same instance can be shown again. The control
 * accepts readings from any thread: calls made off the UI thread are queued onto it with
 * BeginInvoke, and voltage updates are throttled. The form's LoadLanguageResources sets its own
 * title and then refreshes the control's captions from AutoAnalysis strings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RaldeNia;

namespace AlveTra.AutoAnalysis.Document
{
    /// <summary>
    /// Current Measures window
    /// </summary>
    public class CurrentMeasuresForm : Form
    {
        private System.ComponentModel.Container components = null;
        CurrentMeasures _currentMeasuresCtl = new CurrentMeasures();

        /// <summary>
        /// Constructor
        /// </summary>
        public CurrentMeasuresForm()
        {
            InitializeComponent();
            Controls.Add(_currentMeasuresCtl);
            _currentMeasuresCtl.Location = new Point(0, 0);
            // Stretching the control to the 178-wide client area also widens lblVoltage, which is
            // anchored on both sides, and that fires the Resize handler that lays out the other
            // boxes.
            _currentMeasuresCtl.Size = ClientSize;
            LoadLanguageResources();
        }

        /// <summary>
        /// OnClosing
        /// </summary>
        /// <param name="e">Event parameters</param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling and hiding keeps the form and its control alive, so readings can still be
            // pushed to it; base.OnClosing then raises Closing with Cancel already true.
            e.Cancel = true;
            Hide();
            base.OnClosing(e);
        }

        /// <summary>
        /// Return the CurrentMeasures control
        /// </summary>
        public CurrentMeasures CurrentMeasures
        {
            get
            {
                return _currentMeasuresCtl;
            }
        }

        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		    SuspendLayout();
		    AutoScaleBaseSize = new Size(5, 13);
		    ClientSize = new Size(178, 70);
		    FormBorderStyle = FormBorderStyle.FixedToolWindow;
		    MaximizeBox = false;
		    MinimizeBox = false;
		    Name = "CurrentMeasuresForm";
		    ShowInTaskbar = false;
		    Text = "  Current Measures";
		    ResumeLayout(false);
        }
		#endregion
		
	    /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
 
        public void LoadLanguageResources()
        {
            if (this.InvokeRequired)
            {
                // The update is re-queued on the UI thread and runs later, so it has not happened
                // yet when this call returns.
                BeginInvoke(new Action(LoadLanguageResources));
                return;
            }

            Text = AutoAnalysis.CM_TITLE;

            _currentMeasuresCtl.LoadLanguageResources();
        }
    }

    /// <summary>
    /// Current Measures user control
    /// </summary>
    public partial class CurrentMeasures : UserControl
    {
        static readonly int WIDTH_CORRECTION = 1;
        /// <summary>
        /// Tick count of the last voltage update that was shown; it is used for the 500 ms
        /// throttle.
        /// </summary>
        int _tickCount;
        /// <summary>
        /// Cached delegate used to re-enter SetCurrentMeasure on the UI thread.
        /// </summary>
        Action<int, int> _updateMeasure;

        /// <summary>
        /// Constructor
        /// </summary>
        public CurrentMeasures()
        {
            InitializeComponent();
            // Starting from the current time means voltage readings in the first 500 ms after
            // construction are dropped.
            _tickCount = Win32.GetTickCount();
            _updateMeasure = SetCurrentMeasure;
            LoadLanguageResources();
            WireControls();
        }

        /// <summary>
        /// Notify the current document
        /// </summary>
        /// <param name="document">Active holder of the test data</param>
        public void SetDocument(DocumentHolder document)
        {
            // The document argument is not used; switching documents only blanks every value box.
            lblVoltage.Text = String.Empty;
            lblTemperatureF.Text = String.Empty;
            lblTemperatureC.Text = String.Empty;
            lblHumidity.Text = String.Empty;
        }

        /// <summary>
        /// Update current measures
        /// </summary>
        /// <param name="index">Measure index: 0 - Voltage, 1 - Temperature, 2 - Humidity</param>
        /// <param name="measureValue">New current measure value</param>
        public void SetCurrentMeasure(int index, int measureValue)
        {
            if (!InvokeRequired)
            {
                int currentTime = Win32.GetTickCount();
                
                // Only voltage is throttled. For example, with a stored tick of 1000, a reading at
                // 1300 is dropped, while one at 1600 is shown and becomes the new reference.
                if (index == 0)
                {
                    // Voltage update rate limited to 2Hz
                    if (currentTime - _tickCount < 500)
                    {
                        return;
                    }
                    else
                    {
                        _tickCount = currentTime;
                    }
                }

                switch (index)
                {
                    // Voltage
                    case 0:
                        // The raw integer is shown with two decimals and culture group separators,
                        // e.g. 12 becomes "12.00".
                        lblVoltage.Text = String.Format("{0:N2}", measureValue);
                        break;
                    // Temperature
                    case 1:
                        // The value is in tenths of °F: 725 gives 72.5°F and (5 × 40.5) / 9 =
                        // 22.5°C.
                        float tempF = measureValue / 10.0f;
                        float tempC = 5.0f * (tempF - 32.0f) / 9.0f; 
                        lblTemperatureF.Text = String.Format("{0:N1}°F", tempF);
                        lblTemperatureC.Text = String.Format("{0:N1}°C", tempC);
                        break;
                    // Humidity
                    case 2:
                        // The value is in tenths of a percent: 453 shows as "45.30%". Any index
                        // other than 0–2 changes nothing.
                        lblHumidity.Text = String.Format("{0:N2}%", measureValue / 10.0f);
                        break;
                }
                return;
            }

            object[] updateParams = new object[2];
            updateParams[0] = index;
            updateParams[1] = measureValue;
            // The boxed arguments are passed to the cached delegate, where InvokeRequired is
            // false, so the branch above runs.
            BeginInvoke(_updateMeasure, updateParams);
        }

        private void WireControls()
        {
            lblVoltage.Resize += delegate
            {
                ReallocateControls();
            };
        }

        private void ReallocateControls()
        {
            // Each temperature box takes half the voltage width minus one, e.g. 97 / 2 − 1 = 47.
            lblTemperatureF.Width = ((lblVoltage.Width / 2) - WIDTH_CORRECTION);
            lblTemperatureC.Width = ((lblVoltage.Width / 2) - WIDTH_CORRECTION);
            // The Celsius box is right-aligned with the voltage box.
            lblTemperatureC.Left = (lblVoltage.Right - lblTemperatureC.Width);
            // The humidity row keeps the same spacing as voltage to temperature: 26 + (26 − 6) =
            // 46.
            lblHumidity.Top = lblTemperatureF.Top + (lblTemperatureF.Top - lblVoltage.Top);
            lblHumidity.Width = lblVoltage.Width;
            lblHumidityLabel.Top = lblTemperatureLabel.Top + (lblTemperatureLabel.Top - lblVoltageLabel.Top);
        }

        public void LoadLanguageResources()
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new Action(LoadLanguageResources));
                return;
            }
             
            lblVoltageLabel.Text = AutoAnalysis.VOLTAGE_V;
            lblTemperatureLabel.Text = AutoAnalysis.TEMPERATURE;
            lblHumidityLabel.Text = AutoAnalysis.HUMIDITY;
        }
    }
}
