/*
 * Registration dialog that fills the user and company names from MainForm. The user can edit the
 * names, or tick a box that disables both text fields. On OK the choice is written to
 * MainForm.Settings, and given names are also written to the registry.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlveTra.AutoAnalysis
{
	/// <summary>
	/// Registration reminder: asks for the user and company names, or to leave them blank and
	/// not ask again.
	/// </summary>
	public class MissingRegInfo : Form
	{
		private Label lblInfo;
		private Label lblUserName;
		private TextBox txbUserName;
		private Label lblCompanyName;
		private TextBox txbCompanyName;
		private CheckBox chbLeaveBlank;
		private Button btnOk;
		private Button btnCancel;

		public MissingRegInfo()
		{
			InitializeComponent();
			LoadLanguageResources();
			// The fields are filled after the captions are loaded. These are the values the user
			// sees and edits.
			txbUserName.Text = MainForm.GetUserName();
			txbCompanyName.Text = MainForm.GetCompanyName();
		}

		private void InitializeComponent()
		{
			lblInfo = new Label();
			lblUserName = new Label();
			txbUserName = new TextBox();
			lblCompanyName = new Label();
			txbCompanyName = new TextBox();
			chbLeaveBlank = new CheckBox();
			btnOk = new Button();
			btnCancel = new Button();
			SuspendLayout();
			lblInfo.Location = new Point(12, 12);
			lblInfo.Size = new Size(360, 32);
			lblUserName.Location = new Point(12, 56);
			lblUserName.Size = new Size(120, 20);
			txbUserName.Location = new Point(136, 54);
			txbUserName.Size = new Size(236, 20);
			lblCompanyName.Location = new Point(12, 86);
			lblCompanyName.Size = new Size(120, 20);
			txbCompanyName.Location = new Point(136, 84);
			txbCompanyName.Size = new Size(236, 20);
			chbLeaveBlank.Location = new Point(12, 116);
			chbLeaveBlank.Size = new Size(360, 20);
			chbLeaveBlank.CheckedChanged += delegate
			{
				txbUserName.Enabled = txbCompanyName.Enabled = !chbLeaveBlank.Checked;
			};
			btnOk.DialogResult = DialogResult.OK;
			btnOk.Location = new Point(216, 148);
			btnOk.Size = new Size(75, 24);
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(297, 148);
			btnCancel.Size = new Size(75, 24);
			AcceptButton = btnOk;
			CancelButton = btnCancel;
			ClientSize = new Size(384, 184);
			Controls.AddRange(new Control[] { lblInfo, lblUserName, txbUserName, lblCompanyName, txbCompanyName, chbLeaveBlank, btnOk, btnCancel });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "MissingRegInfo";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ResumeLayout(false);
		}

		public void LoadLanguageResources()
		{
			Text = AutoAnalysis.MISSING_REG_TITLE;
			lblInfo.Text = AutoAnalysis.MISSING_REG_INFO;
			lblUserName.Text = AutoAnalysis.USER_NAME;
			lblCompanyName.Text = AutoAnalysis.COMPANY_NAME;
			chbLeaveBlank.Text = AutoAnalysis.LEAVE_BLANK_DONT_ASK;
			btnOk.Text = AutoAnalysis.OK;
			btnCancel.Text = AutoAnalysis.CANCEL;
		}

		/// <summary>
		/// OK stores what was given in the registry and the settings; leaving blank stops the
		/// reminder. Cancel changes nothing, so the reminder comes again at the next start.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				// With the box ticked, any text left in the fields is ignored and only the
				// reminder flag changes.
				if (chbLeaveBlank.Checked)
				{
					MainForm.Settings.ShowMissingRegInfo = false;
				}
				else
				{
					// The trimmed names go into the settings first, so the registry gets the same
					// trimmed strings. For example, "  Ann " is stored as "Ann" in both.
					MainForm.Settings.UserName = txbUserName.Text.Trim();
					MainForm.Settings.CompanyName = txbCompanyName.Text.Trim();
					RegistryReader.SetRegistryValue("UserName", MainForm.Settings.UserName);
					RegistryReader.SetRegistryValue("CompanyName", MainForm.Settings.CompanyName);
				}
				// Save runs on both OK paths, so the reminder flag or the new names are kept.
				MainForm.Settings.Save();
			}
			base.OnClosed(e);
		}
	}
}
