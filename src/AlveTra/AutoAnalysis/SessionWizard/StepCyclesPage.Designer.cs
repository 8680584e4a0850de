using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using AlveTra.AutoAnalysis.Document;

namespace AlveTra.AutoAnalysis.SessionWizard
{
	/// <summary>
	/// Intermediate base class so the designer can open the page through a non-abstract type.
	/// </summary>
	public class StepCyclesPageDesignable : SessionWizardPage
	{
		public StepCyclesPageDesignable()
		{
		}
	}

	public class StepCyclesPage : StepCyclesPageDesignable
	{
		private System.Windows.Forms.Label lblAnticipatedSteps;
        private System.Windows.Forms.NumericUpDown nudAnticipatedSteps;
		private System.ComponentModel.Container components = null;
        internal short defaultStepCycles = 20;

		public StepCyclesPage()
		{
			InitializeComponent();
			LoadLanguageResources();
			NextPage = 3;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

        public override void SetupPage(DocumentHolder document)
        {
            nudAnticipatedSteps.Value = document.HasStepCycles ? document.StepCycles : defaultStepCycles;
        }

        public override void SetupDocument(DocumentHolder document)
        {
            document.StepCycles = (short)nudAnticipatedSteps.Value;
            document.ResetVoltage = float.NaN;
            document.CutoffVoltage = float.NaN;
        }

        public override void LoadLanguageResources()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((Action)LoadLanguageResources);
                return;
            }
            lblAnticipatedSteps.Text = AutoAnalysis.NUMBER_STEP_CYCLES;
        }

		#region Component Designer generated code
			
		
		private void InitializeComponent()
		{
			this.lblAnticipatedSteps = new System.Windows.Forms.Label();
			this.nudAnticipatedSteps = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.nudAnticipatedSteps)).BeginInit();
			this.SuspendLayout();
			// 
			// lblAnticipatedSteps
			// 
			this.lblAnticipatedSteps.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.lblAnticipatedSteps.Location = new System.Drawing.Point(104, 88);
			this.lblAnticipatedSteps.Name = "lblAnticipatedSteps";
			this.lblAnticipatedSteps.Size = new System.Drawing.Size(184, 16);
			this.lblAnticipatedSteps.TabIndex = 0;
			this.lblAnticipatedSteps.Text = "Number of Anticipated Step Cycles:";
			this.lblAnticipatedSteps.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// nudAnticipatedSteps
			// 
			this.nudAnticipatedSteps.Location = new System.Drawing.Point(288, 88);
			this.nudAnticipatedSteps.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
			this.nudAnticipatedSteps.Name = "nudAnticipatedSteps";
			this.nudAnticipatedSteps.Size = new System.Drawing.Size(48, 20);
			this.nudAnticipatedSteps.TabIndex = 1;
			this.nudAnticipatedSteps.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.nudAnticipatedSteps.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
			// 
			// StepCyclesPage
			// 
			this.Controls.Add(this.nudAnticipatedSteps);
			this.Controls.Add(this.lblAnticipatedSteps);
            this.Name = "StepCyclesPage";
            this.Title = "Step Cycles";
            ((System.ComponentModel.ISupportInitialize)(this.nudAnticipatedSteps)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
