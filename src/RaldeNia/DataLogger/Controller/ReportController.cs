/*
 * Lists the reports available for the loaded document's type and passes the user's choice to
 * MainForm.OnDisplayReport as a list index. AdjustControlState must run whenever a document is
 * loaded, since it rebuilds the list and selects that document's current report.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using AlveTra.AutoAnalysis.Document;

namespace AlveTra.AutoAnalysis.Controller
{
	public class ReportController : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// True only while AdjustControlState refills the list, so selection changes made by code
		/// are not forwarded as user choices.
		/// </summary>
		private bool _switching=false;
		private System.Windows.Forms.ListBox lsbReports;
		private System.ComponentModel.Container components = null;

		public ReportController()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null ) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.lsbReports = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// lsbReports
			// 
			this.lsbReports.Location = new System.Drawing.Point(8, 8);
			this.lsbReports.Name = "lsbReports";
			this.lsbReports.Size = new System.Drawing.Size(160, 134);
			this.lsbReports.TabIndex = 0;
			this.lsbReports.SelectedIndexChanged += new System.EventHandler(this.lsbReports_SelectedIndexChanged);
			// 
			// ReportController
			// 
			this.Controls.Add(this.lsbReports);
			this.Name = "ReportController";
			this.Size = new System.Drawing.Size(176, 392);
			this.ResumeLayout(false);

		}

		private void lsbReports_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The raw index is forwarded, so each number's meaning depends on the order of the Add
			// calls in AdjustControlState.
			if(_switching==false)
				MainForm.OnDisplayReport(lsbReports.SelectedIndex);
		}

		internal void AdjustControlState(DocumentHolder document)
		{
			_switching=true;
			lsbReports.Items.Clear();
			// A document type matching no case leaves the list empty.
			switch(document.Type)
			{
				case DocumentType.VoltageGen:
					// Insertion order sets the index, so for this type index 3 is "Voltage Test".
					lsbReports.Items.Add("Body Voltage Test");
					lsbReports.Items.Add("Body Voltage Analysis (Abs)");
					lsbReports.Items.Add("Body Voltage Analysis");
					lsbReports.Items.Add("Voltage Test");
					lsbReports.Items.Add("Voltage Analysis (Abs)");
					lsbReports.Items.Add("Voltage Analysis");
					break;

				case DocumentType.Decay:
					lsbReports.Items.Add("Decay Test");
					lsbReports.Items.Add("Decay Analysis");
					lsbReports.Items.Add("Decay Test (assembled)");
					lsbReports.Items.Add("Decay Analysis (assembled)");
					break;

				case DocumentType.General:
					lsbReports.Items.Add("General Test");
					lsbReports.Items.Add("General Test Summary");
					break;
			}

			// The guard raised above also ignores the SelectedIndexChanged fired by setting
			// SelectedIndex; loading a document then selects its current report without asking the
			// main window to display it.
			lsbReports.SelectedIndex=document.ReportViewer.CurrentReport;
			_switching=false;
		}
	}
}
