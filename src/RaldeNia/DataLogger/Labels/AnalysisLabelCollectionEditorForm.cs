/*
 * A dialog that edits the labels of a chart axis: a list box shows the dialog's label collection
 * and a property grid edits whichever label is selected. Two check boxes add or remove groups of
 * special marker labels. Their positions come either from high or low data (mean and three
 * deviations) or from the reset and cutoff values, depending on the document type. Setting Axis
 * ticks the boxes to match the axis's existing special labels, and the check handlers compute
 * positions at once. So HighData, LowData, ResetValue, CutoffValue and Type must be set before
 * Axis. After the dialog closes, the caller reads EditorLabels and FormatString.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;

using AlveTra.AutoAnalysis.Document;
using RaldeNia.Windows.Forms;

namespace AlveTra.AutoAnalysis.Labels
{
	/// <summary>
	/// Dialog for editing the labels of an analysis chart axis.
	/// </summary>
	public class AnalysisLabelCollectionEditorForm : System.Windows.Forms.Form
	{
		#region Private attributes

		/// <summary>
		/// Created in the constructor around lsbLabelValues, so it exists before any axis is set;
		/// markers added by the check handlers go here, not to the axis.
		/// </summary>
		private EditorLabelCollection _editorLabels;

		private Axis            _axis;
		private ChartPoints     _highData;
		private	ChartPoints		_lowData;
		/// <summary>
		/// Used only for Decay documents; the high group places markers at this value and the low
		/// group at its negation.
		/// </summary>
		private float			_resetValue;
		private float			_cutoffValue;
		private DocumentType	_documentType;

		#endregion
		#region Private controls

		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Panel pnlSeparator;
		private System.Windows.Forms.Label lblLabelProperties;
		private System.Windows.Forms.PropertyGrid prgLabelProperties;
		private System.Windows.Forms.ListBox lsbLabelValues;
		private System.Windows.Forms.Label lblLabelValues;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.CheckBox chbLowVoltageLabels;
		private System.Windows.Forms.CheckBox chbHighVoltageLabels;

		#endregion

		#region Public properties

		public EditorLabelCollection EditorLabels
		{
			get { return _editorLabels; }
		}

		/// <summary>
		/// A null value is ignored and keeps the previous axis; any non-null value re-runs
		/// SetLabels, which can add markers immediately.
		/// </summary>
		public Axis Axis
		{
			set 
			{ 
				if (value != null)
				{
					_axis = value;
					SetLabels();
				}
			}
		}

		public ChartPoints HighData
		{
			set { _highData = value; }
		}

		public ChartPoints LowData
		{
			set { _lowData = value; }
		}

		public float ResetValue
		{
			set { _resetValue = value; }
		}

		public float CutoffValue
		{
			set { _cutoffValue = value; }
		}

		public DocumentType  Type
		{
			set { _documentType = value; }
		}

		/// <summary>
		/// Returns null until an axis is set; each new EditorLabel is built with this format.
		/// </summary>
		public string FormatString
		{
			get
			{
				if (_axis == null)
					return null;

				return _axis.FormatStr;
			}
		}
		
		#endregion

		public AnalysisLabelCollectionEditorForm()
		{
			InitializeComponent();

			// Init the per-dialog label list
			_editorLabels = new EditorLabelCollection(lsbLabelValues);
			LoadLanguageResources();
		}

		public void LoadLanguageResources()
		{
			// When called from another thread, the call is queued to the UI thread with
			// BeginInvoke, so it returns before the texts change.
			if (this.InvokeRequired)
			{
				this.BeginInvoke((Action)LoadLanguageResources);
				return;
			}
			this.Text = AutoAnalysis.SWVL_TITLE;
			chbHighVoltageLabels.Text = AutoAnalysis.HIGH_VOLTAGE_LBL;
			chbLowVoltageLabels.Text = AutoAnalysis.LOW_VOLTAGE_LBL;
			lblLabelProperties.Text = AutoAnalysis.LBL_PROPETIES_CLN;
			lblLabelValues.Text = AutoAnalysis.LBL_VALUES_CLN;
			btnOk.Text = AutoAnalysis.OK;
			btnCancel.Text = AutoAnalysis.CANCEL;
		}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.chbLowVoltageLabels = new System.Windows.Forms.CheckBox();
			this.chbHighVoltageLabels = new System.Windows.Forms.CheckBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.pnlSeparator = new System.Windows.Forms.Panel();
			this.lblLabelProperties = new System.Windows.Forms.Label();
			this.prgLabelProperties = new System.Windows.Forms.PropertyGrid();
			this.lsbLabelValues = new System.Windows.Forms.ListBox();
			this.lblLabelValues = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// chbLowVoltageLabels
			// 
			this.chbLowVoltageLabels.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chbLowVoltageLabels.Location = new System.Drawing.Point(16, 40);
			this.chbLowVoltageLabels.Name = "chbLowVoltageLabels";
			this.chbLowVoltageLabels.Size = new System.Drawing.Size(136, 16);
			this.chbLowVoltageLabels.TabIndex = 1;
			this.chbLowVoltageLabels.Text = "Low Voltage Labels";
			this.chbLowVoltageLabels.CheckedChanged += new System.EventHandler(this.chbLowVoltageLabels_CheckedChanged);
			// 
			// chbHighVoltageLabels
			// 
			this.chbHighVoltageLabels.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chbHighVoltageLabels.Location = new System.Drawing.Point(16, 16);
			this.chbHighVoltageLabels.Name = "chbHighVoltageLabels";
			this.chbHighVoltageLabels.Size = new System.Drawing.Size(136, 16);
			this.chbHighVoltageLabels.TabIndex = 0;
			this.chbHighVoltageLabels.Text = "High Voltage Labels";
			this.chbHighVoltageLabels.CheckedChanged += new System.EventHandler(this.chbHighVoltageLabels_CheckedChanged);
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOk.Location = new System.Drawing.Point(344, 272);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(72, 23);
			this.btnOk.TabIndex = 8;
			this.btnOk.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(264, 272);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 23);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			// 
			// pnlSeparator
			// 
			this.pnlSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlSeparator.Location = new System.Drawing.Point(7, 256);
			this.pnlSeparator.Name = "pnlSeparator";
			this.pnlSeparator.Size = new System.Drawing.Size(416, 4);
			this.pnlSeparator.TabIndex = 6;
			// 
			// lblLabelProperties
			// 
			this.lblLabelProperties.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblLabelProperties.Location = new System.Drawing.Point(168, 16);
			this.lblLabelProperties.Name = "lblLabelProperties";
			this.lblLabelProperties.Size = new System.Drawing.Size(248, 16);
			this.lblLabelProperties.TabIndex = 4;
			this.lblLabelProperties.Text = "Label &Properties:";
			// 
			// prgLabelProperties
			// 
			this.prgLabelProperties.CommandsVisibleIfAvailable = true;
			this.prgLabelProperties.HelpVisible = false;
			this.prgLabelProperties.LargeButtons = false;
			this.prgLabelProperties.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.prgLabelProperties.Location = new System.Drawing.Point(168, 32);
			this.prgLabelProperties.Name = "prgLabelProperties";
			this.prgLabelProperties.Size = new System.Drawing.Size(248, 208);
			this.prgLabelProperties.TabIndex = 5;
			this.prgLabelProperties.Text = "PropertyGrid";
			this.prgLabelProperties.ViewBackColor = System.Drawing.SystemColors.Window;
			this.prgLabelProperties.ViewForeColor = System.Drawing.SystemColors.WindowText;
			this.prgLabelProperties.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.prgLabelProperties_PropertyValueChanged);
			// 
			// lsbLabelValues
			// 
			this.lsbLabelValues.Location = new System.Drawing.Point(15, 88);
			this.lsbLabelValues.Name = "lsbLabelValues";
			this.lsbLabelValues.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.lsbLabelValues.Size = new System.Drawing.Size(136, 147);
			this.lsbLabelValues.TabIndex = 3;
			this.lsbLabelValues.SelectedIndexChanged += new System.EventHandler(this.lsbLabelValues_SelectedIndexChanged);
			// 
			// lblLabelValues
			// 
			this.lblLabelValues.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblLabelValues.Location = new System.Drawing.Point(15, 72);
			this.lblLabelValues.Name = "lblLabelValues";
			this.lblLabelValues.Size = new System.Drawing.Size(136, 16);
			this.lblLabelValues.TabIndex = 2;
			this.lblLabelValues.Text = "Label &Values:";
			// 
			// AnalysisLabelCollectionEditorForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(432, 304);
			this.Controls.Add(this.chbLowVoltageLabels);
			this.Controls.Add(this.chbHighVoltageLabels);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.pnlSeparator);
			this.Controls.Add(this.lblLabelProperties);
			this.Controls.Add(this.prgLabelProperties);
			this.Controls.Add(this.lsbLabelValues);
			this.Controls.Add(this.lblLabelValues);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AnalysisLabelCollectionEditorForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Standing & Walking Voltage Labels";
			this.ResumeLayout(false);
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Adds a special label to the dialog's label list
		/// </summary>
		/// <param name="labelValue">The label(X axis) value</param>
		/// <param name="customId">The custom id of the label - used only as an ID for the label</param>
		private void AddSpecialLabel(float	labelValue,
									 int	customId,
									 Color  labelColor,
									 Color  lineColor)
		{
			// The chart value goes through _axis.LabelFromChart, so _axis must be set; both check
			// handlers test it before getting here.
			EditorLabel editorLabel = new EditorLabel(this.FormatString,
													  labelColor,
													  lineColor,
													  LabelType.Special,
													  _axis.LabelFromChart(labelValue));
			editorLabel.CustomId = customId;
			_editorLabels.Add(editorLabel);
		}

		/// <summary>
		/// Removes a special label from the dialog's label list
		/// </summary>
		/// <param name="customId">The custom id of the label</param>
		private void RemoveSpecialLabel(int	customId)
		{
			// The scan keeps the last matching label, so a single call removes at most one label
			// even if the id is duplicated.
			EditorLabel removeLabel = null;
			foreach (EditorLabel label in _editorLabels)
			{
				if (label.LabelType == LabelType.Special &&
					label.CustomId == customId)
				{
					removeLabel = label;
				}
			}

			// If the label was found - remove it
			if (removeLabel != null)
			{
				_editorLabels.Remove(removeLabel);
				// Resyncs the grid with the list box's current selection so it does not keep
				// showing the removed label.
				prgLabelProperties.SelectedObject = lsbLabelValues.SelectedItem;
			}
		}

		/// <summary>
		/// Set the labels to their actual state
		/// </summary>
		private void SetLabels()
		{
			// Unchecking a box that was ticked for a previous axis fires its handler, which
			// removes that group before the loop re-adds groups for the new axis.
			this.chbHighVoltageLabels.Checked = false;
			this.chbLowVoltageLabels.Checked = false;

			int customId;
			foreach (AxisLabel label in _axis.Labels)
			{
				// If it's a special label
				if (label.LabelType == LabelType.Special)
				{
					customId = label.CustomId;
					// Ids 0 to 2 are the low markers and 3 to 5 the high ones. The !Checked guard
					// makes the handler fire once per group, not once per label.
					if (customId >= 3 && customId < 6 &&
						!this.chbHighVoltageLabels.Checked)
					{
						this.chbHighVoltageLabels.Checked = true;
					}

					if (customId >= 0 && customId < 3 &&
						!this.chbLowVoltageLabels.Checked)
					{
						this.chbLowVoltageLabels.Checked = true;
					}
				}
			}
		}

		/// <summary>
		/// Checking adds markers with ids 3 to 5, and unchecking removes those ids. Decay only uses
		/// 3 and 4, so removing 5 finds nothing. Document types other than VoltageGen and Decay
		/// fall through to removal, so checking the box adds nothing for them.
		/// </summary>
		private void chbHighVoltageLabels_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_axis != null)
			{
				if (this.chbHighVoltageLabels.Checked)
				{
					Color highPointsLabelColor = MainForm.DefaultGlobalProperties.HighPointsLabelColor;
					Color highPointsLineColor = MainForm.DefaultGlobalProperties.HighPointsLineColor;

					switch (_documentType)
					{
						case DocumentType.VoltageGen:
							// Add the labels 
							if (_highData != null)
							{
								// Get the deviation
								float avg;
								// With an average of 10 and a deviation of 0.5, the markers below
								// land at 8.5, 10 and 11.5 with ids 3, 4 and 5.
								float deviation = _highData.CalculateDeviation(float.NaN,
																			   float.NaN,
																			   out avg);		

								AddSpecialLabel(avg - (3 * deviation), 3 , highPointsLabelColor, highPointsLineColor);
								AddSpecialLabel(avg, 4, highPointsLabelColor, highPointsLineColor);
								AddSpecialLabel(avg + (3 * deviation), 5, highPointsLabelColor, highPointsLineColor);
							}
							// Returning skips the removal below; if _highData is null, checking
							// adds nothing.
							return;
						case DocumentType.Decay:
							// Decay places two markers, at the reset value and the cutoff value,
							// with ids 3 and 4.
							AddSpecialLabel(_resetValue, 3 , highPointsLabelColor, highPointsLineColor);
							AddSpecialLabel(_cutoffValue, 4, highPointsLabelColor, highPointsLineColor);
							return;
					}
				}

				// Remove the labels
				RemoveSpecialLabel(3);
				RemoveSpecialLabel(4);
				RemoveSpecialLabel(5);
			}
		}

		private void chbLowVoltageLabels_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_axis != null)
			{
				if (this.chbLowVoltageLabels.Checked)
				{
					Color lowPointsLabelColor = MainForm.DefaultGlobalProperties.LowPointsLabelColor;
					Color lowPointsLineColor = MainForm.DefaultGlobalProperties.LowPointsLineColor;
			
					switch (_documentType)
					{
						case DocumentType.VoltageGen:
							// Add the labels 
							if (_lowData != null)
							{
								// Get the deviation
								float avg;
								// Same calculation as the high group but on _lowData, giving ids 0
								// to 2; with an average of 2 and a deviation of 1 the markers sit
								// at -1, 2 and 5.
								float deviation = _lowData.CalculateDeviation(float.NaN,
																			  float.NaN,
																			  out avg);		

								AddSpecialLabel(avg - (3 * deviation), 0 , lowPointsLabelColor, lowPointsLineColor);
								AddSpecialLabel(avg, 1, lowPointsLabelColor, lowPointsLineColor);
								AddSpecialLabel(avg + (3 * deviation), 2, lowPointsLabelColor, lowPointsLineColor);
							}
							return;
						case DocumentType.Decay:
							// Mirrors the high group below zero: a reset value of 5 and a cutoff
							// of 3 put markers at -5 and -3.
							AddSpecialLabel(-_resetValue, 0 , lowPointsLabelColor, lowPointsLineColor);
							AddSpecialLabel(-_cutoffValue, 1, lowPointsLabelColor, lowPointsLineColor);
							return;
					}	
				}

				// Remove the labels
				RemoveSpecialLabel(0);
				RemoveSpecialLabel(1);
				RemoveSpecialLabel(2);
			}
		}

		#endregion

		#region Event handlers

		private void lsbLabelValues_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Assigns only when the selection differs, so the grid is not reloaded for the object
			// it already shows.
			if (prgLabelProperties.SelectedObject != lsbLabelValues.SelectedItem)
				prgLabelProperties.SelectedObject = lsbLabelValues.SelectedItem;
		}

		private void prgLabelProperties_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			// After a property edit, the collection refreshes the list box, and the edited object
			// is selected again so the list and the grid stay in step.
			_editorLabels.RefreshListBox();
			lsbLabelValues.SelectedItem = prgLabelProperties.SelectedObject;
		}

		protected override void OnClosed(EventArgs e)
		{
			// Clears the grid's selected object before the base close handling runs, so the grid
			// no longer holds a label after the dialog closes.
			prgLabelProperties.SelectedObject = null;
			base.OnClosed (e);
		}

		#endregion
	}
}
