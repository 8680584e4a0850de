/*
 * A Windows Forms user control that shows a read-only summary of one test document inside a group
 * box, with captions taken from localized resource strings and values taken from a DocumentHolder.
 * The constructor builds the child controls and then loads the captions. LoadLanguageResources can
 * be called again later to relabel the control, and it moves itself onto the UI thread when
 * needed. SetHeader fills the value labels from a document, or clears them when given null.
 * SetHeader has no thread check of its own, so callers must invoke it on the UI thread.
 */
namespace AlveTra.AutoAnalysis.Header
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;

    using AlveTra.AutoAnalysis.Document;

    public class TestHeader : System.Windows.Forms.UserControl
    {
        public void LoadLanguageResources()
        {
            // When called from a worker thread, the method reposts itself with BeginInvoke. That
            // call is asynchronous, so the captions change only after the caller has returned.
            if (InvokeRequired)
            {
                this.BeginInvoke(new Action(LoadLanguageResources));
                // Without this return, the code below would also run on the calling thread and
                // touch controls it does not own.
                return;
            }

            // This replaces the designer's fixed group box caption with the localized text.
            this.gpbHeader.Text = AutoAnalysis.TEST_INFO;
            this.lblTestTypeLabel.Text = AutoAnalysis.TYPE_CLN;
            this.lblStatusLabel.Text = AutoAnalysis.STATUS_CLN;
            this.lblLeftTrimmedLabel.Text = AutoAnalysis.LEFT_TRIMMED_AT_CLN;
            this.lblRightTrimmedLabel.Text = AutoAnalysis.RIGHT_TRIMMED_AT_CLN;
            this.lblResetVoltageLabel.Text = AutoAnalysis.RESET_VOLTAGE_CLN;
            this.lblCutofVoltegeLabel.Text = AutoAnalysis.CUTOFF_VOLTAGE_CLN;
            this.lblStepCyclesLabel.Text = AutoAnalysis.STEP_VOLT_CYCLES_CLN;
            this.lblTimeStampLabel.Text = AutoAnalysis.TIME_STAMP_CLN;
        }

        public TestHeader()
        {
            InitializeComponent();

            // This must run after InitializeComponent, because the label fields are null until
            // that method creates them.
            LoadLanguageResources();
        }

        /// <summary>
        /// The designer container is disposed only on an explicit dispose; the base class then
        /// releases the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        public void SetHeader(DocumentHolder document)
        {
            if (document != null)
            {
                // Only General and Decay are matched by name, so any other type value is shown as
                // "VoltageGen". Unlike the captions, these value strings are fixed English text.
                this.lblTestType.Text = document.Type == DocumentType.General ? "General" : document.Type == DocumentType.Decay ? "Decay" : "VoltageGen";
                // Three statuses are matched, and any other status falls through to "Processed".
                this.lblStatus.Text = document.Status == DocumentStatus.Incomplete ? "Incomplete" : document.Status == DocumentStatus.Edited ? "Edited" : document.Status == DocumentStatus.Analyzed ? "Analyzed" : "Processed";
                // The offset is divided by 1000 as a float and formatted with three decimals in
                // the current culture. For example, an offset of 12345 shows as "12.345" under an
                // English culture. When the document is not trimmed, the field is left blank.
                this.lblLeftTrimmed.Text = document.IsLeftTrimmed ? string.Format("{0:N3}", document.TrimLeftOffset / 1000f) : string.Empty;
                this.lblRightTrimmed.Text = document.IsRightTrimmed ? string.Format("{0:N3}", document.TrimRightOffset / 1000f) : string.Empty;
                this.lblResetVoltage.Text = document.HasResetVoltage ? document.ResetVoltage.ToString() : string.Empty;
                this.lblCutoffVoltage.Text = document.HasCutoffVoltage ? document.CutoffVoltage.ToString() : string.Empty;
                // No timestamp is shown while the document's status is still Incomplete.
                this.lblTimeStamp.Text = document.Status != DocumentStatus.Incomplete ? document.StartTimeStamp.ToString() : string.Empty;
                this.lblStepCycles.Text = document.HasStepCycles ? document.StepCycles.ToString() : string.Empty;
            }
            else
            {
                // A null document clears only the value fields; the captions stay as they are.
                this.lblTestType.Text = string.Empty;
                this.lblStatus.Text = string.Empty;
                this.lblLeftTrimmed.Text = string.Empty;
                this.lblRightTrimmed.Text = string.Empty;
                this.lblResetVoltage.Text = string.Empty;
                this.lblCutoffVoltage.Text = string.Empty;
                this.lblTimeStamp.Text = string.Empty;
                this.lblStepCycles.Text = string.Empty;
            }
        }

        #region Component Designer generated code

        private System.Windows.Forms.GroupBox gpbHeader;
        private System.Windows.Forms.Label lblStatusLabel;
        private System.Windows.Forms.Label lblTestTypeLabel;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblTestType;
        private System.Windows.Forms.Label lblLeftTrimmedLabel;
        private System.Windows.Forms.Label lblRightTrimmedLabel;
        private System.Windows.Forms.Label lblLeftTrimmed;
        private System.Windows.Forms.Label lblRightTrimmed;
        private System.Windows.Forms.Label lblResetVoltageLabel;
        private System.Windows.Forms.Label lblCutofVoltegeLabel;
        private System.Windows.Forms.Label lblResetVoltage;
        private System.Windows.Forms.Label lblCutoffVoltage;
        private System.Windows.Forms.Label lblStepCyclesLabel;
        private System.Windows.Forms.Label lblStepCycles;
        private System.Windows.Forms.Label lblTimeStampLabel;
        private System.Windows.Forms.Label lblTimeStamp;
        /// <summary>
        /// InitializeComponent never assigns this field, so it stays null and the null check in
        /// Dispose skips it.
        /// </summary>
        private System.ComponentModel.Container components;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gpbHeader = new System.Windows.Forms.GroupBox();
            this.lblTimeStamp = new System.Windows.Forms.Label();
            this.lblTimeStampLabel = new System.Windows.Forms.Label();
            this.lblStepCycles = new System.Windows.Forms.Label();
            this.lblStepCyclesLabel = new System.Windows.Forms.Label();
            this.lblCutoffVoltage = new System.Windows.Forms.Label();
            this.lblResetVoltage = new System.Windows.Forms.Label();
            this.lblCutofVoltegeLabel = new System.Windows.Forms.Label();
            this.lblResetVoltageLabel = new System.Windows.Forms.Label();
            this.lblRightTrimmed = new System.Windows.Forms.Label();
            this.lblLeftTrimmed = new System.Windows.Forms.Label();
            this.lblRightTrimmedLabel = new System.Windows.Forms.Label();
            this.lblLeftTrimmedLabel = new System.Windows.Forms.Label();
            this.lblTestType = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblTestTypeLabel = new System.Windows.Forms.Label();
            this.lblStatusLabel = new System.Windows.Forms.Label();
            this.gpbHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // gpbHeader
            // 
            this.gpbHeader.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
            		| AnchorStyles.Left) 
            		| AnchorStyles.Right));
            this.gpbHeader.Controls.Add(this.lblTimeStamp);
            this.gpbHeader.Controls.Add(this.lblTimeStampLabel);
            this.gpbHeader.Controls.Add(this.lblStepCycles);
            this.gpbHeader.Controls.Add(this.lblStepCyclesLabel);
            this.gpbHeader.Controls.Add(this.lblCutoffVoltage);
            this.gpbHeader.Controls.Add(this.lblResetVoltage);
            this.gpbHeader.Controls.Add(this.lblCutofVoltegeLabel);
            this.gpbHeader.Controls.Add(this.lblResetVoltageLabel);
            this.gpbHeader.Controls.Add(this.lblRightTrimmed);
            this.gpbHeader.Controls.Add(this.lblLeftTrimmed);
            this.gpbHeader.Controls.Add(this.lblRightTrimmedLabel);
            this.gpbHeader.Controls.Add(this.lblLeftTrimmedLabel);
            this.gpbHeader.Controls.Add(this.lblTestType);
            this.gpbHeader.Controls.Add(this.lblStatus);
            this.gpbHeader.Controls.Add(this.lblTestTypeLabel);
            this.gpbHeader.Controls.Add(this.lblStatusLabel);
            this.gpbHeader.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gpbHeader.Location = new System.Drawing.Point(8, 0);
            this.gpbHeader.Name = "gpbHeader";
            this.gpbHeader.Size = new System.Drawing.Size(913, 80);
            this.gpbHeader.TabIndex = 0;
            this.gpbHeader.TabStop = false;
            this.gpbHeader.Text = "Test Information";
            // 
            // lblTimeStamp
            // 
            this.lblTimeStamp.BackColor = System.Drawing.SystemColors.Window;
            this.lblTimeStamp.BorderStyle = BorderStyle.Fixed3D;
            this.lblTimeStamp.Location = new System.Drawing.Point(723, 48);
            this.lblTimeStamp.Name = "lblTimeStamp";
            this.lblTimeStamp.Size = new System.Drawing.Size(149, 16);
            this.lblTimeStamp.TabIndex = 15;
            this.lblTimeStamp.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblTimeStampLabel
            // 
            this.lblTimeStampLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblTimeStampLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTimeStampLabel.Location = new System.Drawing.Point(629, 48);
            this.lblTimeStampLabel.Name = "lblTimeStampLabel";
            this.lblTimeStampLabel.Size = new System.Drawing.Size(94, 16);
            this.lblTimeStampLabel.TabIndex = 14;
            this.lblTimeStampLabel.Text = "Time Stamp:";
            this.lblTimeStampLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblStepCycles
            // 
            this.lblStepCycles.BackColor = System.Drawing.SystemColors.Window;
            this.lblStepCycles.BorderStyle = BorderStyle.Fixed3D;
            this.lblStepCycles.ForeColor = Color.DarkMagenta;
            this.lblStepCycles.Location = new System.Drawing.Point(803, 24);
            this.lblStepCycles.Name = "lblStepCycles";
            this.lblStepCycles.Size = new System.Drawing.Size(69, 16);
            this.lblStepCycles.TabIndex = 7;
            this.lblStepCycles.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblStepCyclesLabel
            // 
            this.lblStepCyclesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblStepCyclesLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblStepCyclesLabel.Location = new System.Drawing.Point(629, 24);
            this.lblStepCyclesLabel.Name = "lblStepCyclesLabel";
            this.lblStepCyclesLabel.Size = new System.Drawing.Size(134, 16);
            this.lblStepCyclesLabel.TabIndex = 6;
            this.lblStepCyclesLabel.Text = "Step/Volt [V] Cycles:";
            this.lblStepCyclesLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblCutoffVoltage
            // 
            this.lblCutoffVoltage.BackColor = System.Drawing.SystemColors.Window;
            this.lblCutoffVoltage.BorderStyle = BorderStyle.Fixed3D;
            this.lblCutoffVoltage.ForeColor = Color.DarkMagenta;
            this.lblCutoffVoltage.Location = new System.Drawing.Point(528, 48);
            this.lblCutoffVoltage.Name = "lblCutoffVoltage";
            this.lblCutoffVoltage.Size = new System.Drawing.Size(77, 16);
            this.lblCutoffVoltage.TabIndex = 13;
            this.lblCutoffVoltage.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblResetVoltage
            // 
            this.lblResetVoltage.BackColor = System.Drawing.SystemColors.Window;
            this.lblResetVoltage.BorderStyle = BorderStyle.Fixed3D;
            this.lblResetVoltage.ForeColor = Color.DarkMagenta;
            this.lblResetVoltage.Location = new System.Drawing.Point(528, 24);
            this.lblResetVoltage.Name = "lblResetVoltage";
            this.lblResetVoltage.Size = new System.Drawing.Size(77, 16);
            this.lblResetVoltage.TabIndex = 5;
            this.lblResetVoltage.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblCutofVoltegeLabel
            // 
            this.lblCutofVoltegeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblCutofVoltegeLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblCutofVoltegeLabel.Location = new System.Drawing.Point(396, 48);
            this.lblCutofVoltegeLabel.Name = "lblCutofVoltegeLabel";
            this.lblCutofVoltegeLabel.Size = new System.Drawing.Size(134, 16);
            this.lblCutofVoltegeLabel.TabIndex = 12;
            this.lblCutofVoltegeLabel.Text = "Cutoff Voltage:";
            this.lblCutofVoltegeLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblResetVoltageLabel
            // 
            this.lblResetVoltageLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblResetVoltageLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblResetVoltageLabel.Location = new System.Drawing.Point(396, 24);
            this.lblResetVoltageLabel.Name = "lblResetVoltageLabel";
            this.lblResetVoltageLabel.Size = new System.Drawing.Size(134, 16);
            this.lblResetVoltageLabel.TabIndex = 4;
            this.lblResetVoltageLabel.Text = "Reset Voltage:";
            this.lblResetVoltageLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblRightTrimmed
            // 
            this.lblRightTrimmed.BackColor = System.Drawing.SystemColors.Window;
            this.lblRightTrimmed.BorderStyle = BorderStyle.Fixed3D;
            this.lblRightTrimmed.ForeColor = Color.DarkMagenta;
            this.lblRightTrimmed.Location = new System.Drawing.Point(306, 48);
            this.lblRightTrimmed.Name = "lblRightTrimmed";
            this.lblRightTrimmed.Size = new System.Drawing.Size(69, 16);
            this.lblRightTrimmed.TabIndex = 11;
            this.lblRightTrimmed.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblLeftTrimmed
            // 
            this.lblLeftTrimmed.BackColor = System.Drawing.SystemColors.Window;
            this.lblLeftTrimmed.BorderStyle = BorderStyle.Fixed3D;
            this.lblLeftTrimmed.ForeColor = Color.DarkMagenta;
            this.lblLeftTrimmed.Location = new System.Drawing.Point(306, 24);
            this.lblLeftTrimmed.Name = "lblLeftTrimmed";
            this.lblLeftTrimmed.Size = new System.Drawing.Size(69, 16);
            this.lblLeftTrimmed.TabIndex = 3;
            this.lblLeftTrimmed.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblRightTrimmedLabel
            // 
            this.lblRightTrimmedLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblRightTrimmedLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblRightTrimmedLabel.Location = new System.Drawing.Point(173, 48);
            this.lblRightTrimmedLabel.Name = "lblRightTrimmedLabel";
            this.lblRightTrimmedLabel.Size = new System.Drawing.Size(135, 16);
            this.lblRightTrimmedLabel.TabIndex = 10;
            this.lblRightTrimmedLabel.Text = "Right trimmed at:";
            this.lblRightTrimmedLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblLeftTrimmedLabel
            // 
            this.lblLeftTrimmedLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblLeftTrimmedLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblLeftTrimmedLabel.Location = new System.Drawing.Point(173, 24);
            this.lblLeftTrimmedLabel.Name = "lblLeftTrimmedLabel";
            this.lblLeftTrimmedLabel.Size = new System.Drawing.Size(135, 16);
            this.lblLeftTrimmedLabel.TabIndex = 2;
            this.lblLeftTrimmedLabel.Text = "Left trimmed at:";
            this.lblLeftTrimmedLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblTestType
            // 
            this.lblTestType.BackColor = System.Drawing.SystemColors.Window;
            this.lblTestType.BorderStyle = BorderStyle.Fixed3D;
            this.lblTestType.ForeColor = Color.DarkMagenta;
            this.lblTestType.Location = new System.Drawing.Point(73, 24);
            this.lblTestType.Name = "lblTestType";
            this.lblTestType.Size = new System.Drawing.Size(85, 16);
            this.lblTestType.TabIndex = 1;
            this.lblTestType.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblStatus
            // 
            this.lblStatus.BackColor = System.Drawing.SystemColors.Window;
            this.lblStatus.BorderStyle = BorderStyle.Fixed3D;
            this.lblStatus.ForeColor = Color.DarkMagenta;
            this.lblStatus.Location = new System.Drawing.Point(73, 48);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(85, 16);
            this.lblStatus.TabIndex = 9;
            this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblTestTypeLabel
            // 
            this.lblTestTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblTestTypeLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTestTypeLabel.Location = new System.Drawing.Point(11, 24);
            this.lblTestTypeLabel.Name = "lblTestTypeLabel";
            this.lblTestTypeLabel.Size = new System.Drawing.Size(62, 16);
            this.lblTestTypeLabel.TabIndex = 0;
            this.lblTestTypeLabel.Text = "Type:";
            this.lblTestTypeLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblStatusLabel
            // 
            this.lblStatusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblStatusLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblStatusLabel.Location = new System.Drawing.Point(11, 48);
            this.lblStatusLabel.Name = "lblStatusLabel";
            this.lblStatusLabel.Size = new System.Drawing.Size(62, 16);
            this.lblStatusLabel.TabIndex = 8;
            this.lblStatusLabel.Text = "Status:";
            this.lblStatusLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // TestHeader
            // 
            this.Controls.Add(this.gpbHeader);
            this.Name = "TestHeader";
            this.Size = new System.Drawing.Size(929, 88);
            this.gpbHeader.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
