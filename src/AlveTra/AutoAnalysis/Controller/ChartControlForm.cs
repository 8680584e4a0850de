/*
 * Small tool window whose four buttons start disabled and, once enabled through the button
 * properties, forward each click to a static MainForm handler for start, record, pause or stop.
 * Closing the window hides it instead of destroying it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlveTra.AutoAnalysis.Controller
{
	/// <summary>
	/// Tool window with the Start, Record, Pause and Stop buttons; MainForm enables them.
	/// </summary>
	public class ChartControlForm : Form
	{
		private Button btnStart;
		private Button btnRecord;
		private Button btnPause;
		private Button btnStop;

		public ChartControlForm()
		{
			// Captions go on after the buttons exist, because LoadLanguageResources writes to all
			// four of them.
			InitializeComponent();
			LoadLanguageResources();
		}

		private void InitializeComponent()
		{
			btnStart = new Button();
			btnRecord = new Button();
			btnPause = new Button();
			btnStop = new Button();
			SuspendLayout();
			Button[] buttons = { btnStart, btnRecord, btnPause, btnStop };
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].Location = new Point(8, 8 + i * 32);
				buttons[i].Size = new Size(200, 26);
				buttons[i].Enabled = false;
				Controls.Add(buttons[i]);
			}
			btnStart.Click += delegate { MainForm.OnStartData(); };
			btnRecord.Click += delegate { MainForm.OnRecordData(); };
			btnPause.Click += delegate { MainForm.OnPauseData(); };
			btnStop.Click += delegate { MainForm.OnStopData(); };
			ClientSize = new Size(216, 136);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "ChartControlForm";
			ShowInTaskbar = false;
			ResumeLayout(false);
		}

		/// <summary>
		/// Closing only hides the window, so the same buttons keep the state MainForm gave them.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Cancelling the close keeps the window and its buttons alive, and Hide makes it look
			// closed.
			e.Cancel = true;
			Hide();
			base.OnClosing(e);
		}

		public Button StartButton { get { return btnStart; } }

		public Button RecordButton { get { return btnRecord; } }

		public Button PauseButton { get { return btnPause; } }

		public Button StopButton { get { return btnStop; } }

		public void LoadLanguageResources()
		{
			if (InvokeRequired)
			{
				// A call from another thread is queued on the UI thread, and this call returns
				// before any caption changes.
				BeginInvoke(new Action(LoadLanguageResources));
				return;
			}
			Text = AutoAnalysis.CC_TITLE;
			btnStart.Text = AutoAnalysis.MNU_START;
			btnRecord.Text = AutoAnalysis.MNU_RECORD;
			btnPause.Text = AutoAnalysis.MNU_PAUSE;
			btnStop.Text = AutoAnalysis.MNU_STOP;
		}
	}
}
