/*
 * Provides a small floating tool window with four tabs (trim, charge analysis, decay analysis and
 * peak adjustment) that act on whichever DocumentHolder was last passed to SetDocument.
 * SetDocument copies the document's settings into the spin boxes and trim fields, then calls the
 * four Update*PageState methods, which enable or disable each page's controls from the document's
 * view type, type, status and processing status. Most buttons only forward to static MainForm
 * handlers. Charge and decay analysis run their searches here on the first chart of the strip
 * chart viewer and pass the result to MainForm. Closing only hides the window, so the same
 * instance can be shown again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using RaldeNia.Windows.Forms;

using AlveTra.AutoAnalysis.Document;

namespace AlveTra.AutoAnalysis.Analysis
{
	/// <summary>
	/// Analysis Editing windows form.
	/// </summary>
	public class EditingControlForm : System.Windows.Forms.Form
	{
		// Other member variables
		//
		private DocumentHolder  _document    ;
		/// <summary>
		/// Trim offsets copied from the document in SetDocument. Each is NaN when that side is
		/// untrimmed, and both go unchanged into FindLocalExtrema and FindDecayPoints.
		/// </summary>
		private float           _lowerTrim   ;
		private float           _upperTrim   ;

		// Tab control
		//
		private System.Windows.Forms.TabControl tabControl;

		// Tab pages
		//
		private System.Windows.Forms.TabPage tbpTrimming;
		private System.Windows.Forms.TabPage tbpCheck;

		// Trim buttons
		//
		private System.Windows.Forms.Button btnUndoTrimRight;
		private System.Windows.Forms.Button btnUndoTrimLeft;
		private System.Windows.Forms.Button btnTrimRight;
		private System.Windows.Forms.Button btnTrimLeft ;

		// Check buttons
		//
		private System.Windows.Forms.Button      btnRemove        ;
		private System.Windows.Forms.Button      btnAddMax        ;
		private System.Windows.Forms.Button      btnUnrelease     ;
		private System.Windows.Forms.Button      btnRelease       ;
		private System.Windows.Forms.Button      btnAddMin        ;

		// Analysis controls
		//
		private System.Windows.Forms.Button      btnChargeClear   ;
		private System.Windows.Forms.Button      btnChargeAnalysis;
		private System.Windows.Forms.NumericUpDown   nudStepCycles    ;
		private System.Windows.Forms.Label       lblStepCycles    ;
		private System.Windows.Forms.Label       lblResults       ;
		private System.Windows.Forms.ComboBox    cmbChargeResults;
		private System.Windows.Forms.TabPage tbpVoltageAnalysis;
		private System.Windows.Forms.Label   lblDecalReset     ;
		private System.Windows.Forms.Label   lblDecayCutoff    ;
		private System.Windows.Forms.NumericUpDown   nudReset          ;
		private System.Windows.Forms.NumericUpDown   nudCutoff         ;
		private System.Windows.Forms.Button  btnDecayAnalysis  ;
		private System.Windows.Forms.Button  btnDecayClear     ;
		private System.Windows.Forms.TabPage tbpDecayAnalysis;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Component Designer generated code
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
			this.tbpVoltageAnalysis = new System.Windows.Forms.TabPage();
			this.lblResults = new System.Windows.Forms.Label();
			this.cmbChargeResults = new System.Windows.Forms.ComboBox();
			this.btnChargeClear = new System.Windows.Forms.Button();
			this.btnChargeAnalysis = new System.Windows.Forms.Button();
			this.nudStepCycles = new System.Windows.Forms.NumericUpDown();
			this.lblStepCycles = new System.Windows.Forms.Label();
			this.tbpDecayAnalysis = new System.Windows.Forms.TabPage();
			this.nudCutoff = new System.Windows.Forms.NumericUpDown();
			this.btnDecayClear = new System.Windows.Forms.Button();
			this.btnDecayAnalysis = new System.Windows.Forms.Button();
			this.nudReset = new System.Windows.Forms.NumericUpDown();
			this.lblDecayCutoff = new System.Windows.Forms.Label();
			this.lblDecalReset = new System.Windows.Forms.Label();
			this.tbpCheck = new System.Windows.Forms.TabPage();
			this.btnUnrelease = new System.Windows.Forms.Button();
			this.btnRelease = new System.Windows.Forms.Button();
			this.btnAddMax = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.btnAddMin = new System.Windows.Forms.Button();
			this.tabControl.SuspendLayout();
			this.tbpTrimming.SuspendLayout();
			this.tbpVoltageAnalysis.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudStepCycles)).BeginInit();
			this.tbpDecayAnalysis.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudCutoff)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudReset)).BeginInit();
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
			this.tabControl.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
			this.tabControl.ItemSize = new System.Drawing.Size(42, 18);
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.ShowToolTips = true;
			this.tabControl.Size = new System.Drawing.Size(248, 70);
			this.tabControl.TabIndex = 0;
			this.tabControl.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.OnTabPagePaint);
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
			this.btnUndoTrimRight.AutoEllipsis = true;
			this.btnUndoTrimRight.Enabled = false;
			this.btnUndoTrimRight.Location = new System.Drawing.Point(120, 22);
			this.btnUndoTrimRight.Name = "btnUndoTrimRight";
			this.btnUndoTrimRight.Size = new System.Drawing.Size(120, 22);
			this.btnUndoTrimRight.TabIndex = 3;
			this.btnUndoTrimRight.Text = "Undo Trim Right";
			this.btnUndoTrimRight.Click += new System.EventHandler(this.btnUndoTrimRight_Click);
			// 
			// btnUndoTrimLeft
			// 
			this.btnUndoTrimLeft.AutoEllipsis = true;
			this.btnUndoTrimLeft.Enabled = false;
			this.btnUndoTrimLeft.Location = new System.Drawing.Point(0, 22);
			this.btnUndoTrimLeft.Name = "btnUndoTrimLeft";
			this.btnUndoTrimLeft.Size = new System.Drawing.Size(120, 22);
			this.btnUndoTrimLeft.TabIndex = 2;
			this.btnUndoTrimLeft.Text = "Undo Trim Left";
			this.btnUndoTrimLeft.Click += new System.EventHandler(this.btnUndoTrimLeft_Click);
			// 
			// btnTrimRight
			// 
			this.btnTrimRight.AutoEllipsis = true;
			this.btnTrimRight.Enabled = false;
			this.btnTrimRight.Location = new System.Drawing.Point(120, 0);
			this.btnTrimRight.Name = "btnTrimRight";
			this.btnTrimRight.Size = new System.Drawing.Size(120, 22);
			this.btnTrimRight.TabIndex = 1;
			this.btnTrimRight.Text = "Trim &Right";
			this.btnTrimRight.Click += new System.EventHandler(this.btnTrimRight_Click);
			// 
			// btnTrimLeft
			// 
			this.btnTrimLeft.AutoEllipsis = true;
			this.btnTrimLeft.Enabled = false;
			this.btnTrimLeft.Location = new System.Drawing.Point(0, 0);
			this.btnTrimLeft.Name = "btnTrimLeft";
			this.btnTrimLeft.Size = new System.Drawing.Size(120, 22);
			this.btnTrimLeft.TabIndex = 0;
			this.btnTrimLeft.Text = "Trim &Left";
			this.btnTrimLeft.Click += new System.EventHandler(this.btnTrimLeft_Click);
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
			this.btnChargeClear.AutoEllipsis = true;
			this.btnChargeClear.Enabled = false;
			this.btnChargeClear.Location = new System.Drawing.Point(160, 22);
			this.btnChargeClear.Name = "btnChargeClear";
			this.btnChargeClear.Size = new System.Drawing.Size(80, 22);
			this.btnChargeClear.TabIndex = 5;
			this.btnChargeClear.Text = "&Clear";
			this.btnChargeClear.Click += new System.EventHandler(this.btnChargeClear_Click);
			// 
			// btnChargeAnalysis
			// 
			this.btnChargeAnalysis.AutoEllipsis = true;
			this.btnChargeAnalysis.Enabled = false;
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
			this.nudStepCycles.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
			this.nudStepCycles.Name = "nudStepCycles";
			this.nudStepCycles.Size = new System.Drawing.Size(56, 20);
			this.nudStepCycles.TabIndex = 1;
			this.nudStepCycles.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.nudStepCycles.ValueChanged += new System.EventHandler(this.nudStepCycles_ValueChanged);
			// 
			// lblStepCycles
			// 
			this.lblStepCycles.Location = new System.Drawing.Point(16, 4);
			this.lblStepCycles.Name = "lblStepCycles";
			this.lblStepCycles.Size = new System.Drawing.Size(64, 16);
			this.lblStepCycles.TabIndex = 0;
			this.lblStepCycles.Text = "Step Cycles";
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
			this.nudCutoff.Maximum = new decimal(new int[] {
            20000,
            0,
            0,
            0});
			this.nudCutoff.Name = "nudCutoff";
			this.nudCutoff.Size = new System.Drawing.Size(56, 20);
			this.nudCutoff.TabIndex = 3;
			this.nudCutoff.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.nudCutoff.ValueChanged += new System.EventHandler(this.nudCutoff_ValueChanged);
			// 
			// btnDecayClear
			// 
			this.btnDecayClear.AutoEllipsis = true;
			this.btnDecayClear.Enabled = false;
			this.btnDecayClear.Location = new System.Drawing.Point(160, 22);
			this.btnDecayClear.Name = "btnDecayClear";
			this.btnDecayClear.Size = new System.Drawing.Size(80, 22);
			this.btnDecayClear.TabIndex = 5;
			this.btnDecayClear.Text = "&Clear";
			this.btnDecayClear.Click += new System.EventHandler(this.btnDecayClear_Click);
			// 
			// btnDecayAnalysis
			// 
			this.btnDecayAnalysis.AutoEllipsis = true;
			this.btnDecayAnalysis.Enabled = false;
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
			this.nudReset.Maximum = new decimal(new int[] {
            20000,
            0,
            0,
            0});
			this.nudReset.Name = "nudReset";
			this.nudReset.Size = new System.Drawing.Size(56, 20);
			this.nudReset.TabIndex = 1;
			this.nudReset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.nudReset.ValueChanged += new System.EventHandler(this.nudReset_ValueChanged);
			// 
			// lblDecayCutoff
			// 
			this.lblDecayCutoff.Location = new System.Drawing.Point(16, 26);
			this.lblDecayCutoff.Name = "lblDecayCutoff";
			this.lblDecayCutoff.Size = new System.Drawing.Size(44, 16);
			this.lblDecayCutoff.TabIndex = 2;
			this.lblDecayCutoff.Text = "Cutoff";
			// 
			// lblDecalReset
			// 
			this.lblDecalReset.Location = new System.Drawing.Point(16, 4);
			this.lblDecalReset.Name = "lblDecalReset";
			this.lblDecalReset.Size = new System.Drawing.Size(44, 16);
			this.lblDecalReset.TabIndex = 0;
			this.lblDecalReset.Text = "Reset";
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
			this.btnUnrelease.AutoEllipsis = true;
			this.btnUnrelease.Enabled = false;
			this.btnUnrelease.Location = new System.Drawing.Point(160, 22);
			this.btnUnrelease.Name = "btnUnrelease";
			this.btnUnrelease.Size = new System.Drawing.Size(80, 22);
			this.btnUnrelease.TabIndex = 4;
			this.btnUnrelease.Text = "&Clear";
			this.btnUnrelease.Click += new System.EventHandler(this.btnUnrelease_Click);
			// 
			// btnRelease
			// 
			this.btnRelease.AutoEllipsis = true;
			this.btnRelease.Enabled = false;
			this.btnRelease.Location = new System.Drawing.Point(160, 0);
			this.btnRelease.Name = "btnRelease";
			this.btnRelease.Size = new System.Drawing.Size(80, 22);
			this.btnRelease.TabIndex = 3;
			this.btnRelease.Text = "&Release";
			this.btnRelease.Click += new System.EventHandler(this.btnRelease_Click);
			// 
			// btnAddMax
			// 
			this.btnAddMax.AutoEllipsis = true;
			this.btnAddMax.Enabled = false;
			this.btnAddMax.Location = new System.Drawing.Point(80, 0);
			this.btnAddMax.Name = "btnAddMax";
			this.btnAddMax.Size = new System.Drawing.Size(80, 22);
			this.btnAddMax.TabIndex = 1;
			this.btnAddMax.Text = "&Add Max";
			this.btnAddMax.Click += new System.EventHandler(this.btnAddMax_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.AutoEllipsis = true;
			this.btnRemove.Enabled = false;
			this.btnRemove.Location = new System.Drawing.Point(0, 22);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(80, 22);
			this.btnRemove.TabIndex = 2;
			this.btnRemove.Text = "&Remove";
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// btnAddMin
			// 
			this.btnAddMin.AutoEllipsis = true;
			this.btnAddMin.Enabled = false;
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
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditingControlForm";
			this.ShowInTaskbar = false;
			this.Text = "  Editing Control";
			this.tabControl.ResumeLayout(false);
			this.tbpTrimming.ResumeLayout(false);
			this.tbpVoltageAnalysis.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudStepCycles)).EndInit();
			this.tbpDecayAnalysis.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudCutoff)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudReset)).EndInit();
			this.tbpCheck.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public void LoadLanguageResources()
		{
			// InvokeRequired workaround..
			//
			if (InvokeRequired)
			{
				// Called from another thread, this queues the same method on the UI thread and
				// returns at once, so the texts change later rather than before this call returns.
				BeginInvoke(new System.Action(this.LoadLanguageResources));
				return;
			}

			// Form title bar.
			//
			this.Text = AutoAnalysis.EC_TITLE;

			// Tab headers are owner-drawn from the resource strings in OnTabPagePaint, so they are
			// repainted rather than assigned.
			LoadTab();
			LoadControls();
		}

		private void LoadTab()
		{
			try
			{
				// A hidden form is not repainted here. Any exception from the repaint is
				// swallowed.
				if (Visible)
				{
					tabControl.Invalidate();
				}
			}
			catch { }
		}

		private void LoadControls()
		{
			// Both Analyze buttons share one string, and both Clear buttons plus the Adjust page's
			// unrelease button share BTN_CLEAR.
			btnTrimLeft.Text        = AutoAnalysis.TRIM_LEFT       ;
			btnUndoTrimLeft.Text    = AutoAnalysis.TRIM_LEFT_UNDO  ;
			btnTrimRight.Text       = AutoAnalysis.TRIM_RIGHT      ;
			btnUndoTrimRight.Text   = AutoAnalysis.TRIM_RIGHT_UNDO ;
			lblStepCycles.Text      = AutoAnalysis.STEP_CYCLES     ;
			lblResults.Text         = AutoAnalysis.RESULTS         ;
			btnChargeAnalysis.Text  = AutoAnalysis.BTN_ANALYZE     ;
			btnChargeClear.Text     = AutoAnalysis.BTN_CLEAR       ;
			btnDecayAnalysis.Text   = AutoAnalysis.BTN_ANALYZE     ;
			btnDecayClear.Text      = AutoAnalysis.BTN_CLEAR       ;
			lblDecalReset.Text      = AutoAnalysis.RESET           ;
			lblDecayCutoff.Text     = AutoAnalysis.CUTOFF          ;
			btnAddMin.Text          = AutoAnalysis.BTN_ADD_MIN     ;
			btnAddMax.Text          = AutoAnalysis.BTN_ADD_MAX     ;
			btnRelease.Text         = AutoAnalysis.BTN_RELEASE     ;
			btnRemove.Text          = AutoAnalysis.BTN_REMOVE      ;
			btnUnrelease.Text       = AutoAnalysis.BTN_CLEAR       ;
		}

		public EditingControlForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Resource texts overwrite the literal texts set by InitializeComponent, so this must
			// run after it.
			LoadLanguageResources();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Page State
		//
		private void UpdateTrimPageState()
		{
			DocumentHolder doc = _document;

			// Trimming is offered only for an Edited strip-chart document with nothing being
			// processed. Each undo button also needs its side to be trimmed already.
			if ((doc != null)                                         &&
				(doc.ViewType        == ViewerType.StripChartView   ) &&
				(doc.Status          == DocumentStatus.Edited       ) &&
				(doc.ProcessingStatus == ProcessingStatus.None ))
			{
				btnTrimLeft.Enabled       = true;
				btnTrimRight.Enabled      = true;
				btnUndoTrimLeft.Enabled   = doc.IsLeftTrimmed;
				btnUndoTrimRight.Enabled  = doc.IsRightTrimmed;
			}
			else
			{
				btnTrimLeft.Enabled       = false;
				btnTrimRight.Enabled      = false;
				btnUndoTrimLeft.Enabled   = false;
				btnUndoTrimRight.Enabled  = false;
			}
		}

		private void UpdateChargeAnalysisPageState()
		{
			DocumentHolder doc = _document;

			// The charge page applies to General or VoltageGen documents that are Edited or
			// Analyzed.
			if ((doc != null)                                                 &&
				(doc.ViewType        == ViewerType.StripChartView           ) &&
				((doc.Type           == DocumentType.General              ) ||
				 (doc.Type           == DocumentType.VoltageGen           ) ) &&
				((doc.Status         == DocumentStatus.Edited              ) ||
				 (doc.Status         == DocumentStatus.Analyzed)) &&
				 (doc.ProcessingStatus == ProcessingStatus.None     ))
			{
				int  stepCycles     = (int)nudStepCycles.Value;
				bool noResults      = (cmbChargeResults.Items.Count == 0);
				bool isNotAnalyzed  = (doc.Status == DocumentStatus.Edited);
				bool isAnalyzed     = (doc.Status == DocumentStatus.Analyzed);

				nudStepCycles.Enabled     = isNotAnalyzed;
				// The results combo is enabled only on an Edited document that already holds
				// results. An Analyzed document disables it.
				cmbChargeResults.Enabled  = (!isNotAnalyzed) ? false : !noResults;
				// Analyze needs a nonzero step count and an empty combo. After a search fills the
				// combo, it stays off until a step change, a trim action or a document switch
				// clears the items.
				btnChargeAnalysis.Enabled = ( isNotAnalyzed && (stepCycles > 0) && noResults);
				btnChargeClear.Enabled    = ( isAnalyzed);
			}
			else
			{
				nudStepCycles.Enabled     = false;
				cmbChargeResults.Enabled  = false;
				btnChargeAnalysis.Enabled = false;
				btnChargeClear.Enabled    = false;
			}
		}

		private void UpdateDecayAnalysisPageState()
		{
			DocumentHolder doc = _document;

			if ((doc != null)                                                 &&
				(doc.ViewType        == ViewerType.StripChartView           ) &&
				((doc.Type           == DocumentType.General              ) ||
				 (doc.Type           == DocumentType.Decay                ) ) &&
				((doc.Status         == DocumentStatus.Edited              ) ||
				 (doc.Status         == DocumentStatus.Analyzed)) &&
				 (doc.ProcessingStatus == ProcessingStatus.None     ))
			{
				// Both spin boxes have a minimum of 0, so a zero value counts as unset. Analyze is
				// enabled only when the document is Edited and both values are above zero.
				bool isResetOkay    = (nudReset.Value > 0);
				bool isCutoffOkay   = (nudCutoff.Value > 0);
				bool isNotAnalyzed  = (doc.Status == DocumentStatus.Edited);
				bool isAnalyzed     = (doc.Status == DocumentStatus.Analyzed);

				nudReset.Enabled          = isNotAnalyzed;
				nudCutoff.Enabled         = isNotAnalyzed;
				btnDecayAnalysis.Enabled  = ((!isNotAnalyzed) || (!isResetOkay)) ? false : isCutoffOkay;
				btnDecayClear.Enabled     = ( isAnalyzed);
			}
			else
			{
				nudReset.Enabled          = false;
				nudCutoff.Enabled         = false;
				btnDecayAnalysis.Enabled  = false;
				btnDecayClear.Enabled     = false;
			}
		}

		private void UpdateCheckPeaksPageState()
		{
			DocumentHolder doc = _document;

			// The Adjust page needs a document whose recording is over: peaks can be picked by hand
			// on an Edited one, and a General one is released directly.
			if ((doc != null)                                          &&
				(doc.ViewType         == ViewerType.StripChartView   ) &&
				(doc.Status           != DocumentStatus.Incomplete   ) &&
				(doc.ProcessingStatus == ProcessingStatus.None))
			{
				// For example, a General Edited document gets only Release. A non-General Analyzed
				// document gets Add Min, Add Max, Remove and Release. A Processed document of any
				// type gets only the unrelease button.
				bool isGeneral = doc.Type == DocumentType.General;
				bool isAnalyzed = doc.Status == DocumentStatus.Analyzed;
				bool isProcessed = doc.Status == DocumentStatus.Processed;

				btnAddMin.Enabled     = (!isGeneral && !isProcessed);
				btnAddMax.Enabled     = (!isGeneral && !isProcessed);
				btnRemove.Enabled     = (!isGeneral && !isProcessed);
				btnUnrelease.Enabled  = ( isProcessed);
				btnRelease.Enabled    = ((isGeneral && !isProcessed) || ( isAnalyzed) );
			}
			else
			{
				btnAddMin.Enabled     = false;
				btnAddMax.Enabled     = false;
				btnRemove.Enabled     = false;
				btnUnrelease.Enabled  = false;
				btnRelease.Enabled    = false;
			}
		}
		//
		#endregion

		#region Event Handlers
		//
		private void btnTrimLeft_Click(object sender, System.EventArgs e)
		{
			MainForm.OnStartTrim(true);
			// Clears the candidates from the last charge search so none computed before this trim
			// action stay selectable.
			cmbChargeResults.Items.Clear();
		}

		private void btnTrimRight_Click(object sender, System.EventArgs e)
		{
			MainForm.OnStartTrim(false);
			cmbChargeResults.Items.Clear();
		}

		private void btnUndoTrimLeft_Click(object sender, System.EventArgs e)
		{
			MainForm.OnUndoTrim(true);
			cmbChargeResults.Items.Clear();
		}

		private void btnUndoTrimRight_Click(object sender, System.EventArgs e)
		{
			MainForm.OnUndoTrim(false);
			cmbChargeResults.Items.Clear();
		}

		private void nudStepCycles_ValueChanged(object sender, System.EventArgs e)
		{
			// Changing the step count discards earlier candidates, which re-enables Analyze when
			// the other conditions hold.
			cmbChargeResults.Items.Clear();

			UpdateChargeAnalysisPageState();
		}

		private void cmbResults_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int index = cmbChargeResults.SelectedIndex;

			if (index >= 0)
			{
				// The combo holds only ExtremumCollection objects added by
				// btnChargeAnalysis_Click, so the cast matches. An index of -1 (nothing selected,
				// including after a clear) sends nothing.
				MainForm.OnChargeAnalysis( (ExtremumCollection) cmbChargeResults.Items[index] );
			}
		}

		private void btnChargeAnalysis_Click(object sender, System.EventArgs e)
		{
			Cursor current = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				ChartPoints    chart      = _document.StripChartViewer.Charts[0];
				int            stepCycles = (int)nudStepCycles.Value;
				// Each step cycle yields two peaks, and candidates within two of that count are
				// kept. For example, 5 step cycles give numPeaks 10, min 8, max 12 and five slots.
				// For 1 step cycle, Math.Max keeps min at 1, giving slots for counts 1 to 4.
				int            numPeaks   = 2 * stepCycles;
				int            min        = Math.Max(numPeaks-2, 1);
				int            max        = numPeaks+2;
				ExtremumCollection[]    results = new ExtremumCollection [max-min+1];

				// This is a grid search. The zone size runs from 0.05 up to below 0.5 in steps of
				// 0.005, and the noise size runs from the zone size up to below 1 minus the zone
				// size in steps of 0.002. Rounding to three decimals each step keeps float error
				// from adding up and shifting the loop bounds.
				for (float relativeZoneSize = 0.05f; relativeZoneSize < 0.5f; relativeZoneSize = (float)Math.Round(relativeZoneSize + 0.005, 3))
				{
					for (float relativeNoiseSize = relativeZoneSize; relativeNoiseSize < (float)Math.Round(1 - relativeZoneSize, 3); relativeNoiseSize = (float)Math.Round(relativeNoiseSize + 0.002, 3))
					{
						ExtremumCollection result = chart.FindLocalExtrema(_lowerTrim, _upperTrim, stepCycles, relativeNoiseSize, relativeZoneSize, 0.5f);

						if (result != null)
						{
							// A result is placed in the slot for its peak count. For example, 9
							// peaks with min 8 go to slot 1. Counts outside min..max are dropped.
							int index = result.Count-min;

							if ((index >= 0) && (index < results.Length))
							{
								// A filled slot is replaced only when the current zone size is
								// below the stored result's Tolerance.
								if ((results[index] == null) || (!(relativeZoneSize >= results[index].Tolerance)))
								{
									results[index] = result;
								}
							}
						}
					}
				}

				// Fill up Combo box
				//
				cmbChargeResults.Items.Clear();
				foreach (ExtremumCollection result in results)
				{
					if (result != null)
					{
						cmbChargeResults.Items.Add(result);
					}
				}

				// Select default result..
				//
				if (cmbChargeResults.Items.Count > 0)
				{
					// Preselects the slot for exactly 2 × stepCycles peaks. This index always lies
					// inside the array because min ≤ numPeaks ≤ max. Setting SelectedItem raises
					// SelectedIndexChanged, which sends that result to MainForm.
					int index = numPeaks-min;

					if (results[index] != null)
					{
						cmbChargeResults.SelectedItem = results[index];
					}
					else
					{
						// .. if one is available.
						//
						cmbChargeResults.DroppedDown = true;
					}

					UpdateChargeAnalysisPageState();
					// The early return skips the message below, and the finally block still
					// restores the cursor. Reaching the message means no search produced a count
					// within min..max.
					return;
				}
			}
			finally
			{
				Cursor.Current = current;
			}

			MessageBox.Show(MainForm.Form, AutoAnalysis.MSG_NO_PICKS, AutoAnalysis.MSG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}

		private void btnChargeClear_Click(object sender, System.EventArgs e)
		{
			MainForm.OnUndoChargeAnalysis();
		}

		private void nudReset_ValueChanged(object sender, System.EventArgs e)
		{
			UpdateDecayAnalysisPageState();
		}

		private void nudCutoff_ValueChanged(object sender, System.EventArgs e)
		{
			UpdateDecayAnalysisPageState();
		}

		private void btnDecayAnalysis_Click(object sender, System.EventArgs e)
		{
			Cursor current = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				ChartPoints chart = _document.StripChartViewer.Charts[0];
				Axis        axis  = _document.StripChartViewer.LeftAxes[0];
				// The spin box values are in axis label units. ChartFromLabel converts them to
				// chart units before the search.
				float       reset = axis.ChartFromLabel((float)nudReset.Value);
				float       cutoff= axis.ChartFromLabel((float)nudCutoff.Value);

				// A null result falls through past the finally block to the no-decay message,
				// while a found result goes to MainForm.
				ExtremumCollection result = chart.FindDecayPoints(_lowerTrim, _upperTrim, reset, cutoff);

				if (result != null)
				{
					MainForm.OnDecayAnalysis(result);
					return;
				}
			}
			finally
			{
				Cursor.Current = current;
			}

			MessageBox.Show(MainForm.Form, AutoAnalysis.MSG_NO_DECAY, AutoAnalysis.MSG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}

		private void btnDecayClear_Click(object sender, System.EventArgs e)
		{
			MainForm.OnUndoDecayAnalysis();
		}

		private void btnAddMin_Click(object sender, System.EventArgs e)
		{
			MainForm.OnAddPeak(false);
		}

		private void btnAddMax_Click(object sender, System.EventArgs e)
		{
			MainForm.OnAddPeak(true);
		}

		private void btnRemove_Click(object sender, System.EventArgs e)
		{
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

		private void OnTabPagePaint(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			try
			{
				string tabText = string.Empty;

				switch (e.Index)
				{
					// Cases follow the order in which pages were added to tabControl, not the
					// pages' TabIndex values. The Decay page has TabIndex 4 but is drawn at index
					// 2.
					case  0: tabText = AutoAnalysis.TAB_TRIM         ; break;
					case  1: tabText = AutoAnalysis.TAB_VOLTAGE_GEN  ; break;
					case  2: tabText = AutoAnalysis.TAB_DECAY        ; break;
					case  3: tabText = AutoAnalysis.TAB_ADJUST       ; break;
					default: return;
				}
				UIHelper.DrawTabItem(tabControl.TabPages[e.Index], e, tabText);
			}
			catch { }
		}
		//
		#endregion

		protected override void OnClosing(CancelEventArgs e)
		{
			// Cancelling keeps the form and its controls alive so it can be shown again. The base
			// call still raises Closing for any subscribers.
			e.Cancel = true;
			Hide();

			base.OnClosing (e);
		}

		public void SetDocument(DocumentHolder document)
		{
			// Results are kept when the same document is passed again, such as on a plain refresh,
			// and discarded only on a switch to another document or null.
			if (!ReferenceEquals(_document, document))
			{
				cmbChargeResults.Items.Clear();
			}
			_document = document;

			if (document != null)
			{
				// NumericUpDown throws ArgumentOutOfRangeException for a value outside its range,
				// so step cycles must be 0–50 and voltages 0–20000. Setting a changed value raises
				// ValueChanged, which clears the combo for step cycles and refreshes the affected
				// page with the new _document.
				nudStepCycles.Value = document.HasStepCycles ? document.StepCycles : (short)0;
				nudReset.Value      = (decimal)(document.HasResetVoltage ? document.ResetVoltage : 0f);
				nudCutoff.Value     = (decimal)(document.HasCutoffVoltage ? document.CutoffVoltage : 0f);
				// With a null document, the previous spin box values and trim offsets stay as they
				// were, and every page is disabled below.
				_lowerTrim          = document.IsLeftTrimmed  ? document.TrimLeftOffset  : float.NaN;
				_upperTrim          = document.IsRightTrimmed ? document.TrimRightOffset : float.NaN;
			}

			UpdateTrimPageState();
			UpdateChargeAnalysisPageState();
			UpdateDecayAnalysisPageState();
			UpdateCheckPeaksPageState();
		}

		public void Show(int pageIndex)
		{
			// The page is chosen before showing, so the window opens on the requested tab.
			this.tabControl.SelectedIndex = pageIndex;

			base.Show();
		}
	}
}
