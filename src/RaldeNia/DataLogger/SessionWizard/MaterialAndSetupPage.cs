/*
 * Shows and edits a session document's technician name, affiliation and multiline material
 * description on one wizard page. SetupPage copies the three document values into the text boxes,
 * and SetupDocument writes the boxes back into the same three properties, so the two methods
 * mirror each other.
 */
namespace RaldeNia.DataLogger.SessionWizard {
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for MaterialAndSetupPage.
	/// </summary>
	public class MaterialAndSetupPage : SessionWizardPage {
		private System.Windows.Forms.GroupBox gpbMaterialDescription;
		private System.Windows.Forms.TextBox txbMaterialDescription;
		private System.Windows.Forms.GroupBox gpbTechnician;
		private System.Windows.Forms.TextBox txbTechnician;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txbAffiliation;
		private System.Windows.Forms.Label lblAffiliation;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Constructors (1) 

		public MaterialAndSetupPage() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Set after InitializeComponent has built the controls.
			NextPage = 4;
		}

		#endregion Constructors 

		#region Methods (4) 

		// Protected Methods (1) 

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// The designer container is released only on an explicit dispose, while base.Dispose
			// runs in both cases.
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose ( disposing );
		}
		// Private Methods (1) 

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.gpbMaterialDescription = new System.Windows.Forms.GroupBox();
            this.txbMaterialDescription = new System.Windows.Forms.TextBox();
            this.gpbTechnician = new System.Windows.Forms.GroupBox();
            this.txbTechnician = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.txbAffiliation = new System.Windows.Forms.TextBox();
            this.lblAffiliation = new System.Windows.Forms.Label();
            this.gpbMaterialDescription.SuspendLayout();
            this.gpbTechnician.SuspendLayout();
            this.SuspendLayout();
            // 
            // gpbMaterialDescription
            // 
            this.gpbMaterialDescription.Controls.Add(this.txbMaterialDescription);
            this.gpbMaterialDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gpbMaterialDescription.Location = new System.Drawing.Point(8, 80);
            this.gpbMaterialDescription.Name = "gpbMaterialDescription";
            this.gpbMaterialDescription.Size = new System.Drawing.Size(440, 104);
            this.gpbMaterialDescription.TabIndex = 1;
            this.gpbMaterialDescription.TabStop = false;
            this.gpbMaterialDescription.Text = "Material Description";
            // 
            // txbMaterialDescription
            // 
            this.txbMaterialDescription.AcceptsReturn = true;
            this.txbMaterialDescription.Location = new System.Drawing.Point(16, 24);
            this.txbMaterialDescription.Multiline = true;
            this.txbMaterialDescription.Name = "txbMaterialDescription";
            this.txbMaterialDescription.Size = new System.Drawing.Size(408, 64);
            this.txbMaterialDescription.TabIndex = 0;
            this.txbMaterialDescription.Text = "";
            // 
            // gpbTechnician
            // 
            this.gpbTechnician.Controls.Add(this.txbTechnician);
            this.gpbTechnician.Controls.Add(this.lblName);
            this.gpbTechnician.Controls.Add(this.txbAffiliation);
            this.gpbTechnician.Controls.Add(this.lblAffiliation);
            this.gpbTechnician.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gpbTechnician.Location = new System.Drawing.Point(8, 16);
            this.gpbTechnician.Name = "gpbTechnician";
            this.gpbTechnician.Size = new System.Drawing.Size(440, 56);
            this.gpbTechnician.TabIndex = 0;
            this.gpbTechnician.TabStop = false;
            this.gpbTechnician.Text = "Technician";
            // 
            // txbTechnician
            // 
            this.txbTechnician.Location = new System.Drawing.Point(64, 20);
            this.txbTechnician.Name = "txbTechnician";
            this.txbTechnician.Size = new System.Drawing.Size(136, 20);
            this.txbTechnician.TabIndex = 1;
            this.txbTechnician.Text = "";
            // 
            // lblName
            // 
            this.lblName.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblName.Location = new System.Drawing.Point(16, 24);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(48, 16);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Name:";
            // 
            // txbAffiliation
            // 
            this.txbAffiliation.Location = new System.Drawing.Point(288, 20);
            this.txbAffiliation.Name = "txbAffiliation";
            this.txbAffiliation.Size = new System.Drawing.Size(136, 20);
            this.txbAffiliation.TabIndex = 3;
            this.txbAffiliation.Text = "";
            // 
            // lblAffiliation
            // 
            this.lblAffiliation.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblAffiliation.Location = new System.Drawing.Point(232, 24);
            this.lblAffiliation.Name = "lblAffiliation";
            this.lblAffiliation.Size = new System.Drawing.Size(56, 16);
            this.lblAffiliation.TabIndex = 2;
            this.lblAffiliation.Text = "Affiliation:";
            // 
            // MaterialAndSetupPage
            // 
            this.Controls.Add(this.gpbTechnician);
            this.Controls.Add(this.gpbMaterialDescription);
            this.Name = "MaterialAndSetupPage";
            this.gpbMaterialDescription.ResumeLayout(false);
            this.gpbTechnician.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
		#endregion Methods 

		#region Methods (2) 

		// Public Methods (2) 

		public override void SetupPage(Document.DocumentHolder document) {
			// Values are copied as they are, without trimming or checks.
			txbTechnician.Text = document.Technician;
			txbAffiliation.Text = document.Affiliation;

			txbMaterialDescription.Text = document.MaterialDescription;
		}
		public override void SetupDocument(Document.DocumentHolder document) {
			// Text is written back unchecked, so a cleared box stores an empty string.
			document.Technician = txbTechnician.Text;
			document.Affiliation = txbAffiliation.Text;

			document.MaterialDescription = txbMaterialDescription.Text;
		}

		#endregion Methods 
	}
}
