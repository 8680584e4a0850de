using System.Windows.Forms;

using AlveTra.AutoAnalysis.Document;

namespace AlveTra.AutoAnalysis.Status
{
	/// <summary>
	/// Side-panel line that shows the active document's status.
	/// </summary>
	public class StatusControl : UserControl
	{
		private Label lblStatus;

		public StatusControl()
		{
			lblStatus = new Label();
			lblStatus.Dock = DockStyle.Fill;
			lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			Controls.Add(lblStatus);
			Name = "StatusControl";
		}

		/// <summary>
		/// Shows the document's status and what it is doing; with no document the line is empty.
		/// </summary>
		public void SetStatus(DocumentHolder document)
		{
			if (document == null)
			{
				lblStatus.Text = string.Empty;
				return;
			}
			lblStatus.Text = document.ProcessingStatus == ProcessingStatus.None
				? string.Format("{0} {1}", AutoAnalysis.STATUS_CLN, document.Status)
				: string.Format("{0} {1} ({2})", AutoAnalysis.STATUS_CLN, document.Status, document.ProcessingStatus);
		}
	}
}
