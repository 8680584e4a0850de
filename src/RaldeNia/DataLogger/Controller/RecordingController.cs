/*
 * Provides a side panel for a strip-chart data logger: transport buttons, chart visibility
 * checkboxes, per-meter scale buttons and time-scale buttons, each forwarding its click to a
 * MainForm handler. The scale buttons act on a chart index worked out from the meter combo box and
 * the two checkboxes, so the combo's contents always follow which charts are shown.
 * AdjustControlState pulls the current DocumentHolder's visibility and processing state into the
 * panel. It also mirrors each button's enabled state into the matching MainForm flag, so the panel
 * and MainForm agree.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using RaldeNia.DataLogger.Document;

namespace RaldeNia.DataLogger.Controller {
    /// <summary>
    /// Holds no recording logic of its own; it only translates UI events into MainForm calls and
    /// reflects document state back into the controls.
    /// </summary>
    public class RecordingController : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Last document handed to AdjustControlState.
        /// </summary>
        private DocumentHolder _document;

        private System.Windows.Forms.ToolBar controlToolBar;
        private System.Windows.Forms.GroupBox gpbControl;
        /// <summary>
        /// Holds the 24x24 images for the Start, Record, Pause and Stop buttons, picked by
        /// ImageIndex 0 to 3.
        /// </summary>
        private System.Windows.Forms.ImageList imlControl;
        private System.Windows.Forms.ToolBar amplifyToolBar;
        private System.Windows.Forms.ToolBar levelToolBar;
        /// <summary>
        /// Holds the 32x32 images shared by the speed, amplify, level and fit buttons, picked by
        /// ImageIndex 0 to 8.
        /// </summary>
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

        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;

        public RecordingController()
        {
            //
            // Windows.Forms フォーム デザイナ対応のコンストラクタ呼び出しは必ず必要です。
            //
            InitializeComponent();
        }

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The container owns both image lists, so disposing it releases their image handles.
            if( disposing ) {
                if(components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region コンポーネント デザイナで生成されたコード
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ResourceManager resources = new ResourceManager(typeof(RecordingController));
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
            this.tbbSpeedDown.ToolTipText = "Increase Time Scale";
            //
            // tbbSpeedUp
            //
            this.tbbSpeedUp.ImageIndex = 1;
            this.tbbSpeedUp.ToolTipText = "Decrease Time Scale";
            //
            // imlScale
            //
            this.imlScale.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imlScale.ImageSize = new System.Drawing.Size(32, 32);
            this.imlScale.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlScale.ImageStream")));
            this.imlScale.TransparentColor = System.Drawing.Color.White;
            //
            // gpbScale
            //
            this.gpbScale.BackColor = System.Drawing.SystemColors.Control;
            this.gpbScale.Controls.Add(this.fitMeterToolBar);
            this.gpbScale.Controls.Add(this.fitMeterCenteredToolBar);
            this.gpbScale.Controls.Add(this.cmbScaleMeter);
            this.gpbScale.Controls.Add(this.levelToolBar);
            this.gpbScale.Controls.Add(this.amplifyToolBar);
            this.gpbScale.FlatStyle = System.Windows.Forms.FlatStyle.System;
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
            this.tbbLevelDown.ToolTipText = "Shift Down";
            //
            // tbbLevelUp
            //
            this.tbbLevelUp.ImageIndex = 5;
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
            //
            // tbbAmplifyUp
            //
            this.tbbAmplifyUp.ImageIndex = 3;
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
            this.tbbStart.ToolTipText = "Start (F5)";
            //
            // tbbRecord
            //
            this.tbbRecord.Enabled = false;
            this.tbbRecord.ImageIndex = 1;
            this.tbbRecord.ToolTipText = "Record (F6)";
            //
            // tbbPause
            //
            this.tbbPause.Enabled = false;
            this.tbbPause.ImageIndex = 2;
            this.tbbPause.ToolTipText = "Pause (F7)";
            //
            // tbbStop
            //
            this.tbbStop.Enabled = false;
            this.tbbStop.ImageIndex = 3;
            this.tbbStop.ToolTipText = "Stop (F8)";
            //
            // imlControl
            //
            this.imlControl.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imlControl.ImageSize = new System.Drawing.Size(24, 24);
            this.imlControl.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlControl.ImageStream")));
            this.imlControl.TransparentColor = System.Drawing.Color.White;
            //
            // gpbControl
            //
            this.gpbControl.Controls.Add(this.controlToolBar);
            this.gpbControl.FlatStyle = System.Windows.Forms.FlatStyle.System;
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
            this.gpbCharts.FlatStyle = System.Windows.Forms.FlatStyle.System;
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
            this.cbxShowHumidity.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbxShowHumidity.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cbxShowHumidity.Location = new System.Drawing.Point(16, 48);
            this.cbxShowHumidity.Name = "cbxShowHumidity";
            this.cbxShowHumidity.Size = new System.Drawing.Size(124, 16);
            this.cbxShowHumidity.TabIndex = 1;
            this.cbxShowHumidity.Text = "Show Humidity";
            this.cbxShowHumidity.CheckedChanged += new System.EventHandler(this.cbxShowHumidity_CheckedChanged);
            //
            // cbxShowTemperature
            //
            this.cbxShowTemperature.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbxShowTemperature.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cbxShowTemperature.Location = new System.Drawing.Point(16, 24);
            this.cbxShowTemperature.Name = "cbxShowTemperature";
            this.cbxShowTemperature.Size = new System.Drawing.Size(124, 16);
            this.cbxShowTemperature.TabIndex = 0;
            this.cbxShowTemperature.Text = "Show Temperature";
            this.cbxShowTemperature.CheckedChanged += new System.EventHandler(this.cbxShowtemperature_CheckedChanged);
            //
            // gpbTimeScale
            //
            this.gpbTimeScale.BackColor = System.Drawing.SystemColors.Control;
            this.gpbTimeScale.Controls.Add(this.fitSpeedToolBar);
            this.gpbTimeScale.Controls.Add(this.speedToolBar);
            this.gpbTimeScale.FlatStyle = System.Windows.Forms.FlatStyle.System;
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
            this.tbbFitSpeed.ToolTipText = "Time Scale Auto Fit (F12)";
            //
            // RecordingController
            //
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.gpbTimeScale);
            this.Controls.Add(this.gpbCharts);
            this.Controls.Add(this.gpbControl);
            this.Controls.Add(this.gpbScale);
            this.DockPadding.All = 3;
            this.Name = "RecordingController";
            this.Size = new System.Drawing.Size(176, 360);
            this.gpbScale.ResumeLayout(false);
            this.gpbControl.ResumeLayout(false);
            this.gpbCharts.ResumeLayout(false);
            this.gpbTimeScale.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Maps the combo's position to a chart index (0 voltage, 1 temperature, 2 humidity), the
        /// same indexes used for viewer.Charts in AdjustControlState. The combo skips hidden
        /// charts, so position 1 is ambiguous. For example, with temperature hidden and humidity
        /// shown the items are Voltage and Humidity, so choosing Humidity gives position 1 and this
        /// returns 2.
        /// </summary>
        private int GetSelectedMeterIndex()
        {
            int intMeterIndex = this.cmbScaleMeter.SelectedIndex;
            if (intMeterIndex == 1) {
                //Temperature or Humidity
                if (cbxShowTemperature.Checked) {
                    return 1;
                } else {
                    return 2; //temperature is not visible
                }
            } else {
                // Positions 0 and 2 already equal their chart index, because position 2 exists
                // only when both temperature and humidity are listed.
                return intMeterIndex;
            }
        }

        /// <summary>
        /// Rebuilds the list in fixed order Voltage, Temperature, Humidity, keeping only the
        /// visible charts. GetSelectedMeterIndex relies on this order.
        /// </summary>
        private void UpdateMeterComboBox()
        {
            cmbScaleMeter.Items.Clear();
            cmbScaleMeter.Items.Add("Voltage");
            if (cbxShowTemperature.Checked) {
                cmbScaleMeter.Items.Add("Temperature");
            }
            if (cbxShowHumidity.Checked) {
                cmbScaleMeter.Items.Add("Humidity");
            }
            // Resetting to Voltage means a selected chart that was just hidden can never stay
            // selected.
            cmbScaleMeter.SelectedIndex = 0;
        }

        /// <summary>
        /// Rewrites the six scale tooltips for the chosen meter. Only the voltage call passes true,
        /// so only Voltage's auto-balance tooltip shows the F11 key.
        /// </summary>
        private void SetToolTips(string meterName, bool showShortcutKey)
        {
            this.tbbAmplifyUp.ToolTipText = String.Format("Decrease {0} Range", meterName);
            this.tbbAmplifyDown.ToolTipText = String.Format("Increase {0} Range", meterName);
            this.tbbLevelUp.ToolTipText = String.Format("Move {0} Trace Up", meterName);
            this.tbbLevelDown.ToolTipText = String.Format("Move {0} Trace Down", meterName);
            this.tbbFitMeterCentered.ToolTipText = String.Format(showShortcutKey ? "{0} Auto Balance (F11)" : "{0} Auto Balance", meterName);
            this.tbbFitMeter.ToolTipText = String.Format("{0} Auto Min-Max", meterName);
        }

        /// <summary>
        /// Buttons with no matching branch do nothing; whether a click is allowed is governed by
        /// the Enabled states set in AdjustControlState.
        /// </summary>
        private void controlToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            if (e.Button == tbbStart) {
                MainForm.OnStartData();
            } else if (e.Button == tbbRecord) {
                MainForm.OnRecordData();
            } else if (e.Button == tbbPause) {
                MainForm.OnPauseData();
            } else if (e.Button == tbbStop) {
                MainForm.OnStopData();
            }
        }

        /// <summary>
        /// The time scale is global, so unlike the other scale bars no meter index is passed.
        /// </summary>
        private void speedToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            if (e.Button == tbbSpeedDown) {
                MainForm.OnSpeedDown();
            } else if (e.Button == tbbSpeedUp) {
                MainForm.OnSpeedUp();
            }
        }

        private void amplifyToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // The meter is resolved before checking the button, so each click acts on whatever the
            // combo shows at that moment.
            int intMeterIndex = GetSelectedMeterIndex();
            if (e.Button == tbbAmplifyDown) {
                MainForm.OnAmplifyDown(intMeterIndex);
            } else if (e.Button == tbbAmplifyUp) {
                MainForm.OnAmplifyUp(intMeterIndex);
            }
        }

        private void levelToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            int intMeterIndex = GetSelectedMeterIndex();
            if (e.Button == tbbLevelDown) {
                MainForm.OnYPosDown(intMeterIndex);
            } else if (e.Button == tbbLevelUp) {
                MainForm.OnYPosUp(intMeterIndex);
            }
        }

        /// <summary>
        /// Each fit toolbar holds a single button, but the check still guards against any other
        /// sender.
        /// </summary>
        private void fitMeterCenteredToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            int intMeterIndex = GetSelectedMeterIndex();
            if (e.Button == tbbFitMeterCentered) {
                MainForm.OnFitMeterCentered(intMeterIndex);
            }
        }

        private void fitMeterToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            int intMeterIndex = GetSelectedMeterIndex();
            if (e.Button == tbbFitMeter) {
                MainForm.OnFitMeter(intMeterIndex);
            }
        }

        private void fitSpeedToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            if (e.Button == tbbFitSpeed) {
                MainForm.OnFitSpeed();
            }
        }

        /// <summary>
        /// Notifies MainForm first, then rebuilds the combo so the Temperature entry appears or
        /// disappears with the chart.
        /// </summary>
        private void cbxShowtemperature_CheckedChanged(object sender, System.EventArgs e)
        {
            bool value = cbxShowTemperature.Checked;
            MainForm.OnShowTemperature(value);
            UpdateMeterComboBox();
        }

        /// <summary>
        /// Same sequence as the temperature handler, for the humidity chart.
        /// </summary>
        private void cbxShowHumidity_CheckedChanged(object sender, System.EventArgs e)
        {
            bool value = cbxShowHumidity.Checked;
            MainForm.OnShowHumidity(value);
            UpdateMeterComboBox();
        }

        /// <summary>
        /// The switch uses the resolved chart index, not the raw position, so the tooltips name the
        /// right meter. Any other value, such as -1 when nothing is selected, leaves the tooltips
        /// unchanged.
        /// </summary>
        private void cmbScaleMeter_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            int intMeterIndex = GetSelectedMeterIndex();
            switch (intMeterIndex)
            {
                case 0:
                    SetToolTips("Voltage", true);
                    break;
                case 1:
                    SetToolTips("Temperature", false);
                    break;
                case 2:
                    SetToolTips("Humidity", false);
                    break;
            }
        }

        /// <summary>
        /// Call this whenever the active document or its state changes. Setting Checked here raises
        /// CheckedChanged when the value differs, which calls MainForm.OnShowTemperature or
        /// OnShowHumidity and rebuilds the combo.
        /// </summary>
        internal void AdjustControlState(DocumentHolder document)
        {
            _document = document;

            StripChartViewer viewer = document.StripChartViewer;
            DocumentStatus status = document.Status;

            cbxShowTemperature.Checked = viewer.Charts[1].Visible;
            cbxShowHumidity.Checked = viewer.Charts[2].Visible;
            // Forces Voltage so the scale tooltips and meter index start from a known state for
            // the new document.
            cmbScaleMeter.SelectedIndex = 0;

            // Auto-fit of the time scale needs at least two samples on chart 0 and no playback.
            // For example, Count 1 disables it and Count 2 enables it when not playing.
            bool fitSpeed = tbbFitSpeed.Enabled = !document.IsPlaying() && document.StripChartViewer.Charts[0].Count > 1;
            MainForm.FitSpeed = fitSpeed;

            // Each chained assignment sets the button and the MainForm flag to one value, so
            // toolbar and MainForm keep the same enabled state.
            if (status == DocumentStatus.Normal) {
                switch (document.ProcessingStatus) {
                    case ProcessingStatus.None:
                        MainForm.Start = this.tbbStart.Enabled = true;
                        MainForm.Record = this.tbbRecord.Enabled = false;
                        MainForm.Pause = this.tbbPause.Enabled = false;
                        MainForm.Stop = this.tbbStop.Enabled = false;
                        break;
                    // In Preview, only Record and Stop are offered, so a preview can be turned
                    // into a recording.
                    case ProcessingStatus.Preview:
                        MainForm.Start = this.tbbStart.Enabled = false;
                        MainForm.Record = this.tbbRecord.Enabled = true;
                        MainForm.Pause = this.tbbPause.Enabled = false;
                        MainForm.Stop = this.tbbStop.Enabled = true;
                        break;
                    case ProcessingStatus.Record:
                    case ProcessingStatus.Pause:
                        MainForm.Start = this.tbbStart.Enabled = false;
                        MainForm.Record = this.tbbRecord.Enabled = false;
                        // Pause is offered while recording or paused except for VoltageGen
                        // documents.
                        MainForm.Pause = this.tbbPause.Enabled = (document.Type != DocumentType.VoltageGen);
                        MainForm.Stop = this.tbbStop.Enabled = true;
                        break;
                    // Play under Normal status leaves every button as it was.
                    case ProcessingStatus.Play:
                        break;
                }
            } else {
                switch (document.ProcessingStatus) {
                    case ProcessingStatus.None:
                        MainForm.Start = this.tbbStart.Enabled = true;
                        MainForm.Record = this.tbbRecord.Enabled = false;
                        MainForm.Pause = this.tbbPause.Enabled = false;
                        MainForm.Stop = this.tbbStop.Enabled = false;
                        break;
                    case ProcessingStatus.Play:
                        MainForm.Start = this.tbbStart.Enabled = false;
                        MainForm.Record = this.tbbRecord.Enabled = false;
                        MainForm.Pause = this.tbbPause.Enabled = true;
                        MainForm.Stop = this.tbbStop.Enabled = true;
                        break;
                    case ProcessingStatus.Pause:
                        // While paused, Start is enabled again alongside Pause and Stop, unlike
                        // the Play case.
                        MainForm.Start = this.tbbStart.Enabled = true;
                        MainForm.Record = this.tbbRecord.Enabled = false;
                        MainForm.Pause = this.tbbPause.Enabled = true;
                        MainForm.Stop = this.tbbStop.Enabled = true;
                        break;
                }
            }
        }
    }
}
