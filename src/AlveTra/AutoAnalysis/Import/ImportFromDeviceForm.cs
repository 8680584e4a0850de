/*
 * Reads stored tests from a logger device into the shared _deviceData set, lists one timestamp per
 * TestHeader row, previews the voltage trace of the selected test and turns each checked test into
 * a separate data set. List positions always match TestHeader row positions, so preview and OK
 * both map a list index straight back to a row. OK copies each checked test's Meter rows into a
 * new data set whose schema and test header come from MainForm.Logger. The OK button is enabled
 * only while at least one test is checked.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics;
using RaldeNia.Windows.Forms;


namespace AlveTra.AutoAnalysis.Import
{
	public class ImportFromDeviceForm : System.Windows.Forms.Form
	{
		public ImportFromDeviceForm()
		{
			InitializeComponent();
			// Runs after InitializeComponent so the localised strings replace the designer's
			// default captions.
			LoadLanguageResources();

			// Created once here and filled by Read; preview and OK both look up rows in it by list
			// index.
			_deviceData = new DataSet();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.clbAvailableTests = new System.Windows.Forms.CheckedListBox();
			this.lblAvailableTests = new System.Windows.Forms.Label();
			this.lblPreview = new System.Windows.Forms.Label();
			this.pnlSeparator = new System.Windows.Forms.Panel();
			this.btnRead = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.chartControl = new RaldeNia.Windows.Forms.ChartControl();
			this.bottomAxis = new RaldeNia.Windows.Forms.Axis();
			this.voltageData = new RaldeNia.Windows.Forms.ChartPoints();
			this.leftAxis = new RaldeNia.Windows.Forms.Axis();
			this.SuspendLayout();
			//
			// clbAvailableTests
			//
			this.clbAvailableTests.IntegralHeight = false;
			this.clbAvailableTests.Location = new System.Drawing.Point(16, 32);
			this.clbAvailableTests.Name = "clbAvailableTests";
			this.clbAvailableTests.Size = new System.Drawing.Size(160, 168);
			this.clbAvailableTests.TabIndex = 1;
			this.clbAvailableTests.ThreeDCheckBoxes = true;
			this.clbAvailableTests.SelectedIndexChanged += new System.EventHandler(this.clbAvailableTests_SelectedIndexChanged);
			this.clbAvailableTests.SelectedValueChanged += new System.EventHandler(this.clbAvailableTests_SelectedValueChanged);
			this.clbAvailableTests.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clbAvailableTests_ItemCheck);
			//
			// lblAvailableTests
			//
			this.lblAvailableTests.Location = new System.Drawing.Point(16, 16);
			this.lblAvailableTests.Name = "lblAvailableTests";
			this.lblAvailableTests.Size = new System.Drawing.Size(160, 16);
			this.lblAvailableTests.TabIndex = 0;
			this.lblAvailableTests.Text = "&Available Tests:";
			//
			// lblPreview
			//
			this.lblPreview.Location = new System.Drawing.Point(192, 16);
			this.lblPreview.Name = "lblPreview";
			this.lblPreview.Size = new System.Drawing.Size(328, 16);
			this.lblPreview.TabIndex = 2;
			this.lblPreview.Text = "Preview:";
			//
			// pnlSeparator
			//
			this.pnlSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlSeparator.Location = new System.Drawing.Point(8, 216);
			this.pnlSeparator.Name = "pnlSeparator";
			this.pnlSeparator.Size = new System.Drawing.Size(520, 4);
			this.pnlSeparator.TabIndex = 4;
			//
			// btnRead
			//
			this.btnRead.AutoEllipsis = true;
			this.btnRead.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.btnRead.Location = new System.Drawing.Point(104, 232);
			this.btnRead.Name = "btnRead";
			this.btnRead.Size = new System.Drawing.Size(72, 23);
			this.btnRead.TabIndex = 5;
			this.btnRead.Text = "&Read";
			this.btnRead.Click += new System.EventHandler(this.btnRead_Click);
			//
			// btnCancel
			//
			this.btnCancel.AutoEllipsis = true;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.btnCancel.Location = new System.Drawing.Point(368, 232);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 23);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Cancel";
			//
			// btnOk
			//
			this.btnOk.AutoEllipsis = true;
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.btnOk.Location = new System.Drawing.Point(448, 232);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(72, 23);
			this.btnOk.TabIndex = 7;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			//
			// chartControl
			//
			this.chartControl.BackColor = System.Drawing.Color.Black;
			this.chartControl.BottomAxes.AddRange(new RaldeNia.Windows.Forms.Axis[] {
																						 this.bottomAxis});
			this.chartControl.Charts.AddRange(new RaldeNia.Windows.Forms.ChartPoints[] {
																						   this.voltageData});
			this.chartControl.HScrollBarVisible = false;
			this.chartControl.LeftAxes.AddRange(new RaldeNia.Windows.Forms.Axis[] {
																					   this.leftAxis});
			this.chartControl.Location = new System.Drawing.Point(192, 32);
			this.chartControl.Name = "chartControl";
			this.chartControl.ScrollPosition = new System.Drawing.Point(0, 0);
			this.chartControl.ScrollSize = new System.Drawing.Size(0, 0);
			this.chartControl.Size = new System.Drawing.Size(328, 168);
			this.chartControl.TabIndex = 8;
			this.chartControl.Text = "chartControl1";
			this.chartControl.VScrollBarVisible = false;
			//
			// bottomAxis
			//
			this.bottomAxis.BackColor = System.Drawing.Color.Black;
			this.bottomAxis.BaseNumber = 0F;
			this.bottomAxis.ChartPoints = this.voltageData;
			this.bottomAxis.Extent = 16;
			this.bottomAxis.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.bottomAxis.ForeColor = System.Drawing.SystemColors.ControlText;
			this.bottomAxis.GridVisible = false;
			this.bottomAxis.MaxValue = 0F;
			this.bottomAxis.MinValue = 0F;
			this.bottomAxis.TrimColor = System.Drawing.Color.Black;
			this.bottomAxis.Unit = 1F;
			//
			// voltageData
			//
			this.voltageData.LineColor = System.Drawing.Color.Pink;
			this.voltageData.LineStyle = RaldeNia.Windows.Forms.LineStyle.SolidThin;
			//
			// leftAxis
			//
			this.leftAxis.BackColor = System.Drawing.Color.Black;
			this.leftAxis.BaseNumber = 0F;
			this.leftAxis.ChartPoints = this.voltageData;
			this.leftAxis.Extent = 0;
			this.leftAxis.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.leftAxis.ForeColor = System.Drawing.SystemColors.ControlText;
			this.leftAxis.GridVisible = false;
			this.leftAxis.MaxValue = 0F;
			this.leftAxis.MinValue = 0F;
			this.leftAxis.TrimColor = System.Drawing.Color.Black;
			this.leftAxis.Unit = 1F;
			this.leftAxis.Visible = false;
			//
			// ImportFromDeviceForm
			//
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(536, 272);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.chartControl,
																		  this.btnOk,
																		  this.btnCancel,
																		  this.btnRead,
																		  this.pnlSeparator,
																		  this.lblPreview,
																		  this.lblAvailableTests,
																		  this.clbAvailableTests});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ImportFromDeviceForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Import";
			this.Load += new System.EventHandler(this.ImportForm_Load);
			this.ResumeLayout(false);

		}
		#endregion

		#region Disposer
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region UpdateControlState
		/// <summary>
		/// Shared by form load and selection changes; the ItemCheck handler applies the same rule
		/// itself because CheckedIndices is not yet updated when that event fires.
		/// </summary>
		private void UpdateControlState()
		{
			btnOk.Enabled = clbAvailableTests.CheckedIndices.Count > 0;
		}
		#endregion

		/// <summary>
		/// Null until OK is clicked; after that, one data set per checked test, in CheckedIndices
		/// order.
		/// </summary>
		public DataSet[] Documents
		{
			get
			{
				return _documents;
			}
		}

		private void ImportForm_Load(object sender, System.EventArgs e)
		{
			UpdateControlState();
		}

		private void btnRead_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				MainForm.Logger.Fill(_deviceData);

				// Cleared before refilling so list positions line up with TestHeader row
				// positions.
				clbAvailableTests.Items.Clear();

				DataTable testHeader = _deviceData.Tables["TestHeader"];

				DateTime dt;

				foreach(DataRow row in testHeader.Rows)
				{
					// The millisecond count in column 2 is added to a fixed base time; for example
					// 3,600,000 ms shows as one hour after that base.
					dt = new DateTime( 2001, 1, 1, 6, 0, 0, 0 ) + TimeSpan.FromMilliseconds((long)row[2]);
					clbAvailableTests.Items.Add(dt.ToString());
				}
				UpdateControlState();
			}
			catch (Exception ex)
			{
				// Reset before the message box so the error dialog is not shown under the wait
				// cursor.
				this.Cursor = Cursors.Default;
				MessageBox.Show(ex.Message, AutoAnalysis.ERROR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				Tracer.TraceSource.TraceEvent(TraceEventType.Error, 0, ex.ToString());
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void clbAvailableTests_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Load Voltage data and display.

			int idx = clbAvailableTests.SelectedIndex;

			// SelectedIndex is -1 when nothing is selected, for example after the list is cleared,
			// and then no preview is drawn.
			if( idx >= 0 )
			{
				DataTable testHeader = _deviceData.Tables["TestHeader"];
				int testID = (int)(testHeader.Rows[idx][0]);

				DataTable meter = _deviceData.Tables["Meter"];

				// Drops the previous test's points so the chart shows only the newly selected
				// test.
				voltageData.Reset();

				int time;
				int volts;
				short channel;
				foreach(DataRow row in meter.Rows)
				{
					if((int)(row[0]) == testID)
					{
						// This reading belongs to the selected test

						channel = (short)(row[1]);

						// Is it a voltage reading
						if(channel == 1)
						{
							volts = (int)(row[2]);
							time = (int)(row[3]);

							// Each point pairs the column 2 value with the column 3 value, in
							// Meter table order.
							voltageData.Add(new Point(volts, time));
						}
					}
				}
				// Resize the axes
				chartControl.BeginUpdate();

				// Both axes are refitted to the new points between BeginUpdate and EndUpdate, so
				// the chart redraws only once.
				FitParams fitParams = new FitParams(FitOption.FitBest, 0, 0, 4, 4);
				leftAxis.Fit(ref fitParams, chartControl.ChartDisplayRect.Width, chartControl.ChartDisplayRect.Height);

				fitParams = new FitParams(FitOption.FitBest, 0, 0, 0, 0);
				bottomAxis.Fit(ref fitParams, chartControl.ChartDisplayRect.Width, chartControl.ChartDisplayRect.Height);

				chartControl.EndUpdate();
			}
		}

		private void clbAvailableTests_SelectedValueChanged(object sender, System.EventArgs e)
		{
			UpdateControlState();
		}

		private void clbAvailableTests_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// ItemCheck fires before the check state changes, so allow for the new value here.
			int count = clbAvailableTests.CheckedIndices.Count;
			// For example, with two items checked and one being unchecked, count drops from 2 to 1
			// and OK stays enabled.
			if (e.CurrentValue == CheckState.Unchecked && e.NewValue != CheckState.Unchecked)
				count++;
			else if (e.CurrentValue != CheckState.Unchecked && e.NewValue == CheckState.Unchecked)
				count--;
			btnOk.Enabled = count > 0;
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// Ready the documents
			_documents = new DataSet[clbAvailableTests.CheckedIndices.Count];
			DataTable testHeader = _deviceData.Tables["TestHeader"];

			int docCount = 0;
			foreach(int idx in clbAvailableTests.CheckedIndices)
			{
				// Get the row for the currently selected test
				DataRow rowTestHeader = testHeader.Rows[idx];

				// Get the column data for later
				int testID = (int)(rowTestHeader[0]);
				long testTime = (long)(rowTestHeader[2]);

				// Create/initialise a new data set to hold the imported data.
				DataSet ds = new DataSet();
				// Stored before filling, so each array slot follows CheckedIndices order.
				_documents[docCount++] = ds;
				MainForm.Logger.FillSchema(ds, SchemaType.Source);

				// Copied rows are keyed to the ID that AddTest returns, not to the device's test
				// ID from column 0.
				int targetTestID = MainForm.Logger.AddTest(ds, testTime);

				// Copy the data
				DataTable srcMeter = _deviceData.Tables["Meter"];
				DataTable tgtMeter = ds.Tables["Meter"];

				// The whole Meter table is scanned once per checked test.
				foreach(DataRow srcRow in srcMeter.Rows)
				{
					int srcTestID = (int)srcRow[0];

					if(srcTestID == testID)
					{
						// This reading belongs to the test being imported
						DataRow newRow = tgtMeter.NewRow();
						newRow[0] = targetTestID;
						newRow[2] = (int)srcRow[2]; // voltage
						newRow[1] = (short)srcRow[1]; // channel
						newRow[3] = (int)srcRow[3]; // time
						tgtMeter.Rows.Add(newRow);
					}
				}
			}
		}

		public void LoadLanguageResources()
		{
			// A call from another thread is re-posted to the UI thread and returns at once, so the
			// captions change after this call returns, not before.
			if (this.InvokeRequired == true)
			{
				this.BeginInvoke(new Action(LoadLanguageResources));
				return;
			}

			this.Text = AutoAnalysis.IMPRT_TITLE;
			this.lblAvailableTests.Text = AutoAnalysis.AVAIL_TESTS_CLN;
			this.lblPreview.Text = AutoAnalysis.PREVIEW_CLN;
			this.btnOk.Text = AutoAnalysis.OK;
			this.btnCancel.Text = AutoAnalysis.CANCEL;
			this.btnRead.Text = AutoAnalysis.READ;
		}

		private DataSet _deviceData;
		private DataSet[] _documents;
		private System.Windows.Forms.Label lblAvailableTests;
		private System.Windows.Forms.CheckedListBox clbAvailableTests;
		private System.Windows.Forms.Label lblPreview;
		private System.Windows.Forms.Panel pnlSeparator;
		private System.Windows.Forms.Button btnRead;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private RaldeNia.Windows.Forms.ChartControl chartControl;
		private RaldeNia.Windows.Forms.Axis bottomAxis;
		private RaldeNia.Windows.Forms.ChartPoints voltageData;
		private RaldeNia.Windows.Forms.Axis leftAxis;
		private System.ComponentModel.Container components = null;
	}
}
