/*
 * Dialog for viewing and editing a block of free-form multiline text, read and written through the
 * Remarks property, with OK and Cancel buttons that set the dialog result. After the designer
 * layout is built, the title and button captions are replaced with strings from AutoAnalysis.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using AlveTra.AutoAnalysis;

namespace AlveTra.AutoAnalysis.Document
{
	/// <summary>
	/// Summary description for RemarksForm.
	/// </summary>
	public class RemarksForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel pnlSeparator;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TextBox txbRemarks;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public RemarksForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Runs after InitializeComponent so the buttons already exist and their designer
			// captions are overwritten.
			LoadLanguageResources();
		}

		#region Disposal
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Reads and writes the text box directly, so the text returned after Cancel still includes
		/// the user's edits; check the dialog result before using it.
		/// </summary>
		public string Remarks
		{
			get
			{
				return txbRemarks.Text;
			}
			set
			{
				txbRemarks.Text = value;
			}
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlSeparator = new System.Windows.Forms.Panel();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.txbRemarks = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// pnlSeparator
			// 
			this.pnlSeparator.Anchor =
				(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
			this.pnlSeparator.BorderStyle = BorderStyle.Fixed3D;
			this.pnlSeparator.Location = new System.Drawing.Point(8, 288);
			this.pnlSeparator.Name = "pnlSeparator";
			this.pnlSeparator.Size = new System.Drawing.Size(520, 4);
			this.pnlSeparator.TabIndex = 1;
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
			this.btnOk.AutoEllipsis = true;
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(368, 304);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(72, 23);
			this.btnOk.TabIndex = 2;
			this.btnOk.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
			this.btnCancel.AutoEllipsis = true;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(448, 304);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// txbRemarks
			// 
			this.txbRemarks.AcceptsReturn = true;
			this.txbRemarks.Anchor =
				(((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
			this.txbRemarks.Location = new System.Drawing.Point(16, 16);
			this.txbRemarks.Multiline = true;
			this.txbRemarks.Name = "txbRemarks";
			this.txbRemarks.Size = new System.Drawing.Size(504, 256);
			this.txbRemarks.TabIndex = 0;
			// 
			// RemarksForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(536, 342);
			this.ControlBox = false;
			this.Controls.Add(this.txbRemarks);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.pnlSeparator);
			this.Name = "RemarksForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Remarks Form";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
		public void LoadLanguageResources()
		{
			// From another thread the work is queued to the UI thread and this returns at once, so
			// the captions change only later.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new Action(this.LoadLanguageResources));
				return;
			}
			this.Text = AutoAnalysis.RMRK_TITLE;
			btnOk.Text = AutoAnalysis.OK;
			btnCancel.Text = AutoAnalysis.CANCEL;
		}
	}
}
