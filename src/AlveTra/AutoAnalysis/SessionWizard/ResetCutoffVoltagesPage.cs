/*
 * Lets the user pick the reset and cutoff voltages for a session, either one of three fixed pairs
 * from a drop-down or custom values typed into two spin boxes that the Custom check box enables.
 * SetupPage loads the page from a DocumentHolder, the event handlers keep NextPage in step with
 * the choice and ask the owning form to refresh its buttons, and SetupDocument writes the chosen
 * pair back. NextPage stays -1 until a valid choice exists, which keeps the wizard's Next button
 * disabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using AlveTra.Data;
using AlveTra.AutoAnalysis.Document;

namespace AlveTra.AutoAnalysis.SessionWizard
{
    public class ResetCutoffVoltagesPageDesignable : SessionWizardPage
    {
        public ResetCutoffVoltagesPageDesignable()
        {
        }
    }
    /// <summary>
    /// Summary description for ResetCutoffVoltagesPage.
    /// </summary>
    public class ResetCutoffVoltagesPage : ResetCutoffVoltagesPageDesignable
    {
        #region Constructor/Destructor

        /// <summary>
        /// InitializeComponent must run first so the controls exist before LoadLanguageResources
        /// replaces their texts and rebuilds the combo box items.
        /// </summary>
        public ResetCutoffVoltagesPage()
        {
            InitializeComponent();
            LoadLanguageResources();
        }

        #endregion

        #region Overriden Functions

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Implementation Functions

        /// <summary>
        /// Returns the index of the following page, or -1 when no valid pair is chosen. With Custom
        /// checked the spin boxes always hold in-range values, so page 3 follows at once. Otherwise
        /// a combo selection is required: SelectedIndex -1 gives -1, and 0 gives 3.
        /// </summary>
        int GetNextPageIndex()
        {
            if (ckbCustom.Checked)
                return materialAndSetupPage;
            else
            {
                return (cmbStandardValues.SelectedIndex >= 0) ?
                    materialAndSetupPage : -1;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Custom and standard entry exclude each other, so enabling one input set disables the
        /// other. The next-page link and the owner's buttons are then refreshed.
        /// </summary>
        private void ckbCustom_CheckedChanged(object sender, EventArgs e)
        {
            bool custom = ckbCustom.Checked;
            cmbStandardValues.Enabled = !custom;
            nudReset.Enabled = nudCutoff.Enabled = custom;

            NextPage = GetNextPageIndex();
            UpdateOwnerControlState();
        }

        private void cmbStandardValues_SelectedIndexChanged(object sender, EventArgs e)
        {
            NextPage = GetNextPageIndex();
            UpdateOwnerControlState();
        }

        #endregion

        #region Overriden Functions (Cont)

        /// <summary>
        /// Clears the standard selection first, then checks Custom only when the document carries
        /// both voltages. The document values must lie within the spin boxes' ranges (reset 500 to
        /// 5000, cutoff 2 to 499), or the NumericUpDown setter throws.
        /// </summary>
        public override void SetupPage(DocumentHolder document)
        {
            cmbStandardValues.SelectedIndex = -1;
            if (document.HasResetVoltage && document.HasCutoffVoltage)
            {
                nudReset.Value = (decimal)document.ResetVoltage;
                nudCutoff.Value = (decimal)document.CutoffVoltage;
                ckbCustom.Checked = true;
            }
            else
                ckbCustom.Checked = false;
        }

        /// <summary>
        /// Takes the pair from the spin boxes when Custom is checked, and otherwise from the combo
        /// index mapped through the standard constants; index 1, for example, gives reset 1000 and
        /// cutoff 50. With no selection both values stay 0, and 0 is written.
        /// </summary>
        public override void SetupDocument(DocumentHolder document)
        {
            float reset = 0, cutoff = 0;

            if (!ckbCustom.Checked)
            {
                switch (cmbStandardValues.SelectedIndex)
                {
                    case standardReset1000Cutoff100:
                        reset = 1000;
                        cutoff = 100;
                        break;
                    case standardReset1000Cutoff50:
                        reset = 1000;
                        cutoff = 50;
                        break;
                    case standardReset1000Cutoff10:
                        reset = 1000;
                        cutoff = 10;
                        break;
                }
            }
            else
            {
                reset = (float)nudReset.Value;
                cutoff = (float)nudCutoff.Value;
            }

            document.ResetVoltage = reset;
            document.CutoffVoltage = cutoff;
        }
        #endregion

        #region Implementation Data

        /// <summary>
        /// Index of the following page in the SessionWizardForm page array. The three standard
        /// constants must match the order of the combo box items.
        /// </summary>
        const int materialAndSetupPage = 3;
        const int standardReset1000Cutoff100 = 0;
        const int standardReset1000Cutoff50 = 1;
        const int standardReset1000Cutoff10 = 2;

        #endregion

        private void InitializeComponent()
        {
            this.ckbCustom = new System.Windows.Forms.CheckBox();
            this.pnlControlHolder = new System.Windows.Forms.Panel();
            this.lblCutoffVolt = new System.Windows.Forms.Label();
            this.nudCutoff = new System.Windows.Forms.NumericUpDown();
            this.nudReset = new System.Windows.Forms.NumericUpDown();
            this.lblCutoff = new System.Windows.Forms.Label();
            this.lblReset = new System.Windows.Forms.Label();
            this.lblResetVolt = new System.Windows.Forms.Label();
            this.lblStandardValues = new System.Windows.Forms.Label();
            this.cmbStandardValues = new System.Windows.Forms.ComboBox();
            this.pnlControlHolder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudCutoff)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudReset)).BeginInit();
            this.SuspendLayout();
            // 
            // ckbCustom
            // 
            this.ckbCustom.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.ckbCustom.Location = new System.Drawing.Point(32, 16);
            this.ckbCustom.Name = "ckbCustom";
            this.ckbCustom.Size = new System.Drawing.Size(64, 16);
            this.ckbCustom.TabIndex = 0;
            this.ckbCustom.Text = "Custom";
            this.ckbCustom.CheckedChanged += new System.EventHandler(this.ckbCustom_CheckedChanged);
            // 
            // pnlControlHolder
            // 
            this.pnlControlHolder.BackColor = System.Drawing.SystemColors.ControlLight;
            this.pnlControlHolder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlControlHolder.Controls.Add(this.lblCutoffVolt);
            this.pnlControlHolder.Controls.Add(this.nudCutoff);
            this.pnlControlHolder.Controls.Add(this.nudReset);
            this.pnlControlHolder.Controls.Add(this.lblCutoff);
            this.pnlControlHolder.Controls.Add(this.lblReset);
            this.pnlControlHolder.Controls.Add(this.ckbCustom);
            this.pnlControlHolder.Controls.Add(this.lblResetVolt);
            this.pnlControlHolder.Location = new System.Drawing.Point(56, 88);
            this.pnlControlHolder.Name = "pnlControlHolder";
            this.pnlControlHolder.Size = new System.Drawing.Size(344, 80);
            this.pnlControlHolder.TabIndex = 2;
            // 
            // lblCutoffVolt
            // 
            this.lblCutoffVolt.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.lblCutoffVolt.Location = new System.Drawing.Point(288, 40);
            this.lblCutoffVolt.Name = "lblCutoffVolt";
            this.lblCutoffVolt.Size = new System.Drawing.Size(16, 16);
            this.lblCutoffVolt.TabIndex = 6;
            this.lblCutoffVolt.Text = "V";
            this.lblCutoffVolt.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // nudCutoff
            // 
            this.nudCutoff.Enabled = false;
            this.nudCutoff.Location = new System.Drawing.Point(216, 40);
            this.nudCutoff.Maximum = new decimal(new int[] {
            499,
            0,
            0,
            0});
            this.nudCutoff.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nudCutoff.Name = "nudCutoff";
            this.nudCutoff.Size = new System.Drawing.Size(64, 20);
            this.nudCutoff.TabIndex = 5;
            this.nudCutoff.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.nudCutoff.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // nudReset
            // 
            this.nudReset.Enabled = false;
            this.nudReset.Location = new System.Drawing.Point(216, 16);
            this.nudReset.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.nudReset.Minimum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.nudReset.Name = "nudReset";
            this.nudReset.Size = new System.Drawing.Size(64, 20);
            this.nudReset.TabIndex = 2;
            this.nudReset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.nudReset.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            // 
            // lblCutoff
            // 
            this.lblCutoff.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.lblCutoff.Location = new System.Drawing.Point(168, 40);
            this.lblCutoff.Name = "lblCutoff";
            this.lblCutoff.Size = new System.Drawing.Size(48, 16);
            this.lblCutoff.TabIndex = 4;
            this.lblCutoff.Text = "Cutoff:";
            this.lblCutoff.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lblReset
            // 
            this.lblReset.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.lblReset.Location = new System.Drawing.Point(168, 16);
            this.lblReset.Name = "lblReset";
            this.lblReset.Size = new System.Drawing.Size(48, 16);
            this.lblReset.TabIndex = 1;
            this.lblReset.Text = "Reset:";
            this.lblReset.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lblResetVolt
            // 
            this.lblResetVolt.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.lblResetVolt.Location = new System.Drawing.Point(288, 16);
            this.lblResetVolt.Name = "lblResetVolt";
            this.lblResetVolt.Size = new System.Drawing.Size(16, 16);
            this.lblResetVolt.TabIndex = 3;
            this.lblResetVolt.Text = "V";
            this.lblResetVolt.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lblStandardValues
            // 
            this.lblStandardValues.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.lblStandardValues.Location = new System.Drawing.Point(56, 32);
            this.lblStandardValues.Name = "lblStandardValues";
            this.lblStandardValues.Size = new System.Drawing.Size(216, 16);
            this.lblStandardValues.TabIndex = 0;
            this.lblStandardValues.Text = "Standard Reset and Cutoff Voltage Pairs:";
            this.lblStandardValues.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // cmbStandardValues
            // 
            this.cmbStandardValues.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbStandardValues.Items.AddRange(new object[] {
            "1000 V - 100 V",
            "1000 V - 50 V",
            "1000 V - 10 V"});
            this.cmbStandardValues.Location = new System.Drawing.Point(272, 32);
            this.cmbStandardValues.Name = "cmbStandardValues";
            this.cmbStandardValues.Size = new System.Drawing.Size(128, 21);
            this.cmbStandardValues.TabIndex = 1;
            this.cmbStandardValues.SelectedIndexChanged += new System.EventHandler(this.cmbStandardValues_SelectedIndexChanged);
            // 
            // ResetCutoffVoltagesPage
            // 
            this.Controls.Add(this.cmbStandardValues);
            this.Controls.Add(this.lblStandardValues);
            this.Controls.Add(this.pnlControlHolder);
            this.Name = "ResetCutoffVoltagesPage";
            this.Title = "Reset and Cutoff Voltages";
            this.pnlControlHolder.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudCutoff)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudReset)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Moves itself onto the UI thread with BeginInvoke when called from another thread. The
        /// combo items are rebuilt with the localized voltage unit, so the selected index is saved
        /// before Items.Clear and restored afterwards, keeping the chosen pair and its mapping in
        /// SetupDocument intact.
        /// </summary>
        public override void LoadLanguageResources()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(this.LoadLanguageResources));
                return;
            }
            this.lblStandardValues.Text = AutoAnalysis.RESET_CUTOFF;
            this.ckbCustom.Text = AutoAnalysis.CUSTOM;
            this.lblReset.Text = AutoAnalysis.RESET_CLN;
            this.lblCutoff.Text = AutoAnalysis.CUTOFF_CLN;
            this.lblResetVolt.Text = AutoAnalysis.VOLTAGE_ABBREVIATED;
            this.lblCutoffVolt.Text = AutoAnalysis.VOLTAGE_ABBREVIATED;
            var selIndex = this.cmbStandardValues.SelectedIndex;
            this.cmbStandardValues.Items.Clear();

            this.cmbStandardValues.Items.AddRange(new object[] {
            string.Format("1000 {0} - 100 {0}",AutoAnalysis.VOLTAGE_ABBREVIATED),
           string.Format("1000 {0} - 50 {0}",AutoAnalysis.VOLTAGE_ABBREVIATED),
            string.Format("1000 {0} - 10 {0}",AutoAnalysis.VOLTAGE_ABBREVIATED)});
            this.cmbStandardValues.SelectedIndex = selIndex;
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private Container components = null;

        private System.Windows.Forms.CheckBox ckbCustom;
        private System.Windows.Forms.Panel pnlControlHolder;
        private System.Windows.Forms.Label lblReset;
        private System.Windows.Forms.Label lblStandardValues;
        private System.Windows.Forms.ComboBox cmbStandardValues;
        private System.Windows.Forms.Label lblCutoff;
        private System.Windows.Forms.NumericUpDown nudReset;
        private System.Windows.Forms.NumericUpDown nudCutoff;
        private System.Windows.Forms.Label lblResetVolt;
        private System.Windows.Forms.Label lblCutoffVolt;
    }
}
