/*
 * Edits chart appearance through four property objects (global, voltage, temperature, humidity),
 * shown one at a time in a PropertyGrid, with a live preview chart built from three embedded
 * sample data files. Named schemes are listed from configuration. Picking one loads it into the
 * property objects and redraws the preview. Editing a value searches the schemes for one that
 * matches the edited values and selects it, or else clears the selection and redraws. The Document
 * setter copies a document's chart settings into the property objects, selects a matching scheme
 * if there is one, and redraws. The chart's series indices 0 to 7 and axis indices are shared by
 * every method that reads or writes the chart.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using RaldeNia.Windows.Forms;
using RaldeNia.Config;
using RaldeNia.DataLogger.Document;
using RaldeNia.DataLogger.Properties;

namespace RaldeNia.DataLogger.Properties
{
	/// <summary>
	/// Summary description for PropertyEditorForm.
	/// </summary>
	public class PropertyEditorForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Four slots filled in the constructor. The four named fields below refer to the same
		/// instances, so changes through either are seen by both.
		/// </summary>
		private PropertyObject[] _propertyObjects;
		private GlobalProperties _globalProperties;
		private MeterProperties _voltageProperties;
		private MeterProperties _humidityProperties;
		private MeterProperties _temperatureProperties;
		#region GUI Components
		private RaldeNia.Windows.Forms.Axis topTimeAxis;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblPreview;
		private System.Windows.Forms.Label lblPropertyGroup;
		private System.Windows.Forms.ComboBox cmbPropertyGroup;
		private RaldeNia.Windows.Forms.ChartControl chartControl;
		private System.Windows.Forms.PropertyGrid propertyGrid;
		private RaldeNia.Windows.Forms.Axis voltageAxis;
		private RaldeNia.Windows.Forms.Axis humidityAxis;
		private RaldeNia.Windows.Forms.Axis temperatureFAxis;
		private RaldeNia.Windows.Forms.Axis temperatureCAxis;
		private RaldeNia.Windows.Forms.Axis bottomTimeAxis;
		/// <summary>
		/// InitializeComponent adds the eight ChartPoints fields to Charts in this order: voltage,
		/// temperature and humidity capture, then standing, walking, then voltage, temperature and
		/// humidity preview. This gives indices 0 to 7, which the constructor, SetChartAppearance
		/// and UpdateChartAppearance all rely on.
		/// </summary>
		private RaldeNia.Windows.Forms.ChartPoints voltageCaptureData;
		private RaldeNia.Windows.Forms.ChartPoints humidityCaptureData;
		private RaldeNia.Windows.Forms.ChartPoints temperatureCaptureData;
		private RaldeNia.Windows.Forms.ChartPoints voltagePreviewData;
		private RaldeNia.Windows.Forms.ChartPoints humidityPreviewData;
		private RaldeNia.Windows.Forms.ChartPoints temperaturePreviewData;
		private System.Windows.Forms.ComboBox cmbAppearanceScheme;
		private System.Windows.Forms.Label lblAppearanceScheme;
		#endregion GUI Components
		private System.Windows.Forms.CheckBox ckbDescription;
		/// <summary>
		/// standingData and walkingData are Charts[3] and Charts[4]. They take their colours from
		/// the global high-point and low-point colours.
		/// </summary>
		private RaldeNia.Windows.Forms.ChartPoints standingData;
		private RaldeNia.Windows.Forms.ChartPoints walkingData;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The steps run in order: property objects and group combo items first, then sample data
		/// into the preview series, then axis labels, and scheme names last. Nothing here calls
		/// UpdateChartAppearance, so the preview keeps the designer colours until a scheme, a grid
		/// edit or a document applies the property values.
		/// </summary>
		public PropertyEditorForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Slot order here is relied on by PropertyObjects, CompareAppearanceOptions and
			// AppearanceReader.ReadConfiguration.
			_propertyObjects = new PropertyObject[4];
			_propertyObjects[0] = _globalProperties = new GlobalProperties("Global Properties");
			_propertyObjects[1] = _voltageProperties = new MeterProperties("Voltage Properties");
			_propertyObjects[2] = _temperatureProperties = new MeterProperties("Temperature Properties");
			_propertyObjects[3] = _humidityProperties = new MeterProperties("Humidity Properties");
			// Add Property Objects to Property Group ComboBox
			cmbPropertyGroup.Items.Add(_globalProperties);
			cmbPropertyGroup.Items.Add(_voltageProperties);
			cmbPropertyGroup.Items.Add(_temperatureProperties);
			cmbPropertyGroup.Items.Add(_humidityProperties);

			// All three sample files are embedded resources of this assembly, read with the same
			// column layout.
			Assembly assem = Assembly.GetExecutingAssembly();
			// The manifest name is built from the default namespace, the folder and the file name.
			// Renaming any of them changes it and makes GetManifestResourceStream return null.
			Stream voltageStream = assem.GetManifestResourceStream("RaldeNia.DataLogger.Properties.VoltageData.txt");
			StreamReader voltageData = new StreamReader(voltageStream); 
			// The resource must have at least 357 lines. Past the end ReadLine returns null and
			// Substring throws.
			for (int i = 0; i < 357; i++)
			{
				string line = voltageData.ReadLine();
				// A line such as "16900 -1.234" gives time 16900, which is not below 16800, so the
				// point goes to capture Charts[0] with value -12.34 truncated to -12.
				int time = int.Parse(line.Substring(0, 5));
				// Each line holds the time in columns 0 to 4 and the value in columns 6 to 11.
				// Voltage is scaled by 10 and then truncated, so "12.345" becomes 123.45 and is
				// plotted as 123.
				float val = float.Parse(line.Substring(6, 6))*10;
				// Points before time 16800 go to the preview series (Charts 5 to 7) and the rest
				// to the capture series (Charts 0 to 2), following the order in which
				// InitializeComponent adds them to Charts.
				this.chartControl.Charts[(time < 16800) ? 5 : 0].Add(new Point(time, (int) val));
				// Samples 124 and 180 also go to Charts[3] (standingData), and samples 227 and 282
				// to Charts[4] (walkingData), so each of those series is a single two-point
				// segment.
				if( i == 124 || i == 180 )
				{
					this.chartControl.Charts[3].Add(new Point(time, (int) val));
				}
				if( i == 227 || i == 282 )
				{
					this.chartControl.Charts[4].Add(new Point(time, (int) val));
				}
			}
			voltageData.Close();
			voltageStream.Close();

			Stream temperatureStream = assem.GetManifestResourceStream("RaldeNia.DataLogger.Properties.TemperatureData.txt");
			StreamReader temperatureData = new StreamReader(temperatureStream); 
			// The temperature and humidity files each need at least 67 lines. Their values are
			// parsed as integers, so a decimal point in columns 6 to 11 makes int.Parse throw.
			for (int i = 0; i < 67; i++)
			{
				string line = temperatureData.ReadLine();
				int time = int.Parse(line.Substring(0, 5));
				// No scaling is applied here, unlike the voltage values.
				int temp = int.Parse(line.Substring(6, 6));
				// Uses the same 16800 split as voltage: earlier points go to preview Charts[6],
				// later ones to capture Charts[1].
				this.chartControl.Charts[(time < 16800) ? 6 : 1].Add(new Point(time, temp));
			}
			temperatureData.Close();
			temperatureStream.Close();

			Stream humidityStream = assem.GetManifestResourceStream("RaldeNia.DataLogger.Properties.HumidityData.txt");
			StreamReader humidityData = new StreamReader(humidityStream); 
			for (int i = 0; i < 67; i++)
			{
				string line = humidityData.ReadLine();
				int time = int.Parse(line.Substring(0, 5));
				int hum = int.Parse(line.Substring(6, 6));
				// Humidity follows the same rule: Charts[7] for preview points, Charts[2] for
				// capture points.
				this.chartControl.Charts[(time < 16800) ? 7 : 2].Add(new Point(time, hum));
			}
			humidityData.Close();
			humidityStream.Close();

			chartControl.BottomAxes[0].UpperTrim = 55;
			// Each label is its own object, so the label loops in UpdateChartAppearance can set
			// colours and visibility on each one.
			AxisLabel captureLabel = new AxisLabel(LabelType.Point, 0);
			AxisLabel previewLabel = new AxisLabel(LabelType.Point, 0);
			AxisLabel captureLabelMark = new AxisLabel(LabelType.Mark, 0);
			AxisLabel previewLabelMark = new AxisLabel(LabelType.Mark, 0);
			// Top axis labels carry the high-point settings and bottom axis labels the low-point
			// settings (see UpdateChartAppearance).
			chartControl.TopAxes[0].Labels.Add(19, captureLabel);
			chartControl.TopAxes[0].Labels.Add(75, previewLabel);
			chartControl.BottomAxes[0].Labels.Add(122, captureLabelMark);
			chartControl.BottomAxes[0].Labels.Add(177, previewLabelMark);
			// The single left-axis label at -300 takes the initial voltage colours.
			chartControl.LeftAxes[0].Labels.Add(new AxisLabel(LabelType.Data, -300.0f));
			// Items are added without a selection, so no scheme SelectedIndexChanged fires and no
			// scheme is applied here.
			ReadAppearanceSchemes();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The if has no braces, so only the components check depends on disposing.
			// base.Dispose runs in both cases.
			if( disposing )
				if (components != null) 
				{
					components.Dispose();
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
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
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
			this.bottomTimeAxis.BaseNumber = 0F;
			this.bottomTimeAxis.ChartPoints = this.voltageCaptureData;
			this.bottomTimeAxis.Extent = 16;
			this.bottomTimeAxis.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(0)));
			this.bottomTimeAxis.ForeColor = System.Drawing.Color.Black;
			this.bottomTimeAxis.FormatStr = @"{0:N3}";
			this.bottomTimeAxis.MaxValue = 100F;
			this.bottomTimeAxis.MinValue = 0F;
			this.bottomTimeAxis.PixelsPerUnit = 5000;
			this.bottomTimeAxis.TrimColor = System.Drawing.Color.Black;
			this.bottomTimeAxis.Unit = 5F;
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
			this.temperatureCaptureData.LineStyle = RaldeNia.Windows.Forms.LineStyle.Dashed;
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
			this.standingData.LineStyle = RaldeNia.Windows.Forms.LineStyle.Dashed;
			this.standingData.XFactor = 0.0045F;
			this.standingData.YCenterPos = 30;
			this.standingData.YFactor = 0.06F;
			// 
			// walkingData
			// 
			this.walkingData.LineColor = System.Drawing.Color.Green;
			this.walkingData.LineStyle = RaldeNia.Windows.Forms.LineStyle.Dashed;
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
			this.temperaturePreviewData.LineStyle = RaldeNia.Windows.Forms.LineStyle.Dashed;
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
			this.voltageAxis.BaseNumber = 0F;
			this.voltageAxis.ChartPoints = this.voltageCaptureData;
			this.voltageAxis.Extent = 30;
			this.voltageAxis.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(0)));
			this.voltageAxis.ForeColor = System.Drawing.Color.Black;
			this.voltageAxis.FormatStr = @"{0}";
			this.voltageAxis.MaxValue = 100F;
			this.voltageAxis.MinValue = -500F;
			this.voltageAxis.PixelsPerUnit = 500;
			this.voltageAxis.TrimColor = System.Drawing.Color.Black;
			this.voltageAxis.Unit = 50F;
			this.voltageAxis.Visible = true;
			// 
			// humidityAxis
			// 
			this.humidityAxis.BackColor = System.Drawing.Color.White;
			this.humidityAxis.BaseNumber = 35F;
			this.humidityAxis.ChartPoints = this.humidityCaptureData;
			this.humidityAxis.Extent = 24;
			this.humidityAxis.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(0)));
			this.humidityAxis.ForeColor = System.Drawing.Color.Black;
			this.humidityAxis.MaxValue = 100F;
			this.humidityAxis.MinValue = 0F;
			this.humidityAxis.PixelsPerUnit = 50;
			this.humidityAxis.TrimColor = System.Drawing.Color.Black;
			this.humidityAxis.Unit = 5F;
			this.humidityAxis.Visible = true;
			// 
			// temperatureFAxis
			// 
			this.temperatureFAxis.BackColor = System.Drawing.Color.White;
			this.temperatureFAxis.BaseNumber = 60F;
			this.temperatureFAxis.ChartPoints = this.temperatureCaptureData;
			this.temperatureFAxis.Extent = 22;
			this.temperatureFAxis.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(0)));
			this.temperatureFAxis.ForeColor = System.Drawing.Color.Black;
			this.temperatureFAxis.FormatStr = @"{0:N0}";
			this.temperatureFAxis.MaxValue = 150F;
			this.temperatureFAxis.MinValue = 32F;
			this.temperatureFAxis.PixelsPerUnit = 50;
			this.temperatureFAxis.TrimColor = System.Drawing.Color.Black;
			this.temperatureFAxis.Unit = 5F;
			this.temperatureFAxis.Visible = true;
			// 
			// temperatureCAxis
			// 
			this.temperatureCAxis.BackColor = System.Drawing.Color.White;
			this.temperatureCAxis.BaseNumber = 15.55556F;
			this.temperatureCAxis.ChartPoints = this.temperatureCaptureData;
			this.temperatureCAxis.Extent = 22;
			this.temperatureCAxis.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(0)));
			this.temperatureCAxis.ForeColor = System.Drawing.Color.Black;
			this.temperatureCAxis.FormatStr = @"{0:N0}";
			this.temperatureCAxis.MaxValue = 50F;
			this.temperatureCAxis.MinValue = 0F;
			this.temperatureCAxis.PixelsPerUnit = 50;
			this.temperatureCAxis.TrimColor = System.Drawing.Color.Black;
			this.temperatureCAxis.Unit = 2.777778F;
			this.temperatureCAxis.Visible = true;
			// 
			// topTimeAxis
			// 
			this.topTimeAxis.BackColor = System.Drawing.Color.White;
			this.topTimeAxis.BaseNumber = 0F;
			this.topTimeAxis.ChartPoints = this.voltageCaptureData;
			this.topTimeAxis.Extent = 16;
			this.topTimeAxis.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(0)));
			this.topTimeAxis.ForeColor = System.Drawing.Color.Black;
			this.topTimeAxis.FormatStr = @"{0:N3}";
			this.topTimeAxis.MaxValue = 100F;
			this.topTimeAxis.MinValue = 0F;
			this.topTimeAxis.PixelsPerUnit = 5000;
			this.topTimeAxis.TrimColor = System.Drawing.Color.Black;
			this.topTimeAxis.Unit = 5F;
			this.topTimeAxis.Visible = true;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnCancel.Location = new System.Drawing.Point(520, 304);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 23);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "&Cancel";
			// 
			// lblPreview
			// 
			this.lblPreview.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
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
			this.lblPropertyGroup.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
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
			this.ckbDescription.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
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
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Chart Properties";
			this.Load += new System.EventHandler(this.PropertyEditorForm_Load);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Each item added is a scheme name, later passed to AppearanceReader.ReadConfiguration by
		/// the scheme handler and by CompareAppearanceOptions.
		/// </summary>
		private void ReadAppearanceSchemes()
		{
			// Keys run from "AppearanceScheme.00" to "AppearanceScheme.99". A missing key or an
			// empty value ends the list, so the stored schemes must be numbered without gaps, with
			// at most 100 of them.
			for (int i = 0; i < 100; i++)
			{
				// For example, i = 7 gives the key "AppearanceScheme.07".
				string appearanceScheme = string.Format("{0}.{1:D2}", "AppearanceScheme", i);
				string scheme = Config.GetString(appearanceScheme, null);
				// A missing key (null) and an empty value both end the search. Break and return
				// have the same effect here because nothing follows the loop.
				if (scheme == null)
					break;
				if (scheme == string.Empty)
					return;
				this.cmbAppearanceScheme.Items.Add(scheme);
			}
		}

		/// <summary>
		/// Reads the named scheme into four new property objects and returns true only if every
		/// field listed below equals the editor's current value. The editor's own objects are not
		/// changed.
		/// </summary>
		private bool CompareAppearanceOptions(string scheme)
		{
			GlobalProperties gp = new GlobalProperties(null);
			MeterProperties vp = new MeterProperties(null);
			MeterProperties tp = new MeterProperties(null);
			MeterProperties hp = new MeterProperties(null);
			// Same order as _propertyObjects (global, voltage, temperature, humidity), so the
			// scheme fills each slot the way it fills the editor's own objects.
			PropertyObject [] po = new PropertyObject [4] {gp, vp, tp, hp};
			// ConfigException is not caught here. It reaches the grid handler or the Document
			// setter.
			AppearanceReader.ReadConfiguration(scheme, po);
			// Starts true and is combined with each comparison, so a single mismatch makes the
			// result false.
			bool compareResult = true;
			compareResult &= gp.BackgroundColor == _globalProperties.BackgroundColor;
			compareResult &= gp.TopAxisColor == _globalProperties.TopAxisColor;
			compareResult &= gp.GridVisible == _globalProperties.GridVisible;
			compareResult &= gp.BottomAxisColor == _globalProperties.BottomAxisColor;
			compareResult &= gp.TrimColor == _globalProperties.TrimColor;
			compareResult &= gp.HighPointsLabelColor == _globalProperties.HighPointsLabelColor;
			compareResult &= gp.HighPointsLineColor == _globalProperties.HighPointsLineColor;
			compareResult &= gp.HighPointsLabelVisible == _globalProperties.HighPointsLabelVisible;
			compareResult &= gp.LowPointsLabelColor == _globalProperties.LowPointsLabelColor;
			compareResult &= gp.LowPointsLineColor == _globalProperties.LowPointsLineColor;
			compareResult &= gp.LowPointsLabelVisible == _globalProperties.LowPointsLabelVisible;
			// SetChartAppearance never sets these two, so after a document is loaded they still
			// hold the editor's earlier values in this comparison.
			compareResult &= gp.InitialVoltageLabelColor == _globalProperties.InitialVoltageLabelColor;
			compareResult &= gp.InitialVoltageLineColor == _globalProperties.InitialVoltageLineColor;
			compareResult &= vp.AxisColor == _voltageProperties.AxisColor;
			compareResult &= vp.GridVisible == _voltageProperties.GridVisible;
			compareResult &= vp.LabelsVisible == _voltageProperties.LabelsVisible;
			compareResult &= hp.AxisColor == _humidityProperties.AxisColor;
			compareResult &= hp.GridVisible == _humidityProperties.GridVisible;
			compareResult &= hp.LabelsVisible == _humidityProperties.LabelsVisible;
			// Both temperature axes share tp, so these fields are compared twice. &= evaluates
			// every comparison, even after one has failed.
			compareResult &= tp.AxisColor == _temperatureProperties.AxisColor;
			compareResult &= tp.GridVisible == _temperatureProperties.GridVisible;
			compareResult &= tp.LabelsVisible == _temperatureProperties.LabelsVisible;
			compareResult &= tp.AxisColor == _temperatureProperties.AxisColor;
			compareResult &= tp.LabelsVisible == _temperatureProperties.LabelsVisible;
			// TempAxesVisibility is also not read by SetChartAppearance, so it takes part in the
			// comparison with whatever value the editor last held.
			compareResult &= gp.TempAxesVisibility == _globalProperties.TempAxesVisibility;
			compareResult &= vp.CaptureLineColor == _voltageProperties.CaptureLineColor;
			compareResult &= tp.CaptureLineColor == _temperatureProperties.CaptureLineColor;
			compareResult &= hp.CaptureLineColor == _humidityProperties.CaptureLineColor;
			compareResult &= gp.HighPointsColor == _globalProperties.HighPointsColor;
			compareResult &= gp.LowPointsColor == _globalProperties.LowPointsColor;
			compareResult &= vp.PreviewLineColor == _voltageProperties.PreviewLineColor;
			compareResult &= tp.PreviewLineColor == _temperatureProperties.PreviewLineColor;
			compareResult &= hp.PreviewLineColor == _humidityProperties.PreviewLineColor;
			compareResult &= vp.CaptureLineStyle == _voltageProperties.CaptureLineStyle;
			compareResult &= tp.CaptureLineStyle == _temperatureProperties.CaptureLineStyle;
			compareResult &= hp.CaptureLineStyle == _humidityProperties.CaptureLineStyle;
			compareResult &= vp.PreviewLineStyle == _voltageProperties.PreviewLineStyle;
			compareResult &= tp.PreviewLineStyle == _temperatureProperties.PreviewLineStyle;
			compareResult &= hp.PreviewLineStyle == _humidityProperties.PreviewLineStyle;
			return compareResult;
		}

		/// <summary>
		/// Copies a document's chart settings into the editor's own property objects, the reverse
		/// of UpdateChartAppearance, using the same axis and series indices. The document chart
		/// needs one top axis, one bottom axis, two left axes, two right axes, and at least five
		/// series, or eight in Preview status. It neither redraws the preview nor refreshes the
		/// grid.
		/// </summary>
		private void SetChartAppearance(DocumentHolder document)
		{
			RaldeNia.Windows.Forms.ChartControl chartCtrl = document.StripChartViewer;
			GlobalProperties gp = _globalProperties;
			MeterProperties vp = _voltageProperties;
			MeterProperties tp = _temperatureProperties;
			MeterProperties hp = _humidityProperties;
			gp.BackgroundColor = chartCtrl.BackColor;
			gp.TopAxisColor = chartCtrl.TopAxes[0].ForeColor;
			gp.GridVisible = chartCtrl.BottomAxes[0].GridVisible;
			gp.BottomAxisColor = chartCtrl.BottomAxes[0].ForeColor;
			gp.TrimColor = chartCtrl.BottomAxes[0].TrimColor;
			// Only the first label is read, and the loop breaks at once. An empty collection
			// leaves the current values unchanged.
			foreach (AxisLabel label in chartCtrl.TopAxes[0].Labels)
			{
				gp.HighPointsLabelColor = label.ForeColor;
				gp.HighPointsLineColor = label.LineColor;
				gp.HighPointsLabelVisible = label.Visible;
				break;
			}
			// The bottom axis follows the same rule: only its first label sets the low-point
			// values.
			foreach (AxisLabel label in chartCtrl.BottomAxes[0].Labels)
			{
				gp.LowPointsLabelColor = label.ForeColor;
				gp.LowPointsLineColor = label.LineColor;
				gp.LowPointsLabelVisible = label.Visible;
				break;
			}
			vp.AxisColor = chartCtrl.LeftAxes[0].ForeColor;
			vp.GridVisible = chartCtrl.LeftAxes[0].GridVisible;
			vp.LabelsVisible = chartCtrl.LeftAxes[0].LabelsVisible;
			hp.AxisColor = chartCtrl.LeftAxes[1].ForeColor;
			hp.GridVisible = chartCtrl.LeftAxes[1].GridVisible;
			hp.LabelsVisible = chartCtrl.LeftAxes[1].LabelsVisible;	
			tp.AxisColor = chartCtrl.RightAxes[0].ForeColor;
			// Temperature grid visibility comes only from the Fahrenheit axis. The Celsius axis's
			// grid setting is not read.
			tp.GridVisible = chartCtrl.RightAxes[0].GridVisible;
			tp.LabelsVisible = chartCtrl.RightAxes[0].LabelsVisible;
			// Both right axes map to tp, so the Celsius axis (RightAxes[1]) overwrites the colour
			// and label visibility just read from the Fahrenheit axis.
			tp.AxisColor = chartCtrl.RightAxes[1].ForeColor;
			tp.LabelsVisible = chartCtrl.RightAxes[1].LabelsVisible;
			// The capture series colours and styles map one-to-one onto the three meter objects.
			// Charts[3] and Charts[4] supply the global high-point and low-point colours.
			vp.CaptureLineColor = chartCtrl.Charts[0].LineColor;
			tp.CaptureLineColor = chartCtrl.Charts[1].LineColor;
			hp.CaptureLineColor = chartCtrl.Charts[2].LineColor;
			gp.HighPointsColor = chartCtrl.Charts[3].LineColor;
			gp.LowPointsColor = chartCtrl.Charts[4].LineColor;
			vp.CaptureLineStyle = chartCtrl.Charts[0].LineStyle;
			tp.CaptureLineStyle = chartCtrl.Charts[1].LineStyle;
			hp.CaptureLineStyle = chartCtrl.Charts[2].LineStyle;
			// Preview colours and styles are read only from a document in Preview status.
			// Otherwise the editor keeps its current preview values.
			if (document.Status == DocumentStatus.Preview)
			{
				vp.PreviewLineColor = chartCtrl.Charts[5].LineColor;
				tp.PreviewLineColor = chartCtrl.Charts[6].LineColor;
				hp.PreviewLineColor = chartCtrl.Charts[7].LineColor;
				vp.PreviewLineStyle = chartCtrl.Charts[5].LineStyle;
				tp.PreviewLineStyle = chartCtrl.Charts[6].LineStyle;
				hp.PreviewLineStyle = chartCtrl.Charts[7].LineStyle;
			}
		}

		/// <summary>
		/// Applies the four property objects to the preview chart only, never to a document. Every
		/// label on an axis gets the same settings, whereas SetChartAppearance reads only the first
		/// one.
		/// </summary>
		private void UpdateChartAppearance()
		{
			RaldeNia.Windows.Forms.ChartControl chartCtrl = this.chartControl;
			GlobalProperties gp = _globalProperties;
			MeterProperties vp = _voltageProperties;
			MeterProperties tp = _temperatureProperties;
			MeterProperties hp = _humidityProperties;
			// Batches all the changes below into one redraw, which ends at EndUpdate.
			chartCtrl.BeginUpdate();
			this.chartControl.BackColor = gp.BackgroundColor;
			chartCtrl.TopAxes[0].ForeColor = gp.TopAxisColor;
			chartCtrl.BottomAxes[0].GridVisible = gp.GridVisible;
			chartCtrl.BottomAxes[0].ForeColor = gp.BottomAxisColor;
			chartCtrl.BottomAxes[0].TrimColor = gp.TrimColor;
			foreach (AxisLabel label in chartCtrl.TopAxes[0].Labels)
			{
				label.ForeColor = gp.HighPointsLabelColor;
				label.LineColor = gp.HighPointsLineColor;
				label.Visible = gp.HighPointsLabelVisible;
			}
			foreach (AxisLabel label in chartCtrl.BottomAxes[0].Labels)
			{
				label.ForeColor = gp.LowPointsLabelColor;
				label.LineColor = gp.LowPointsLineColor;
				label.Visible = gp.LowPointsLabelVisible;
			}
			// The constructor adds one label here, at -300. Its visibility is not changed, only
			// its colours.
			foreach (AxisLabel label in chartCtrl.LeftAxes[0].Labels)
			{
				label.ForeColor = gp.InitialVoltageLabelColor;
				label.LineColor = gp.InitialVoltageLineColor;
			}
			chartCtrl.LeftAxes[0].ForeColor = vp.AxisColor;
			chartCtrl.LeftAxes[0].GridVisible = vp.GridVisible;
			chartCtrl.LeftAxes[0].LabelsVisible = vp.LabelsVisible;
			chartCtrl.LeftAxes[1].ForeColor = hp.AxisColor;
			chartCtrl.LeftAxes[1].GridVisible = hp.GridVisible;
			chartCtrl.LeftAxes[1].LabelsVisible = hp.LabelsVisible;	
			chartCtrl.RightAxes[0].ForeColor = tp.AxisColor;
			// Grid visibility goes only to the Fahrenheit axis, matching what SetChartAppearance
			// reads.
			chartCtrl.RightAxes[0].GridVisible = tp.GridVisible;
			chartCtrl.RightAxes[0].LabelsVisible = tp.LabelsVisible;
			// The Celsius axis shares the temperature colour and label visibility with the
			// Fahrenheit axis.
			chartCtrl.RightAxes[1].ForeColor = tp.AxisColor;
			chartCtrl.RightAxes[1].LabelsVisible = tp.LabelsVisible;
			// The flags combine. With both bits set, both temperature axes are shown, and with
			// neither bit set, both are hidden.
			bool fAxisVis = (gp.TempAxesVisibility & TempAxesVisibility.Fahrenheit) != 0;
			bool cAxisVis = (gp.TempAxesVisibility & TempAxesVisibility.Celsius) != 0;
			chartCtrl.RightAxes[0].Visible = fAxisVis;
			chartCtrl.RightAxes[1].Visible = cAxisVis;
			chartCtrl.Charts[0].LineColor = vp.CaptureLineColor;
			chartCtrl.Charts[1].LineColor = tp.CaptureLineColor;
			chartCtrl.Charts[2].LineColor = hp.CaptureLineColor;
			chartCtrl.Charts[3].LineColor = gp.HighPointsColor;
			chartCtrl.Charts[4].LineColor = gp.LowPointsColor;
			chartCtrl.Charts[5].LineColor = vp.PreviewLineColor;
			chartCtrl.Charts[6].LineColor = tp.PreviewLineColor;
			chartCtrl.Charts[7].LineColor = hp.PreviewLineColor;
			// Charts 3 and 4 get a colour but no style, so they stay Dashed as set in
			// InitializeComponent.
			chartCtrl.Charts[0].LineStyle = vp.CaptureLineStyle;
			chartCtrl.Charts[1].LineStyle = tp.CaptureLineStyle;
			chartCtrl.Charts[2].LineStyle = hp.CaptureLineStyle;
			chartCtrl.Charts[5].LineStyle = vp.PreviewLineStyle;
			chartCtrl.Charts[6].LineStyle = tp.PreviewLineStyle;
			chartCtrl.Charts[7].LineStyle = hp.PreviewLineStyle;
			chartCtrl.EndUpdate();
		}

		/// <summary>
		/// Shows the exception message in a modal box owned by this dialog.
		/// </summary>
		private void ReportError(Exception ex)
		{
			MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private void PropertyEditorForm_Load(object sender, System.EventArgs e)
		{
			// The combo always holds the four groups added in the constructor, so this branch is
			// taken.
			if (this.cmbPropertyGroup.Items.Count > 0)
			{
				// Shows the global properties in the grid when the dialog opens.
				cmbPropertyGroup.SelectedIndex = 0;
				this.ActiveControl = cmbPropertyGroup;
			}
		}

		/// <summary>
		/// Also runs when the grid handler, the Document setter or SelectedScheme change the
		/// selection, so the selected scheme is read again into the shared property objects.
		/// </summary>
		private void cmbAppearanceScheme_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string appearanceName = (string) this.cmbAppearanceScheme.SelectedItem;
			if (appearanceName != null)
			{
				try
				{
					// Writes into the shared property objects, so the grid must be refreshed to
					// show the new values.
					AppearanceReader.ReadConfiguration(appearanceName, this._propertyObjects);
					propertyGrid.Refresh();
					UpdateChartAppearance();
				}
				catch (ConfigException ex)
				{
					// On a read error neither Refresh nor UpdateChartAppearance runs, so the grid
					// and preview keep their previous display.
					ReportError(ex);
				}
			}
		}

		private void ckbDescription_CheckedChanged(object sender, System.EventArgs e)
		{
			// Shows or hides the PropertyGrid's description pane below the property list.
			this.propertyGrid.HelpVisible = ckbDescription.Checked;
		}

		private void cmbPropertyGroup_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The grid edits the selected object in place, so every edit changes the matching
			// entry of _propertyObjects directly.
			this.propertyGrid.SelectedObject = cmbPropertyGroup.SelectedItem;
		}

		/// <summary>
		/// Runs after each grid edit. The edited object already holds the new value, so the scheme
		/// comparison below sees it.
		/// </summary>
		private void propertyGrid_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			foreach(string scheme in cmbAppearanceScheme.Items)
			{
				// The first stored scheme that matches the edited values wins. Selecting a
				// different item raises SelectedIndexChanged, whose handler reloads that scheme
				// and redraws the preview, so this path returns without calling
				// UpdateChartAppearance.
				bool matches;
				try
				{
					matches = CompareAppearanceOptions(scheme);
				}
				catch (ConfigException ex)
				{
					// A scheme that fails to read is reported and skipped, and the search goes on
					// to the next name.
					ReportError(ex);
					continue;
				}
				if (matches)
				{
					cmbAppearanceScheme.SelectedItem = scheme;
					return;
				}
			}
			// With no selection, the scheme handler sees a null item and does nothing, so the
			// preview is redrawn just below.
			cmbAppearanceScheme.SelectedIndex = -1;

			UpdateChartAppearance();
		}

		/// <summary>
		/// Index into the scheme combo, or -1 when nothing is selected. Setting a valid index
		/// raises the scheme handler, which loads that scheme and redraws.
		/// </summary>
		internal int SelectedScheme
		{
			get
			{
				return cmbAppearanceScheme.SelectedIndex;
			}
			set
			{
				// -1 clears the selection. Any other value outside the item range throws
				// ArgumentOutOfRangeException.
				cmbAppearanceScheme.SelectedIndex = value;
			}
		}

		/// <summary>
		/// The getter returns the live array, not a copy, so a caller that changes its entries
		/// changes the editor's state.
		/// </summary>
		internal PropertyObject [] PropertyObjects
		{
			get
			{
				return this._propertyObjects;
			}
			set
			{
				// The values are copied into the existing objects instead of replacing them,
				// because the property group combo and the grid hold these same instances. value
				// needs at least four entries in the same order, and the preview is not redrawn
				// here.
				for (int i = 0; i < 4; i++)
					this._propertyObjects[i].CopyFrom(value[i]);
			}
		}
		
		/// <summary>
		/// Write-only. It changes the editor's state and preview but never the document's chart.
		/// </summary>
		internal DocumentHolder Document
		{
			set 
			{
				// Loads the document's chart settings into the editor first, so the scheme search
				// below compares against them.
				SetChartAppearance(value);
				
				foreach(string scheme in cmbAppearanceScheme.Items)
				{
					// Only the first matching scheme is selected. If none matches, the current
					// scheme selection is left as it was, unlike the grid handler, which clears
					// it.
					if (CompareAppearanceOptions(scheme))
					{
						// A match reloads that scheme through the combo handler.
						cmbAppearanceScheme.SelectedItem = scheme;
						break;
					}
				}

				// Runs whether or not a scheme matched, so the preview always shows the document's
				// settings.
				UpdateChartAppearance();
			}
		}


	}
}
