/*
 * Shows the start dialog, which offers to start a new session, load a saved one, import from a
 * device, run the session wizard or close. UserChoice and ShowAtStartup expose the selections to
 * the caller. Toggling the check box writes the preference to MainForm.Settings at once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AlveTra.AutoAnalysis.StartScreen
{
    /// <summary>
    /// Summary description for StartScreenForm.
    /// </summary>
    public class StartScreenForm : Form
    {
        #region Constructo/Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="StartScreenForm"/> class.
        /// </summary>
        public StartScreenForm()
        {
            InitializeComponent();
            LoadLanguageResources();
        }

        #endregion

        #region Overriden Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        #region Implementation Methods (incl. Event Handlers)

        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Writes the setting on each toggle rather than when OK is pressed.
        /// </summary>
        private void chbShowAtStartup_CheckedChanged(object sender, EventArgs e)
        {
            MainForm.Settings.ShowStartScreen = chbShowAtStartup.Checked;
        }

        #endregion

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        #region Public Properties

        /// <summary>
        /// Gets the user choice.
        /// </summary>
        public SessionAction UserChoice
        {
            // Maps the checked radio button to an action, testing the buttons in a fixed order.
            // With the designer default the answer is StartNewSession, and Close comes back when
            // rdbClose or no button is checked.
            get
            {
                if (this.rdbStartNewSession.Checked)
                    return SessionAction.StartNewSession;
                else if (this.rdbLoadSavedSession.Checked)
                    return SessionAction.LoadSavedSession;
                else if (this.rdbImportFromDevice.Checked)
                    return SessionAction.ImportFromDevice;
                else if (this.rdbStartSessionWizard.Checked)
                    return SessionAction.StartSessionWizard;
                else
                    return SessionAction.Close;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [show at startup].
        /// </summary>
        /// <value><c>true</c> if [show at startup]; otherwise, <c>false</c>.</value>
        public bool ShowAtStartup
        {
            get { return chbShowAtStartup.Checked; }
        }

        #endregion

        /// <summary>
        /// The check box is set to Checked before its CheckedChanged handler is attached, so the
        /// designer default does not write to MainForm.Settings. The texts set here are replaced by
        /// LoadLanguageResources.
        /// </summary>
        private void InitializeComponent()
        {
            this.rdbStartNewSession = new System.Windows.Forms.RadioButton();
            this.rdbLoadSavedSession = new System.Windows.Forms.RadioButton();
            this.rdbStartSessionWizard = new System.Windows.Forms.RadioButton();
            this.rdbClose = new System.Windows.Forms.RadioButton();
            this.btnOk = new System.Windows.Forms.Button();
            this.chbShowAtStartup = new System.Windows.Forms.CheckBox();
            this.pnlSeparator = new System.Windows.Forms.Panel();
            this.rdbImportFromDevice = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // rdbStartNewSession
            // 
            this.rdbStartNewSession.Checked = true;
            this.rdbStartNewSession.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.rdbStartNewSession.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.rdbStartNewSession.Location = new System.Drawing.Point(32, 24);
            this.rdbStartNewSession.Name = "rdbStartNewSession";
            this.rdbStartNewSession.Size = new System.Drawing.Size(435, 16);
            this.rdbStartNewSession.TabIndex = 0;
            this.rdbStartNewSession.TabStop = true;
            this.rdbStartNewSession.Text = "Start a New Session";
            this.rdbStartNewSession.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // rdbLoadSavedSession
            // 
            this.rdbLoadSavedSession.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.rdbLoadSavedSession.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.rdbLoadSavedSession.Location = new System.Drawing.Point(32, 48);
            this.rdbLoadSavedSession.Name = "rdbLoadSavedSession";
            this.rdbLoadSavedSession.Size = new System.Drawing.Size(435, 16);
            this.rdbLoadSavedSession.TabIndex = 1;
            this.rdbLoadSavedSession.Text = "Load Saved Session";
            this.rdbLoadSavedSession.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // rdbStartSessionWizard
            // 
            this.rdbStartSessionWizard.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.rdbStartSessionWizard.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.rdbStartSessionWizard.Location = new System.Drawing.Point(32, 96);
            this.rdbStartSessionWizard.Name = "rdbStartSessionWizard";
            this.rdbStartSessionWizard.Size = new System.Drawing.Size(435, 16);
            this.rdbStartSessionWizard.TabIndex = 3;
            this.rdbStartSessionWizard.Text = "Start a New Session Wizard";
            this.rdbStartSessionWizard.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // rdbClose
            // 
            this.rdbClose.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.rdbClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.rdbClose.Location = new System.Drawing.Point(32, 120);
            this.rdbClose.Name = "rdbClose";
            this.rdbClose.Size = new System.Drawing.Size(435, 16);
            this.rdbClose.TabIndex = 4;
            this.rdbClose.Text = "Close";
            this.rdbClose.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.AutoEllipsis = true;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.btnOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnOk.Location = new System.Drawing.Point(429, 168);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(80, 23);
            this.btnOk.TabIndex = 7;
            this.btnOk.Text = "OK";
            // 
            // chbShowAtStartup
            // 
            this.chbShowAtStartup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.chbShowAtStartup.Checked = true;
            this.chbShowAtStartup.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbShowAtStartup.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.chbShowAtStartup.Location = new System.Drawing.Point(32, 171);
            this.chbShowAtStartup.Name = "chbShowAtStartup";
            this.chbShowAtStartup.Size = new System.Drawing.Size(381, 16);
            this.chbShowAtStartup.TabIndex = 6;
            this.chbShowAtStartup.Text = "Show start screen at startup";
            this.chbShowAtStartup.CheckedChanged += new System.EventHandler(this.chbShowAtStartup_CheckedChanged);
            // 
            // pnlSeparator
            // 
            this.pnlSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlSeparator.Location = new System.Drawing.Point(8, 152);
            this.pnlSeparator.Name = "pnlSeparator";
            this.pnlSeparator.Size = new System.Drawing.Size(509, 4);
            this.pnlSeparator.TabIndex = 5;
            // 
            // rdbImportFromDevice
            // 
            this.rdbImportFromDevice.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.rdbImportFromDevice.Location = new System.Drawing.Point(32, 72);
            this.rdbImportFromDevice.Name = "rdbImportFromDevice";
            this.rdbImportFromDevice.Size = new System.Drawing.Size(435, 16);
            this.rdbImportFromDevice.TabIndex = 2;
            this.rdbImportFromDevice.Text = "Import from Device";
            this.rdbImportFromDevice.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // StartScreenForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(528, 208);
            this.ControlBox = false;
            this.Controls.Add(this.rdbImportFromDevice);
            this.Controls.Add(this.pnlSeparator);
            this.Controls.Add(this.chbShowAtStartup);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.rdbClose);
            this.Controls.Add(this.rdbStartSessionWizard);
            this.Controls.Add(this.rdbLoadSavedSession);
            this.Controls.Add(this.rdbStartNewSession);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StartScreenForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Start Screen";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Switches to the UI thread with BeginInvoke when called from another thread, then
        /// replaces each designer text with its localized string.
        /// </summary>
        public void LoadLanguageResources()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(this.LoadLanguageResources));
                return;
            }
            this.Text = AutoAnalysis.SS_TITLE;
            this.rdbStartNewSession.Text = AutoAnalysis.START_NEW_SESSION;
            this.rdbLoadSavedSession.Text = AutoAnalysis.LOAD_SAVED_SESSION;
            this.rdbImportFromDevice.Text = AutoAnalysis.IMPORT_FROM_DEVICE;
            this.rdbStartSessionWizard.Text = AutoAnalysis.START_NEW_SESSION_WIZARD;
            this.rdbClose.Text = AutoAnalysis.CLOSE;
            this.chbShowAtStartup.Text = AutoAnalysis.SHOW_SS_AS_STARTUP;
            this.btnOk.Text = AutoAnalysis.OK;
        }
        /// <summary>
        /// Raises the dialog above other windows once it loads, alongside the TopMost setting in
        /// InitializeComponent.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            this.BringToFront();
        }

        private RadioButton rdbClose;
        

        private Button btnOk;
        private Panel pnlSeparator;

        private RadioButton rdbStartSessionWizard;
        private RadioButton rdbImportFromDevice;
        private CheckBox chbShowAtStartup;

        private RadioButton rdbStartNewSession;
        private RadioButton rdbLoadSavedSession;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private Container components = null;
    }
}
