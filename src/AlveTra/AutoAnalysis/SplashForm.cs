/*
 * Shows a borderless, topmost splash window on its own STA background thread, which runs a
 * separate message loop. Static fields hold the single form, its thread, and a reset event, and
 * these are shared between the launching thread and the splash thread. ShowSplashScreen starts the
 * thread and blocks until ShowForm has created the window handle. CloseSplashScreen, called from
 * any thread, forwards itself to the splash thread, closes the form and clears the statics. The
 * Paint handler on the picture box draws the image and the text, and the form's OnPaint draws a
 * black border.
 */
namespace AlveTra.AutoAnalysis
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Threading;

	/// <summary>
	/// Summary description for SplashForm.
	/// </summary>
	public class SplashForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Cached delegate that CloseSplashScreen passes to BeginInvoke to re-run itself on the
		/// splash thread.
		/// </summary>
		private static readonly Action _closeSplash = CloseSplashScreen;
		private static Thread _splashThread;
		private static SplashForm _splashForm;
		/// <summary>
		/// Created unsignalled. ShowForm sets it only once the handle exists.
		/// </summary>
		private static readonly ManualResetEvent _splashReady = new ManualResetEvent(false);

		private System.Windows.Forms.PictureBox pcbGraphics;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Marshals itself to the form's thread through BeginInvoke when called from another
		/// thread. Apart from that marshalling, it changes no text.
		/// </summary>
		public void LoadLanguageResources()
		{
			if (InvokeRequired)
				BeginInvoke(new Action(LoadLanguageResources));
		}
	
		private void InitializeComponent()
		{
			this.pcbGraphics = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pcbGraphics)).BeginInit();
			this.SuspendLayout();
			// 
			// pcbGraphics
			// 
			this.pcbGraphics.Location = new System.Drawing.Point(-1, -1);
			this.pcbGraphics.Name = "pcbGraphics";
			this.pcbGraphics.Size = new System.Drawing.Size(520, 459);
			this.pcbGraphics.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pcbGraphics.TabIndex = 0;
			this.pcbGraphics.TabStop = false;
			this.pcbGraphics.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
			// 
			// SplashForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(519, 455);
			this.Controls.Add(this.pcbGraphics);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SplashForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "SplashForm";
			this.TopMost = true;
			((System.ComponentModel.ISupportInitialize)(this.pcbGraphics)).EndInit();
			this.ResumeLayout(false);

		}

		public SplashForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			LoadLanguageResources();
			string checkProductVersion = Application.ProductVersion;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		static void ShowForm()
		{
			// Runs on the splash thread, so the form and its handle belong to that thread.
			_splashForm = new SplashForm();
			// Creates the window handle on this thread so other threads can marshal calls to it.
			IntPtr handle = _splashForm.Handle;
			_splashReady.Set();
			// Blocks this thread until the form closes, which gives the splash its own message
			// loop.
			Application.Run(_splashForm);
		}


		protected override void OnPaint(PaintEventArgs e)
		{
			// Using Width-1 and Height-1 keeps the border's outer pixel inside the form. For
			// example, on a 519-pixel-wide form the border spans x 0 to 518.
			e.Graphics.DrawRectangle(Pens.Black, 0,0,this.Width-1, this.Height-1);
			base.OnPaint (e);
		}

		//*************************************************************************
		///	<summary>
		///	Shows the splash screen
		///	</summary>
		public static void ShowSplashScreen()
		{
			// Make sure it's only launched once.
			if( _splashForm != null )
				return;
			// Reset before starting, so the wait below responds only to this launch's signal.
			_splashReady.Reset();
			_splashThread = new Thread(new ThreadStart(ShowForm));
			// Windows Forms needs an STA thread. IsBackground keeps the splash thread from holding
			// the process open.
			_splashThread.SetApartmentState(ApartmentState.STA);
			_splashThread.IsBackground = true;
			_splashThread.Start();
			// Waits until the form and its handle exist, so CloseSplashScreen can always reach it.
			_splashReady.WaitOne();
		}
		
		//*************************************************************************
		///	<summary>
		///	Closes the splash screen
		///	</summary>
		public static void CloseSplashScreen()
		{
			// When the call comes from another thread, the close is posted to the splash thread
			// and this returns at once. _splashForm stays non-null until the posted call runs.
			if (_splashForm != null && _splashForm.InvokeRequired)
			{
				_splashForm.BeginInvoke(_closeSplash);
				return;
			}
			if (_splashForm != null)
			{
				// Closing the form ends Application.Run on the splash thread. Clearing both
				// statics lets ShowSplashScreen launch a new splash later.
				_splashForm.Close();
				_splashForm = null;
				_splashThread = null;
			}
			
		}

		private void OnPaint(object sender, PaintEventArgs e)
		{
			e.Graphics.DrawImage(AutoAnalysis.Splash,new Rectangle(0,0,pcbGraphics.Width, pcbGraphics.Height));
			
			string version = String.Format("{0} {1}",AutoAnalysis.VERSION_CLN, Application.ProductVersion);
			// All text is placed at fixed pixel coordinates on the picture box. For example, the
			// version string starts at (145,150) and the loading text at (61,190).
			e.Graphics.DrawString(version,new Font("Tahoma",13),new SolidBrush(Color.White), new PointF(145,150f));
			e.Graphics.DrawString(AutoAnalysis.LOADING, new Font("Tahoma",11),new SolidBrush(Color.White), new PointF(61,190f));
			Font fnt = new Font("Tahoma",10);
			e.Graphics.DrawString(AutoAnalysis.LICENSED_TO,fnt,new SolidBrush(Color.White), new PointF(290,20f));
			// The user and company names come from MainForm and sit at x 370, to the right of the
			// LICENSED_TO label at x 290.
			e.Graphics.DrawString(MainForm.GetUserName(),fnt,new SolidBrush(Color.White), new PointF(370,20f));
			e.Graphics.DrawString(MainForm.GetCompanyName(),fnt,new SolidBrush(Color.White), new PointF(370,36f));
			e.Graphics.DrawString(AutoAnalysis.COPYRIGHT,fnt,new SolidBrush(Color.White), new PointF(5f,418f));
			e.Graphics.DrawString(AutoAnalysis.TRADEMARK_EXPLAIN,new Font("Tahoma",8.2f),new SolidBrush(Color.White), new PointF(5,434f));
		}
	}
}
