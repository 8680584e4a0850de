using System;
using System.Drawing;
using System.Windows.Forms;

using AlveTra.AutoAnalysis.Document;

namespace AlveTra.AutoAnalysis.SessionWizard
{
	/// <summary>
	/// First wizard page: the test type, which picks the pages that follow.
	/// </summary>
	public class TestTypePage : SessionWizardPage
	{
		private Label lblTestType;
		private ComboBox cmbTestType;

		public TestTypePage()
		{
			InitializeComponent();
			LoadLanguageResources();
			cmbTestType.SelectedIndex = (int)DocumentType.General;
		}

		private void InitializeComponent()
		{
			lblTestType = new Label();
			cmbTestType = new ComboBox();
			SuspendLayout();
			lblTestType.Location = new Point(104, 88);
			lblTestType.Size = new Size(96, 16);
			lblTestType.TextAlign = ContentAlignment.BottomLeft;
			cmbTestType.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbTestType.Location = new Point(200, 86);
			cmbTestType.Size = new Size(160, 21);
			cmbTestType.SelectedIndexChanged += new EventHandler(cmbTestType_SelectedIndexChanged);
			Controls.Add(cmbTestType);
			Controls.Add(lblTestType);
			Name = "TestTypePage";
			Title = "Test Type";
			ResumeLayout(false);
		}

		/// <summary>
		/// Voltage generation goes on to the step cycles, decay to the reset and cutoff voltages,
		/// a general test straight to the material and setup.
		/// </summary>
		private void cmbTestType_SelectedIndexChanged(object sender, EventArgs e)
		{
			switch ((DocumentType)cmbTestType.SelectedIndex)
			{
				case DocumentType.VoltageGen:
					NextPage = SessionWizardForm.stepCyclesPage;
					break;
				case DocumentType.Decay:
					NextPage = SessionWizardForm.resetCutoffVoltagesPage;
					break;
				default:
					NextPage = SessionWizardForm.materialAndSetupPage_;
					break;
			}
			UpdateOwnerControlState();
		}

		public override void SetupPage(DocumentHolder document)
		{
			cmbTestType.SelectedIndex = document.Type == DocumentType.None ? (int)DocumentType.General : (int)document.Type;
		}

		public override void SetupDocument(DocumentHolder document)
		{
			document.Type = (DocumentType)cmbTestType.SelectedIndex;
		}

		public override void LoadLanguageResources()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new Action(LoadLanguageResources));
				return;
			}
			int index = cmbTestType.SelectedIndex;
			lblTestType.Text = AutoAnalysis.TEST_TYPE;
			cmbTestType.Items.Clear();
			// In DocumentType's order, so an item's index is its type.
			cmbTestType.Items.AddRange(new object[] { AutoAnalysis.GENERAL_TEST, AutoAnalysis.VOLTAGE_GEN_TEST, AutoAnalysis.DECAY_TEST });
			cmbTestType.SelectedIndex = index;
		}
	}
}
