/*
 * Turns clicks, check box changes and meter selection on this Windows Forms panel into calls on
 * MainForm, and copies a document's state back into the buttons. The combo box lists only the
 * charts being shown, so every scale button first maps the combo position to a fixed meter index
 * (0 voltage, 1 temperature, 2 humidity) through GetSelectedMeterIndex. Changing a check box
 * notifies MainForm and then rebuilds the combo list, which resets the selection to voltage and
 * refreshes the tooltips. AdjustControlState needs a document whose strip chart viewer has at
 * least three charts; it sets the check boxes, the fit-speed button and the
 * start/record/pause/stop buttons, writing each enabled flag to both the button and the matching
 * MainForm property.
 */
using System;
using System.Windows.Forms;

using AlveTra.AutoAnalysis.Document;

namespace AlveTra.AutoAnalysis.Controller
{
    /// <summary>
    /// Summary description for RecordingController.
    /// </summary>
    public partial class RecordingController : UserControl
    {
        private DocumentHolder _document;

        public RecordingController()
        {
            InitializeComponent();
            // This has to run after InitializeComponent because it writes to the controls that
            // call creates. It also rebuilds the meter list, which replaces the single designer
            // item.
            LoadLanguageResources();
        }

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

        /// <summary>
        /// Maps the combo position to a meter index. The list holds voltage, then temperature if it
        /// is shown, then humidity if it is shown, so position 1 means humidity when temperature is
        /// hidden. Example: temperature unchecked and humidity checked gives [Voltage, Humidity],
        /// and position 1 returns 2. Position 2 only exists when both are shown, so it passes
        /// through unchanged, and so does -1 (no selection).
        /// </summary>
        private int GetSelectedMeterIndex()
        {
            int index = cmbScaleMeter.SelectedIndex;
            if(index == 1)
            {
                if(!cbxShowTemperature.Checked)
                {
                    return 2;
                }
                else
                {
                    return 1;
                }
            }
            return index;
        }

        /// <summary>
        /// Reads the check boxes, so they must already hold their new state. Clearing the list
        /// drops the selection. Setting index 0 afterwards raises SelectedIndexChanged, which sets
        /// the tooltips back to the voltage wording.
        /// </summary>
        private void UpdateMeterComboBox()
        {
            cmbScaleMeter.Items.Clear();
            cmbScaleMeter.Items.Add(AutoAnalysis.VOLTAGE);
            if(cbxShowTemperature.Checked)
            {
                cmbScaleMeter.Items.Add(AutoAnalysis.TEMPERATURE);
            }
            if(cbxShowHumidity.Checked)
            {
                cmbScaleMeter.Items.Add(AutoAnalysis.HUMIDITY);
            }    
            cmbScaleMeter.SelectedIndex = 0;
        }

        /// <summary>
        /// Every format string gets the meter name as its argument. Only the centered-fit tooltip
        /// depends on showShortcutKey, and SetMeterTooltips passes true for voltage alone.
        /// </summary>
        private void SetToolTips(
            string meterName,
            bool showShortcutKey)
        {
            tbbAmplifyUp.ToolTipText = string.Format(AutoAnalysis.TT_INCREASE_RANGE, meterName);
            tbbAmplifyDown.ToolTipText = string.Format(AutoAnalysis.TT_DECREASE_RANGE, meterName);
            tbbLevelUp.ToolTipText = string.Format(AutoAnalysis.TT_MOVE_UP, meterName);
            tbbLevelDown.ToolTipText = string.Format(AutoAnalysis.TT_MOVE_DOWN, meterName);
            tbbFitMeterCentered.ToolTipText = string.Format(
                showShortcutKey ? AutoAnalysis.TT_AUTO_BALANCE_SHORT : AutoAnalysis.TT_AUTO_BALANCE, 
                meterName);
            tbbFitMeter.ToolTipText = string.Format(AutoAnalysis.TT_AUTO_MIN_MAX, meterName);
        }

        private void SetMeterTooltips()
        {
            // An index of -1 matches no case, so the tooltips are left as they were.
            int index = GetSelectedMeterIndex();
            switch(index)
            {
                case 0:
                    SetToolTips(AutoAnalysis.VOLTAGE, true);
                    break;
                case 1:
                    SetToolTips(AutoAnalysis.TEMPERATURE, false);
                    break;
                case 2:
                    SetToolTips(AutoAnalysis.HUMIDITY, false);
                    break;
            }
        }

        #region toolbar event handler
        private void controlToolBar_ButtonClick(System.Object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // One handler serves every button on the toolbar, so the clicked button is found by
            // comparing references.
            if( e.Button == tbbStart )
            {
                MainForm.OnStartData();
            }
            else if( e.Button == tbbRecord )
            {
                MainForm.OnRecordData();	
            }
            else if( e.Button == tbbPause )
            {
                MainForm.OnPauseData();
            }
            else if( e.Button == tbbStop )
            {
                MainForm.OnStopData();
            }
        }

        private void speedToolBar_ButtonClick(System.Object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            if( e.Button == tbbSpeedDown )
            {
                MainForm.OnSpeedDown();
            }
            else if( e.Button == tbbSpeedUp )
            {
                MainForm.OnSpeedUp();
            }
        }

        private void amplifyToolBar_ButtonClick(System.Object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {		
            // The index is read at click time, so the meter acted on follows the current check
            // boxes as well as the combo position.
            int meterIndex = GetSelectedMeterIndex();
            if( e.Button == tbbAmplifyDown )
            {
                MainForm.OnAmplifyDown(meterIndex);
            }
            else if( e.Button == tbbAmplifyUp )
            {
                MainForm.OnAmplifyUp(meterIndex);
            }
        }
        
        private void levelToolBar_ButtonClick(System.Object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            int meterIndex = GetSelectedMeterIndex();
            if( e.Button == tbbLevelDown )
            {
                MainForm.OnYPosDown(meterIndex);
            }
            else if( e.Button == tbbLevelUp )
            {
                MainForm.OnYPosUp(meterIndex);	
            }
        }

        private void fitMeterCenteredToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            int meterIndex = GetSelectedMeterIndex();
            if(e.Button == tbbFitMeterCentered)
            {
                MainForm.OnFitMeterCentered(meterIndex);
            }
        }
        
        private void fitMeterToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            int meterIndex = GetSelectedMeterIndex();
            if(e.Button == tbbFitMeter)
            {
                MainForm.OnFitMeter(meterIndex);
            }
        }

        private void fitSpeedToolBar_ButtonClick(object sender,
            ToolBarButtonClickEventArgs e)
        {
            if(e.Button == tbbFitSpeed)
            {
                MainForm.OnFitSpeed();
            }
        }
        #endregion

        #region other event handler
        private void cbxShowtemperature_CheckedChanged(
            System.Object sender,
            System.EventArgs e)
        {
            // MainForm is told first. The rebuild then resets the selection to voltage, even if
            // another meter was chosen.
            bool isChecked = cbxShowTemperature.Checked;
            MainForm.OnShowTemperature(isChecked);
            UpdateMeterComboBox();
        }

        private void cbxShowHumidity_CheckedChanged(
            System.Object sender, 
            System.EventArgs e)
        {
            bool isChecked = cbxShowHumidity.Checked;
            MainForm.OnShowHumidity(isChecked);
            UpdateMeterComboBox();
        }

        private void cmbScaleMeter_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetMeterTooltips();
        }
        #endregion

        #region flush control states
        internal void AdjustControlState(DocumentHolder document)
        {
            // Setting the check boxes below raises CheckedChanged whenever the value actually
            // changes. That calls back into MainForm and rebuilds the combo list.
            _document = document;
            StripChartViewer stripChartViewer = document.StripChartViewer;
            DocumentStatus status = document.Status;

            // Chart 1 drives the temperature box and chart 2 the humidity box, the same numbering
            // the meter index uses.
            cbxShowTemperature.Checked = stripChartViewer.Charts[1].Visible;
            cbxShowHumidity.Checked = stripChartViewer.Charts[2].Visible;

            // If this was already 0, no SelectedIndexChanged is raised, so the tooltips keep their
            // current meter.
            cmbScaleMeter.SelectedIndex = 0;
            // Auto-fit of the time scale is offered only when nothing is playing and chart 0 holds
            // at least two points. Example: a count of 1 disables it.
            MainForm.FitSpeed = tbbFitSpeed.Enabled =
                !document.IsPlaying() && document.StripChartViewer.Charts[0].Count > 1;

            // An incomplete document cannot be started again while it is previewing, recording or
            // paused. Only the None state re-enables Start.
            if (document.Status == DocumentStatus.Incomplete)
            {
                switch (document.ProcessingStatus)
                {
                case ProcessingStatus.None:
                    MainForm.Start = tbbStart.Enabled = true;
                    MainForm.Record = tbbRecord.Enabled = false;
                    MainForm.Pause = tbbPause.Enabled = false;
                    MainForm.Stop = tbbStop.Enabled = false;
                    break;

                case ProcessingStatus.Preview:
                    MainForm.Start = tbbStart.Enabled = false;
                    MainForm.Record = tbbRecord.Enabled = true;
                    MainForm.Pause = tbbPause.Enabled = false;
                    MainForm.Stop = tbbStop.Enabled = true;
                    break;

                // Pause is turned off for VoltageGen documents while playing, recording or paused.
                case  ProcessingStatus.Play:
                    MainForm.Start = tbbStart.Enabled = false; 
                    MainForm.Record = tbbRecord.Enabled = false;
                    MainForm.Pause = tbbPause.Enabled = !(document.Type == DocumentType.VoltageGen);
                    MainForm.Stop = tbbStop.Enabled = true;
                    break;

                case ProcessingStatus.Record:
                case ProcessingStatus.Pause:
                    MainForm.Start = tbbStart.Enabled = false;
                    MainForm.Record = tbbRecord.Enabled = false;
                    MainForm.Pause = tbbPause.Enabled = !(document.Type == DocumentType.VoltageGen);
                    MainForm.Stop = tbbStop.Enabled = true;
                    break;
                }
            }
            else
            {
                switch (document.ProcessingStatus)
                {
                case ProcessingStatus.None:
                    MainForm.Start = tbbStart.Enabled = true;
                    MainForm.Record = tbbRecord.Enabled =  false;
                    MainForm.Pause = tbbPause.Enabled = false;
                    MainForm.Stop = tbbStop.Enabled = false;
                    break;

                case  ProcessingStatus.Play:
                    MainForm.Start = tbbStart.Enabled = false; 
                    MainForm.Record = tbbRecord.Enabled = false;
                    MainForm.Pause = tbbPause.Enabled = true;
                    MainForm.Stop = tbbStop.Enabled = true;
                    break;

                // For any document that is not incomplete, these three states all allow Start
                // again, with Pause and Stop left on.
                case ProcessingStatus.Pause:
                case ProcessingStatus.Preview:
                case ProcessingStatus.Record:
                    MainForm.Start = tbbStart.Enabled = true;
                    MainForm.Record = tbbRecord.Enabled = false;
                    MainForm.Pause = tbbPause.Enabled = true;
                    MainForm.Stop = tbbStop.Enabled = true;
                    break;
                }
            }
        }
        #endregion
    }
}
