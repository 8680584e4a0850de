/*
 * Base control for one wizard page, carrying the navigation state that SessionWizardForm reads.
 * PreviousPage and NextPage are page-array indices where -1 means no link, IsLastPage enables
 * Finish, and Title becomes the group box caption. Subclasses override SetupPage to read a
 * DocumentHolder, SetupDocument to write to it, and LoadLanguageResources to set localized texts.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using AlveTra.Data;
using AlveTra.AutoAnalysis.Document;

namespace AlveTra.AutoAnalysis.SessionWizard
{
    /// <summary>
    /// Summary description for SessionWizardStep.
    /// </summary>
    public class SessionWizardPage : UserControl
    {
        #region Constructor/Destructor

        /// <summary>
        /// Both links start at -1, so a new page enables neither Next nor Previous until something
        /// sets them.
        /// </summary>
        public SessionWizardPage()
        {
            InitializeComponent();
            _previousPage = _nextPage = -1;
        }

        public SessionWizardPage(LoggerDataAdapter adapter)
        {
            InitializeComponent();
            _adapter = adapter;
            _previousPage = _nextPage = -1;
        }

        #endregion

        #region Overriden Functions

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Implementation Functions

        private void InitializeComponent()
        {
            this.Name = "SessionWizardPage";
            this.Size = new System.Drawing.Size(456, 200);
        }

        /// <summary>
        /// Reaches the hosting SessionWizardForm through two parent levels, first the group box and
        /// then the form, and casts it. A page that is not currently shown has no parent, and the
        /// call is skipped.
        /// </summary>
        protected void UpdateOwnerControlState()
        {
            if (this.Parent != null && this.Parent.Parent != null)
            {
                ((SessionWizardForm)this.Parent.Parent).UpdateControlState();
            }
        }

        #endregion

        #region Virtual Members

        public virtual void LoadLanguageResources()
        {}

        public virtual void SetupPage(DocumentHolder document)
        {}

        public virtual void SetupDocument(DocumentHolder document)
        {
        }

        #endregion

        #region Public Properties

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LoggerDataAdapter Adapter
        {
            get {return _adapter;}
        }

        /// <summary>
        /// Browsable(false) and hidden serialization keep the designer from listing these runtime
        /// values or writing them into InitializeComponent.
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public int PreviousPage
        {
            get {return _previousPage;}
            set {_previousPage = value;}
        }

        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public int NextPage
        {
            get {return _nextPage;}
            set {_nextPage = value;}
        }

        public bool IsFirstPage
        {
            get { return _isFirstPage; }
            set { _isFirstPage = value; }
        }

        public bool IsLastPage
        {
            get { return _isLastPage; }
            set { _isLastPage = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        #endregion

        #region Implementation Data

        private LoggerDataAdapter _adapter;
        private int _previousPage, _nextPage;
        private bool _isFirstPage, _isLastPage;
        private string _title;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private Container components = null;

        #endregion
    }
}
