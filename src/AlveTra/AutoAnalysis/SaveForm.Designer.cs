using System;
using System.Windows.Forms;
using System.Drawing;

namespace AlveTra.AutoAnalysis
{
    public class SaveForm : Form
    {
        private System.Windows.Forms.Label lblSelectDocuments;
        private System.Windows.Forms.Panel pnlSeparator;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckedListBox clbDocuments;
        private System.Windows.Forms.Button btnYes;
        private System.Windows.Forms.Button btnNo;
        private System.ComponentModel.Container components = null;

        public SaveForm()
        {
            InitializeComponent();
            LoadLanguageResources();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void clbDocuments_SelectedValueChanged(object sender, System.EventArgs e)
        {
            btnYes.Enabled = clbDocuments.CheckedIndices.Count > 0;
        }

        #region Properties
        /// <summary>
        /// The items to choose save from.
        /// </summary>
        public CheckedListBox.ObjectCollection Documents
        {
            get { return clbDocuments.Items; }
        }

        /// <summary>
        /// The indices of the items which were checked for save.
        /// </summary>
        public CheckedListBox.CheckedIndexCollection SelectedIndices
        {
            get { return clbDocuments.CheckedIndices; }
        }

        /// <summary>
        /// The selected items to save.
        /// </summary>
        public CheckedListBox.CheckedItemCollection SelectedDocuments
        {
            get { return clbDocuments.CheckedItems; }
        }
        #endregion Properties

        public void LoadLanguageResources()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((Action)LoadLanguageResources);
                return;
            }
            this.Text = AutoAnalysis.SAVE_TITLE;
            lblSelectDocuments.Text = AutoAnalysis.SAVE_DOC_OR_NOT;
            btnYes.Text = AutoAnalysis.YES;
            btnNo.Text = AutoAnalysis.NO;
            btnCancel.Text = AutoAnalysis.CANCEL;
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.clbDocuments = new System.Windows.Forms.CheckedListBox();
            this.lblSelectDocuments = new System.Windows.Forms.Label();
            this.pnlSeparator = new System.Windows.Forms.Panel();
            this.btnYes = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnNo = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // clbDocuments
            // 
            this.clbDocuments.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.clbDocuments.CheckOnClick = true;
            this.clbDocuments.IntegralHeight = false;
            this.clbDocuments.Location = new System.Drawing.Point(16, 24);
            this.clbDocuments.Name = "clbDocuments";
            this.clbDocuments.Size = new System.Drawing.Size(328, 112);
            this.clbDocuments.TabIndex = 1;
            this.clbDocuments.SelectedValueChanged += new System.EventHandler(this.clbDocuments_SelectedValueChanged);
            // 
            // lblSelectDocuments
            // 
            this.lblSelectDocuments.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblSelectDocuments.Location = new System.Drawing.Point(16, 8);
            this.lblSelectDocuments.Name = "lblSelectDocuments";
            this.lblSelectDocuments.Size = new System.Drawing.Size(328, 16);
            this.lblSelectDocuments.TabIndex = 0;
            this.lblSelectDocuments.Text = "&Save changes to the following documents?";
            // 
            // pnlSeparator
            // 
            this.pnlSeparator.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.pnlSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlSeparator.Location = new System.Drawing.Point(8, 152);
            this.pnlSeparator.Name = "pnlSeparator";
            this.pnlSeparator.Size = new System.Drawing.Size(344, 4);
            this.pnlSeparator.TabIndex = 2;
            // 
            // btnYes
            // 
            this.btnYes.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnYes.AutoEllipsis = true;
            this.btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnYes.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.btnYes.Location = new System.Drawing.Point(136, 168);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(64, 23);
            this.btnYes.TabIndex = 3;
            this.btnYes.Text = "Yes";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.AutoEllipsis = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.btnCancel.Location = new System.Drawing.Point(280, 168);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(64, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            // 
            // btnNo
            // 
            this.btnNo.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnNo.AutoEllipsis = true;
            this.btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnNo.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.btnNo.Location = new System.Drawing.Point(208, 168);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(64, 23);
            this.btnNo.TabIndex = 4;
            this.btnNo.Text = "No";
            // 
            // SaveForm
            // 
            this.AcceptButton = this.btnYes;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(360, 206);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.pnlSeparator);
            this.Controls.Add(this.lblSelectDocuments);
            this.Controls.Add(this.clbDocuments);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(360, 240);
            this.Name = "SaveForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Save Documents";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
