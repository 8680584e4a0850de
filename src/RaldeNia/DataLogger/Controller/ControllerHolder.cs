using System.Windows.Forms;

namespace AlveTra.AutoAnalysis.Controller
{
    /// <summary>
    /// A user control that is used to switch between different kinds of toolstrips depending on the document being displayed.
    /// </summary>
    public class ControllerHolder : UserControl
    {
        private UserControl _currentController;
        private RecordingController _recordingController;
        private ReportController _reportController;
        /// <summary>
        /// Constructor
        /// </summary>
        public ControllerHolder()
        {
            InitializeComponent();
            _recordingController=new RecordingController();
            _reportController=new ReportController();
            // Recording controls are shown until the first SetController call picks by document.
            SetCurrentController(_recordingController);
        }

        /// <summary>
        /// Reloads the texts of the recording controls; the report list holds report names only.
        /// </summary>
        public void LoadLanguageResources()
        {
            _recordingController.LoadLanguageResources();
        }

        private void InitializeComponent()
        {
            this.BackColor=System.Drawing.SystemColors.Control;
            this.Name="ControllerHolder";
            this.Size=new System.Drawing.Size(144,224);
        }

		/// <summary>
		/// Internal driver function to swap the active controller inside this user control.
		/// </summary>
		/// <param name="controller">the controller to show</param>
		private void SetCurrentController(UserControl controller)
		{
			// Re-selecting the shown controller does nothing, so repeated calls cause no layout
			// work or flicker.
			if(_currentController != controller) 
			{
				// Layout is suspended across the remove and add so the holder lays out once, not
				// for each change.
				SuspendLayout();
				if(_currentController != null) 
				{
					Controls.Remove(_currentController);
				}
				_currentController=controller;
				if(controller != null) 
				{
					Controls.Add(controller);
					controller.Dock=DockStyle.Fill;
				}
				ResumeLayout();
			}
		}

		/// <summary>
		/// Used internally to disable all buttons.
		/// </summary>
		private void DisableButtons()
		{
			// These are static flags on MainForm, so this switches off the main window's buttons,
			// not controls in this holder.
			MainForm.Start=false;
			MainForm.Record=false;
			MainForm.Pause=false;
			MainForm.Stop=false;
			MainForm.VoltageAutoBalance=false;
			MainForm.FitSpeed=false;
		}

        /// <summary>
        /// The most important function in the control.  This switches which toolbar is shown by checking what type of viewer the document has
        /// </summary>
        /// <param name="document">the currently active document, used to determine which toolstrip to display</param>
        public void SetController(Document.DocumentHolder document)
        {
            // Recording is the fallback for null documents and for viewers of any other type.
            UserControl controller = _recordingController;

            if(document != null)
            {
                Control viewer=document.CurrentViewer;
                // Exact type match, so a subclass of either viewer falls through and keeps the
                // recording controller with the buttons left as they were.
                if(viewer.GetType()==typeof(Document.StripChartViewer))
                {
					MainForm.VoltageAutoBalance=true;
					_recordingController.AdjustControlState(document);
                    controller = _recordingController;
                }
                else if(viewer.GetType()==typeof(Document.ReportViewer))
                {
					DisableButtons();
					_reportController.AdjustControlState(document);
					controller = _reportController;
                }
            }
			else
			{
				DisableButtons();
			}
            SetCurrentController(controller);
            // With no document the recording controller stays visible but the whole holder is
            // greyed out.
            Enabled = (document != null);
        }
    }
}
