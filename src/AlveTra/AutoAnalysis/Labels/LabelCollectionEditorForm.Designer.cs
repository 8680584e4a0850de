using System;
using System.Windows.Forms;
using System.Drawing;

using RaldeNia.Windows.Forms;

namespace AlveTra.AutoAnalysis.Labels
{
    public class LabelCollectionEditorForm : System.Windows.Forms.Form
    {
        EditorLabelCollection _editorLabels;
        Axis _axis;
        float _fromValue;
        float _toValue;
        Properties.MeterProperties _meterProperties;

        private System.Windows.Forms.Label lblLabelValues;
        private System.Windows.Forms.ListBox lsbLabelValues;
        private System.Windows.Forms.PropertyGrid prgLabelProperties;
        private System.Windows.Forms.Label lblLabelProperties;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Panel pnlSeparator;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.CheckBox ckbMinimum;
        private System.Windows.Forms.CheckBox ckbMaximum;
        private System.Windows.Forms.CheckBox ckbAverage;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #region Constructors
        public LabelCollectionEditorForm()
        {
            InitializeComponent();
            LoadLanguageResources();
            _editorLabels = new EditorLabelCollection(lsbLabelValues);
        }
        #endregion Constructors

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion Dispose

        #region Private methods
        private void AddSpecialLabel(LabelType labelType, float labelValue)
        {
            Color labelColor = _meterProperties.LabelColor;
            Color lineColor = _meterProperties.LabelLineColor;

            EditorLabel label = new EditorLabel(FormatString, labelColor, lineColor, labelType, _axis.LabelFromChart(labelValue));
            _editorLabels.Add(label);
        }


        private void SetLabels()
        {
            ckbMinimum.Checked = false;
            ckbMaximum.Checked = false;
            ckbAverage.Checked = false;
            _editorLabels.Clear();
            foreach (AxisLabel label in _axis.Labels)
            {
                switch (label.LabelType)
                {
                    case LabelType.Minimum:
                        ckbMinimum.Checked = true;
                        break;
                    case LabelType.Maximum:
                        ckbMaximum.Checked = true;
                        break;
                    case LabelType.Average:
                        ckbAverage.Checked = true;
                        break;
                    case LabelType.Special:
                    case LabelType.Current:
                        break;
                    default:
                        _editorLabels.Add(new EditorLabel(_axis.FormatStr, label));
                        break;
                }
            }
        }

        private void RemoveSpecialLabel(LabelType labelType)
        {
            EditorLabel labelToRemove = null;
            foreach (EditorLabel label in _editorLabels)
            {
                if (label.LabelType == labelType)
                {
                    labelToRemove = label;
                }
            }
            if (labelToRemove != null)
            {
                _editorLabels.Remove(labelToRemove);
                prgLabelProperties.SelectedObject = lsbLabelValues.SelectedItem;
            }
        }
        #endregion Private methods

        #region Event Handlers

        #region Check Min, Max and Average
        private void ckbMinimum_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_axis != null && _axis.ChartPoints != null)
            {
                if (ckbMinimum.Checked)
                {
                    AddSpecialLabel(LabelType.Minimum, _axis.ChartPoints.FindGlobalMinimum(_fromValue, _toValue));
                }
                else
                {
                    RemoveSpecialLabel(LabelType.Minimum);
                }
            }
        }

        private void ckbMaximum_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_axis != null && _axis.ChartPoints != null)
            {
                if (ckbMaximum.Checked)
                {
                    AddSpecialLabel(LabelType.Maximum, _axis.ChartPoints.FindGlobalMaximum(_fromValue, _toValue));
                }
                else
                {
                    RemoveSpecialLabel(LabelType.Maximum);
                }
            }
        }

        private void ckbAverage_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_axis != null && _axis.ChartPoints != null)
            {
                if (ckbAverage.Checked)
                {
                    AddSpecialLabel(LabelType.Average, _axis.ChartPoints.CalculateWeightedAverage(_fromValue, _toValue));
                }
                else
                {
                    RemoveSpecialLabel(LabelType.Average);
                }
            }
        }
        #endregion Check Min, Max and Average

        #region Listbox and Property Grid
        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            _editorLabels.Add(new EditorLabel(FormatString, _meterProperties.LabelColor, _meterProperties.LabelLineColor));
        }

        private void btnRemove_Click(object sender, System.EventArgs e)
        {
            EditorLabel label = (EditorLabel)lsbLabelValues.SelectedItem;
            if (label != null && label.LabelType == LabelType.General)
            {
                _editorLabels.Remove(label);
                prgLabelProperties.SelectedObject = lsbLabelValues.SelectedItem;
            }
        }

        private void lsbLabelValues_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (prgLabelProperties.SelectedObject != lsbLabelValues.SelectedItem)
            {
                prgLabelProperties.SelectedObject = lsbLabelValues.SelectedItem;
            }
        }

        private void prgLabelProperties_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            _editorLabels.RefreshListBox();
            lsbLabelValues.SelectedItem = prgLabelProperties.SelectedObject;
        }

        protected override void OnClosed(EventArgs e)
        {
            prgLabelProperties.SelectedObject = null;
            base.OnClosed(e);
        }
        #endregion Listbox and Property Grid

        #endregion Event Handlers

        #region Properties
        #region EditorLabels
        public EditorLabelCollection EditorLabels
        {
            get { return _editorLabels; }
        }
        #endregion EditorLabels

        #region EnableSpecialLabels
        public bool EnableSpecialLabels
        {
            set { ckbMinimum.Enabled = ckbMaximum.Enabled = ckbAverage.Enabled = value; }
        }
        #endregion EnableSpecialLabels

        #region Axis
        public Axis Axis
        {
            set
            {
                if (value != null)
                {
                    _axis = value;
                    if (_meterProperties != null)
                    {
                        SetLabels();
                    }
                }
            }
        }
        #endregion Axis

        #region MeterProperties
        public Properties.MeterProperties MeterProperties
        {
            set
            {
                if (value != null)
                {
                    _meterProperties = value;
                    if (_axis != null)
                    {
                        SetLabels();
                    }
                }
            }
        }
        #endregion MeterProperties

        #region TrendCollectionTitle
        public string FormTitle
        {
            set { this.Text = string.Format("{0} Label Properties", value); }
        }
        #endregion TrendCollectionTitle

        #region EditorFormatString
        public string FormatString
        {
            get
            {
                if (_axis == null)
                {
                    return null;
                }
                return _axis.FormatStr;
            }
        }
        #endregion EditorFormatString

        #region Min Max Average Values
        public float FromValue
        {
            set { _fromValue = value; }
        }

        public float ToValue
        {
            set { _toValue = value; }
        }

        #endregion Min Max Average Values

        #endregion Properties

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblLabelValues = new System.Windows.Forms.Label();
            this.lsbLabelValues = new System.Windows.Forms.ListBox();
            this.prgLabelProperties = new System.Windows.Forms.PropertyGrid();
            this.lblLabelProperties = new System.Windows.Forms.Label();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.pnlSeparator = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.ckbMinimum = new System.Windows.Forms.CheckBox();
            this.ckbMaximum = new System.Windows.Forms.CheckBox();
            this.ckbAverage = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // lblLabelValues
            // 
            this.lblLabelValues.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.lblLabelValues.Location = new System.Drawing.Point(16, 40);
            this.lblLabelValues.Name = "lblLabelValues";
            this.lblLabelValues.Size = new System.Drawing.Size(136, 16);
            this.lblLabelValues.TabIndex = 3;
            this.lblLabelValues.Text = "Label &Values:";
            // 
            // lsbLabelValues
            // 
            this.lsbLabelValues.Location = new System.Drawing.Point(16, 56);
            this.lsbLabelValues.Name = "lsbLabelValues";
            this.lsbLabelValues.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lsbLabelValues.Size = new System.Drawing.Size(136, 147);
            this.lsbLabelValues.TabIndex = 4;
            this.lsbLabelValues.SelectedIndexChanged += new System.EventHandler(this.lsbLabelValues_SelectedIndexChanged);
            // 
            // prgLabelProperties
            // 
            this.prgLabelProperties.HelpVisible = false;
            this.prgLabelProperties.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.prgLabelProperties.Location = new System.Drawing.Point(168, 32);
            this.prgLabelProperties.Name = "prgLabelProperties";
            this.prgLabelProperties.Size = new System.Drawing.Size(248, 208);
            this.prgLabelProperties.TabIndex = 8;
            this.prgLabelProperties.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.prgLabelProperties_PropertyValueChanged);
            // 
            // lblLabelProperties
            // 
            this.lblLabelProperties.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.lblLabelProperties.Location = new System.Drawing.Point(168, 16);
            this.lblLabelProperties.Name = "lblLabelProperties";
            this.lblLabelProperties.Size = new System.Drawing.Size(248, 16);
            this.lblLabelProperties.TabIndex = 7;
            this.lblLabelProperties.Text = "Label &Properties:";
            // 
            // btnAdd
            // 
            this.btnAdd.AutoEllipsis = true;
            this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.btnAdd.Location = new System.Drawing.Point(16, 216);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(64, 23);
            this.btnAdd.TabIndex = 5;
            this.btnAdd.Text = "&Add";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.AutoEllipsis = true;
            this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.btnRemove.Location = new System.Drawing.Point(88, 216);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(64, 23);
            this.btnRemove.TabIndex = 6;
            this.btnRemove.Text = "&Remove";
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // pnlSeparator
            // 
            this.pnlSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlSeparator.Location = new System.Drawing.Point(8, 256);
            this.pnlSeparator.Name = "pnlSeparator";
            this.pnlSeparator.Size = new System.Drawing.Size(416, 4);
            this.pnlSeparator.TabIndex = 9;
            // 
            // btnCancel
            // 
            this.btnCancel.AutoEllipsis = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.btnCancel.Location = new System.Drawing.Point(264, 272);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 23);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "Cancel";
            // 
            // btnOk
            // 
            this.btnOk.AutoEllipsis = true;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.btnOk.Location = new System.Drawing.Point(344, 272);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(72, 23);
            this.btnOk.TabIndex = 11;
            this.btnOk.Text = "OK";
            // 
            // ckbMinimum
            // 
            this.ckbMinimum.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.ckbMinimum.Location = new System.Drawing.Point(16, 16);
            this.ckbMinimum.Name = "ckbMinimum";
            this.ckbMinimum.Size = new System.Drawing.Size(48, 16);
            this.ckbMinimum.TabIndex = 0;
            this.ckbMinimum.Text = "Min";
            this.ckbMinimum.CheckedChanged += new System.EventHandler(this.ckbMinimum_CheckedChanged);
            // 
            // ckbMaximum
            // 
            this.ckbMaximum.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.ckbMaximum.Location = new System.Drawing.Point(64, 16);
            this.ckbMaximum.Name = "ckbMaximum";
            this.ckbMaximum.Size = new System.Drawing.Size(48, 16);
            this.ckbMaximum.TabIndex = 1;
            this.ckbMaximum.Text = "Max";
            this.ckbMaximum.CheckedChanged += new System.EventHandler(this.ckbMaximum_CheckedChanged);
            // 
            // ckbAverage
            // 
            this.ckbAverage.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.ckbAverage.Location = new System.Drawing.Point(112, 16);
            this.ckbAverage.Name = "ckbAverage";
            this.ckbAverage.Size = new System.Drawing.Size(48, 16);
            this.ckbAverage.TabIndex = 2;
            this.ckbAverage.Text = "Avg";
            this.ckbAverage.CheckedChanged += new System.EventHandler(this.ckbAverage_CheckedChanged);
            // 
            // LabelCollectionEditorForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(432, 304);
            this.Controls.Add(this.ckbAverage);
            this.Controls.Add(this.ckbMaximum);
            this.Controls.Add(this.ckbMinimum);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.pnlSeparator);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.lblLabelProperties);
            this.Controls.Add(this.prgLabelProperties);
            this.Controls.Add(this.lsbLabelValues);
            this.Controls.Add(this.lblLabelValues);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LabelCollectionEditorForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);

        }
        #endregion

        public void LoadLanguageResources()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((Action)LoadLanguageResources);
                return;
            }
            this.Text = AutoAnalysis.LCE_TITLE;
            lblLabelValues.Text = AutoAnalysis.LBL_VALUES_CLN;
            lblLabelProperties.Text  = AutoAnalysis.LBL_PROPETIES_CLN;
            ckbAverage.Text  = AutoAnalysis.AVG;
            ckbMaximum.Text  = AutoAnalysis.MAX;
            ckbMinimum.Text  = AutoAnalysis.MIN;
            btnAdd.Text  = AutoAnalysis.ADD;
            btnRemove.Text  = AutoAnalysis.REMOVE;
            btnOk.Text = AutoAnalysis.OK;
            btnCancel.Text = AutoAnalysis.CANCEL;
        }
    }
}
