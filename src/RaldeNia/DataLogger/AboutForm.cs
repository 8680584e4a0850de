/*
 * Shows a fixed-size about dialog with the product version, the licensee's user and company names
 * read through RegistryReader, and fixed vendor contact text. The constructor must call
 * InitializeComponent before it fills the version and license labels, because those labels do not
 * exist until then. The Register button and the web link each hand a string to Process.Start, and
 * any exception goes to MainForm.ReportError.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RaldeNia.DataLogger
{
	public class AboutForm : Form
	{
		/// <summary>
		/// btnRegister_Click fills placeholders {0}, {1} and {2} in that order with the escaped
		/// user name, company name and serial number.
		/// </summary>
		public const String registrationUrlLiteral = "http://www.vendor.example/ProductRegistration_PGA710.asp?user={0}&company={1}&serial={2}";

		public const String userNameLiteral = "UserName";
		public const String companyNameLiteral = "CompanyName";
		public const String serialNumberLiteral = "SerialNumber";

		private System.Windows.Forms.Label lblAlvetraCorporation;
		private System.Windows.Forms.Label lblAutoanalysisSystem;
		private System.Windows.Forms.Label lblTradeMark;
		private System.Windows.Forms.Label lblMajorVersion;
		private System.Windows.Forms.Label lblCopyright;
		private System.Windows.Forms.Label lblWarning;
		private System.Windows.Forms.Label lblAlvetraName;
		private System.Windows.Forms.Label lblAddress;
		private System.Windows.Forms.Label lblCityState;
		private System.Windows.Forms.LinkLabel lklAlvetraLink;
		private System.Windows.Forms.Label lblUserName;
		private System.Windows.Forms.Label lblCompanyName;
		private System.Windows.Forms.Panel pnlSeparator;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.PictureBox pcbAlvetraLogo;
		private System.Windows.Forms.Label lblVersionLabel;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label lblLicensedTo;
		private System.Windows.Forms.Button btnRegister;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.Container components = null;

		public AboutForm()
		{
			InitializeComponent();

			String version = Application.ProductVersion;

			lblVersion.Text = version;
			// Takes the first three characters, so "1.2.3456" shows as "1.2"; a version string
			// shorter than three characters makes Substring throw ArgumentOutOfRangeException.
			lblMajorVersion.Text = version.Substring(0,3);
			lblUserName.Text = RegistryReader.GetString(AboutForm.userNameLiteral);
			lblCompanyName.Text = RegistryReader.GetString(AboutForm.companyNameLiteral);

			// Gives the OK button initial focus when the dialog opens.
			this.ActiveControl = btnOk;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutForm));
			this.pcbAlvetraLogo = new System.Windows.Forms.PictureBox();
			this.lblAlvetraCorporation = new System.Windows.Forms.Label();
			this.lblAutoanalysisSystem = new System.Windows.Forms.Label();
			this.lblTradeMark = new System.Windows.Forms.Label();
			this.lblMajorVersion = new System.Windows.Forms.Label();
			this.lblCopyright = new System.Windows.Forms.Label();
			this.lblWarning = new System.Windows.Forms.Label();
			this.lblAlvetraName = new System.Windows.Forms.Label();
			this.lblAddress = new System.Windows.Forms.Label();
			this.lblCityState = new System.Windows.Forms.Label();
			this.lklAlvetraLink = new System.Windows.Forms.LinkLabel();
			this.lblLicensedTo = new System.Windows.Forms.Label();
			this.lblUserName = new System.Windows.Forms.Label();
			this.lblCompanyName = new System.Windows.Forms.Label();
			this.pnlSeparator = new System.Windows.Forms.Panel();
			this.btnOk = new System.Windows.Forms.Button();
			this.lblVersionLabel = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.btnRegister = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// pcbAlvetraLogo
			// 
			this.pcbAlvetraLogo.Image = ((System.Drawing.Image)(resources.GetObject("pcbAlvetraLogo.Image")));
			this.pcbAlvetraLogo.Location = new System.Drawing.Point(24, 24);
			this.pcbAlvetraLogo.Name = "pcbAlvetraLogo";
			this.pcbAlvetraLogo.Size = new System.Drawing.Size(66, 44);
			this.pcbAlvetraLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pcbAlvetraLogo.TabIndex = 0;
			this.pcbAlvetraLogo.TabStop = false;
			// 
			// lblAlvetraCorporation
			// 
			this.lblAlvetraCorporation.Location = new System.Drawing.Point(104, 24);
			this.lblAlvetraCorporation.Name = "lblAlvetraCorporation";
			this.lblAlvetraCorporation.Size = new System.Drawing.Size(112, 16);
			this.lblAlvetraCorporation.TabIndex = 0;
			this.lblAlvetraCorporation.Text = "Sample Instruments Inc.";
			// 
			// lblAutoanalysisSystem
			// 
			this.lblAutoanalysisSystem.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblAutoanalysisSystem.Location = new System.Drawing.Point(104, 40);
			this.lblAutoanalysisSystem.Name = "lblAutoanalysisSystem";
			this.lblAutoanalysisSystem.Size = new System.Drawing.Size(272, 32);
			this.lblAutoanalysisSystem.TabIndex = 3;
			this.lblAutoanalysisSystem.Text = "Autoanalysis System";
			this.lblAutoanalysisSystem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblTradeMark
			// 
			this.lblTradeMark.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTradeMark.Location = new System.Drawing.Point(360, 40);
			this.lblTradeMark.Name = "lblTradeMark";
			this.lblTradeMark.Size = new System.Drawing.Size(24, 16);
			this.lblTradeMark.TabIndex = 4;
			this.lblTradeMark.Text = "TM";
			this.lblTradeMark.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblMajorVersion
			// 
			this.lblMajorVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblMajorVersion.Location = new System.Drawing.Point(384, 40);
			this.lblMajorVersion.Name = "lblMajorVersion";
			this.lblMajorVersion.Size = new System.Drawing.Size(48, 32);
			this.lblMajorVersion.TabIndex = 5;
			this.lblMajorVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblCopyright
			// 
			this.lblCopyright.Location = new System.Drawing.Point(56, 96);
			this.lblCopyright.Name = "lblCopyright";
			this.lblCopyright.Size = new System.Drawing.Size(344, 16);
			this.lblCopyright.TabIndex = 6;
			this.lblCopyright.Text = "Copyright © 2005 Sample Instruments Inc. All rights reserved.";
			// 
			// lblWarning
			// 
			this.lblWarning.Location = new System.Drawing.Point(56, 128);
			this.lblWarning.Name = "lblWarning";
			this.lblWarning.Size = new System.Drawing.Size(352, 32);
			this.lblWarning.TabIndex = 7;
			this.lblWarning.Text = "The Sample Instruments Autoanalysis System     may not be reproduced or copied in whole, or in part for distribution, resale, or otherwise.";
			// 
			// lblAlvetraName
			// 
			this.lblAlvetraName.Location = new System.Drawing.Point(56, 176);
			this.lblAlvetraName.Name = "lblAlvetraName";
			this.lblAlvetraName.Size = new System.Drawing.Size(120, 16);
			this.lblAlvetraName.TabIndex = 9;
			this.lblAlvetraName.Text = "Sample Instruments Inc.";
			// 
			// lblAddress
			// 
			this.lblAddress.Location = new System.Drawing.Point(56, 192);
			this.lblAddress.Name = "lblAddress";
			this.lblAddress.Size = new System.Drawing.Size(120, 16);
			this.lblAddress.TabIndex = 10;
			this.lblAddress.Text = "100 Example Street";
			// 
			// lblCityState
			// 
			this.lblCityState.Location = new System.Drawing.Point(56, 208);
			this.lblCityState.Name = "lblCityState";
			this.lblCityState.Size = new System.Drawing.Size(120, 16);
			this.lblCityState.TabIndex = 11;
			this.lblCityState.Text = "Springfield, ST 00000";
			// 
			// lklAlvetraLink
			// 
			this.lklAlvetraLink.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lklAlvetraLink.Location = new System.Drawing.Point(56, 224);
			this.lklAlvetraLink.Name = "lklAlvetraLink";
			this.lklAlvetraLink.Size = new System.Drawing.Size(120, 16);
			this.lklAlvetraLink.TabIndex = 12;
			this.lklAlvetraLink.TabStop = true;
			this.lklAlvetraLink.Text = "www.vendor.example";
			this.lklAlvetraLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lklAlvetraLink_LinkClicked);
			// 
			// lblLicensedTo
			// 
			this.lblLicensedTo.Location = new System.Drawing.Point(256, 176);
			this.lblLicensedTo.Name = "lblLicensedTo";
			this.lblLicensedTo.Size = new System.Drawing.Size(176, 16);
			this.lblLicensedTo.TabIndex = 13;
			this.lblLicensedTo.Text = "Product licensed to:";
			// 
			// lblUserName
			// 
			this.lblUserName.Location = new System.Drawing.Point(256, 200);
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.Size = new System.Drawing.Size(176, 16);
			this.lblUserName.TabIndex = 14;
			// 
			// lblCompanyName
			// 
			this.lblCompanyName.Location = new System.Drawing.Point(256, 216);
			this.lblCompanyName.Name = "lblCompanyName";
			this.lblCompanyName.Size = new System.Drawing.Size(176, 16);
			this.lblCompanyName.TabIndex = 15;
			// 
			// pnlSeparator
			// 
			this.pnlSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlSeparator.Location = new System.Drawing.Point(8, 264);
			this.pnlSeparator.Name = "pnlSeparator";
			this.pnlSeparator.Size = new System.Drawing.Size(440, 4);
			this.pnlSeparator.TabIndex = 16;
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOk.Location = new System.Drawing.Point(368, 280);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(72, 23);
			this.btnOk.TabIndex = 18;
			this.btnOk.Text = "OK";
			// 
			// lblVersionLabel
			// 
			this.lblVersionLabel.Location = new System.Drawing.Point(336, 24);
			this.lblVersionLabel.Name = "lblVersionLabel";
			this.lblVersionLabel.Size = new System.Drawing.Size(48, 16);
			this.lblVersionLabel.TabIndex = 1;
			this.lblVersionLabel.Text = "Version:";
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(392, 24);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(40, 16);
			this.lblVersion.TabIndex = 2;
			this.lblVersion.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// btnRegister
			// 
			this.btnRegister.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRegister.Location = new System.Drawing.Point(288, 280);
			this.btnRegister.Name = "btnRegister";
			this.btnRegister.Size = new System.Drawing.Size(72, 23);
			this.btnRegister.TabIndex = 17;
			this.btnRegister.Text = "&Register";
			this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(216, 126);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(16, 8);
			this.label1.TabIndex = 8;
			this.label1.Text = "TM";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// AboutForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(458, 320);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnRegister);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.lblVersionLabel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.pnlSeparator);
			this.Controls.Add(this.lblCompanyName);
			this.Controls.Add(this.lblUserName);
			this.Controls.Add(this.lblLicensedTo);
			this.Controls.Add(this.lklAlvetraLink);
			this.Controls.Add(this.lblCityState);
			this.Controls.Add(this.lblAddress);
			this.Controls.Add(this.lblAlvetraName);
			this.Controls.Add(this.lblWarning);
			this.Controls.Add(this.lblCopyright);
			this.Controls.Add(this.lblTradeMark);
			this.Controls.Add(this.lblMajorVersion);
			this.Controls.Add(this.lblAutoanalysisSystem);
			this.Controls.Add(this.lblAlvetraCorporation);
			this.Controls.Add(this.pcbAlvetraLogo);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About Sample Instruments Autoanalysis System";
			this.ResumeLayout(false);
		}

		private void btnRegister_Click(object sender, System.EventArgs e)
		{
			try
			{
				// A missing registry value becomes an empty string first, since
				// Uri.EscapeDataString throws on null. Escaping keeps names with spaces or
				// ampersands, such as "A & B" becoming "A%20%26%20B", from breaking the query
				// string.
				System.Diagnostics.Process.Start(
					String.Format(
						AboutForm.registrationUrlLiteral,
						Uri.EscapeDataString(RegistryReader.GetString(AboutForm.userNameLiteral) ?? String.Empty),
						Uri.EscapeDataString(RegistryReader.GetString(AboutForm.companyNameLiteral) ?? String.Empty),
						Uri.EscapeDataString(RegistryReader.GetString(AboutForm.serialNumberLiteral) ?? String.Empty)
						)
					);
			}
			catch (Exception ex)
			{
				MainForm.ReportError(ex);
			}
		}

		private void lklAlvetraLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// The link's displayed text is itself the target passed to the shell.
				System.Diagnostics.Process.Start(this.lklAlvetraLink.Text);
			}
			catch (Exception ex)
			{
				MainForm.ReportError(ex);
			}
		}
	}
}
