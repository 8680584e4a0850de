/*
 * Lets the user edit print options, held in a PrintOptions object: time, voltage, temperature and
 * humidity axis ranges, reference lines and an appearance scheme. The caller assigns PrintOptions,
 * whose setter passes the values to CopyFrom on the form's own instance and fills the controls,
 * then shows the dialog. When the dialog closes with anything but Cancel, OnClosing checks each
 * range with ValidateRange, writes the results back into that instance and keeps the dialog open
 * on bad input. Temperatures are stored in Fahrenheit but shown in the unit kept in
 * MainForm.Settings.PrintOptionsTemeratureUnit, and the F/C buttons convert the shown text in
 * place through RecomputeTemperature.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RaldeNia.Windows.Forms;
using AlveTra.Polyglot;
namespace AlveTra.AutoAnalysis.Document
{
    public class PrintOptionsForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Owns the ErrorProvider created in InitializeComponent, so disposing this container also
        /// disposes it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Disposes the component container only on an explicit dispose, then lets the base form do
        /// its own cleanup.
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

        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// Print closes with DialogResult.Yes, which OnClosing treats like OK: only Cancel skips
        /// validation.
        /// </summary>
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.GroupBox gpbTime;
        private System.Windows.Forms.Label lblTimeFrom;
        private System.Windows.Forms.Label lblTimeTo;
        private System.Windows.Forms.TextBox txbTimeFrom;
        private System.Windows.Forms.TextBox txbTimeTo;
        private System.Windows.Forms.CheckBox chbPrintMaxRefLines;
        private System.Windows.Forms.CheckBox chbPrintMinRefLines;
        private System.Windows.Forms.GroupBox gpbTemperature;

        private System.Windows.Forms.Label lblTemperatureFrom;
        private System.Windows.Forms.Label lblTemperatureTo;
        private System.Windows.Forms.TextBox txbTemperatureFrom;
        private System.Windows.Forms.TextBox txbTemperatureTo;
        private System.Windows.Forms.GroupBox gpbHumidity;
        private System.Windows.Forms.Label lblHumidityTo;
        private System.Windows.Forms.Label lblHumidityFrom;
        private System.Windows.Forms.TextBox txbHumidityFrom;
        private System.Windows.Forms.TextBox txbHumidityTo;
        private System.Windows.Forms.GroupBox gpbOptions;
        private System.Windows.Forms.RadioButton rdbTimeRange;
        private System.Windows.Forms.RadioButton rdbTimeTrimmed;
        private System.Windows.Forms.RadioButton rdbTimeAllRecorded;
        private System.Windows.Forms.GroupBox gpbVoltage;
        private System.Windows.Forms.TextBox txbVoltageFrom;
        private System.Windows.Forms.TextBox txbVoltageTo;
        private System.Windows.Forms.RadioButton rdbVoltageMinMax;
        private System.Windows.Forms.RadioButton rdbVoltageRange;
        /// <summary>
        /// Marks each text box that fails ValidateRange; OnClosing clears all eight markers before
        /// every validation pass.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProvider;
        /// <summary>
        /// Only this button gets a CheckedChanged handler, in the constructor; because both unit
        /// buttons share a group box, it fires when F is picked and also when C is picked.
        /// </summary>
        private System.Windows.Forms.RadioButton _optFahrenheit;
        private System.Windows.Forms.RadioButton _optCelcius;
        /// <summary>
        /// Created lazily by the PrintOptions getter; OnClosing writes through this field directly,
        /// so the property must have been set or read before the dialog closes.
        /// </summary>
        private PrintOptions _printOptions;
        private System.Windows.Forms.GroupBox gpbScheme;
        private System.Windows.Forms.CheckBox chbUsePrintAppearanceScheme;
        private System.Windows.Forms.ComboBox cmbPrintAppearanceScheme;
        private System.Windows.Forms.Label lblVoltageTo;
        private System.Windows.Forms.Label lblVoltageFrom;
        // Fields  
        private bool _isLoading = true;

        /// <summary>  
        /// Converts F to C and the other way around.  
        /// </summary>  
        private void RecomputeTemperature()
        {
            // Converts toward the unit now selected: 'F' when the Fahrenheit button is checked,
            // otherwise 'C'.
            RecomputeTemperature(_optFahrenheit.Checked ? 'F' : 'C');
        }

        /// <summary>  
        /// Converts F to C and the other way around.  
        /// </summary>  
        private void RecomputeTemperature(char scale)
        {
            // _isLoading stays true until the PrintOptions setter has filled the boxes, so unit
            // changes made during loading do not convert values that are still being set.
            if (_isLoading)
                return;

            RecomputeTemperature(txbTemperatureFrom, scale);
            RecomputeTemperature(txbTemperatureTo, scale);
        }

        /// <summary>  
        /// Converts F to C and the other way around.  
        /// </summary>  
        private void RecomputeTemperature(TextBox txt, char scale)
        {
            // Scale names the target unit: 'C' treats the text as Fahrenheit and converts it to
            // Celsius, anything else converts from Celsius to Fahrenheit. Text that does not parse
            // as a double, such as an empty box, is left unchanged.
            double temperature = 0;

            if (!Double.TryParse(txt.Text, out temperature))
                return;

            double newTemperature = 0;
            if (scale == 'C')
            {
                // Example: 212 becomes (212 - 32) * 5 / 9 = 100.
                newTemperature = System.Math.Round((temperature - 32) * 5 / 9, 2);
            }
            else
            {
                // Convert Celcius to Fahrenheit.  
                newTemperature = System.Math.Round((9 * temperature / 5) + 32, 2);
            }

            // The value is rounded to two places but shown with one decimal: 100 F gives 37.78,
            // displayed as "37.8".
            txt.Text = newTemperature.ToString("###0.0");
        }
        #region Load Dictionary 
        /// <summary>
        /// MIN_TEMP_F has no initializer and so is 0. The Celsius limits are derived in the
        /// constructor because a field initializer cannot read another instance field. Together
        /// they bound the temperature range in OnClosing: 0 to 150 in Fahrenheit, or about -17.8 to
        /// 65.6 in Celsius.
        /// </summary>
        readonly float MIN_TEMP_F;
        readonly float MIN_TEMP_C;
        readonly float MAX_TEMP_F = 150;
        readonly float MAX_TEMP_C;

        /// <summary>Loads language resources.</summary>
        public void LoadLanguageResources()
        {
            // When called off the UI thread, the method re-posts itself with BeginInvoke and
            // returns at once, so the labels change later, on the UI thread.
            if (this.InvokeRequired)
            {
                BeginInvoke(new System.Action(LoadLanguageResources));
                return;
            }
            // Replaces the English texts set in InitializeComponent with the localized strings
            // from AutoAnalysis.
            this.Text = AutoAnalysis.PO_TITLE; //"Print Options";

            gpbTime.Text = AutoAnalysis.TIME_S; // "Time [s]";
            rdbTimeAllRecorded.Text = AutoAnalysis.ALL_RECORDED; // "All Recorded";
            rdbTimeTrimmed.Text = AutoAnalysis.TRIMMED; // "Trimmed";
            rdbTimeRange.Text = AutoAnalysis.RANGE; // "Range";

            lblTimeFrom.Text = AutoAnalysis.FROM; // "From";
            lblTimeTo.Text = AutoAnalysis.TO; // "To";

            gpbVoltage.Text = AutoAnalysis.VOLTAGE_V; //"Voltage [V]";
            rdbVoltageMinMax.Text = AutoAnalysis.MIN_MAX; // "Min - Max";
            rdbVoltageRange.Text = AutoAnalysis.RANGE; // "Range";

            lblVoltageFrom.Text = AutoAnalysis.FROM; // "From";
            lblVoltageTo.Text = AutoAnalysis.TO; // "To";

            gpbTemperature.Text = AutoAnalysis.TEMPERATURE; //"Temperature";
            lblTemperatureFrom.Text = AutoAnalysis.FROM; // "From";
            lblTemperatureTo.Text = AutoAnalysis.TO; // "To";

            gpbHumidity.Text = AutoAnalysis.HUMIDITY_PCT; // "Humidity [%]";
            lblHumidityFrom.Text = AutoAnalysis.FROM; // "From";
            lblHumidityTo.Text = AutoAnalysis.TO; // "To";

            gpbScheme.Text = AutoAnalysis.SCHEME; //"Scheme";
            chbUsePrintAppearanceScheme.Text = AutoAnalysis.USE_SCHEME; //"Use Scheme";

            btnOk.Text = AutoAnalysis.OK; // "OK";
            btnCancel.Text = AutoAnalysis.CANCEL; //"Cancel";
            btnPrint.Text = AutoAnalysis.PRINT; //"Print";

        }
        #endregion Load Dictionary

        /// <summary>
        /// The controls must exist before the language texts, the scheme list and the temperature
        /// handler are set up, so InitializeComponent runs first.
        /// </summary>
        public PrintOptionsForm()
        {
            //  
            // Required for Windows Form Designer support  
            //  
            InitializeComponent();

            // (0 - 32) * 5 / 9 ≈ -17.78 and (150 - 32) * 5 / 9 ≈ 65.56.
            MIN_TEMP_C = (MIN_TEMP_F - 32) * 5 / 9;
            MAX_TEMP_C = (MAX_TEMP_F - 32) * 5 / 9;

            LoadLanguageResources();
            ReadAppearanceSchemes();

            // Converts both temperature boxes to the newly chosen unit and records that unit in
            // the settings, where OnClosing and the PrintOptions setter read it.
            _optFahrenheit.CheckedChanged += (sender, e) =>
                {
                    RecomputeTemperature();
                    MainForm.Settings.PrintOptionsTemeratureUnit = (_optFahrenheit.Checked) ? 'F' : 'C';
                };
        }

        /// <summary>
        /// The time and voltage text boxes start disabled to match the default All Recorded and Min
        /// - Max choices; the radio handlers toggle them afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnPrint = new System.Windows.Forms.Button();
            this.gpbTime = new System.Windows.Forms.GroupBox();
            this.txbTimeTo = new System.Windows.Forms.TextBox();
            this.txbTimeFrom = new System.Windows.Forms.TextBox();
            this.lblTimeTo = new System.Windows.Forms.Label();
            this.lblTimeFrom = new System.Windows.Forms.Label();
            this.rdbTimeRange = new System.Windows.Forms.RadioButton();
            this.rdbTimeTrimmed = new System.Windows.Forms.RadioButton();
            this.rdbTimeAllRecorded = new System.Windows.Forms.RadioButton();
            this.chbPrintMaxRefLines = new System.Windows.Forms.CheckBox();
            this.chbPrintMinRefLines = new System.Windows.Forms.CheckBox();
            this.gpbTemperature = new System.Windows.Forms.GroupBox();
            this._optFahrenheit = new System.Windows.Forms.RadioButton();
            this._optCelcius = new System.Windows.Forms.RadioButton();
            this.lblTemperatureTo = new System.Windows.Forms.Label();
            this.lblTemperatureFrom = new System.Windows.Forms.Label();
            this.txbTemperatureFrom = new System.Windows.Forms.TextBox();
            this.txbTemperatureTo = new System.Windows.Forms.TextBox();
            this.gpbHumidity = new System.Windows.Forms.GroupBox();
            this.lblHumidityTo = new System.Windows.Forms.Label();
            this.lblHumidityFrom = new System.Windows.Forms.Label();
            this.txbHumidityFrom = new System.Windows.Forms.TextBox();
            this.txbHumidityTo = new System.Windows.Forms.TextBox();
            this.gpbOptions = new System.Windows.Forms.GroupBox();
            this.gpbVoltage = new System.Windows.Forms.GroupBox();
            this.rdbVoltageRange = new System.Windows.Forms.RadioButton();
            this.rdbVoltageMinMax = new System.Windows.Forms.RadioButton();
            this.lblVoltageTo = new System.Windows.Forms.Label();
            this.lblVoltageFrom = new System.Windows.Forms.Label();
            this.txbVoltageFrom = new System.Windows.Forms.TextBox();
            this.txbVoltageTo = new System.Windows.Forms.TextBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.chbUsePrintAppearanceScheme = new System.Windows.Forms.CheckBox();
            this.cmbPrintAppearanceScheme = new System.Windows.Forms.ComboBox();
            this.gpbScheme = new System.Windows.Forms.GroupBox();
            this.gpbTime.SuspendLayout();
            this.gpbTemperature.SuspendLayout();
            this.gpbHumidity.SuspendLayout();
            this.gpbOptions.SuspendLayout();
            this.gpbVoltage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.gpbScheme.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.AutoEllipsis = true;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.btnOk.Location = new System.Drawing.Point(448, 16);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(80, 23);
            this.btnOk.TabIndex = 6;
            this.btnOk.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.AutoEllipsis = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.btnCancel.Location = new System.Drawing.Point(448, 40);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            // 
            // btnPrint
            // 
            this.btnPrint.AutoEllipsis = true;
            this.btnPrint.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnPrint.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.btnPrint.Location = new System.Drawing.Point(448, 88);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(80, 23);
            this.btnPrint.TabIndex = 8;
            this.btnPrint.Text = "Print";
            // 
            // gpbTime
            // 
            this.gpbTime.Controls.Add(this.txbTimeTo);
            this.gpbTime.Controls.Add(this.txbTimeFrom);
            this.gpbTime.Controls.Add(this.lblTimeTo);
            this.gpbTime.Controls.Add(this.lblTimeFrom);
            this.gpbTime.Controls.Add(this.rdbTimeRange);
            this.gpbTime.Controls.Add(this.rdbTimeTrimmed);
            this.gpbTime.Controls.Add(this.rdbTimeAllRecorded);
            this.gpbTime.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.gpbTime.Location = new System.Drawing.Point(16, 8);
            this.gpbTime.Name = "gpbTime";
            this.gpbTime.Size = new System.Drawing.Size(200, 128);
            this.gpbTime.TabIndex = 0;
            this.gpbTime.TabStop = false;
            this.gpbTime.Text = "Time [s]";
            // 
            // txbTimeTo
            // 
            this.txbTimeTo.Enabled = false;
            this.txbTimeTo.Location = new System.Drawing.Point(128, 96);
            this.txbTimeTo.Name = "txbTimeTo";
            this.txbTimeTo.Size = new System.Drawing.Size(48, 20);
            this.txbTimeTo.TabIndex = 6;
            this.txbTimeTo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txbTimeFrom
            // 
            this.txbTimeFrom.Enabled = false;
            this.txbTimeFrom.Location = new System.Drawing.Point(128, 72);
            this.txbTimeFrom.Name = "txbTimeFrom";
            this.txbTimeFrom.Size = new System.Drawing.Size(48, 20);
            this.txbTimeFrom.TabIndex = 4;
            this.txbTimeFrom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblTimeTo
            // 
            this.lblTimeTo.Location = new System.Drawing.Point(96, 100);
            this.lblTimeTo.Name = "lblTimeTo";
            this.lblTimeTo.Size = new System.Drawing.Size(32, 16);
            this.lblTimeTo.TabIndex = 5;
            this.lblTimeTo.Text = "To";
            // 
            // lblTimeFrom
            // 
            this.lblTimeFrom.Location = new System.Drawing.Point(96, 76);
            this.lblTimeFrom.Name = "lblTimeFrom";
            this.lblTimeFrom.Size = new System.Drawing.Size(32, 16);
            this.lblTimeFrom.TabIndex = 3;
            this.lblTimeFrom.Text = "From";
            // 
            // rdbTimeRange
            // 
            this.rdbTimeRange.Location = new System.Drawing.Point(16, 72);
            this.rdbTimeRange.Name = "rdbTimeRange";
            this.rdbTimeRange.Size = new System.Drawing.Size(72, 16);
            this.rdbTimeRange.TabIndex = 2;
            this.rdbTimeRange.Text = "Range";
            this.rdbTimeRange.CheckedChanged += new System.EventHandler(this.rdbTimeRange_CheckedChanged);
            // 
            // rdbTimeTrimmed
            // 
            this.rdbTimeTrimmed.Location = new System.Drawing.Point(16, 48);
            this.rdbTimeTrimmed.Name = "rdbTimeTrimmed";
            this.rdbTimeTrimmed.Size = new System.Drawing.Size(72, 16);
            this.rdbTimeTrimmed.TabIndex = 1;
            this.rdbTimeTrimmed.Text = "Trimmed";
            // 
            // rdbTimeAllRecorded
            // 
            this.rdbTimeAllRecorded.Checked = true;
            this.rdbTimeAllRecorded.Location = new System.Drawing.Point(16, 24);
            this.rdbTimeAllRecorded.Name = "rdbTimeAllRecorded";
            this.rdbTimeAllRecorded.Size = new System.Drawing.Size(88, 16);
            this.rdbTimeAllRecorded.TabIndex = 0;
            this.rdbTimeAllRecorded.TabStop = true;
            this.rdbTimeAllRecorded.Text = "All Recorded";
            // 
            // chbPrintMaxRefLines
            // 
            this.chbPrintMaxRefLines.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.chbPrintMaxRefLines.Location = new System.Drawing.Point(16, 48);
            this.chbPrintMaxRefLines.Name = "chbPrintMaxRefLines";
            this.chbPrintMaxRefLines.Size = new System.Drawing.Size(160, 16);
            this.chbPrintMaxRefLines.TabIndex = 1;
            this.chbPrintMaxRefLines.Text = "Print Max Reference Lines";
            // 
            // chbPrintMinRefLines
            // 
            this.chbPrintMinRefLines.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.chbPrintMinRefLines.Location = new System.Drawing.Point(16, 24);
            this.chbPrintMinRefLines.Name = "chbPrintMinRefLines";
            this.chbPrintMinRefLines.Size = new System.Drawing.Size(160, 16);
            this.chbPrintMinRefLines.TabIndex = 0;
            this.chbPrintMinRefLines.Text = "Print Min Reference Lines";
            // 
            // gpbTemperature
            // 
            this.gpbTemperature.Controls.Add(this._optFahrenheit);
            this.gpbTemperature.Controls.Add(this._optCelcius);
            this.gpbTemperature.Controls.Add(this.lblTemperatureTo);
            this.gpbTemperature.Controls.Add(this.lblTemperatureFrom);
            this.gpbTemperature.Controls.Add(this.txbTemperatureFrom);
            this.gpbTemperature.Controls.Add(this.txbTemperatureTo);
            this.gpbTemperature.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.gpbTemperature.Location = new System.Drawing.Point(224, 120);
            this.gpbTemperature.Name = "gpbTemperature";
            this.gpbTemperature.Size = new System.Drawing.Size(208, 56);
            this.gpbTemperature.TabIndex = 4;
            this.gpbTemperature.TabStop = false;
            this.gpbTemperature.Text = "Temperature";
            // 
            // _optFahrenheit
            // 
            this._optFahrenheit.AutoSize = true;
            this._optFahrenheit.Location = new System.Drawing.Point(111, -2);
            this._optFahrenheit.Name = "_optFahrenheit";
            this._optFahrenheit.Size = new System.Drawing.Size(31, 17);
            this._optFahrenheit.TabIndex = 7;
            this._optFahrenheit.TabStop = true;
            this._optFahrenheit.Text = "F";
            this._optFahrenheit.UseVisualStyleBackColor = true;
            // 
            // _optCelcius
            // 
            this._optCelcius.AutoSize = true;
            this._optCelcius.Location = new System.Drawing.Point(78, -2);
            this._optCelcius.Name = "_optCelcius";
            this._optCelcius.Size = new System.Drawing.Size(32, 17);
            this._optCelcius.TabIndex = 6;
            this._optCelcius.TabStop = true;
            this._optCelcius.Text = "C";
            this._optCelcius.UseVisualStyleBackColor = true;
            // 
            // lblTemperatureTo
            // 
            this.lblTemperatureTo.Location = new System.Drawing.Point(112, 28);
            this.lblTemperatureTo.Name = "lblTemperatureTo";
            this.lblTemperatureTo.Size = new System.Drawing.Size(24, 16);
            this.lblTemperatureTo.TabIndex = 2;
            this.lblTemperatureTo.Text = "To";
            // 
            // lblTemperatureFrom
            // 
            this.lblTemperatureFrom.Location = new System.Drawing.Point(16, 28);
            this.lblTemperatureFrom.Name = "lblTemperatureFrom";
            this.lblTemperatureFrom.Size = new System.Drawing.Size(32, 16);
            this.lblTemperatureFrom.TabIndex = 0;
            this.lblTemperatureFrom.Text = "From";
            // 
            // txbTemperatureFrom
            // 
            this.txbTemperatureFrom.Location = new System.Drawing.Point(48, 24);
            this.txbTemperatureFrom.Name = "txbTemperatureFrom";
            this.txbTemperatureFrom.Size = new System.Drawing.Size(48, 20);
            this.txbTemperatureFrom.TabIndex = 1;
            this.txbTemperatureFrom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txbTemperatureTo
            // 
            this.txbTemperatureTo.Location = new System.Drawing.Point(136, 24);
            this.txbTemperatureTo.Name = "txbTemperatureTo";
            this.txbTemperatureTo.Size = new System.Drawing.Size(48, 20);
            this.txbTemperatureTo.TabIndex = 3;
            this.txbTemperatureTo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // gpbHumidity
            // 
            this.gpbHumidity.Controls.Add(this.lblHumidityTo);
            this.gpbHumidity.Controls.Add(this.lblHumidityFrom);
            this.gpbHumidity.Controls.Add(this.txbHumidityFrom);
            this.gpbHumidity.Controls.Add(this.txbHumidityTo);
            this.gpbHumidity.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.gpbHumidity.Location = new System.Drawing.Point(224, 184);
            this.gpbHumidity.Name = "gpbHumidity";
            this.gpbHumidity.Size = new System.Drawing.Size(208, 56);
            this.gpbHumidity.TabIndex = 5;
            this.gpbHumidity.TabStop = false;
            this.gpbHumidity.Text = "Humidity [%]";
            // 
            // lblHumidityTo
            // 
            this.lblHumidityTo.Location = new System.Drawing.Point(112, 28);
            this.lblHumidityTo.Name = "lblHumidityTo";
            this.lblHumidityTo.Size = new System.Drawing.Size(24, 16);
            this.lblHumidityTo.TabIndex = 2;
            this.lblHumidityTo.Text = "To";
            // 
            // lblHumidityFrom
            // 
            this.lblHumidityFrom.Location = new System.Drawing.Point(16, 28);
            this.lblHumidityFrom.Name = "lblHumidityFrom";
            this.lblHumidityFrom.Size = new System.Drawing.Size(32, 16);
            this.lblHumidityFrom.TabIndex = 0;
            this.lblHumidityFrom.Text = "From";
            // 
            // txbHumidityFrom
            // 
            this.txbHumidityFrom.Location = new System.Drawing.Point(48, 24);
            this.txbHumidityFrom.Name = "txbHumidityFrom";
            this.txbHumidityFrom.Size = new System.Drawing.Size(48, 20);
            this.txbHumidityFrom.TabIndex = 1;
            this.txbHumidityFrom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txbHumidityTo
            // 
            this.txbHumidityTo.Location = new System.Drawing.Point(136, 24);
            this.txbHumidityTo.Name = "txbHumidityTo";
            this.txbHumidityTo.Size = new System.Drawing.Size(48, 20);
            this.txbHumidityTo.TabIndex = 3;
            this.txbHumidityTo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // gpbOptions
            // 
            this.gpbOptions.Controls.Add(this.chbPrintMinRefLines);
            this.gpbOptions.Controls.Add(this.chbPrintMaxRefLines);
            this.gpbOptions.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.gpbOptions.Location = new System.Drawing.Point(16, 144);
            this.gpbOptions.Name = "gpbOptions";
            this.gpbOptions.Size = new System.Drawing.Size(200, 96);
            this.gpbOptions.TabIndex = 1;
            this.gpbOptions.TabStop = false;
            this.gpbOptions.Text = "Options";
            // 
            // gpbVoltage
            // 
            this.gpbVoltage.Controls.Add(this.rdbVoltageRange);
            this.gpbVoltage.Controls.Add(this.rdbVoltageMinMax);
            this.gpbVoltage.Controls.Add(this.lblVoltageTo);
            this.gpbVoltage.Controls.Add(this.lblVoltageFrom);
            this.gpbVoltage.Controls.Add(this.txbVoltageFrom);
            this.gpbVoltage.Controls.Add(this.txbVoltageTo);
            this.gpbVoltage.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.gpbVoltage.Location = new System.Drawing.Point(224, 8);
            this.gpbVoltage.Name = "gpbVoltage";
            this.gpbVoltage.Size = new System.Drawing.Size(208, 104);
            this.gpbVoltage.TabIndex = 3;
            this.gpbVoltage.TabStop = false;
            this.gpbVoltage.Text = "Voltage [V]";
            // 
            // rdbVoltageRange
            // 
            this.rdbVoltageRange.Location = new System.Drawing.Point(16, 48);
            this.rdbVoltageRange.Name = "rdbVoltageRange";
            this.rdbVoltageRange.Size = new System.Drawing.Size(72, 16);
            this.rdbVoltageRange.TabIndex = 1;
            this.rdbVoltageRange.Text = "Range";
            this.rdbVoltageRange.CheckedChanged += new System.EventHandler(this.rdbVoltageRange_CheckedChanged);
            // 
            // rdbVoltageMinMax
            // 
            this.rdbVoltageMinMax.Checked = true;
            this.rdbVoltageMinMax.Location = new System.Drawing.Point(16, 24);
            this.rdbVoltageMinMax.Name = "rdbVoltageMinMax";
            this.rdbVoltageMinMax.Size = new System.Drawing.Size(72, 16);
            this.rdbVoltageMinMax.TabIndex = 0;
            this.rdbVoltageMinMax.TabStop = true;
            this.rdbVoltageMinMax.Text = "Min - Max";
            // 
            // lblVoltageTo
            // 
            this.lblVoltageTo.Location = new System.Drawing.Point(96, 76);
            this.lblVoltageTo.Name = "lblVoltageTo";
            this.lblVoltageTo.Size = new System.Drawing.Size(24, 16);
            this.lblVoltageTo.TabIndex = 4;
            this.lblVoltageTo.Text = "To";
            // 
            // lblVoltageFrom
            // 
            this.lblVoltageFrom.Location = new System.Drawing.Point(88, 52);
            this.lblVoltageFrom.Name = "lblVoltageFrom";
            this.lblVoltageFrom.Size = new System.Drawing.Size(32, 16);
            this.lblVoltageFrom.TabIndex = 2;
            this.lblVoltageFrom.Text = "From";
            // 
            // txbVoltageFrom
            // 
            this.txbVoltageFrom.Enabled = false;
            this.txbVoltageFrom.Location = new System.Drawing.Point(120, 48);
            this.txbVoltageFrom.Name = "txbVoltageFrom";
            this.txbVoltageFrom.Size = new System.Drawing.Size(64, 20);
            this.txbVoltageFrom.TabIndex = 3;
            this.txbVoltageFrom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txbVoltageTo
            // 
            this.txbVoltageTo.Enabled = false;
            this.txbVoltageTo.Location = new System.Drawing.Point(120, 72);
            this.txbVoltageTo.Name = "txbVoltageTo";
            this.txbVoltageTo.Size = new System.Drawing.Size(64, 20);
            this.txbVoltageTo.TabIndex = 5;
            this.txbVoltageTo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // chbUsePrintAppearanceScheme
            // 
            this.chbUsePrintAppearanceScheme.Location = new System.Drawing.Point(16, 24);
            this.chbUsePrintAppearanceScheme.Name = "chbUsePrintAppearanceScheme";
            this.chbUsePrintAppearanceScheme.Size = new System.Drawing.Size(88, 16);
            this.chbUsePrintAppearanceScheme.TabIndex = 0;
            this.chbUsePrintAppearanceScheme.Text = "Use Scheme";
            this.chbUsePrintAppearanceScheme.CheckedChanged += new System.EventHandler(this.chbUseScheme_CheckedChanged);
            // 
            // cmbPrintAppearanceScheme
            // 
            this.cmbPrintAppearanceScheme.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPrintAppearanceScheme.Location = new System.Drawing.Point(112, 24);
            this.cmbPrintAppearanceScheme.Name = "cmbPrintAppearanceScheme";
            this.cmbPrintAppearanceScheme.Size = new System.Drawing.Size(152, 21);
            this.cmbPrintAppearanceScheme.TabIndex = 1;
            // 
            // gpbScheme
            // 
            this.gpbScheme.Controls.Add(this.chbUsePrintAppearanceScheme);
            this.gpbScheme.Controls.Add(this.cmbPrintAppearanceScheme);
            this.gpbScheme.Location = new System.Drawing.Point(16, 248);
            this.gpbScheme.Name = "gpbScheme";
            this.gpbScheme.Size = new System.Drawing.Size(416, 56);
            this.gpbScheme.TabIndex = 2;
            this.gpbScheme.TabStop = false;
            this.gpbScheme.Text = "Scheme";
            // 
            // PrintOptionsForm
            // 
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.TitleBar;
            this.AcceptButton = this.btnOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(546, 320);
            this.ControlBox = false;
            this.Controls.Add(this.gpbScheme);
            this.Controls.Add(this.gpbVoltage);
            this.Controls.Add(this.gpbOptions);
            this.Controls.Add(this.gpbHumidity);
            this.Controls.Add(this.gpbTemperature);
            this.Controls.Add(this.gpbTime);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrintOptionsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Print Options";
            this.gpbTime.ResumeLayout(false);
            this.gpbTime.PerformLayout();
            this.gpbTemperature.ResumeLayout(false);
            this.gpbTemperature.PerformLayout();
            this.gpbHumidity.ResumeLayout(false);
            this.gpbHumidity.PerformLayout();
            this.gpbOptions.ResumeLayout(false);
            this.gpbVoltage.ResumeLayout(false);
            this.gpbVoltage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.gpbScheme.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Fills the scheme list from numbered config keys AppearanceScheme.00, .01 and so on up to
        /// .99. Combo index i therefore corresponds to key number i, and that index is what
        /// PrintAppearanceScheme stores.
        /// </summary>
        private void ReadAppearanceSchemes()
        {
            // If the value for the Use scheme entry is not found, use true
            chbUsePrintAppearanceScheme.Checked = RaldeNia.Config.GetBool("UsePrintAppearanceScheme", true);
            for (int i = 0; i < 100; i++)
            {
                // {1:D2} pads the number to two digits: i = 7 gives "AppearanceScheme.07".
                string key = string.Format("{0}.{1:D2}", "AppearanceScheme", i);
                string val = RaldeNia.Config.GetString(key, null);

                // A missing key (null) or an empty value ends the list, so entries after the first
                // gap are never read.
                if (val == null)
                    break;

                if (val == string.Empty)
                    return;

                cmbPrintAppearanceScheme.Items.Add(val);
            }
        }

        /// <summary>
        /// Both boxes are always parsed and checked, so each bad one gets its own marker. On
        /// failure the method returns false, and the out values may still hold the float.MaxValue /
        /// float.MinValue placeholders.
        /// </summary>
        private bool ValidateRange(TextBox txbMin, TextBox txbMax, float minValue, float maxValue, out float min, out float max)
        {
            bool okMin = true;
            bool okMax = true;

            min = float.MaxValue;
            max = float.MinValue;

            try
            {
                // NumberStyles.Number accepts a sign, thousands separators, a decimal point and
                // surrounding spaces in the current culture, so the N-formatted text this form
                // writes back parses again.
                min = float.Parse(txbMin.Text, System.Globalization.NumberStyles.Number);

                // Bounds are inclusive: with 0-100, both 0 and 100 pass.
                if (min < minValue || min > maxValue)
                {
                    errorProvider.SetError(txbMin, string.Format("Number must be within {0} - {1} range", minValue, maxValue));
                    okMin = false;
                }
            }
            catch (FormatException)
            {
                errorProvider.SetError(txbMin, "Non numeric value");
                okMin = false;
            }

            try
            {
                max = float.Parse(txbMax.Text, System.Globalization.NumberStyles.Number);

                if (max < minValue || max > maxValue)
                {
                    errorProvider.SetError(txbMax, string.Format("Number must be within {0} - {1} range", minValue, maxValue));
                    okMax = false;
                }
            }
            catch (FormatException)
            {
                errorProvider.SetError(txbMax, "Non numeric value");
                okMax = false;
            }

            // The order check runs only when both numbers parsed and are within bounds.
            if (!okMin || !okMax)
                return false;

            // Equal values fail too: From 5 and To 5 mark both boxes.
            if (min >= max)
            {
                errorProvider.SetError(txbMin, "Minimum must be less than maximum");
                errorProvider.SetError(txbMax, "Maximum must be greater than minimum");
                return false;
            }

            return true;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            DialogResult dr = DialogResult;

            // Clear all error indicators.  
            errorProvider.SetError(txbTimeFrom, string.Empty);
            errorProvider.SetError(txbTimeTo, string.Empty);
            errorProvider.SetError(txbVoltageFrom, string.Empty);
            errorProvider.SetError(txbVoltageTo, string.Empty);
            errorProvider.SetError(txbTemperatureFrom, string.Empty);
            errorProvider.SetError(txbTemperatureTo, string.Empty);
            errorProvider.SetError(txbHumidityFrom, string.Empty);
            errorProvider.SetError(txbHumidityTo, string.Empty);

            if (dr != DialogResult.Cancel)
            {
                float lowPart = 0.0f;
                float highPart = 0.0f;
                // okToExit is combined with & rather than &&, so every ValidateRange call runs and
                // every bad box is marked. Each group stores its values only while okToExit is
                // still true, that is, when it and every earlier group passed.
                bool okToExit = true;

                // --
                // Time
                // --
                if (rdbTimeRange.Checked)
                {
                    // A custom time range clears both margins and takes its limits from the boxes,
                    // which must lie in 0-999. The boxes are then rewritten with three decimals,
                    // e.g. "2.5" becomes "2.500" in a culture using a point.
                    _printOptions.TimeFitParams.FitOption = FitOption.Custom;
                    _printOptions.TimeFitParams.LowMargin = 0;
                    _printOptions.TimeFitParams.HighMargin = 0;

                    okToExit = okToExit & ValidateRange(txbTimeFrom, txbTimeTo, 0.0F, 999.0F, out lowPart, out highPart);
                    if (okToExit)
                    {
                        _printOptions.TimeFitParams.Min = lowPart;
                        _printOptions.TimeFitParams.Max = highPart;
                        txbTimeFrom.Text = string.Format("{0:N3}", lowPart);
                        txbTimeTo.Text = string.Format("{0:N3}", highPart);
                    }
                }
                else if (rdbTimeTrimmed.Checked)
                {
                    // Trimmed sets both margins to 16 and does not read the time boxes.
                    _printOptions.TimeFitParams.FitOption = FitOption.Trimmed;
                    _printOptions.TimeFitParams.LowMargin = 16;
                    _printOptions.TimeFitParams.HighMargin = 16;
                }
                else
                {
                    _printOptions.TimeFitParams.FitOption = FitOption.ToFit;
                    _printOptions.TimeFitParams.LowMargin = 0;
                    _printOptions.TimeFitParams.HighMargin = 0;
                }

                // --
                // Voltage
                // --
                if (rdbVoltageRange.Checked)
                {
                    // Voltage limits must lie within ±20000 and are rewritten with two decimals.
                    _printOptions.VoltageFitParams.FitOption = FitOption.Custom;

                    okToExit = okToExit & ValidateRange(txbVoltageFrom, txbVoltageTo, -20000.00F, 20000.00F, out lowPart, out highPart);
                    if (okToExit)
                    {
                        _printOptions.VoltageFitParams.Min = lowPart;
                        _printOptions.VoltageFitParams.Max = highPart;
                        txbVoltageFrom.Text = string.Format("{0:N2}", lowPart);
                        txbVoltageTo.Text = string.Format("{0:N2}", highPart);
                    }
                }
                else
                {
                    // Min - Max changes only the fit option and leaves the stored voltage limits
                    // as they were.
                    _printOptions.VoltageFitParams.FitOption = FitOption.ToFit;
                }

                // --
                // Temperature
                // --
                _printOptions.TemperatureFitParams.FitOption = FitOption.Custom;

                // Temperature and humidity are always stored as custom ranges; the limit pair
                // chosen here matches the unit the boxes are shown in.
                float minTemp = (MainForm.Settings.PrintOptionsTemeratureUnit == 'F') ? MIN_TEMP_F : MIN_TEMP_C;
                float maxTemp = (MainForm.Settings.PrintOptionsTemeratureUnit == 'F') ? MAX_TEMP_F : MAX_TEMP_C;
                okToExit = okToExit & ValidateRange(txbTemperatureFrom, txbTemperatureTo, minTemp, maxTemp, out lowPart, out highPart);
                if (okToExit)
                {
                    if (MainForm.Settings.PrintOptionsTemeratureUnit == 'F')
                    {
                        _printOptions.TemperatureFitParams.Min = lowPart;
                        _printOptions.TemperatureFitParams.Max = highPart;
                    }
                    else
                    {
                        // Celsius input is stored as Fahrenheit: 20 becomes 9 * 20 / 5 + 32 = 68,
                        // the unit the setter expects when it fills the boxes.
                        _printOptions.TemperatureFitParams.Min = ((9 * lowPart) / 5) + 32;
                        _printOptions.TemperatureFitParams.Max = ((9 * highPart) / 5) + 32;
                    }
                    // The boxes are rewritten as whole numbers in their displayed unit, while the
                    // stored values keep their fractions.
                    txbTemperatureFrom.Text = string.Format("{0:N0}", lowPart);
                    txbTemperatureTo.Text = string.Format("{0:N0}", highPart);
                }

                _printOptions.HumidityFitParams.FitOption = FitOption.Custom;
                // Humidity must lie in 0-100.
                okToExit = okToExit & ValidateRange(txbHumidityFrom, txbHumidityTo, 0.0F, 100.0F, out lowPart, out highPart);
                if (okToExit)
                {
                    _printOptions.HumidityFitParams.Min = lowPart;
                    _printOptions.HumidityFitParams.Max = highPart;
                    txbHumidityFrom.Text = string.Format("{0:N0}", lowPart);
                    txbHumidityTo.Text = string.Format("{0:N0}", highPart);
                }

                // These four settings are stored whether or not validation passed.
                _printOptions.PrintMinRefLines = chbPrintMinRefLines.Checked;
                _printOptions.PrintMaxRefLines = chbPrintMaxRefLines.Checked;
                _printOptions.UsePrintAppearanceScheme = chbUsePrintAppearanceScheme.Checked;
                // SelectedIndex is -1 when no scheme is selected; the setter ignores out-of-range
                // indexes when loading.
                _printOptions.PrintAppearanceScheme = cmbPrintAppearanceScheme.SelectedIndex;

                if (!okToExit)
                {
                    MessageBox.Show(AutoAnalysis.MSG_INVALID_PARMS, AutoAnalysis.ERROR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Cancelling the close keeps the dialog open with the error markers shown, so
                    // the user can correct the boxes and close again.
                    e.Cancel = true;
                }
            }

            base.OnClosing(e);
        }

        /// <summary>
        /// Runs on both check and uncheck, so the time boxes are enabled only while Range is
        /// selected.
        /// </summary>
        private void rdbTimeRange_CheckedChanged(object sender, EventArgs e)
        {
            txbTimeFrom.Enabled = txbTimeTo.Enabled = rdbTimeRange.Checked;
        }

        /// <summary>
        /// Same pattern as the time handler: the voltage boxes are editable only while Range is
        /// selected.
        /// </summary>
        private void rdbVoltageRange_CheckedChanged(object sender, EventArgs e)
        {
            txbVoltageFrom.Enabled = txbVoltageTo.Enabled = rdbVoltageRange.Checked;
        }

        /// <summary>
        /// The scheme list is usable only while Use Scheme is checked.
        /// </summary>
        private void chbUseScheme_CheckedChanged(object sender, EventArgs e)
        {
            cmbPrintAppearanceScheme.Enabled = chbUsePrintAppearanceScheme.Checked;
        }

        /// <summary>
        /// The getter creates an empty PrintOptions on first use, so it never returns null.
        /// </summary>
        public PrintOptions PrintOptions
        {
            get
            {
                if (_printOptions == null)
                {
                    _printOptions = new PrintOptions();
                }
                return _printOptions;
            }
            set
            {
                // Reading this.PrintOptions first makes sure the form's own instance exists before
                // CopyFrom. The value itself must not be null, since its members are read below.
                this.PrintOptions.CopyFrom(value);

                // ----
                // Time
                // ----
                rdbTimeAllRecorded.Checked = (value.TimeFitParams.FitOption == FitOption.ToFit);
                // Setting one radio button to true unchecks its siblings, and checking Range also
                // enables the time boxes through its handler.
                rdbTimeTrimmed.Checked = (value.TimeFitParams.FitOption == FitOption.Trimmed);
                rdbTimeRange.Checked = (value.TimeFitParams.FitOption == FitOption.Custom);
                // The From/To boxes are filled even when Range is not chosen, so switching to
                // Range shows the stored limits.
                txbTimeFrom.Text = string.Format("{0:N3}", value.TimeFitParams.Min);
                txbTimeTo.Text = string.Format("{0:N3}", value.TimeFitParams.Max);

                // --------
                // Voltages
                // --------
                rdbVoltageMinMax.Checked = (value.VoltageFitParams.FitOption == FitOption.ToFit);
                rdbVoltageRange.Checked = (value.VoltageFitParams.FitOption == FitOption.Custom);
                txbVoltageFrom.Text = string.Format("{0:N2}", value.VoltageFitParams.Min);
                txbVoltageTo.Text = string.Format("{0:N2}", value.VoltageFitParams.Max);

                // -----------
                // Temperature
                // -----------
                txbTemperatureFrom.Text = string.Format("{0:N1}", value.TemperatureFitParams.Min);
                // The temperature boxes are first filled in Fahrenheit, the stored unit, and
                // converted at the end if Celsius is selected.
                txbTemperatureTo.Text = string.Format("{0:N1}", value.TemperatureFitParams.Max);

                // --------
                // Humidity
                // --------
                txbHumidityFrom.Text = string.Format("{0:N1}", value.HumidityFitParams.Min);
                txbHumidityTo.Text = string.Format("{0:N1}", value.HumidityFitParams.Max);

                // -------
                // Options
                // -------
                chbPrintMinRefLines.Checked = value.PrintMinRefLines;
                chbPrintMaxRefLines.Checked = value.PrintMaxRefLines;

                // ------
                // Scheme
                // ------
                chbUsePrintAppearanceScheme.Checked = value.UsePrintAppearanceScheme;
                // An index outside the loaded scheme list, such as -1 or one past the last key,
                // leaves the combo's selection unchanged.
                int sel = value.PrintAppearanceScheme;
                if (sel >= 0 && sel < cmbPrintAppearanceScheme.Items.Count)
                    cmbPrintAppearanceScheme.SelectedIndex = sel;

                // ---------
                // Temerture
                // ---------
                if (MainForm.Settings.FirstLoadPrintOptionsTemeratureUnit)
                {
                    // On the first load only, the unit defaults to the regional temperature scale;
                    // after that the saved choice is kept.
                    MainForm.Settings.PrintOptionsTemeratureUnit = RegionalManager.Instance.TermeratureScale == TermeratureScale.Fahrenheit ? 'F' : 'C';
                    MainForm.Settings.FirstLoadPrintOptionsTemeratureUnit = false;
                }

                // Checking a unit button can raise the Fahrenheit handler, but while _isLoading is
                // true it only records the unit and does not convert.
                if (MainForm.Settings.PrintOptionsTemeratureUnit == 'F')
                {
                    _optFahrenheit.Checked = true;
                }
                else
                {
                    _optCelcius.Checked = true;
                }
                // Loading must be marked finished before the call below, because
                // RecomputeTemperature(char) returns early while loading.
                _isLoading = false;

                // Only Celsius needs converting, since the boxes were filled in Fahrenheit: "68.0"
                // becomes "20.0".
                if (MainForm.Settings.PrintOptionsTemeratureUnit == 'C')
                    RecomputeTemperature('C');
            }
        }
    }
}
