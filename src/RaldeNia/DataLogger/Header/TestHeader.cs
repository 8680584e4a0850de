/*
 * A WinForms user control that shows a read-only summary of one test document in a "Test
 * Information" group box, with fixed caption labels beside sunken value labels in two rows.
 * InitializeComponent builds the layout once, from the constructor. After that, SetHeader is the
 * only code that changes what is shown: it copies fields from a DocumentHolder into the value
 * labels, or blanks them all when passed null.
 */
namespace RaldeNia.DataLogger.Header {
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;

    using RaldeNia.DataLogger.Document;

    /// <summary>
    /// Summary description for TestHeader.
    /// </summary>
    public class TestHeader : System.Windows.Forms.UserControl {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.GroupBox gpbHeader;
        /// <summary>
        /// Each field ending in "Label" is a caption whose text is fixed in InitializeComponent,
        /// and the matching field without that suffix is the value box that SetHeader writes.
        /// </summary>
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

        public TestHeader() {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            // InitializeComponent never assigns components, so it stays null and this check keeps
            // Dispose from throwing; the child labels are still disposed through base.Dispose.
            if (disposing && ( components != null )) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code 
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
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
            this.gpbHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right));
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
            this.gpbHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gpbHeader.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gpbHeader.Location = new System.Drawing.Point(8, 0);
            this.gpbHeader.Name = "gpbHeader";
            this.gpbHeader.Size = new System.Drawing.Size(712, 80);
            this.gpbHeader.TabIndex = 0;
            this.gpbHeader.TabStop = false;
            this.gpbHeader.Text = "Test Information";
            // 
            // lblTimeStamp
            // 
            this.lblTimeStamp.BackColor = System.Drawing.SystemColors.Window;
            this.lblTimeStamp.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblTimeStamp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblTimeStamp.Location = new System.Drawing.Point(560, 48);
            this.lblTimeStamp.Name = "lblTimeStamp";
            this.lblTimeStamp.Size = new System.Drawing.Size(136, 16);
            this.lblTimeStamp.TabIndex = 15;
            this.lblTimeStamp.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblTimeStampLabel
            // 
            this.lblTimeStampLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblTimeStampLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTimeStampLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTimeStampLabel.Location = new System.Drawing.Point(488, 48);
            this.lblTimeStampLabel.Name = "lblTimeStampLabel";
            this.lblTimeStampLabel.Size = new System.Drawing.Size(72, 16);
            this.lblTimeStampLabel.TabIndex = 14;
            this.lblTimeStampLabel.Text = "Time Stamp:";
            this.lblTimeStampLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblStepCycles
            // 
            this.lblStepCycles.BackColor = System.Drawing.SystemColors.Window;
            this.lblStepCycles.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblStepCycles.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblStepCycles.ForeColor = System.Drawing.Color.DarkMagenta;
            this.lblStepCycles.Location = new System.Drawing.Point(640, 24);
            this.lblStepCycles.Name = "lblStepCycles";
            this.lblStepCycles.Size = new System.Drawing.Size(56, 16);
            this.lblStepCycles.TabIndex = 7;
            this.lblStepCycles.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblStepCyclesLabel
            // 
            this.lblStepCyclesLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblStepCyclesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStepCyclesLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblStepCyclesLabel.Location = new System.Drawing.Point(488, 24);
            this.lblStepCyclesLabel.Name = "lblStepCyclesLabel";
            this.lblStepCyclesLabel.Size = new System.Drawing.Size(112, 16);
            this.lblStepCyclesLabel.TabIndex = 6;
            this.lblStepCyclesLabel.Text = "Step/Volt [V] Cycles:";
            this.lblStepCyclesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCutoffVoltage
            // 
            this.lblCutoffVoltage.BackColor = System.Drawing.SystemColors.Window;
            this.lblCutoffVoltage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblCutoffVoltage.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblCutoffVoltage.ForeColor = System.Drawing.Color.DarkMagenta;
            this.lblCutoffVoltage.Location = new System.Drawing.Point(400, 48);
            this.lblCutoffVoltage.Name = "lblCutoffVoltage";
            this.lblCutoffVoltage.Size = new System.Drawing.Size(64, 16);
            this.lblCutoffVoltage.TabIndex = 13;
            this.lblCutoffVoltage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblResetVoltage
            // 
            this.lblResetVoltage.BackColor = System.Drawing.SystemColors.Window;
            this.lblResetVoltage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblResetVoltage.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblResetVoltage.ForeColor = System.Drawing.Color.DarkMagenta;
            this.lblResetVoltage.Location = new System.Drawing.Point(400, 24);
            this.lblResetVoltage.Name = "lblResetVoltage";
            this.lblResetVoltage.Size = new System.Drawing.Size(64, 16);
            this.lblResetVoltage.TabIndex = 5;
            this.lblResetVoltage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblCutofVoltegeLabel
            // 
            this.lblCutofVoltegeLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblCutofVoltegeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCutofVoltegeLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblCutofVoltegeLabel.Location = new System.Drawing.Point(320, 48);
            this.lblCutofVoltegeLabel.Name = "lblCutofVoltegeLabel";
            this.lblCutofVoltegeLabel.Size = new System.Drawing.Size(80, 16);
            this.lblCutofVoltegeLabel.TabIndex = 12;
            this.lblCutofVoltegeLabel.Text = "Cutoff Voltage:";
            this.lblCutofVoltegeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblResetVoltageLabel
            // 
            this.lblResetVoltageLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblResetVoltageLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblResetVoltageLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblResetVoltageLabel.Location = new System.Drawing.Point(320, 24);
            this.lblResetVoltageLabel.Name = "lblResetVoltageLabel";
            this.lblResetVoltageLabel.Size = new System.Drawing.Size(80, 16);
            this.lblResetVoltageLabel.TabIndex = 4;
            this.lblResetVoltageLabel.Text = "Reset Voltage:";
            this.lblResetVoltageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblRightTrimmed
            // 
            this.lblRightTrimmed.BackColor = System.Drawing.SystemColors.Window;
            this.lblRightTrimmed.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblRightTrimmed.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblRightTrimmed.ForeColor = System.Drawing.Color.DarkMagenta;
            this.lblRightTrimmed.Location = new System.Drawing.Point(240, 48);
            this.lblRightTrimmed.Name = "lblRightTrimmed";
            this.lblRightTrimmed.Size = new System.Drawing.Size(56, 16);
            this.lblRightTrimmed.TabIndex = 11;
            this.lblRightTrimmed.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblLeftTrimmed
            // 
            this.lblLeftTrimmed.BackColor = System.Drawing.SystemColors.Window;
            this.lblLeftTrimmed.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblLeftTrimmed.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblLeftTrimmed.ForeColor = System.Drawing.Color.DarkMagenta;
            this.lblLeftTrimmed.Location = new System.Drawing.Point(240, 24);
            this.lblLeftTrimmed.Name = "lblLeftTrimmed";
            this.lblLeftTrimmed.Size = new System.Drawing.Size(56, 16);
            this.lblLeftTrimmed.TabIndex = 3;
            this.lblLeftTrimmed.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblRightTrimmedLabel
            // 
            this.lblRightTrimmedLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblRightTrimmedLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRightTrimmedLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblRightTrimmedLabel.Location = new System.Drawing.Point(152, 48);
            this.lblRightTrimmedLabel.Name = "lblRightTrimmedLabel";
            this.lblRightTrimmedLabel.Size = new System.Drawing.Size(88, 16);
            this.lblRightTrimmedLabel.TabIndex = 10;
            this.lblRightTrimmedLabel.Text = "Right trimmed at:";
            this.lblRightTrimmedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblLeftTrimmedLabel
            // 
            this.lblLeftTrimmedLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblLeftTrimmedLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLeftTrimmedLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblLeftTrimmedLabel.Location = new System.Drawing.Point(152, 24);
            this.lblLeftTrimmedLabel.Name = "lblLeftTrimmedLabel";
            this.lblLeftTrimmedLabel.Size = new System.Drawing.Size(88, 16);
            this.lblLeftTrimmedLabel.TabIndex = 2;
            this.lblLeftTrimmedLabel.Text = "Left trimmed at:";
            this.lblLeftTrimmedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTestType
            // 
            this.lblTestType.BackColor = System.Drawing.SystemColors.Window;
            this.lblTestType.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblTestType.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblTestType.ForeColor = System.Drawing.Color.DarkMagenta;
            this.lblTestType.Location = new System.Drawing.Point(56, 24);
            this.lblTestType.Name = "lblTestType";
            this.lblTestType.Size = new System.Drawing.Size(72, 16);
            this.lblTestType.TabIndex = 1;
            this.lblTestType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblStatus
            // 
            this.lblStatus.BackColor = System.Drawing.SystemColors.Window;
            this.lblStatus.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblStatus.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblStatus.ForeColor = System.Drawing.Color.DarkMagenta;
            this.lblStatus.Location = new System.Drawing.Point(56, 48);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(72, 16);
            this.lblStatus.TabIndex = 9;
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTestTypeLabel
            // 
            this.lblTestTypeLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblTestTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTestTypeLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTestTypeLabel.Location = new System.Drawing.Point(16, 24);
            this.lblTestTypeLabel.Name = "lblTestTypeLabel";
            this.lblTestTypeLabel.Size = new System.Drawing.Size(40, 16);
            this.lblTestTypeLabel.TabIndex = 0;
            this.lblTestTypeLabel.Text = "Type:";
            this.lblTestTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblStatusLabel
            // 
            this.lblStatusLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblStatusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatusLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblStatusLabel.Location = new System.Drawing.Point(16, 48);
            this.lblStatusLabel.Name = "lblStatusLabel";
            this.lblStatusLabel.Size = new System.Drawing.Size(40, 16);
            this.lblStatusLabel.TabIndex = 8;
            this.lblStatusLabel.Text = "Status:";
            this.lblStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TestHeader
            // 
            this.Controls.Add(this.gpbHeader);
            this.Name = "TestHeader";
            this.Size = new System.Drawing.Size(728, 88);
            this.gpbHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Refreshes all eight value labels from the document; call it again whenever the shown
        /// document or its fields change.
        /// </summary>
        public void SetHeader(DocumentHolder document) {
            if (document != null) {
                // Any type other than Base or Decay shows "VoltageGen", and any status not matched
                // in the next line shows "Processed".
                lblTestType.Text      = (document.Type == DocumentType.Base)  ? "General" : ((document.Type == DocumentType.Decay) ? "Decay" : "VoltageGen");
                lblStatus.Text        = (document.Status == DocumentStatus.Incomplete) ? "Incomplete" : ((document.Status == DocumentStatus.Edited) ? "Edited" : ((document.Status == DocumentStatus.Analyzed) ? "Analyzed" : "Processed"));

                // The offset is divided by 1000 and printed with three decimals, so an offset of
                // 12345 shows as "12.345".
                lblLeftTrimmed.Text   = (document.IsLeftTrimmed)   ? string.Format("{0:N3}", ((float)document.TrimLeftOffset)  / 1000.0F) : string.Empty;
                lblRightTrimmed.Text  = (document.IsRightTrimmed)  ? string.Format("{0:N3}", ((float)document.TrimRightOffset) / 1000.0F) : string.Empty;
                lblResetVoltage.Text  = (document.HasResetVoltage) ? document.ResetVoltage.ToString()   : string.Empty;
                lblCutoffVoltage.Text = (document.HasCutoffVoltage) ? document.CutoffVoltage.ToString() : string.Empty;
                // The start time stamp appears for every status except Incomplete.
                lblTimeStamp.Text     = (document.Status != DocumentStatus.Incomplete) ? document.StartTimeStamp.ToString() : string.Empty;
                lblStepCycles.Text    = (document.HasStepCycles)   ? document.StepCycles.ToString()     : string.Empty;
            }
            else {
                // Clearing every value label keeps a previous document's values from staying on
                // screen.
                lblTestType.Text      = string.Empty;
                lblStatus.Text        = string.Empty;
                lblLeftTrimmed.Text   = string.Empty;
                lblRightTrimmed.Text  = string.Empty;
                lblResetVoltage.Text  = string.Empty;
                lblCutoffVoltage.Text = string.Empty;
                lblTimeStamp.Text     = string.Empty;
                lblStepCycles.Text    = string.Empty;
            }
        }
    }
}
