/*
 * Hosts a five-page session wizard, showing one SessionWizardPage at a time inside a group box and
 * moving between pages by the index links each page exposes. Setting Document picks the start page
 * from the document status and loads every page from that document. Next and Previous follow the
 * current page's NextPage and PreviousPage links, and UpdateControlState enables the buttons from
 * them. SetupDocument writes the page values back by walking the chain of NextPage links from the
 * start page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using AlveTra.AutoAnalysis.Document;

namespace AlveTra.AutoAnalysis.SessionWizard
{
    /// <summary>
    /// Summary description for SessionWizardForm.
    /// </summary>
    public class SessionWizardForm : Form
    {
        #region Constructor/Destructor


        /// <summary>
        /// LoadLanguageResources runs before _pages exists, which is why it returns early when the
        /// array is null. Each page is stored at the index named by its constant. A value of -1 in
        /// _startPageIndex and _index marks that no page is shown yet.
        /// </summary>
        public SessionWizardForm()
        {
            InitializeComponent();
            LoadLanguageResources();

            _pages = new SessionWizardPage[numberOfPages];
            _pages[testTypePage] = new TestTypePage();
            _pages[stepCyclesPage] = new StepCyclesPage();
            _pages[resetCutoffVoltagesPage] = new ResetCutoffVoltagesPage();
            _pages[materialAndSetupPage_] = new MaterialAndSetupPage();
            _pages[generalInfoPage_] = new GeneralInfoPage();

            _startPageIndex = _index = -1;
        }

        #endregion

        #region Overriden Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        #endregion

        #region Implementaion Methods (incl. Event Handlers)

        /// <summary>
        /// Swaps the visible page for the one at index, and does nothing for a negative index or
        /// for the page already shown. Moving forward records the old index as the new page's
        /// PreviousPage. Moving back clears the PreviousPage of the page being left, so the back
        /// links form a trail that unwinds as the user returns.
        /// </summary>
        private void SetCurrentPage(int index, bool forward)
        {
            if (index >= 0 && _index != index)
            {
                this.SuspendLayout();
                if (_currentPage != null)
                    groupBox.Controls.Remove(_currentPage);

                SessionWizardPage newPage = _pages[index];
                newPage.Location = new Point(8, 16);
                if (!forward)
                {
                    if (_currentPage != null)
                        _currentPage.PreviousPage = -1;
                }
                else
                    newPage.PreviousPage = _index;

                _index = index;
                _currentPage = newPage;

                groupBox.Controls.Add(newPage);
                groupBox.Text = newPage.Title;
                this.ResumeLayout();
            }
        }

        private void btnPrevious_Click(object sender, EventArgs e)
        {
            SetCurrentPage(_currentPage.PreviousPage, false);
            UpdateControlState();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            SetCurrentPage(_currentPage.NextPage, true);
            UpdateControlState();
        }

        #endregion

        /// <summary>
        /// Requires a current page, so Document must have been set first. Finish is enabled only on
        /// a page flagged IsLastPage, independently of NextPage.
        /// </summary>
        internal void UpdateControlState()
        {
            SessionWizardPage currentPage = _currentPage;
            btnPrevious.Enabled = (currentPage.PreviousPage >= 0);
            btnNext.Enabled = (currentPage.NextPage >= 0);
            btnCancel.Enabled = true;
            btnFinish.Enabled = currentPage.IsLastPage;
        }

        /// <summary>
        /// Loads every page from the holder, whether or not the page lies on the current path.
        /// </summary>
        public void SetupPages(DocumentHolder viewer)
        {
            for (int i = 0; i < numberOfPages; ++i)
            {
                _pages[i].SetupPage(viewer);
            }
        }

        /// <summary>
        /// Visits only the pages on the path from the start page, following each page's NextPage
        /// until it is negative, so pages that were skipped never write. For example, an Analyzed
        /// document starts at page 3, so pages 0 to 2 are skipped. Document must have been set,
        /// since with _startPageIndex at -1 the first array access throws.
        /// </summary>
        public void SetupDocument(DocumentHolder document)
        {
            int pageIndex = _startPageIndex;
            do
            {
                SessionWizardPage page = _pages[pageIndex];
                page.SetupDocument(document);
                pageIndex = page.NextPage;
            } while (pageIndex >= 0);
        }
 
        #region Implementation Data

        internal const int numberOfPages = 5;

        internal const int testTypePage = 0;
        internal const int stepCyclesPage = 1;
        internal const int resetCutoffVoltagesPage = 2;
        internal const int materialAndSetupPage_ = 3;
        internal const int generalInfoPage_ = 4;

        SessionWizardPage[] _pages;
        int _startPageIndex;

        SessionWizardPage _currentPage;
        int _index;

        #endregion

        #region Public Properties

        /// <summary>
        /// Edited and Incomplete documents start at the test type page, Analyzed and Processed
        /// documents at page 3, and any other status or a null value at page 0. A null value also
        /// skips SetupPage on the pages. The start page is flagged IsFirstPage and shown, and its
        /// index is kept for SetupDocument.
        /// </summary>
        public DocumentHolder Document
        {
            get { return _document; }
            set
            {
                int pageIndex = 0;
                if (value != null)
                {
                    switch (value.Status)
                    {
                        case DocumentStatus.Edited:
                        case DocumentStatus.Incomplete:
                            pageIndex = testTypePage;
                            break;
                        case DocumentStatus.Analyzed:
                        case DocumentStatus.Processed:
                            pageIndex = materialAndSetupPage_;
                            break;
                    }

                    foreach (SessionWizardPage page in this._pages)
                        page.SetupPage(value);
                }

                _pages[pageIndex].IsFirstPage = true;
                _document = value;
                _startPageIndex = pageIndex;

                SetCurrentPage(pageIndex, false);
                UpdateControlState();
            }
        }
        #endregion

        #region Private Data

        DocumentHolder _document;

        #endregion

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SessionWizardForm));
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlSeparator = new System.Windows.Forms.Panel();
            this.btnPrevious = new System.Windows.Forms.Button();
            this.btnFinish = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.AutoEllipsis = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            // 
            // pnlSeparator
            // 
            this.pnlSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.pnlSeparator, "pnlSeparator");
            this.pnlSeparator.Name = "pnlSeparator";
            // 
            // btnPrevious
            // 
            this.btnPrevious.AutoEllipsis = true;
            resources.ApplyResources(this.btnPrevious, "btnPrevious");
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
            // 
            // btnFinish
            // 
            this.btnFinish.AutoEllipsis = true;
            this.btnFinish.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnFinish, "btnFinish");
            this.btnFinish.Name = "btnFinish";
            // 
            // btnNext
            // 
            this.btnNext.AutoEllipsis = true;
            resources.ApplyResources(this.btnNext, "btnNext");
            this.btnNext.Name = "btnNext";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // groupBox
            // 
            this.groupBox.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            resources.ApplyResources(this.groupBox, "groupBox");
            this.groupBox.Name = "groupBox";
            this.groupBox.TabStop = false;
            // 
            // SessionWizardForm
            // 
            this.AcceptButton = this.btnFinish;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.btnCancel;
            this.ControlBox = false;
            this.Controls.Add(this.groupBox);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnFinish);
            this.Controls.Add(this.btnPrevious);
            this.Controls.Add(this.pnlSeparator);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SessionWizardForm";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
        public void LoadLanguageResources()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(this.LoadLanguageResources));
                return;
            }
            this.Text = AutoAnalysis.SW_TITLE;
            this.btnPrevious.Text = AutoAnalysis.PREV_SIGN;
            this.btnNext.Text = AutoAnalysis.NEXT_SIGN;
            this.btnFinish.Text = AutoAnalysis.FINISH;
            this.btnCancel.Text = AutoAnalysis.CANCEL;
            if (_pages == null)
                return;
            foreach (var page in this._pages)
            {
                if (page != null)
                    page.LoadLanguageResources();
            }
            
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private Container components = null;

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel pnlSeparator;
        private System.Windows.Forms.Button btnPrevious;
        private System.Windows.Forms.Button btnFinish;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.GroupBox groupBox;

    }
}
