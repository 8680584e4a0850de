/*
 * Defines a session wizard page that edits three text fields of a DocumentHolder: the technician's
 * name, the affiliation and the material description. SetupPage copies the document's values into
 * the text boxes, and SetupDocument writes the boxes back into the document. The wizard has to
 * call SetupPage before showing the page, and SetupDocument afterwards for any edits to reach the
 * document. The constructor builds the controls, replaces their captions with localized strings
 * and sets NextPage.
 */
namespace AlveTra.AutoAnalysis.SessionWizard
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using AlveTra.AutoAnalysis.Document;

	public class MaterialAndSetupPageDesignable : SessionWizardPage
	{
        public MaterialAndSetupPageDesignable()
        {
        }


	}

    /// <summary>
    /// Summary description for MaterialAndSetupPage.
    /// </summary>
    public class MaterialAndSetupPage : MaterialAndSetupPageDesignable
    {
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
                 
        /// <summary>
        /// The tab indexes inside the Technician group run label 0, name box 1, label 2,
        /// affiliation box 3, so Tab moves from Name to Affiliation. The description box is
        /// multiline with AcceptsReturn, so Enter inserts a line break there instead of activating
        /// a default button.
        /// </summary>
        private void InitializeComponent()
        {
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
            this.gpbMaterialDescription.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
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
            this.gpbTechnician.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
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
            this.lblName.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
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
            this.lblAffiliation.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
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

        public override void LoadLanguageResources()
        {
            // When called from a non-UI thread, this queues itself on the page's UI thread and
            // returns at once. The captions therefore change later, not before the caller
            // continues.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(LoadLanguageResources));
                return;
            }

            gpbTechnician.Text = AutoAnalysis.TECHNICIAN;
            lblName.Text = AutoAnalysis.NAME_CLN;
            lblAffiliation.Text = AutoAnalysis.AFFILIATION_CLN;
            gpbMaterialDescription.Text = AutoAnalysis.MATERIAL_DESCRIPTION;
        }

        public MaterialAndSetupPage() :
            
        base()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Has to come after InitializeComponent, because it writes to controls that are
            // created there.
            LoadLanguageResources();
            // Every instance sets NextPage to 4.
            this.NextPage = 4;
        }
          
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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

        public override void SetupPage(DocumentHolder document)
        {
            // Overwrites anything already typed in the boxes. A null document throws here on the
            // first member access.
            txbTechnician.Text = document.Technician;
            txbAffiliation.Text = document.Affiliation; ;
            txbMaterialDescription.Text = document.MaterialDescription;
        }

        public override void SetupDocument(DocumentHolder document)
        {
            // Copies the box text back unchanged, with no trimming or validation.
            document.Technician = txbTechnician.Text;
            document.Affiliation = txbAffiliation.Text;
            document.MaterialDescription = txbMaterialDescription.Text;
        }

		
    }

}
