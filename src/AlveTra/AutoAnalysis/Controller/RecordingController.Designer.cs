namespace AlveTra.AutoAnalysis.Controller
{
    partial class RecordingController
    {
        private System.ComponentModel.IContainer components;
 
        #region AutoAnalysis English Resources

        public void LoadLanguageResources()
        {
            // Invoke delegate if on separate thread.
            if (InvokeRequired)
            {
                BeginInvoke(new System.Action(LoadLanguageResources));
                return;
            }
            // Group boxes.
            gpbControl.Text = AutoAnalysis.CONTROL;
            gpbCharts.Text = AutoAnalysis.CHARTS;
            gpbScale.Text = AutoAnalysis.SCALE;
            gpbTimeScale.Text = AutoAnalysis.TIME_SCALE;

            // Check boxes.
            cbxShowTemperature.Text = AutoAnalysis.SHOW_TEMPERATURE;
            cbxShowHumidity.Text = AutoAnalysis.SHOW_HUMIDITY;

            // Meter combo box items are in UpdateMeterComboBox.

            // Tooltip menu items.
            SetMeterTooltips();

            tbbSpeedDown.ToolTipText = AutoAnalysis.TT_INCREASE_TIME_SCALE;
            tbbSpeedUp.ToolTipText = AutoAnalysis.TT_DECREASE_TIME_SCALE;
            tbbLevelDown.ToolTipText = AutoAnalysis.TT_SHIFT_DOWN;
            tbbLevelUp.ToolTipText = AutoAnalysis.TT_SHIFT_UP;

            tbbStart.ToolTipText = AutoAnalysis.TT_START;
            tbbRecord.ToolTipText = AutoAnalysis.TT_RECORD;
            tbbPause.ToolTipText = AutoAnalysis.TT_PAUSE;
            tbbStop.ToolTipText = AutoAnalysis.TT_STOP;

            tbbFitSpeed.ToolTipText = AutoAnalysis.TT_TIME_AUTO_FIT;

            UpdateMeterComboBox();
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecordingController));
            this.speedToolBar = new System.Windows.Forms.ToolBar();
            this.tbbSpeedDown = new System.Windows.Forms.ToolBarButton();
            this.tbbSpeedUp = new System.Windows.Forms.ToolBarButton();
            this.imlScale = new System.Windows.Forms.ImageList(this.components);
            this.gpbScale = new System.Windows.Forms.GroupBox();
            this.fitMeterToolBar = new System.Windows.Forms.ToolBar();
            this.tbbFitMeter = new System.Windows.Forms.ToolBarButton();
            this.fitMeterCenteredToolBar = new System.Windows.Forms.ToolBar();
            this.tbbFitMeterCentered = new System.Windows.Forms.ToolBarButton();
            this.cmbScaleMeter = new System.Windows.Forms.ComboBox();
            this.levelToolBar = new System.Windows.Forms.ToolBar();
            this.tbbLevelDown = new System.Windows.Forms.ToolBarButton();
            this.tbbLevelUp = new System.Windows.Forms.ToolBarButton();
            this.amplifyToolBar = new System.Windows.Forms.ToolBar();
            this.tbbAmplifyDown = new System.Windows.Forms.ToolBarButton();
            this.tbbAmplifyUp = new System.Windows.Forms.ToolBarButton();
            this.controlToolBar = new System.Windows.Forms.ToolBar();
            this.tbbStart = new System.Windows.Forms.ToolBarButton();
            this.tbbRecord = new System.Windows.Forms.ToolBarButton();
            this.tbbPause = new System.Windows.Forms.ToolBarButton();
            this.tbbStop = new System.Windows.Forms.ToolBarButton();
            this.imlControl = new System.Windows.Forms.ImageList(this.components);
            this.gpbControl = new System.Windows.Forms.GroupBox();
            this.gpbCharts = new System.Windows.Forms.GroupBox();
            this.cbxShowHumidity = new System.Windows.Forms.CheckBox();
            this.cbxShowTemperature = new System.Windows.Forms.CheckBox();
            this.gpbTimeScale = new System.Windows.Forms.GroupBox();
            this.fitSpeedToolBar = new System.Windows.Forms.ToolBar();
            this.tbbFitSpeed = new System.Windows.Forms.ToolBarButton();
            this.gpbScale.SuspendLayout();
            this.gpbControl.SuspendLayout();
            this.gpbCharts.SuspendLayout();
            this.gpbTimeScale.SuspendLayout();
            this.SuspendLayout();
            // 
            // speedToolBar
            // 
            this.speedToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbSpeedDown,
            this.tbbSpeedUp});
            this.speedToolBar.ButtonSize = new System.Drawing.Size(32, 32);
            this.speedToolBar.Divider = false;
            this.speedToolBar.Dock = System.Windows.Forms.DockStyle.None;
            this.speedToolBar.DropDownArrows = true;
            this.speedToolBar.ImageList = this.imlScale;
            this.speedToolBar.Location = new System.Drawing.Point(8, 16);
            this.speedToolBar.Name = "speedToolBar";
            this.speedToolBar.ShowToolTips = true;
            this.speedToolBar.Size = new System.Drawing.Size(80, 42);
            this.speedToolBar.TabIndex = 0;
            this.speedToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.speedToolBar_ButtonClick);
            // 
            // tbbSpeedDown
            // 
            this.tbbSpeedDown.ImageIndex = 0;
            this.tbbSpeedDown.Name = "tbbSpeedDown";
            this.tbbSpeedDown.ToolTipText = "Increase Time Scale";
            // 
            // tbbSpeedUp
            // 
            this.tbbSpeedUp.ImageIndex = 1;
            this.tbbSpeedUp.Name = "tbbSpeedUp";
            this.tbbSpeedUp.ToolTipText = "Decrease Time Scale";
            // 
            // imlScale
            // 
            this.imlScale.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlScale.ImageStream")));
            this.imlScale.TransparentColor = System.Drawing.Color.White;
            this.imlScale.Images.SetKeyName(0, "");
            this.imlScale.Images.SetKeyName(1, "");
            this.imlScale.Images.SetKeyName(2, "");
            this.imlScale.Images.SetKeyName(3, "");
            this.imlScale.Images.SetKeyName(4, "");
            this.imlScale.Images.SetKeyName(5, "");
            this.imlScale.Images.SetKeyName(6, "");
            this.imlScale.Images.SetKeyName(7, "");
            this.imlScale.Images.SetKeyName(8, "");
            // 
            // gpbScale
            // 
            this.gpbScale.BackColor = System.Drawing.SystemColors.Control;
            this.gpbScale.Controls.Add(this.fitMeterToolBar);
            this.gpbScale.Controls.Add(this.fitMeterCenteredToolBar);
            this.gpbScale.Controls.Add(this.cmbScaleMeter);
            this.gpbScale.Controls.Add(this.levelToolBar);
            this.gpbScale.Controls.Add(this.amplifyToolBar);
            this.gpbScale.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gpbScale.Location = new System.Drawing.Point(8, 140);
            this.gpbScale.Name = "gpbScale";
            this.gpbScale.Size = new System.Drawing.Size(160, 144);
            this.gpbScale.TabIndex = 2;
            this.gpbScale.TabStop = false;
            this.gpbScale.Text = "Scale";
            // 
            // fitMeterToolBar
            // 
            this.fitMeterToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbFitMeter});
            this.fitMeterToolBar.Divider = false;
            this.fitMeterToolBar.Dock = System.Windows.Forms.DockStyle.None;
            this.fitMeterToolBar.DropDownArrows = true;
            this.fitMeterToolBar.ImageList = this.imlScale;
            this.fitMeterToolBar.Location = new System.Drawing.Point(112, 96);
            this.fitMeterToolBar.Name = "fitMeterToolBar";
            this.fitMeterToolBar.ShowToolTips = true;
            this.fitMeterToolBar.Size = new System.Drawing.Size(40, 42);
            this.fitMeterToolBar.TabIndex = 4;
            this.fitMeterToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.fitMeterToolBar_ButtonClick);
            // 
            // tbbFitMeter
            // 
            this.tbbFitMeter.ImageIndex = 7;
            this.tbbFitMeter.Name = "tbbFitMeter";
            // 
            // fitMeterCenteredToolBar
            // 
            this.fitMeterCenteredToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbFitMeterCentered});
            this.fitMeterCenteredToolBar.Divider = false;
            this.fitMeterCenteredToolBar.Dock = System.Windows.Forms.DockStyle.None;
            this.fitMeterCenteredToolBar.DropDownArrows = true;
            this.fitMeterCenteredToolBar.ImageList = this.imlScale;
            this.fitMeterCenteredToolBar.Location = new System.Drawing.Point(112, 56);
            this.fitMeterCenteredToolBar.Name = "fitMeterCenteredToolBar";
            this.fitMeterCenteredToolBar.ShowToolTips = true;
            this.fitMeterCenteredToolBar.Size = new System.Drawing.Size(40, 42);
            this.fitMeterCenteredToolBar.TabIndex = 3;
            this.fitMeterCenteredToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.fitMeterCenteredToolBar_ButtonClick);
            // 
            // tbbFitMeterCentered
            // 
            this.tbbFitMeterCentered.ImageIndex = 6;
            this.tbbFitMeterCentered.Name = "tbbFitMeterCentered";
            // 
            // cmbScaleMeter
            // 
            this.cmbScaleMeter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbScaleMeter.Items.AddRange(new object[] {
            "Voltage"});
            this.cmbScaleMeter.Location = new System.Drawing.Point(16, 24);
            this.cmbScaleMeter.Name = "cmbScaleMeter";
            this.cmbScaleMeter.Size = new System.Drawing.Size(128, 21);
            this.cmbScaleMeter.TabIndex = 0;
            this.cmbScaleMeter.SelectedIndexChanged += new System.EventHandler(this.cmbScaleMeter_SelectedIndexChanged);
            // 
            // levelToolBar
            // 
            this.levelToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbLevelDown,
            this.tbbLevelUp});
            this.levelToolBar.ButtonSize = new System.Drawing.Size(32, 32);
            this.levelToolBar.Divider = false;
            this.levelToolBar.Dock = System.Windows.Forms.DockStyle.None;
            this.levelToolBar.DropDownArrows = true;
            this.levelToolBar.ImageList = this.imlScale;
            this.levelToolBar.Location = new System.Drawing.Point(8, 96);
            this.levelToolBar.Name = "levelToolBar";
            this.levelToolBar.ShowToolTips = true;
            this.levelToolBar.Size = new System.Drawing.Size(80, 42);
            this.levelToolBar.TabIndex = 2;
            this.levelToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.levelToolBar_ButtonClick);
            // 
            // tbbLevelDown
            // 
            this.tbbLevelDown.ImageIndex = 4;
            this.tbbLevelDown.Name = "tbbLevelDown";
            this.tbbLevelDown.ToolTipText = "Shift Down";
            // 
            // tbbLevelUp
            // 
            this.tbbLevelUp.ImageIndex = 5;
            this.tbbLevelUp.Name = "tbbLevelUp";
            this.tbbLevelUp.ToolTipText = "Shift Up";
            // 
            // amplifyToolBar
            // 
            this.amplifyToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbAmplifyDown,
            this.tbbAmplifyUp});
            this.amplifyToolBar.ButtonSize = new System.Drawing.Size(32, 32);
            this.amplifyToolBar.Divider = false;
            this.amplifyToolBar.Dock = System.Windows.Forms.DockStyle.None;
            this.amplifyToolBar.DropDownArrows = true;
            this.amplifyToolBar.ImageList = this.imlScale;
            this.amplifyToolBar.Location = new System.Drawing.Point(8, 56);
            this.amplifyToolBar.Name = "amplifyToolBar";
            this.amplifyToolBar.ShowToolTips = true;
            this.amplifyToolBar.Size = new System.Drawing.Size(80, 42);
            this.amplifyToolBar.TabIndex = 1;
            this.amplifyToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.amplifyToolBar_ButtonClick);
            // 
            // tbbAmplifyDown
            // 
            this.tbbAmplifyDown.ImageIndex = 2;
            this.tbbAmplifyDown.Name = "tbbAmplifyDown";
            // 
            // tbbAmplifyUp
            // 
            this.tbbAmplifyUp.ImageIndex = 3;
            this.tbbAmplifyUp.Name = "tbbAmplifyUp";
            // 
            // controlToolBar
            // 
            this.controlToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbStart,
            this.tbbRecord,
            this.tbbPause,
            this.tbbStop});
            this.controlToolBar.ButtonSize = new System.Drawing.Size(24, 24);
            this.controlToolBar.Divider = false;
            this.controlToolBar.Dock = System.Windows.Forms.DockStyle.None;
            this.controlToolBar.DropDownArrows = true;
            this.controlToolBar.ImageList = this.imlControl;
            this.controlToolBar.Location = new System.Drawing.Point(16, 16);
            this.controlToolBar.Name = "controlToolBar";
            this.controlToolBar.ShowToolTips = true;
            this.controlToolBar.Size = new System.Drawing.Size(128, 34);
            this.controlToolBar.TabIndex = 0;
            this.controlToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.controlToolBar_ButtonClick);
            // 
            // tbbStart
            // 
            this.tbbStart.Enabled = false;
            this.tbbStart.ImageIndex = 0;
            this.tbbStart.Name = "tbbStart";
            this.tbbStart.ToolTipText = "Start (F5)";
            // 
            // tbbRecord
            // 
            this.tbbRecord.Enabled = false;
            this.tbbRecord.ImageIndex = 1;
            this.tbbRecord.Name = "tbbRecord";
            this.tbbRecord.ToolTipText = "Record (F6)";
            // 
            // tbbPause
            // 
            this.tbbPause.Enabled = false;
            this.tbbPause.ImageIndex = 2;
            this.tbbPause.Name = "tbbPause";
            this.tbbPause.ToolTipText = "Pause (F7)";
            // 
            // tbbStop
            // 
            this.tbbStop.Enabled = false;
            this.tbbStop.ImageIndex = 3;
            this.tbbStop.Name = "tbbStop";
            this.tbbStop.ToolTipText = "Stop (F8)";
            // 
            // imlControl
            // 
            this.imlControl.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlControl.ImageStream")));
            this.imlControl.TransparentColor = System.Drawing.Color.White;
            this.imlControl.Images.SetKeyName(0, "");
            this.imlControl.Images.SetKeyName(1, "");
            this.imlControl.Images.SetKeyName(2, "");
            this.imlControl.Images.SetKeyName(3, "");
            // 
            // gpbControl
            // 
            this.gpbControl.Controls.Add(this.controlToolBar);
            this.gpbControl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gpbControl.Location = new System.Drawing.Point(8, 0);
            this.gpbControl.Name = "gpbControl";
            this.gpbControl.Size = new System.Drawing.Size(160, 56);
            this.gpbControl.TabIndex = 0;
            this.gpbControl.TabStop = false;
            this.gpbControl.Text = "Control";
            // 
            // gpbCharts
            // 
            this.gpbCharts.Controls.Add(this.cbxShowHumidity);
            this.gpbCharts.Controls.Add(this.cbxShowTemperature);
            this.gpbCharts.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gpbCharts.Location = new System.Drawing.Point(8, 60);
            this.gpbCharts.Name = "gpbCharts";
            this.gpbCharts.Size = new System.Drawing.Size(160, 76);
            this.gpbCharts.TabIndex = 1;
            this.gpbCharts.TabStop = false;
            this.gpbCharts.Text = "Charts";
            // 
            // cbxShowHumidity
            // 
            this.cbxShowHumidity.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cbxShowHumidity.Location = new System.Drawing.Point(16, 44);
            this.cbxShowHumidity.Name = "cbxShowHumidity";
            this.cbxShowHumidity.Size = new System.Drawing.Size(124, 24);
            this.cbxShowHumidity.TabIndex = 1;
            this.cbxShowHumidity.Text = "Show Humidity";
            this.cbxShowHumidity.CheckedChanged += new System.EventHandler(this.cbxShowHumidity_CheckedChanged);
            // 
            // cbxShowTemperature
            // 
            this.cbxShowTemperature.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cbxShowTemperature.Location = new System.Drawing.Point(16, 24);
            this.cbxShowTemperature.Name = "cbxShowTemperature";
            this.cbxShowTemperature.Size = new System.Drawing.Size(136, 16);
            this.cbxShowTemperature.TabIndex = 0;
            this.cbxShowTemperature.Text = "Show Temperature";
            this.cbxShowTemperature.CheckedChanged += new System.EventHandler(this.cbxShowtemperature_CheckedChanged);
            // 
            // gpbTimeScale
            // 
            this.gpbTimeScale.BackColor = System.Drawing.SystemColors.Control;
            this.gpbTimeScale.Controls.Add(this.fitSpeedToolBar);
            this.gpbTimeScale.Controls.Add(this.speedToolBar);
            this.gpbTimeScale.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gpbTimeScale.Location = new System.Drawing.Point(8, 288);
            this.gpbTimeScale.Name = "gpbTimeScale";
            this.gpbTimeScale.Size = new System.Drawing.Size(160, 64);
            this.gpbTimeScale.TabIndex = 3;
            this.gpbTimeScale.TabStop = false;
            this.gpbTimeScale.Text = "Time Scale";
            // 
            // fitSpeedToolBar
            // 
            this.fitSpeedToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbFitSpeed});
            this.fitSpeedToolBar.Divider = false;
            this.fitSpeedToolBar.Dock = System.Windows.Forms.DockStyle.None;
            this.fitSpeedToolBar.DropDownArrows = true;
            this.fitSpeedToolBar.ImageList = this.imlScale;
            this.fitSpeedToolBar.Location = new System.Drawing.Point(112, 16);
            this.fitSpeedToolBar.Name = "fitSpeedToolBar";
            this.fitSpeedToolBar.ShowToolTips = true;
            this.fitSpeedToolBar.Size = new System.Drawing.Size(40, 42);
            this.fitSpeedToolBar.TabIndex = 1;
            this.fitSpeedToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.fitSpeedToolBar_ButtonClick);
            // 
            // tbbFitSpeed
            // 
            this.tbbFitSpeed.ImageIndex = 8;
            this.tbbFitSpeed.Name = "tbbFitSpeed";
            this.tbbFitSpeed.ToolTipText = "Time Scale Auto Fit (F12)";
            // 
            // RecordingController
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.gpbTimeScale);
            this.Controls.Add(this.gpbCharts);
            this.Controls.Add(this.gpbControl);
            this.Controls.Add(this.gpbScale);
            this.Name = "RecordingController";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(176, 360);
            this.gpbScale.ResumeLayout(false);
            this.gpbScale.PerformLayout();
            this.gpbControl.ResumeLayout(false);
            this.gpbControl.PerformLayout();
            this.gpbCharts.ResumeLayout(false);
            this.gpbTimeScale.ResumeLayout(false);
            this.gpbTimeScale.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.ToolBar controlToolBar;
        private System.Windows.Forms.GroupBox gpbControl;
        private System.Windows.Forms.ImageList imlControl;
        private System.Windows.Forms.ToolBar amplifyToolBar;
        private System.Windows.Forms.ToolBar levelToolBar;
        private System.Windows.Forms.ImageList imlScale;
        private System.Windows.Forms.ToolBar speedToolBar;
        private System.Windows.Forms.ToolBarButton tbbLevelDown;
        private System.Windows.Forms.ToolBarButton tbbLevelUp;
        private System.Windows.Forms.ToolBarButton tbbRecord;
        private System.Windows.Forms.ToolBarButton tbbStop;
        private System.Windows.Forms.GroupBox gpbScale;
        private System.Windows.Forms.GroupBox gpbCharts;
        private System.Windows.Forms.CheckBox cbxShowHumidity;
        private System.Windows.Forms.CheckBox cbxShowTemperature;
        private System.Windows.Forms.ToolBarButton tbbStart;
        private System.Windows.Forms.GroupBox gpbTimeScale;
        private System.Windows.Forms.ComboBox cmbScaleMeter;
        private System.Windows.Forms.ToolBarButton tbbPause;
        private System.Windows.Forms.ToolBarButton tbbSpeedDown;
        private System.Windows.Forms.ToolBarButton tbbSpeedUp;
        private System.Windows.Forms.ToolBarButton tbbAmplifyDown;
        private System.Windows.Forms.ToolBarButton tbbAmplifyUp;
        private System.Windows.Forms.ToolBar fitSpeedToolBar;
        private System.Windows.Forms.ToolBarButton tbbFitSpeed;
        private System.Windows.Forms.ToolBar fitMeterCenteredToolBar;
        private System.Windows.Forms.ToolBarButton tbbFitMeterCentered;
        private System.Windows.Forms.ToolBar fitMeterToolBar;
        private System.Windows.Forms.ToolBarButton tbbFitMeter;
    }
}
