/*
 * Runs a tool window with four tab pages for a strip chart document: trimming, a VoltageGen peak
 * search, a decay slope search, and peak adjustment or release. SetDocument is the entry point. It
 * copies the document's step cycles, reset and cutoff voltages and trim offsets into the spin
 * boxes and trim fields, then recomputes which controls each page enables. Most buttons only
 * forward to static MainForm calls. The two Analyze handlers search the first chart of the
 * document's strip chart viewer within the stored trims and pass what they find to MainForm.
 * Closing only hides the window, and Show(pageIndex) brings it back on a chosen page.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using RaldeNia.Windows.Forms;
using RaldeNia.DataLogger.Document;
namespace RaldeNia.DataLogger.Analysis
{
    /// <summary>
    /// Tool window that trims a strip chart document, searches voltage peaks or decay slopes, and
    /// adjusts or releases peaks; each page enables only the actions that fit the current
    /// document's state.
    /// </summary>
    public class EditingControlForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Document whose state drives every page; it is assigned only in SetDocument, and while it
        /// is null the update methods disable every control they manage.
        /// </summary>
        private RaldeNia.DataLogger.Document.DocumentHolder _document;
        /// <summary>
        /// Trim bounds handed to the peak and decay searches; NaN stands for an untrimmed side.
        /// </summary>
        private float _lowerTrim, _upperTrim;

        #region MyRegion
        /// <summary>
        /// Every button and spin box below starts disabled in InitializeComponent, so nothing can
        /// be used until SetDocument supplies a document.
        /// </summary>
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tbpTrimming;
        private System.Windows.Forms.Button btnUndoTrimRight;
        private System.Windows.Forms.Button btnUndoTrimLeft;
        private System.Windows.Forms.Button btnTrimRight;
        private System.Windows.Forms.Button btnTrimLeft;
        private System.Windows.Forms.NumericUpDown nudStepCycles;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Label lblStepCycles;
        private System.Windows.Forms.Label lblResults;
        private System.Windows.Forms.TabPage tbpCheck;
        private System.Windows.Forms.Button btnAddMin;
        private System.Windows.Forms.Button btnAddMax;
        private System.Windows.Forms.Button btnRelease;
        private System.Windows.Forms.Button btnUnrelease;
        private System.Windows.Forms.Button btnChargeClear;
        private System.Windows.Forms.Button btnChargeAnalysis;
        /// <summary>
        /// Holds the ExtremumCollection results of a peak search, one per accepted peak count in
        /// ascending count order; a non-empty list blocks a new Analyze.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbChargeResults;
        private System.Windows.Forms.Label lblDecalReset;
        private System.Windows.Forms.Label lblDecayCutoff;
        private System.Windows.Forms.NumericUpDown nudReset;
        private System.Windows.Forms.Button btnDecayAnalysis;
        private System.Windows.Forms.Button btnDecayClear;
        private System.Windows.Forms.NumericUpDown nudCutoff;
        System.Windows.Forms.TabPage tbpVoltageAnalysis;
        System.Windows.Forms.TabPage tbpDecayAnalysis;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// The trim fields keep their default of 0 until SetDocument runs with a document, but no
        /// search button can be enabled before then.
        /// </summary>
        public EditingControlForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tbpTrimming = new System.Windows.Forms.TabPage();
            this.btnUndoTrimRight = new System.Windows.Forms.Button();
            this.btnUndoTrimLeft = new System.Windows.Forms.Button();
            this.btnTrimRight = new System.Windows.Forms.Button();
            this.btnTrimLeft = new System.Windows.Forms.Button();
            this.tbpDecayAnalysis = new System.Windows.Forms.TabPage();
            this.nudCutoff = new System.Windows.Forms.NumericUpDown();
            this.btnDecayClear = new System.Windows.Forms.Button();
            this.btnDecayAnalysis = new System.Windows.Forms.Button();
            this.nudReset = new System.Windows.Forms.NumericUpDown();
            this.lblDecayCutoff = new System.Windows.Forms.Label();
            this.lblDecalReset = new System.Windows.Forms.Label();
            this.tbpVoltageAnalysis = new System.Windows.Forms.TabPage();
            this.lblResults = new System.Windows.Forms.Label();
            this.cmbChargeResults = new System.Windows.Forms.ComboBox();
            this.btnChargeClear = new System.Windows.Forms.Button();
            this.btnChargeAnalysis = new System.Windows.Forms.Button();
            this.nudStepCycles = new System.Windows.Forms.NumericUpDown();
            this.lblStepCycles = new System.Windows.Forms.Label();
            this.tbpCheck = new System.Windows.Forms.TabPage();
            this.btnUnrelease = new System.Windows.Forms.Button();
            this.btnRelease = new System.Windows.Forms.Button();
            this.btnAddMax = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnAddMin = new System.Windows.Forms.Button();
            this.tabControl.SuspendLayout();
            this.tbpTrimming.SuspendLayout();
            this.tbpDecayAnalysis.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudCutoff)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudReset)).BeginInit();
            this.tbpVoltageAnalysis.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudStepCycles)).BeginInit();
            this.tbpCheck.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tbpTrimming);
            this.tabControl.Controls.Add(this.tbpVoltageAnalysis);
            this.tabControl.Controls.Add(this.tbpDecayAnalysis);
            this.tabControl.Controls.Add(this.tbpCheck);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.ItemSize = new System.Drawing.Size(42, 18);
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(248, 70);
            this.tabControl.TabIndex = 0;
            // 
            // tbpTrimming
            // 
            this.tbpTrimming.Controls.Add(this.btnUndoTrimRight);
            this.tbpTrimming.Controls.Add(this.btnUndoTrimLeft);
            this.tbpTrimming.Controls.Add(this.btnTrimRight);
            this.tbpTrimming.Controls.Add(this.btnTrimLeft);
            this.tbpTrimming.Location = new System.Drawing.Point(4, 22);
            this.tbpTrimming.Name = "tbpTrimming";
            this.tbpTrimming.Size = new System.Drawing.Size(240, 44);
            this.tbpTrimming.TabIndex = 0;
            this.tbpTrimming.Text = "Trim";
            // 
            // btnUndoTrimRight
            // 
            this.btnUndoTrimRight.Enabled = false;
            this.btnUndoTrimRight.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnUndoTrimRight.Location = new System.Drawing.Point(120, 22);
            this.btnUndoTrimRight.Name = "btnUndoTrimRight";
            this.btnUndoTrimRight.Size = new System.Drawing.Size(120, 22);
            this.btnUndoTrimRight.TabIndex = 3;
            this.btnUndoTrimRight.Text = "Undo Trim Right";
            this.btnUndoTrimRight.Click += new System.EventHandler(this.btnUndoTrimRight_Click);
            // 
            // btnUndoTrimLeft
            // 
            this.btnUndoTrimLeft.Enabled = false;
            this.btnUndoTrimLeft.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnUndoTrimLeft.Location = new System.Drawing.Point(0, 22);
            this.btnUndoTrimLeft.Name = "btnUndoTrimLeft";
            this.btnUndoTrimLeft.Size = new System.Drawing.Size(120, 22);
            this.btnUndoTrimLeft.TabIndex = 2;
            this.btnUndoTrimLeft.Text = "Undo Trim Left";
            this.btnUndoTrimLeft.Click += new System.EventHandler(this.btnUndoTrimLeft_Click);
            // 
            // btnTrimRight
            // 
            this.btnTrimRight.Enabled = false;
            this.btnTrimRight.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnTrimRight.Location = new System.Drawing.Point(120, 0);
            this.btnTrimRight.Name = "btnTrimRight";
            this.btnTrimRight.Size = new System.Drawing.Size(120, 22);
            this.btnTrimRight.TabIndex = 1;
            this.btnTrimRight.Text = "Trim &Right";
            this.btnTrimRight.Click += new System.EventHandler(this.btnTrimRight_Click);
            // 
            // btnTrimLeft
            // 
            this.btnTrimLeft.Enabled = false;
            this.btnTrimLeft.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnTrimLeft.Location = new System.Drawing.Point(0, 0);
            this.btnTrimLeft.Name = "btnTrimLeft";
            this.btnTrimLeft.Size = new System.Drawing.Size(120, 22);
            this.btnTrimLeft.TabIndex = 0;
            this.btnTrimLeft.Text = "Trim &Left";
            this.btnTrimLeft.Click += new System.EventHandler(this.btnTrimLeft_Click);
            // 
            // tbpDecayAnalysis
            // 
            this.tbpDecayAnalysis.Controls.Add(this.nudCutoff);
            this.tbpDecayAnalysis.Controls.Add(this.btnDecayClear);
            this.tbpDecayAnalysis.Controls.Add(this.btnDecayAnalysis);
            this.tbpDecayAnalysis.Controls.Add(this.nudReset);
            this.tbpDecayAnalysis.Controls.Add(this.lblDecayCutoff);
            this.tbpDecayAnalysis.Controls.Add(this.lblDecalReset);
            this.tbpDecayAnalysis.Location = new System.Drawing.Point(4, 22);
            this.tbpDecayAnalysis.Name = "tbpDecayAnalysis";
            this.tbpDecayAnalysis.Size = new System.Drawing.Size(240, 44);
            this.tbpDecayAnalysis.TabIndex = 4;
            this.tbpDecayAnalysis.Text = "Decay";
            // 
            // nudCutoff
            // 
            this.nudCutoff.Enabled = false;
            this.nudCutoff.Location = new System.Drawing.Point(88, 22);
            this.nudCutoff.Maximum = new System.Decimal(new System.Int32[] {
                                                                               20000,
                                                                               0,
                                                                               0,
                                                                               0});
            this.nudCutoff.Name = "nudCutoff";
            this.nudCutoff.Size = new System.Drawing.Size(56, 20);
            this.nudCutoff.TabIndex = 3;
            this.nudCutoff.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nudCutoff.ValueChanged += new System.EventHandler(this.nudCutoff_ValueChanged);
            // 
            // btnDecayClear
            // 
            this.btnDecayClear.Enabled = false;
            this.btnDecayClear.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnDecayClear.Location = new System.Drawing.Point(160, 22);
            this.btnDecayClear.Name = "btnDecayClear";
            this.btnDecayClear.Size = new System.Drawing.Size(80, 22);
            this.btnDecayClear.TabIndex = 5;
            this.btnDecayClear.Text = "&Clear";
            this.btnDecayClear.Click += new System.EventHandler(this.btnDecayClear_Click);
            // 
            // btnDecayAnalysis
            // 
            this.btnDecayAnalysis.Enabled = false;
            this.btnDecayAnalysis.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnDecayAnalysis.Location = new System.Drawing.Point(160, 0);
            this.btnDecayAnalysis.Name = "btnDecayAnalysis";
            this.btnDecayAnalysis.Size = new System.Drawing.Size(80, 22);
            this.btnDecayAnalysis.TabIndex = 4;
            this.btnDecayAnalysis.Text = "&Analyze";
            this.btnDecayAnalysis.Click += new System.EventHandler(this.btnDecayAnalysis_Click);
            // 
            // nudReset
            // 
            this.nudReset.Enabled = false;
            this.nudReset.Location = new System.Drawing.Point(88, 1);
            this.nudReset.Maximum = new System.Decimal(new System.Int32[] {
                                                                              20000,
                                                                              0,
                                                                              0,
                                                                              0});
            this.nudReset.Name = "nudReset";
            this.nudReset.Size = new System.Drawing.Size(56, 20);
            this.nudReset.TabIndex = 1;
            this.nudReset.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nudReset.ValueChanged += new System.EventHandler(this.nudReset_ValueChanged);
            // 
            // lblDecayCutoff
            // 
            this.lblDecayCutoff.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblDecayCutoff.Location = new System.Drawing.Point(16, 26);
            this.lblDecayCutoff.Name = "lblDecayCutoff";
            this.lblDecayCutoff.Size = new System.Drawing.Size(44, 16);
            this.lblDecayCutoff.TabIndex = 2;
            this.lblDecayCutoff.Text = "Cutoff";
            // 
            // lblDecalReset
            // 
            this.lblDecalReset.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblDecalReset.Location = new System.Drawing.Point(16, 4);
            this.lblDecalReset.Name = "lblDecalReset";
            this.lblDecalReset.Size = new System.Drawing.Size(44, 16);
            this.lblDecalReset.TabIndex = 0;
            this.lblDecalReset.Text = "Reset";
            // 
            // tbpVoltageAnalysis
            // 
            this.tbpVoltageAnalysis.Controls.Add(this.lblResults);
            this.tbpVoltageAnalysis.Controls.Add(this.cmbChargeResults);
            this.tbpVoltageAnalysis.Controls.Add(this.btnChargeClear);
            this.tbpVoltageAnalysis.Controls.Add(this.btnChargeAnalysis);
            this.tbpVoltageAnalysis.Controls.Add(this.nudStepCycles);
            this.tbpVoltageAnalysis.Controls.Add(this.lblStepCycles);
            this.tbpVoltageAnalysis.Location = new System.Drawing.Point(4, 22);
            this.tbpVoltageAnalysis.Name = "tbpVoltageAnalysis";
            this.tbpVoltageAnalysis.Size = new System.Drawing.Size(240, 44);
            this.tbpVoltageAnalysis.TabIndex = 1;
            this.tbpVoltageAnalysis.Text = "VoltageGen";
            // 
            // lblResults
            // 
            this.lblResults.Location = new System.Drawing.Point(16, 26);
            this.lblResults.Name = "lblResults";
            this.lblResults.Size = new System.Drawing.Size(56, 16);
            this.lblResults.TabIndex = 2;
            this.lblResults.Text = "Results";
            // 
            // cmbChargeResults
            // 
            this.cmbChargeResults.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbChargeResults.DropDownWidth = 64;
            this.cmbChargeResults.Location = new System.Drawing.Point(72, 22);
            this.cmbChargeResults.Name = "cmbChargeResults";
            this.cmbChargeResults.Size = new System.Drawing.Size(72, 21);
            this.cmbChargeResults.TabIndex = 3;
            this.cmbChargeResults.SelectedIndexChanged += new System.EventHandler(this.cmbResults_SelectedIndexChanged);
            // 
            // btnChargeClear
            // 
            this.btnChargeClear.Enabled = false;
            this.btnChargeClear.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnChargeClear.Location = new System.Drawing.Point(160, 22);
            this.btnChargeClear.Name = "btnChargeClear";
            this.btnChargeClear.Size = new System.Drawing.Size(80, 22);
            this.btnChargeClear.TabIndex = 5;
            this.btnChargeClear.Text = "&Clear";
            this.btnChargeClear.Click += new System.EventHandler(this.btnChargeClear_Click);
            // 
            // btnChargeAnalysis
            // 
            this.btnChargeAnalysis.Enabled = false;
            this.btnChargeAnalysis.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnChargeAnalysis.Location = new System.Drawing.Point(160, 0);
            this.btnChargeAnalysis.Name = "btnChargeAnalysis";
            this.btnChargeAnalysis.Size = new System.Drawing.Size(80, 22);
            this.btnChargeAnalysis.TabIndex = 4;
            this.btnChargeAnalysis.Text = "&Analyze";
            this.btnChargeAnalysis.Click += new System.EventHandler(this.btnChargeAnalysis_Click);
            // 
            // nudStepCycles
            // 
            this.nudStepCycles.Enabled = false;
            this.nudStepCycles.Location = new System.Drawing.Point(88, 1);
            this.nudStepCycles.Maximum = new System.Decimal(new System.Int32[] {
                                                                                   50,
                                                                                   0,
                                                                                   0,
                                                                                   0});
            this.nudStepCycles.Name = "nudStepCycles";
            this.nudStepCycles.Size = new System.Drawing.Size(56, 20);
            this.nudStepCycles.TabIndex = 1;
            this.nudStepCycles.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nudStepCycles.ValueChanged += new System.EventHandler(this.nudStepCycles_ValueChanged);
            // 
            // lblStepCycles
            // 
            this.lblStepCycles.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblStepCycles.Location = new System.Drawing.Point(16, 4);
            this.lblStepCycles.Name = "lblStepCycles";
            this.lblStepCycles.Size = new System.Drawing.Size(64, 16);
            this.lblStepCycles.TabIndex = 0;
            this.lblStepCycles.Text = "Step Cycles";
            // 
            // tbpCheck
            // 
            this.tbpCheck.Controls.Add(this.btnUnrelease);
            this.tbpCheck.Controls.Add(this.btnRelease);
            this.tbpCheck.Controls.Add(this.btnAddMax);
            this.tbpCheck.Controls.Add(this.btnRemove);
            this.tbpCheck.Controls.Add(this.btnAddMin);
            this.tbpCheck.Location = new System.Drawing.Point(4, 22);
            this.tbpCheck.Name = "tbpCheck";
            this.tbpCheck.Size = new System.Drawing.Size(240, 44);
            this.tbpCheck.TabIndex = 3;
            this.tbpCheck.Text = "Adjust";
            // 
            // btnUnrelease
            // 
            this.btnUnrelease.Enabled = false;
            this.btnUnrelease.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnUnrelease.Location = new System.Drawing.Point(160, 22);
            this.btnUnrelease.Name = "btnUnrelease";
            this.btnUnrelease.Size = new System.Drawing.Size(80, 22);
            this.btnUnrelease.TabIndex = 4;
            this.btnUnrelease.Text = "&Clear";
            this.btnUnrelease.Click += new System.EventHandler(this.btnUnrelease_Click);
            // 
            // btnRelease
            // 
            this.btnRelease.Enabled = false;
            this.btnRelease.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnRelease.Location = new System.Drawing.Point(160, 0);
            this.btnRelease.Name = "btnRelease";
            this.btnRelease.Size = new System.Drawing.Size(80, 22);
            this.btnRelease.TabIndex = 3;
            this.btnRelease.Text = "&Release";
            this.btnRelease.Click += new System.EventHandler(this.btnRelease_Click);
            // 
            // btnAddMax
            // 
            this.btnAddMax.Enabled = false;
            this.btnAddMax.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnAddMax.Location = new System.Drawing.Point(80, 0);
            this.btnAddMax.Name = "btnAddMax";
            this.btnAddMax.Size = new System.Drawing.Size(80, 22);
            this.btnAddMax.TabIndex = 1;
            this.btnAddMax.Text = "&Add Max";
            this.btnAddMax.Click += new System.EventHandler(this.btnAddMax_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Enabled = false;
            this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnRemove.Location = new System.Drawing.Point(0, 22);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(80, 22);
            this.btnRemove.TabIndex = 2;
            this.btnRemove.Text = "&Remove";
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAddMin
            // 
            this.btnAddMin.Enabled = false;
            this.btnAddMin.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnAddMin.Location = new System.Drawing.Point(0, 0);
            this.btnAddMin.Name = "btnAddMin";
            this.btnAddMin.Size = new System.Drawing.Size(80, 22);
            this.btnAddMin.TabIndex = 0;
            this.btnAddMin.Text = "&Add Min";
            this.btnAddMin.Click += new System.EventHandler(this.btnAddMin_Click);
            // 
            // EditingControlForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(248, 70);
            this.Controls.Add(this.tabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditingControlForm";
            this.ShowInTaskbar = false;
            this.Text = "  Editing Control";
            this.tabControl.ResumeLayout(false);
            this.tbpTrimming.ResumeLayout(false);
            this.tbpDecayAnalysis.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudCutoff)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudReset)).EndInit();
            this.tbpVoltageAnalysis.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudStepCycles)).EndInit();
            this.tbpCheck.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
        #region Control State Management

        /// <summary>
        /// Document type is not checked here, so any type of strip chart can be trimmed while it is
        /// Edited and idle.
        /// </summary>
        private void UpdateTrimPageState()
        {
            DocumentHolder doc = _document;
            // Trimming needs an edited strip chart that is not processing; undo is offered only
            // for a side already trimmed.
            if (doc != null && doc.ViewType == ViewerType.StripChartView
                && doc.Status == DocumentStatus.Edited && doc.ProcessingStatus == ProcessingStatus.Standby)
            {
                btnTrimLeft.Enabled = true;
                btnTrimRight.Enabled = true;
                btnUndoTrimLeft.Enabled = doc.IsLeftTrimmed;
                btnUndoTrimRight.Enabled = doc.IsRightTrimmed;
            }
            else
            {
                btnTrimLeft.Enabled = false;
                btnTrimRight.Enabled = false;
                btnUndoTrimLeft.Enabled = false;
                btnUndoTrimRight.Enabled = false;
            }
        }

        /// <summary>
        /// For example, an Edited document with Step Cycles 3 and an empty results list gets
        /// Analyze enabled; once a search lists results, Analyze stays off until the list is
        /// cleared by a spin box change, a trim, an undo trim or SetDocument.
        /// </summary>
        private void UpdateChargeAnalysisPageState()
        {
            DocumentHolder doc = _document;
            // Only unknown or VoltageGen documents qualify. Inputs and Analyze require Edited,
            // while Clear requires Analyzed.
            if (doc != null && doc.ViewType == ViewerType.StripChartView
                && (doc.Type == DocumentType.Unknown || doc.Type == DocumentType.VoltageGen)
                && (doc.Status == DocumentStatus.Edited || doc.Status == DocumentStatus.Analyzed)
                && doc.ProcessingStatus == ProcessingStatus.Standby)
            {
                System.Int32 stepCycles = (System.Int32)nudStepCycles.Value;
                System.Boolean hasResults = cmbChargeResults.Items.Count > 0;
                System.Boolean edited = doc.Status == DocumentStatus.Edited;
                System.Boolean analyzed = doc.Status == DocumentStatus.Analyzed;

                nudStepCycles.Enabled = edited;
                // The results list is locked once the document is Analyzed, so a different peak
                // count can only be picked before that.
                cmbChargeResults.Enabled = edited && hasResults;
                // Step Cycles of 0 means no cycle count is set yet, so Analyze stays disabled.
                btnChargeAnalysis.Enabled = edited && stepCycles > 0 && !hasResults;
                btnChargeClear.Enabled = analyzed;
            }
            else
            {
                nudStepCycles.Enabled = false;
                cmbChargeResults.Enabled = false;
                btnChargeAnalysis.Enabled = false;
                btnChargeClear.Enabled = false;
            }
        }

        /// <summary>
        /// Unlike the VoltageGen page, there is no results list here, so Analyze can be run again
        /// as often as wanted while the document is Edited.
        /// </summary>
        private void UpdateDecayAnalysisPageState()
        {
            DocumentHolder doc = _document;
            if (doc != null && doc.ViewType == ViewerType.StripChartView
                && (doc.Type == DocumentType.Unknown || doc.Type == DocumentType.Decay)
                && (doc.Status == DocumentStatus.Edited || doc.Status == DocumentStatus.Analyzed)
                && doc.ProcessingStatus == ProcessingStatus.Standby)
            {
                System.Boolean validReset = nudReset.Value > 0;
                System.Boolean validCutoff = nudCutoff.Value > 0;
                System.Boolean edited = doc.Status == DocumentStatus.Edited;
                System.Boolean analyzed = doc.Status == DocumentStatus.Analyzed;

                nudReset.Enabled = edited;
                nudCutoff.Enabled = edited;
                // Reset and cutoff must both be above zero.
                btnDecayAnalysis.Enabled = edited && validReset && validCutoff;
                btnDecayClear.Enabled = analyzed;
            }
            else
            {
                nudReset.Enabled = false;
                nudCutoff.Enabled = false;
                btnDecayAnalysis.Enabled = false;
                btnDecayClear.Enabled = false;
            }
        }

        /// <summary>
        /// For example, a General Edited document gets only Release, a VoltageGen Edited document
        /// gets add and remove but not Release, the same document once Analyzed also gets Release,
        /// and any Processed document gets only Unrelease.
        /// </summary>
        private void UpdateCheckPeaksPageState()
        {
            DocumentHolder doc = _document;
            if (doc != null && doc.ViewType == ViewerType.StripChartView
                && doc.Status != DocumentStatus.Unknown && doc.ProcessingStatus == ProcessingStatus.Standby)
            {
                System.Boolean general = doc.Type == DocumentType.General;
                System.Boolean analyzed = doc.Status == DocumentStatus.Analyzed;
                System.Boolean processed = doc.Status == DocumentStatus.Processed;

                // General documents cannot add or remove peaks, and no one can once the document
                // is Processed.
                btnAddMin.Enabled = !general && !processed;
                btnAddMax.Enabled = !general && !processed;
                btnRemove.Enabled = !general && !processed;
                // Unrelease is the only action on this page that works on a Processed document.
                btnUnrelease.Enabled = processed;
                // General documents can be released directly; other types only after analysis.
                btnRelease.Enabled = (general && !processed) || analyzed;
            }
            else
            {
                btnAddMin.Enabled = false;
                btnAddMax.Enabled = false;
                btnRemove.Enabled = false;
                btnUnrelease.Enabled = false;
                btnRelease.Enabled = false;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// True selects the left side. The trim fields are not changed here and only pick up new
        /// offsets when SetDocument is called again.
        /// </summary>
        private void btnTrimLeft_Click(object sender, System.EventArgs e)
        {
            // Listed peak results were found for the previous bounds and are dropped.
            MainForm.OnStartTrim(true);
            cmbChargeResults.Items.Clear();
        }

        private void btnTrimRight_Click(object sender, System.EventArgs e)
        {
            // False selects the right side.
            MainForm.OnStartTrim(false);
            cmbChargeResults.Items.Clear();
        }

        private void btnUndoTrimLeft_Click(object sender, System.EventArgs e)
        {
            // True undoes the left trim; the listed results are dropped because they were found
            // within the trimmed bounds.
            MainForm.OnUndoTrim(true);
            cmbChargeResults.Items.Clear();
        }

        private void btnUndoTrimRight_Click(object sender, System.EventArgs e)
        {
            // False undoes the right trim.
            MainForm.OnUndoTrim(false);
            cmbChargeResults.Items.Clear();
        }

        private void nudStepCycles_ValueChanged(object sender, System.EventArgs e)
        {
            // Results belong to the old cycle count, and clearing them lets Analyze enable again.
            cmbChargeResults.Items.Clear();
            UpdateChargeAnalysisPageState();
        }

        private void cmbResults_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // A pick by the user, or the preselection made by the Analyze handler, forwards the
            // chosen result to MainForm.
            System.Int32 index = cmbChargeResults.SelectedIndex;
            // Clearing the list raises this event with index -1, which must not reach MainForm.
            if (index >= 0)
                MainForm.OnChargeAnalysis((ExtremumCollection)cmbChargeResults.Items[index]);
        }

        /// <summary>
        /// Sweeps a grid of tolerance and region values, calls FindLocalExtrema for each pair,
        /// keeps at most one result per peak count near two peaks per step cycle, lists them, and
        /// preselects the two-per-cycle count when it was found.
        /// </summary>
        private void btnChargeAnalysis_Click(object sender, System.EventArgs e)
        {
            // The cursor is restored in the finally block even if a search throws.
            Cursor saveCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                System.Int32 z, minPeaks, stepCycles, minZ, maxZ;
                ExtremumCollection peaks;
                // Find local peaks
                ChartPoints pts = _document.StripChartViewer.Charts[0];
                stepCycles = (System.Int32)nudStepCycles.Value;
                maxZ = 2 * stepCycles;
                minZ = System.Math.Max(maxZ - 2, 1);
                minPeaks = maxZ + 2;
                // One slot per accepted peak count. For 3 step cycles, maxZ is 6, minZ is 4 and
                // minPeaks is 8, so counts 4 to 8 map to slots 0 to 4. For 1 cycle, minZ is
                // clamped to 1, giving counts 1 to 4.
                ExtremumCollection[] collections = new ExtremumCollection[minPeaks - minZ + 1];
                // balence useful range vs. precision
                for (System.Single tolerance = 0.05f; tolerance < 0.5f; tolerance = (System.Single)System.Math.Round(tolerance + 0.005, 3))
                {
                    // Tolerance runs 0.05 to 0.495 in steps of 0.005, and region runs from
                    // tolerance up to 1 - tolerance in steps of 0.002. Each step is rounded to 3
                    // decimals so float drift does not add or skip iterations.
                    for (System.Single region = tolerance; region < (System.Single)System.Math.Round(1f - tolerance, 3); region = (System.Single)System.Math.Round(region + 0.002, 3))
                    {
                        // NaN trim values mark a side as untrimmed, as set in SetDocument.
                        peaks = pts.FindLocalExtrema(_lowerTrim, _upperTrim, stepCycles, region, tolerance, 0.5f);
                        // Results with fewer than minZ or more than minPeaks peaks are dropped.
                        if (peaks != null && (z = peaks.Count) >= minZ && z <= minPeaks)
                        {
                            // The count becomes a slot index; for 3 step cycles, 7 peaks gives 7 -
                            // 4 = 3.
                            z -= minZ;
                            // Keeps the lowest tolerance for each count. Since tolerance only
                            // grows, the first hit at a count is kept.
                            if (collections[z] == null || tolerance < collections[z].Tolerance)
                                collections[z] = peaks;
                        }
                    }
                }
                // The array is walked in slot order, so the list runs from the fewest peaks to the
                // most and skips counts with no result.
                cmbChargeResults.Items.Clear();
                foreach (ExtremumCollection c in collections)
                    if (c != null)
                        cmbChargeResults.Items.Add(c);
                if (cmbChargeResults.Items.Count > 0)
                {
                    // Slot for exactly two peaks per step cycle, which is maxZ - minZ (slot 2 for
                    // 3 cycles). If that slot is empty, the list is opened so the user picks
                    // another count.
                    z = 2 * stepCycles - minZ;
                    // The list was cleared above, so setting SelectedItem moves the index from -1
                    // and raises SelectedIndexChanged, which passes this result to
                    // MainForm.OnChargeAnalysis; when the list is opened instead, nothing is
                    // passed on until the user picks.
                    if (collections[z] != null)     // prefer maximum
                        cmbChargeResults.SelectedItem = collections[z];
                    else
                        cmbChargeResults.DroppedDown = true;

                    // A listed result disables Analyze until the list is cleared.
                    UpdateChargeAnalysisPageState();
                    // The finally block restores the cursor before returning, so the warning below
                    // shows only when no count in range was found.
                    return;     // found peaks
                }
            }
            finally
            {
                Cursor.Current = saveCursor;
            }

            // Echo Error Message
            MessageBox.Show(MainForm.Form,
                "No peaks found! Please change the number of Step Cycles",
                "Data Logger", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// The listed results are left in place here.
        /// </summary>
        private void btnChargeClear_Click(object sender, System.EventArgs e)
        {
            MainForm.OnUndoChargeAnalysis();
        }

        /// <summary>
        /// Re-evaluates Analyze, which needs both the reset and cutoff values above zero.
        /// </summary>
        private void nudReset_ValueChanged(object sender, System.EventArgs e)
        {
            UpdateDecayAnalysisPageState();
        }

        /// <summary>
        /// Same check as for the reset value.
        /// </summary>
        private void nudCutoff_ValueChanged(object sender, System.EventArgs e)
        {
            UpdateDecayAnalysisPageState();

        }
        /// <summary>
        /// Runs a single FindDecayPoints search with the current reset and cutoff values; there is
        /// no sweep and no results list.
        /// </summary>
        private void btnDecayAnalysis_Click(object sender, System.EventArgs e)
        {
            Cursor saveCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // Find local decay points
                ChartPoints pts = _document.StripChartViewer.Charts[0];
                // The first left axis supplies the conversion from label units to chart units for
                // both values.
                Axis axis = _document.StripChartViewer.LeftAxes[0];
                // Spin box values are in axis label units and are converted to chart units before
                // the search.
                float resetValue = axis.ChartFromLabel((System.Single)nudReset.Value);
                float cutoffValue = axis.ChartFromLabel((System.Single)nudCutoff.Value);
                ExtremumCollection decayPoints = pts.FindDecayPoints(
                    _lowerTrim, _upperTrim, resetValue, cutoffValue);
                // A null result means no slope lies between the reset and cutoff values.
                if (decayPoints != null)
                {
                    // The cursor is restored by the finally block before this return completes.
                    MainForm.OnDecayAnalysis(decayPoints);
                    return;     // found points
                }
            }
            finally
            {
                Cursor.Current = saveCursor;
            }

            // Echo Error Message
            MessageBox.Show(MainForm.Form,
                "No decay slopes found! Please verify reset and cutoff voltages",
                "Data Logger", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void btnDecayClear_Click(object sender, System.EventArgs e)
        {
            MainForm.OnUndoDecayAnalysis();
        }

        /// <summary>
        /// False asks for a minimum peak.
        /// </summary>
        private void btnAddMin_Click(object sender, System.EventArgs e)
        {
            MainForm.OnAddPeak(false);
        }

        private void btnAddMax_Click(object sender, System.EventArgs e)
        {
            // True asks for a maximum peak.
            MainForm.OnAddPeak(true);
        }

        private void btnRemove_Click(object sender, System.EventArgs e)
        {
            // Enabled under the same conditions as the two add buttons, so it is off for General
            // or Processed documents.
            MainForm.OnRemovePeak();
        }

        private void btnUnrelease_Click(object sender, System.EventArgs e)
        {
            MainForm.OnUnrelease();
        }

        private void btnRelease_Click(object sender, System.EventArgs e)
        {
            MainForm.OnRelease();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling the close and hiding keeps this instance for reuse through Show.
            e.Cancel = true;
            Hide();
            // The base call still raises the Closing event for any subscribers, with Cancel
            // already set to true.
            base.OnClosing(e);
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Loads the document's settings into the spin boxes and trim fields, then refreshes every
        /// page.
        /// </summary>
        public void SetDocument(DocumentHolder document)
        {
            // With a null document the old values and trims stay, but every page is disabled
            // below.
            if ((_document = document) != null)
            {
                // Setting Value outside the spin box range throws, so StepCycles must be 0 to 50
                // and the voltages 0 to 20000. A changed value also raises ValueChanged, which
                // clears listed results.
                cmbChargeResults.Items.Clear();
                // A document without step cycles gets 0, which keeps Analyze disabled until the
                // user sets a count.
                nudStepCycles.Value = document.HasStepCycles ? document.StepCycles : 0;

                // Allow reset and cutoff voltage to act as modified defaults
                nudReset.Value = (System.Decimal)
                    (document.HasResetVoltage ? document.ResetVoltage : 0f);
                // Missing voltages become 0, which keeps decay Analyze disabled until both values
                // are set.
                nudCutoff.Value = (System.Decimal)
                    (document.HasCutoffVoltage ? document.CutoffVoltage : 0f);

                // NaN marks the side as untrimmed for the searches.
                _lowerTrim = document.IsLeftTrimmed ? document.TrimLeftOffset : float.NaN;
                // The trims are fixed at this call; later trims made through MainForm reach the
                // searches only after SetDocument runs again.
                _upperTrim = document.IsRightTrimmed ? document.TrimRightOffset : float.NaN;
            }

            // All four pages are refreshed even for null, so no button stays enabled from a
            // previous document.
            UpdateTrimPageState();
            UpdateChargeAnalysisPageState();
            UpdateDecayAnalysisPageState();
            UpdateCheckPeaksPageState();
        }
        public void Show(System.Int32 pageIndex)
        {
            // Selects the requested page before showing; an out-of-range index throws.
            tabControl.SelectedIndex = pageIndex;
            // Uses the base Form.Show, so a window that was hidden by OnClosing appears again with
            // its state intact.
            Show();
        }
        #endregion
    }
}
