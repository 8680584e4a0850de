/*
 * A dialog for editing how the strip chart looks. It offers four property groups (global, voltage,
 * temperature, humidity) in a PropertyGrid, chosen through a combobox, and mirrors every change on
 * a preview chart filled from embedded sample data. Named appearance schemes come from
 * configuration. Picking a scheme loads it into the same four property objects, and after each
 * grid edit the form looks for a scheme that matches exactly, then selects it or clears the
 * selection. Callers pull settings from a document's chart through Document, and read or replace
 * the settings through PropertyObjects, which copies into the existing objects so the grid keeps
 * showing the same instances.
 */
namespace AlveTra.AutoAnalysis.Properties
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Reflection;
	using System.Windows.Forms;

	using RaldeNia.Windows.Forms;

	using AlveTra.AutoAnalysis.Document;

	using Configuration = System.Configuration.Configuration;
	using Font = System.Drawing.Font;
	using Point = System.Drawing.Point;

	#endregion

	/// <summary>
	/// Summary description for PropertyEditorForm.
	/// </summary>
	public class PropertyEditorForm : Form
	{
		/// <summary>
		/// Always holds global, voltage, temperature and humidity at indexes 0 to 3.
		/// ReadConfiguration, CompareAppearanceOptions and the PropertyObjects setter all rely on
		/// this order.
		/// </summary>
		private PropertyObject[]		_propertyObjects;
		private GlobalProperties		_globalProperties;
		private MeterProperties			_voltageProperties;
		private MeterProperties			_humidityProperties;
		private MeterProperties			_temperatureProperties;

		private Axis topTimeAxis;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblPreview;
		private System.Windows.Forms.Label lblPropertyGroup;
		private System.Windows.Forms.ComboBox cmbPropertyGroup;
		private ChartControl chartControl;
		private System.Windows.Forms.PropertyGrid propertyGrid;
		private Axis voltageAxis;
		private Axis humidityAxis;
		private Axis temperatureFAxis;
		private Axis temperatureCAxis;
		private Axis bottomTimeAxis;
		/// <summary>
		/// These eight ChartPoints are reached by position in chartControl.Charts, not through
		/// these fields. Their positions come from the AddRange order in InitializeComponent.
		/// </summary>
		private ChartPoints voltageCaptureData;
		private ChartPoints humidityCaptureData;
		private ChartPoints temperatureCaptureData;
		private ChartPoints voltagePreviewData;
		private ChartPoints humidityPreviewData;
		private ChartPoints temperaturePreviewData;
		private System.Windows.Forms.ComboBox cmbAppearanceScheme;
		private System.Windows.Forms.Label lblAppearanceScheme;
		private System.Windows.Forms.CheckBox ckbDescription;
		private ChartPoints standingData;
		private ChartPoints walkingData;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Initialization and Cleanup

		/// <summary>
		/// Constructors and destructors.
		/// </summary>
		public PropertyEditorForm()
		{
			// Must run first, because every control used below, including cmbPropertyGroup and
			// chartControl, is created here.
			InitializeComponent();

			// Create every group of properties and store them in an array. This array is going to be the
			//	'SelectedObject' of the property grid. So, the grid will be able to navigate through
			//	every group of properties.
			_propertyObjects = new PropertyObject[4];
			// Each group is stored in the array and in its own field, so both names refer to the
			// same object and an edit through one is seen through the other.
			_propertyObjects[0] = _globalProperties		= new GlobalProperties("Global Properties");
			_propertyObjects[1] = _voltageProperties	= new MeterProperties("Voltage Properties");
			_propertyObjects[2] = _temperatureProperties= new MeterProperties("Temperature Properties");
			_propertyObjects[3] = _humidityProperties	= new MeterProperties("Humidity Properties");

			// Add every group of properties in the combobox.
			cmbPropertyGroup.Items.Add( _globalProperties	);
			cmbPropertyGroup.Items.Add( _voltageProperties	);
			cmbPropertyGroup.Items.Add( _temperatureProperties);
			cmbPropertyGroup.Items.Add( _humidityProperties	);

			// Load the voltage data.
			Assembly assembly = Assembly.GetExecutingAssembly();
			// If the resource is absent, the stream is null and the StreamReader constructor
			// throws ArgumentNullException, so the form cannot be built.
			Stream stream = assembly.GetManifestResourceStream("AlveTra.AutoAnalysis.Properties.VoltageData.txt");
			StreamReader sr = new StreamReader(stream);
			// Reads exactly 357 lines. If there are fewer, ReadLine returns null and the Substring
			// call throws.
			for(int i=0; i<357; i ++)
			{
				string l = sr.ReadLine();
				// Each line holds x in columns 0 to 4 and y in columns 6 to 11; column 5 is
				// skipped. The voltage is parsed with the invariant culture, so a decimal point is
				// expected in every locale, then multiplied by 10 and truncated toward zero. For
				// example, 1.25 becomes 12 and -1.25 becomes -12.
				int x = int.Parse(l.Substring(0,5));
				float y = float.Parse(l.Substring(6,6), System.Globalization.CultureInfo.InvariantCulture) * 10.0f;

				// Index 5 is voltagePreviewData in the Charts order. A sample with x of 16799 goes
				// to the preview trace, and one with x of 16800 goes to the capture trace.
				chartControl.Charts[(x<16800)? 5 : (int)DataIndex.CaptureVoltage]
					.Add(new Point(x,(int)y));
				
				// The zero-based rows 124 and 180 are added to the high-points series as well as
				// to their trace.
				if((i==124)||(i==180))
				{
					chartControl.Charts[(int)DataIndex.VoltageHighPoints]
						.Add(new Point(x,(int)y));
				}

				// The zero-based rows 227 and 282 are added to the low-points series in the same
				// way.
				if((i==227)||(i==282))
				{
					chartControl.Charts[(int)DataIndex.VoltageLowPoints]
						.Add(new Point(x,(int)y));
				}
			}
			sr.Close();
			stream.Close();

			// Load the temperature Data
			stream = assembly.GetManifestResourceStream("AlveTra.AutoAnalysis.Properties.TemperatureData.txt");
			sr = new StreamReader(stream);
			for(int i=0; i<67; i ++)
			{
				string l = sr.ReadLine();
				int x = int.Parse(l.Substring(0,5));
				// Temperature and humidity values must be whole numbers. int.Parse accepts spaces
				// around the digits, so a padded six-character field still parses.
				int y = int.Parse(l.Substring(6,6));

				// Index 6 is temperaturePreviewData, and index 7 in the humidity loop below is
				// humidityPreviewData.
				chartControl.Charts[(x<16800)? 6 : (int)DataIndex.CaptureTemperature]
					.Add(new Point(x,y));
			}
			sr.Close();
			stream.Close();

			// Load the humidity data
			stream = assembly.GetManifestResourceStream("AlveTra.AutoAnalysis.Properties.HumidityData.txt");
			sr = new StreamReader(stream);
			for(int i=0; i<67; i ++)
			{
				string l = sr.ReadLine();
				int x = int.Parse(l.Substring(0,5));
				int y = int.Parse(l.Substring(6,6));

				chartControl.Charts[(x<16800)? 7 : (int)DataIndex.CaptureHumidity]
					.Add(new Point(x,y));
			}
			sr.Close();
			stream.Close();

			chartControl.BottomAxes[0].UpperTrim = 55.0f;
			// Places two Number labels on the top axis and two Time labels on the bottom axis.
			// UpdateChartAppearance styles every top label with the high-points settings and every
			// bottom label with the low-points settings.
			AxisLabel label1 = new AxisLabel(LabelType.Number, 0.0f);
			AxisLabel label2 = new AxisLabel(LabelType.Number, 0.0f);
			AxisLabel label3 = new AxisLabel(LabelType.Time  , 0.0f);
			AxisLabel label4 = new AxisLabel(LabelType.Time  , 0.0f);
			chartControl.TopAxes[0]   .Labels.Add(19, label1);
			chartControl.TopAxes[0]   .Labels.Add(75, label2);
			chartControl.BottomAxes[0].Labels.Add(122, label3);
			chartControl.BottomAxes[0].Labels.Add(177, label4);

			// This single left-axis label is the one that receives the initial-voltage label and
			// line colors.
			chartControl.LeftAxes[0].Labels.Add(new AxisLabel(LabelType.Value,-300.0f));

			// Only fills the scheme list. No scheme is selected here, so nothing is loaded until a
			// selection is made.
			ReadAppearanceSchemes();
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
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

		#region Component Designer generated code


		/// <summary>
		/// The Charts order fixes the indexes other code uses: 0 voltage capture, 1 temperature
		/// capture, 2 humidity capture, 3 standing, 4 walking, 5 to 7 the voltage, temperature and
		/// humidity previews. LeftAxes holds voltage then humidity, and RightAxes holds Fahrenheit
		/// then Celsius. The Celsius base 15.55556 equals (60 − 32) × 5/9, and its unit 2.777778
		/// equals 5 × 5/9, matching the Fahrenheit axis's base and unit.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnOk = new System.Windows.Forms.Button();
			this.chartControl = new RaldeNia.Windows.Forms.ChartControl();
			this.bottomTimeAxis = new RaldeNia.Windows.Forms.Axis();
			this.voltageCaptureData = new RaldeNia.Windows.Forms.ChartPoints();
			this.temperatureCaptureData = new RaldeNia.Windows.Forms.ChartPoints();
			this.humidityCaptureData = new RaldeNia.Windows.Forms.ChartPoints();
			this.standingData = new RaldeNia.Windows.Forms.ChartPoints();
			this.walkingData = new RaldeNia.Windows.Forms.ChartPoints();
			this.voltagePreviewData = new RaldeNia.Windows.Forms.ChartPoints();
			this.temperaturePreviewData = new RaldeNia.Windows.Forms.ChartPoints();
			this.humidityPreviewData = new RaldeNia.Windows.Forms.ChartPoints();
			this.voltageAxis = new RaldeNia.Windows.Forms.Axis();
			this.humidityAxis = new RaldeNia.Windows.Forms.Axis();
			this.temperatureFAxis = new RaldeNia.Windows.Forms.Axis();
			this.temperatureCAxis = new RaldeNia.Windows.Forms.Axis();
			this.topTimeAxis = new RaldeNia.Windows.Forms.Axis();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblPreview = new System.Windows.Forms.Label();
			this.propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.lblPropertyGroup = new System.Windows.Forms.Label();
			this.cmbPropertyGroup = new System.Windows.Forms.ComboBox();
			this.cmbAppearanceScheme = new System.Windows.Forms.ComboBox();
			this.lblAppearanceScheme = new System.Windows.Forms.Label();
			this.ckbDescription = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.btnOk.Location = new System.Drawing.Point(608, 304);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 23);
			this.btnOk.TabIndex = 9;
			this.btnOk.Text = "OK";
			// 
			// chartControl
			// 
			this.chartControl.AutoScrollBars = true;
			this.chartControl.BackColor = System.Drawing.Color.White;
			this.chartControl.BottomAxes.AddRange(new RaldeNia.Windows.Forms.Axis[] {
            this.bottomTimeAxis});
			this.chartControl.Charts.AddRange(new RaldeNia.Windows.Forms.ChartPoints[] {
            this.voltageCaptureData,
            this.temperatureCaptureData,
            this.humidityCaptureData,
            this.standingData,
            this.walkingData,
            this.voltagePreviewData,
            this.temperaturePreviewData,
            this.humidityPreviewData});
			this.chartControl.ForeColor = System.Drawing.SystemColors.Window;
			this.chartControl.HScrollBarVisible = false;
			this.chartControl.LeftAxes.AddRange(new RaldeNia.Windows.Forms.Axis[] {
            this.voltageAxis,
            this.humidityAxis});
			this.chartControl.Location = new System.Drawing.Point(288, 32);
			this.chartControl.Name = "chartControl";
			this.chartControl.RightAxes.AddRange(new RaldeNia.Windows.Forms.Axis[] {
            this.temperatureFAxis,
            this.temperatureCAxis});
			this.chartControl.ScrollPosition = new System.Drawing.Point(0, 0);
			this.chartControl.ScrollSize = new System.Drawing.Size(1, 1);
			this.chartControl.Size = new System.Drawing.Size(400, 256);
			this.chartControl.TabIndex = 6;
			this.chartControl.Text = "chartControl";
			this.chartControl.TopAxes.AddRange(new RaldeNia.Windows.Forms.Axis[] {
            this.topTimeAxis});
			this.chartControl.VScrollBarVisible = false;
			// 
			// bottomTimeAxis
			// 
			this.bottomTimeAxis.BackColor = System.Drawing.Color.White;
			this.bottomTimeAxis.BaseNumber = ((float)(0));
			this.bottomTimeAxis.ChartPoints = this.voltageCaptureData;
			this.bottomTimeAxis.Extent = 16;
			this.bottomTimeAxis.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.bottomTimeAxis.ForeColor = System.Drawing.Color.Black;
			this.bottomTimeAxis.FormatStr = "{0:N3}";
			this.bottomTimeAxis.MaxValue = ((float)(100));
			this.bottomTimeAxis.MinValue = ((float)(0));
			this.bottomTimeAxis.PixelsPerUnit = 5000;
			this.bottomTimeAxis.TrimColor = System.Drawing.Color.Black;
			this.bottomTimeAxis.Unit = ((float)(5));
			this.bottomTimeAxis.Visible = true;
			// 
			// voltageCaptureData
			// 
			this.voltageCaptureData.LineColor = System.Drawing.Color.Black;
			this.voltageCaptureData.LineStyle = RaldeNia.Windows.Forms.LineStyle.Solid;
			this.voltageCaptureData.XFactor = 0.0045F;
			this.voltageCaptureData.YCenterPos = 30;
			this.voltageCaptureData.YFactor = 0.06F;
			// 
			// temperatureCaptureData
			// 
			this.temperatureCaptureData.LineColor = System.Drawing.Color.Black;
			this.temperatureCaptureData.LineStyle = RaldeNia.Windows.Forms.LineStyle.Crossed;
			this.temperatureCaptureData.XFactor = 0.0045F;
			this.temperatureCaptureData.YCenterPos = 220;
			this.temperatureCaptureData.YPos = 600;
			// 
			// humidityCaptureData
			// 
			this.humidityCaptureData.LineColor = System.Drawing.Color.Black;
			this.humidityCaptureData.LineStyle = RaldeNia.Windows.Forms.LineStyle.Solid;
			this.humidityCaptureData.XFactor = 0.0045F;
			this.humidityCaptureData.YCenterPos = 220;
			this.humidityCaptureData.YPos = 350;
			// 
			// standingData
			// 
			this.standingData.LineColor = System.Drawing.Color.Green;
			this.standingData.LineStyle = RaldeNia.Windows.Forms.LineStyle.Crossed;
			this.standingData.XFactor = 0.0045F;
			this.standingData.YCenterPos = 30;
			this.standingData.YFactor = 0.06F;
			// 
			// walkingData
			// 
			this.walkingData.LineColor = System.Drawing.Color.Green;
			this.walkingData.LineStyle = RaldeNia.Windows.Forms.LineStyle.Crossed;
			this.walkingData.XFactor = 0.0045F;
			this.walkingData.YCenterPos = 30;
			this.walkingData.YFactor = 0.06F;
			// 
			// voltagePreviewData
			// 
			this.voltagePreviewData.LineColor = System.Drawing.Color.Black;
			this.voltagePreviewData.LineStyle = RaldeNia.Windows.Forms.LineStyle.Solid;
			this.voltagePreviewData.XFactor = 0.0045F;
			this.voltagePreviewData.YCenterPos = 30;
			this.voltagePreviewData.YFactor = 0.06F;
			// 
			// temperaturePreviewData
			// 
			this.temperaturePreviewData.LineColor = System.Drawing.Color.Black;
			this.temperaturePreviewData.LineStyle = RaldeNia.Windows.Forms.LineStyle.Crossed;
			this.temperaturePreviewData.XFactor = 0.0045F;
			this.temperaturePreviewData.YCenterPos = 220;
			this.temperaturePreviewData.YPos = 600;
			// 
			// humidityPreviewData
			// 
			this.humidityPreviewData.LineColor = System.Drawing.Color.Green;
			this.humidityPreviewData.LineStyle = RaldeNia.Windows.Forms.LineStyle.Solid;
			this.humidityPreviewData.XFactor = 0.0045F;
			this.humidityPreviewData.YCenterPos = 220;
			this.humidityPreviewData.YPos = 350;
			// 
			// voltageAxis
			// 
			this.voltageAxis.BackColor = System.Drawing.Color.White;
			this.voltageAxis.BaseNumber = ((float)(0));
			this.voltageAxis.ChartPoints = this.voltageCaptureData;
			this.voltageAxis.Extent = 30;
			this.voltageAxis.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.voltageAxis.ForeColor = System.Drawing.Color.Black;
			this.voltageAxis.FormatStr = "{0}";
			this.voltageAxis.MaxValue = ((float)(100));
			this.voltageAxis.MinValue = ((float)(-500));
			this.voltageAxis.PixelsPerUnit = 500;
			this.voltageAxis.TrimColor = System.Drawing.Color.Black;
			this.voltageAxis.Unit = ((float)(50));
			this.voltageAxis.Visible = true;
			// 
			// humidityAxis
			// 
			this.humidityAxis.BackColor = System.Drawing.Color.White;
			this.humidityAxis.BaseNumber = ((float)(35));
			this.humidityAxis.ChartPoints = this.humidityCaptureData;
			this.humidityAxis.Extent = 24;
			this.humidityAxis.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.humidityAxis.ForeColor = System.Drawing.Color.Black;
			this.humidityAxis.MaxValue = ((float)(100));
			this.humidityAxis.MinValue = ((float)(0));
			this.humidityAxis.PixelsPerUnit = 50;
			this.humidityAxis.TrimColor = System.Drawing.Color.Black;
			this.humidityAxis.Unit = ((float)(5));
			this.humidityAxis.Visible = true;
			// 
			// temperatureFAxis
			// 
			this.temperatureFAxis.BackColor = System.Drawing.Color.White;
			this.temperatureFAxis.BaseNumber = ((float)(60));
			this.temperatureFAxis.ChartPoints = this.temperatureCaptureData;
			this.temperatureFAxis.Extent = 22;
			this.temperatureFAxis.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.temperatureFAxis.ForeColor = System.Drawing.Color.Black;
			this.temperatureFAxis.FormatStr = "{0:N0}";
			this.temperatureFAxis.MaxValue = ((float)(150));
			this.temperatureFAxis.MinValue = ((float)(32));
			this.temperatureFAxis.PixelsPerUnit = 50;
			this.temperatureFAxis.TrimColor = System.Drawing.Color.Black;
			this.temperatureFAxis.Unit = ((float)(5));
			this.temperatureFAxis.Visible = true;
			// 
			// temperatureCAxis
			// 
			this.temperatureCAxis.BackColor = System.Drawing.Color.White;
			this.temperatureCAxis.BaseNumber = ((float)(15.55556));
			this.temperatureCAxis.ChartPoints = this.temperatureCaptureData;
			this.temperatureCAxis.Extent = 22;
			this.temperatureCAxis.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.temperatureCAxis.ForeColor = System.Drawing.Color.Black;
			this.temperatureCAxis.FormatStr = "{0:N0}";
			this.temperatureCAxis.MaxValue = ((float)(50));
			this.temperatureCAxis.MinValue = ((float)(0));
			this.temperatureCAxis.PixelsPerUnit = 50;
			this.temperatureCAxis.TrimColor = System.Drawing.Color.Black;
			this.temperatureCAxis.Unit = ((float)(2.777778));
			this.temperatureCAxis.Visible = true;
			// 
			// topTimeAxis
			// 
			this.topTimeAxis.BackColor = System.Drawing.Color.White;
			this.topTimeAxis.BaseNumber = ((float)(0));
			this.topTimeAxis.ChartPoints = this.voltageCaptureData;
			this.topTimeAxis.Extent = 16;
			this.topTimeAxis.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.topTimeAxis.ForeColor = System.Drawing.Color.Black;
			this.topTimeAxis.FormatStr = "{0:N3}";
			this.topTimeAxis.MaxValue = ((float)(100));
			this.topTimeAxis.MinValue = ((float)(0));
			this.topTimeAxis.PixelsPerUnit = 5000;
			this.topTimeAxis.TrimColor = System.Drawing.Color.Black;
			this.topTimeAxis.Unit = ((float)(5));
			this.topTimeAxis.Visible = true;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.btnCancel.Location = new System.Drawing.Point(520, 304);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 23);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "&Cancel";
			// 
			// lblPreview
			// 
			this.lblPreview.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.lblPreview.Location = new System.Drawing.Point(288, 16);
			this.lblPreview.Name = "lblPreview";
			this.lblPreview.Size = new System.Drawing.Size(400, 16);
			this.lblPreview.TabIndex = 5;
			this.lblPreview.Text = "Preview";
			// 
			// propertyGrid
			// 
			this.propertyGrid.CommandsVisibleIfAvailable = true;
			this.propertyGrid.LargeButtons = false;
			this.propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.propertyGrid.Location = new System.Drawing.Point(16, 64);
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.Size = new System.Drawing.Size(256, 264);
			this.propertyGrid.TabIndex = 4;
			this.propertyGrid.Text = "PropertyGrid";
			this.propertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
			this.propertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
			this.propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
			// 
			// lblPropertyGroup
			// 
			this.lblPropertyGroup.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.lblPropertyGroup.Location = new System.Drawing.Point(16, 44);
			this.lblPropertyGroup.Name = "lblPropertyGroup";
			this.lblPropertyGroup.Size = new System.Drawing.Size(80, 16);
			this.lblPropertyGroup.TabIndex = 2;
			this.lblPropertyGroup.Text = "Property Group";
			// 
			// cmbPropertyGroup
			// 
			this.cmbPropertyGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPropertyGroup.Location = new System.Drawing.Point(96, 40);
			this.cmbPropertyGroup.Name = "cmbPropertyGroup";
			this.cmbPropertyGroup.Size = new System.Drawing.Size(176, 21);
			this.cmbPropertyGroup.TabIndex = 3;
			this.cmbPropertyGroup.SelectedIndexChanged += new System.EventHandler(this.cmbPropertyGroup_SelectedIndexChanged);
			// 
			// cmbAppearanceScheme
			// 
			this.cmbAppearanceScheme.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAppearanceScheme.Location = new System.Drawing.Point(96, 16);
			this.cmbAppearanceScheme.Name = "cmbAppearanceScheme";
			this.cmbAppearanceScheme.Size = new System.Drawing.Size(176, 21);
			this.cmbAppearanceScheme.TabIndex = 1;
			this.cmbAppearanceScheme.SelectedIndexChanged += new System.EventHandler(this.cmbAppearanceScheme_SelectedIndexChanged);
			// 
			// lblAppearanceScheme
			// 
			this.lblAppearanceScheme.Location = new System.Drawing.Point(16, 20);
			this.lblAppearanceScheme.Name = "lblAppearanceScheme";
			this.lblAppearanceScheme.Size = new System.Drawing.Size(80, 16);
			this.lblAppearanceScheme.TabIndex = 0;
			this.lblAppearanceScheme.Text = "Scheme";
			// 
			// ckbDescription
			// 
			this.ckbDescription.Checked = true;
			this.ckbDescription.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ckbDescription.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.ckbDescription.Location = new System.Drawing.Point(288, 304);
			this.ckbDescription.Name = "ckbDescription";
			this.ckbDescription.Size = new System.Drawing.Size(120, 16);
			this.ckbDescription.TabIndex = 7;
			this.ckbDescription.Text = "Show Description";
			this.ckbDescription.CheckedChanged += new System.EventHandler(this.ckbDescription_CheckedChanged);
			// 
			// PropertyEditorForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(706, 344);
			this.Controls.Add(this.ckbDescription);
			this.Controls.Add(this.lblAppearanceScheme);
			this.Controls.Add(this.cmbAppearanceScheme);
			this.Controls.Add(this.cmbPropertyGroup);
			this.Controls.Add(this.lblPropertyGroup);
			this.Controls.Add(this.propertyGrid);
			this.Controls.Add(this.lblPreview);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.chartControl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PropertyEditorForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Chart Properties";
			this.Load += new System.EventHandler(this.PropertyEditorForm_Load);
			this.ResumeLayout(false);

		}
		#endregion

		#endregion

		#region Event Handlers

		private void PropertyEditorForm_Load(object sender, System.EventArgs e)
		{
			if(cmbPropertyGroup.Items.Count > 0)
			{
				// Setting the index raises SelectedIndexChanged, which puts the global group into
				// the grid.
				cmbPropertyGroup.SelectedIndex = 0;
				this.ActiveControl = cmbPropertyGroup;
			}
		}

		private void cmbAppearanceScheme_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string scheme = (string)cmbAppearanceScheme.SelectedItem;

			// SelectedItem is null when the index is -1, as set after an edit that matches no
			// scheme, so clearing the selection leaves the edited values alone.
			if(scheme != null)
			{
				try
				{
					// Overwrites the live property objects in place. The grid is then refreshed
					// and the preview redrawn from them.
					AppearanceReader.ReadConfiguration(scheme, _propertyObjects);
					propertyGrid.Refresh();
					UpdateChartAppearance();
				}
				catch(RaldeNia.ConfigException ex)
				{
					ReportError(ex);
				}
			}
		}

		private void ckbDescription_CheckedChanged(object sender, System.EventArgs e)
		{
			propertyGrid.HelpVisible = ckbDescription.Checked;	
		}

		private void cmbPropertyGroup_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The grid edits the selected shared object directly, so changes land in
			// _propertyObjects without any copy.
			propertyGrid.SelectedObject = cmbPropertyGroup.SelectedItem;
		}

		private void propertyGrid_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{

			// Each candidate scheme is read again from configuration on every edit, and an
			// unreadable one is reported each time.
			foreach(string scheme in cmbAppearanceScheme.Items)
			{
				if(CompareAppearanceOptions(scheme))
				{
					// Selecting a matching scheme raises SelectedIndexChanged, which reloads the
					// same values and redraws the preview, so the method returns without its own
					// redraw.
					cmbAppearanceScheme.SelectedItem = scheme;
					return;
				}
			}

			// No scheme matches, so the selection is cleared and the preview is redrawn directly
			// from the edited values.
			cmbAppearanceScheme.SelectedIndex = -1;
			UpdateChartAppearance();
		}

		#endregion
		
		#region Private Methods

		/// <summary>
		/// Scheme names are collected into the combobox in key order; at most 100 are read.
		/// </summary>
		private void ReadAppearanceSchemes()
		{
			//
			// Read the appearance schemes from the configuration. They must be placed in a
			//	special structure where the name of every scheme is 'AppearanceScheme.X' where
			//	'X' is the scheme number from 0 to 99, followed by an empty string (the empty string
			//	marks the end of the sequence).
			//
			for (int i = 0; i < 100; i++)
			{
				// The D2 format pads the number, so i = 7 gives the key "AppearanceScheme.07".
				string name = String.Format("{0}.{1:D2}", 
					"AppearanceScheme", i);

				// Get the scheme name.
				string scheme = RaldeNia.Config.GetString(name, null);
				
				// A missing key and an empty value both end the scan, so any scheme after a gap is
				// never listed.
				if(scheme == null)
				{
					// Scheme name not found, must be an error.
					break;
				}
				else if(scheme == String.Empty)
				{
					// Empty name for scheme, we arrived at the end. 
					break;
				}
				else
				{
					// success. Add the scheme name to the combobox.
					cmbAppearanceScheme.Items.Add(scheme);
				}
			}

		}

		/// <summary>
		/// Returns true only when the named scheme's values equal the current ones in every
		/// compared property. Every property that UpdateChartAppearance applies is compared, so a
		/// new property needs adding to both methods.
		/// </summary>
		private bool CompareAppearanceOptions(string scheme)
		{
			// Fresh objects with null names receive the scheme, so the live groups stay untouched
			// during the comparison.
			GlobalProperties	globalProperties	= new GlobalProperties(null);
			MeterProperties		tempP				= new MeterProperties(null);
			MeterProperties		humidityP			= new MeterProperties(null);
			MeterProperties		voltageP			= new MeterProperties(null);

			// Must keep the same order as _propertyObjects, so that ReadConfiguration fills each
			// group the same way.
			PropertyObject[] properties = new PropertyObject[]
			{
				globalProperties, 
				voltageP,
				tempP,
				humidityP
			};

			// A scheme that cannot be read is reported and matches nothing.
			try
			{
				AppearanceReader.ReadConfiguration(scheme, properties);
			}
			catch(RaldeNia.ConfigException ex)
			{
				ReportError(ex);
				return false;
			}

			// Each comparison is combined with &=, so every property is evaluated, and one
			// mismatch makes the result false.
			bool retVal = true;

				// Compare the global properties
			retVal &= globalProperties.BackgroundColor		== _globalProperties.BackgroundColor			;
			retVal &= globalProperties.TopAxisColor			== _globalProperties.TopAxisColor				;
			retVal &= globalProperties.GridVisible			== _globalProperties.GridVisible				;
			retVal &= globalProperties.BottomAxisColor		== _globalProperties.BottomAxisColor			;
			retVal &= globalProperties.TrimColor			== _globalProperties.TrimColor					;
			retVal &= globalProperties.HighPointsLabelColor	== _globalProperties.HighPointsLabelColor		;
			retVal &= globalProperties.HighPointsLineColor	== _globalProperties.HighPointsLineColor		;
			retVal &= globalProperties.HighPointsLabelVisible== _globalProperties.HighPointsLabelVisible	;
			retVal &= globalProperties.LowPointsLabelColor	== _globalProperties.LowPointsLabelColor		;
			retVal &= globalProperties.LowPointsLineColor	== _globalProperties.LowPointsLineColor			;
			retVal &= globalProperties.LowPointsLabelVisible== _globalProperties.LowPointsLabelVisible		;
			retVal &= globalProperties.InitialVoltageLabelColor== _globalProperties.InitialVoltageLabelColor;
			retVal &= globalProperties.InitialVoltageLineColor== _globalProperties.InitialVoltageLineColor	;

				// Compare the voltage properties
			retVal &= voltageP.AxisColor					== _voltageProperties.AxisColor					;
			retVal &= voltageP.GridVisible					== _voltageProperties.GridVisible			;
			retVal &= voltageP.LabelsVisible				== _voltageProperties.LabelsVisible				;

				// Compare the humidity properties
			retVal &= humidityP.AxisColor					== _humidityProperties.AxisColor					;
			retVal &= humidityP.GridVisible					== _humidityProperties.GridVisible			;
			retVal &= humidityP.LabelsVisible				== _humidityProperties.LabelsVisible				;

				// Compare the temperature properties
			retVal &= tempP.AxisColor						== _temperatureProperties.AxisColor				;
			retVal &= tempP.GridVisible						== _temperatureProperties.GridVisible		;
			retVal &= tempP.LabelsVisible					== _temperatureProperties.LabelsVisible			;

				// Compare the temperature axis properties
			retVal &= tempP.AxisColor						== _temperatureProperties.AxisColor		;
			retVal &= tempP.LabelsVisible					== _temperatureProperties.LabelsVisible			;
			// The whole TempAxesVisibility value is compared, so the Fahrenheit and Celsius bits
			// must both agree.
			retVal &= globalProperties.TempAxesVisibility	== _globalProperties.TempAxesVisibility		;

			
				// Compare the trace color properties
			retVal &= voltageP.CaptureLineColor			== _voltageProperties.CaptureLineColor			;
			retVal &= tempP.CaptureLineColor			== _temperatureProperties.CaptureLineColor		;
			retVal &= humidityP.CaptureLineColor		== _humidityProperties.CaptureLineColor			;

				// Compare the data point color properties
			retVal &= globalProperties.HighPointsColor	== _globalProperties.HighPointsColor			;
			retVal &= globalProperties.LowPointsColor	== _globalProperties.LowPointsColor				;

				// Compare the preview chart properties
			retVal &= voltageP.PreviewLineColor			== _voltageProperties.PreviewLineColor			;
			retVal &= tempP.PreviewLineColor	        == _temperatureProperties.PreviewLineColor			;
			retVal &= humidityP.PreviewLineColor		== _humidityProperties.PreviewLineColor			;

				// Compare the line styles
			retVal &= voltageP.CaptureLineStyle			== _voltageProperties.CaptureLineStyle			;
			retVal &= tempP.CaptureLineStyle			== _temperatureProperties.CaptureLineStyle		;
			retVal &= humidityP.CaptureLineStyle		== _humidityProperties.CaptureLineStyle			;
			retVal &= voltageP.PreviewLineStyle			== _voltageProperties.PreviewLineStyle			;
			retVal &= tempP.PreviewLineStyle			== _temperatureProperties.PreviewLineStyle		;
			retVal &= humidityP.PreviewLineStyle		== _humidityProperties.PreviewLineStyle			;

			return retVal;
		}
		
		/// <summary>
		/// Method used to set the chart colors from our chart control
		/// </summary>
		private void SetChartAppearance(DocumentHolder document)
		{
			// Works opposite to UpdateChartAppearance: it reads the given document's chart into
			// the live property objects and leaves the preview chart unchanged. Initial-voltage
			// colors and TempAxesVisibility are never read, so they keep their current values.
			ChartControl chart = document.StripChartViewer;

			GlobalProperties	globalProperties	= _globalProperties;
			MeterProperties		voltageProperties	= _voltageProperties;
			MeterProperties		temperatureProperties= _temperatureProperties;
			MeterProperties		humidityProperties	= _humidityProperties;

				// Set the global properties and configuration
			globalProperties.BackgroundColor		= chart.BackColor;
			globalProperties.TopAxisColor			= chart.TopAxes[0].ForeColor;
			globalProperties.GridVisible			= chart.BottomAxes[0].GridVisible;
			globalProperties.BottomAxisColor		= chart.BottomAxes[0].ForeColor;
			globalProperties.TrimColor				= chart.BottomAxes[0].TrimColor;

			// Only the first label is read. If the axis has no labels, the high-points values stay
			// as they were.
			foreach(AxisLabel label in chart.TopAxes[0].Labels)
			{
				globalProperties.HighPointsLabelColor	= label.ForeColor;
				globalProperties.HighPointsLineColor	= label.LineColor;
				globalProperties.HighPointsLabelVisible	= label.Visible;
					// We want the first one only
				break;
			}

			foreach(AxisLabel label in chart.BottomAxes[0].Labels)
			{
				globalProperties.LowPointsLabelColor	= label.ForeColor;
				globalProperties.LowPointsLineColor		= label.LineColor;
				globalProperties.LowPointsLabelVisible	= label.Visible;
					// We want the first one only
				break;
			}

				// Set the voltage properties
			voltageProperties.AxisColor		= chart.LeftAxes[0].ForeColor;
			voltageProperties.GridVisible	= chart.LeftAxes[0].GridVisible;
			voltageProperties.LabelsVisible	= chart.LeftAxes[0].LabelsVisible;

				// Set the humidity properties
			humidityProperties.AxisColor		= chart.LeftAxes[1].ForeColor;
			humidityProperties.GridVisible		= chart.LeftAxes[1].GridVisible;
			humidityProperties.LabelsVisible	= chart.LeftAxes[1].LabelsVisible;

				// Set the temperature properties
			temperatureProperties.AxisColor		= chart.RightAxes[0].ForeColor;
			temperatureProperties.GridVisible	= chart.RightAxes[0].GridVisible;
			temperatureProperties.LabelsVisible	= chart.RightAxes[0].LabelsVisible;
			// These overwrite the values just read from the Fahrenheit axis, so the temperature
			// color and label visibility come from the Celsius axis, while grid visibility comes
			// from the Fahrenheit axis.
			temperatureProperties.AxisColor		= chart.RightAxes[1].ForeColor;
			temperatureProperties.LabelsVisible	= chart.RightAxes[1].LabelsVisible;

				// Set the trace color properties
			voltageProperties.CaptureLineColor		= chart.Charts[(int)DataIndex.CaptureVoltage].LineColor;
			temperatureProperties.CaptureLineColor	= chart.Charts[(int)DataIndex.CaptureTemperature].LineColor;
			humidityProperties.CaptureLineColor		= chart.Charts[(int)DataIndex.CaptureHumidity].LineColor;

				// Set the data point color properties
			globalProperties.HighPointsColor		= chart.Charts[(int)DataIndex.VoltageHighPoints].LineColor;
			globalProperties.LowPointsColor			= chart.Charts[(int)DataIndex.VoltageLowPoints].LineColor;


				// Set the line styles
			voltageProperties.CaptureLineStyle		= chart.Charts[(int)DataIndex.CaptureVoltage].LineStyle;
			temperatureProperties.CaptureLineStyle	= chart.Charts[(int)DataIndex.CaptureTemperature].LineStyle;
			humidityProperties.CaptureLineStyle		= chart.Charts[(int)DataIndex.CaptureHumidity].LineStyle;

			// Preview colors and styles are read only for a document in Preview status. Otherwise
			// the existing values are kept.
			if(document.Status == DocumentStatus.Preview)
			{
					// Set the restored Appearance
				voltageProperties.PreviewLineColor	= chart.Charts[(int)DataIndex.PreviewVoltage].LineColor;
				temperatureProperties.PreviewLineColor = chart.Charts[(int)DataIndex.PreviewTemperature].LineColor;
				humidityProperties.PreviewLineColor	= chart.Charts[(int)DataIndex.PreviewHumidity].LineColor;

				voltageProperties.PreviewLineStyle	= chart.Charts[(int)DataIndex.PreviewVoltage].LineStyle;
				temperatureProperties.PreviewLineStyle = chart.Charts[(int)DataIndex.PreviewTemperature].LineStyle;
				humidityProperties.PreviewLineStyle	= chart.Charts[(int)DataIndex.PreviewHumidity].LineStyle;
			}
		}

		/// <summary>
		/// Method used to set the chart colors from our chart control
		/// </summary>
		private void UpdateChartAppearance()
		{
			// Pushes every value from the four property objects onto the preview chart. Nothing is
			// read back.
			ChartControl chart = chartControl;

			GlobalProperties	globalProperties	= _globalProperties;
			MeterProperties		voltageProperties	= _voltageProperties;
			MeterProperties		temperatureProperties= _temperatureProperties;
			MeterProperties		humidityProperties	= _humidityProperties;

			// Paired with EndUpdate at the end, so the chart applies all changes together.
			chart.BeginUpdate();

				//
				// Update the global Properties
				//

			chart.BackColor						= globalProperties.BackgroundColor;
			chart.TopAxes[0].ForeColor			= globalProperties.TopAxisColor;
			chart.BottomAxes[0].GridVisible		= globalProperties.GridVisible;
			chart.BottomAxes[0].ForeColor		= globalProperties.BottomAxisColor;
			chart.BottomAxes[0].TrimColor		= globalProperties.TrimColor;
			
			foreach(AxisLabel label in chart.TopAxes[0].Labels)
			{
				label.ForeColor		= globalProperties.HighPointsLabelColor;
				label.LineColor		= globalProperties.HighPointsLineColor;
				label.Visible		= globalProperties.HighPointsLabelVisible;
			}

			foreach(AxisLabel label in chart.BottomAxes[0].Labels)
			{
				label.ForeColor		= globalProperties.LowPointsLabelColor;
				label.LineColor		= globalProperties.LowPointsLineColor;
				label.Visible		= globalProperties.LowPointsLabelVisible;
			}

			foreach(AxisLabel label in chart.LeftAxes[0].Labels)
			{
				label.ForeColor		= globalProperties.InitialVoltageLabelColor;
				label.LineColor		= globalProperties.InitialVoltageLineColor;
			}


				//
				// Update the voltage properties
				//
			chart.LeftAxes[0].ForeColor		= voltageProperties.AxisColor;
			chart.LeftAxes[0].GridVisible	= voltageProperties.GridVisible;
			chart.LeftAxes[0].LabelsVisible	= voltageProperties.LabelsVisible;

				//
				// Update the humidity properties
				//
			chart.LeftAxes[1].ForeColor		= humidityProperties.AxisColor;
			chart.LeftAxes[1].GridVisible	= humidityProperties.GridVisible;
			chart.LeftAxes[1].LabelsVisible	= humidityProperties.LabelsVisible;

				// Update the temperature properties
			chart.RightAxes[0].ForeColor	= temperatureProperties.AxisColor;
			chart.RightAxes[0].GridVisible	= temperatureProperties.GridVisible;
			chart.RightAxes[0].LabelsVisible= temperatureProperties.LabelsVisible;
			// Temperature color and label visibility go to both right axes, but grid visibility
			// goes only to the Fahrenheit axis.
			chart.RightAxes[1].ForeColor	= temperatureProperties.AxisColor;
			chart.RightAxes[1].LabelsVisible= temperatureProperties.LabelsVisible;

			// Each flag controls one axis independently. With both bits set both axes show, and
			// with neither set both are hidden.
			bool sc1 = (globalProperties.TempAxesVisibility & TempAxesVisibility.Fahrenheit) != 0;
			bool sc2 = (globalProperties.TempAxesVisibility & TempAxesVisibility.Celsius   ) != 0;

			chart.RightAxes[0].Visible = sc1;
			chart.RightAxes[1].Visible = sc2;

				//
				// Update the trace color properties
				//
			chart.Charts[(int)DataIndex.CaptureVoltage     ].LineColor = voltageProperties.CaptureLineColor;
			chart.Charts[(int)DataIndex.CaptureTemperature ].LineColor = temperatureProperties.CaptureLineColor;
			chart.Charts[(int)DataIndex.CaptureHumidity    ].LineColor = humidityProperties.CaptureLineColor;

				//
				// Update the Data Points color properties
				//
			chart.Charts[(int)DataIndex.VoltageHighPoints].LineColor   = globalProperties.HighPointsColor;
			chart.Charts[(int)DataIndex.VoltageLowPoints ].LineColor   = globalProperties.LowPointsColor;

				//
				// Update the restored Appearance
				//
			chart.Charts[(int)DataIndex.PreviewVoltage].LineColor		= voltageProperties.PreviewLineColor;
			chart.Charts[(int)DataIndex.PreviewTemperature].LineColor	 = temperatureProperties.PreviewLineColor;
			chart.Charts[(int)DataIndex.PreviewHumidity].LineColor		= humidityProperties.PreviewLineColor;


				//
				// Update the line styles
				//
			chart.Charts[(int)DataIndex.CaptureVoltage].LineStyle       = voltageProperties.CaptureLineStyle;
			chart.Charts[(int)DataIndex.CaptureTemperature].LineStyle   = temperatureProperties.CaptureLineStyle;
			chart.Charts[(int)DataIndex.CaptureHumidity].LineStyle      = humidityProperties.CaptureLineStyle;
			chart.Charts[(int)DataIndex.PreviewVoltage].LineStyle       = voltageProperties.PreviewLineStyle;
			chart.Charts[(int)DataIndex.PreviewTemperature].LineStyle   = temperatureProperties.PreviewLineStyle;
			chart.Charts[(int)DataIndex.PreviewHumidity].LineStyle      = humidityProperties.PreviewLineStyle;
			chart.EndUpdate();
		}

		private void ReportError(Exception ex)
		{
			// The message box is owned by this form, and the full exception, including its stack,
			// goes to the trace source.
			MessageBox.Show(
				this, ex.Message, AutoAnalysis.ERROR_TITLE, 
				MessageBoxButtons.OK, MessageBoxIcon.Error);
			Tracer.TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 0, ex.ToString());
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the combobox index, where -1 means no scheme is selected. Setting a
		/// different index raises SelectedIndexChanged, which loads that scheme and redraws. An
		/// index outside the list throws ArgumentOutOfRangeException.
		/// </summary>
		internal int SelectedScheme
		{
			get
			{
				return cmbAppearanceScheme.SelectedIndex;
			}

			set
			{
				cmbAppearanceScheme.SelectedIndex = value;
			}
		}

		internal PropertyObject[] PropertyObjects
		{
			get
			{
				// Returns the live array that the grid edits, not a copy.
				return _propertyObjects;
			}

			set
			{
				// Copies by position into the existing objects, so value needs at least four
				// entries in the same group order. The chart and the scheme selection are left
				// unchanged.
				for(int i = 0; i < _propertyObjects.Length; i++)
				{
					_propertyObjects[i].CopyFrom(value[i]);
				}
				// As after a scheme is loaded: Mono's grid keeps showing its old texts until refreshed.
				propertyGrid.Refresh();
			}
		}

		internal DocumentHolder Document
		{
			set
			{
				// Loads the document's chart settings first, so the scheme search below compares
				// against them.
				SetChartAppearance(value);
				// The first matching scheme is selected. If none matches, the current selection is
				// left as it is.
				foreach(string scheme in cmbAppearanceScheme.Items)
				{
					if(CompareAppearanceOptions(scheme))
					{
						cmbAppearanceScheme.SelectedItem = scheme;
						break;
					}
				}

				// Always redraws, so the preview also reflects settings that match no scheme.
				UpdateChartAppearance();
			}
		}
		#endregion
	}
}
