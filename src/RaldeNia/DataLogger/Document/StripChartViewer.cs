/*
 * Displays a logger document's voltage, temperature and humidity curves as a scrolling strip chart
 * on a ChartControl. The curves are filled either live from meter samples during capture or from
 * the document's DataSet tables. CaptureMeter stores each sample in a main or a preview curve,
 * chosen by _pageIndex, which StartData, RecordData and StopData switch; StopData rebuilds the
 * view from the Meter and AnalysisPoint tables through PopulateFromDataSet. Tracking gestures
 * started by StartTrim, AddPeak and RemovePeak end in OnEndTracking, which hands the hit point to
 * MainForm; the trim and peak actions then edit the axis trims and the shared Extrema collection.
 * Release turns the extrema into AnalysisPoint rows, high and low curves, reference labels and
 * document statistics, and Unrelease undoes the chart and table part of that.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using RaldeNia.Windows.Forms;
using RaldeNia.LoggerDataProvider;
using RaldeNia.Configuration;
using RaldeNia.DataLogger.Properties;
using RaldeNia.DataLogger.Labels;

using COLOR = System.Drawing.Color;

namespace RaldeNia.DataLogger.Document
{
	/// <summary>
	/// Charts holds the voltage, temperature, humidity, high and low curves at indices 0–4. In
	/// capture mode the voltage, temperature and humidity preview curves follow at 5–7, so index+5
	/// maps a main curve to its preview throughout the class.
	/// </summary>
	public class StripChartViewer: ChartControl
	{
		private const int maxArraySize = 65536;
		/// <summary>
		/// Default pixel spacings per axis unit. DeviceControl reuses temperaturePPUnit and
		/// humidityPPUnit when it rederives spacing from the document's scale values.
		/// </summary>
		private const int voltagePPUnit = 5;
		private const int temperaturePPUnit = 50;
		private const int humidityPPUnit = 50;
		/// <summary>
		/// Label step sizes before the constructor multiplies them by the document's slot-2 values.
		/// The Celsius axis derives its step from temperatureUnit as 5 × 5/9 ≈ 2.78.
		/// </summary>
		private const float voltageUnit = 5.0f;
		private const float temperatureUnit = 5.0f;
		private const float humidityUnit = 5.0f;
		/// <summary>
		/// Configuration keys for the print appearance scheme index that Release copies into the
		/// document's print options for each document type. -1 is the default passed to
		/// Config.GetInteger.
		/// </summary>
		private const string printAppearanceSchemeGeneralKey = "PrintAppearanceScheme.General";
		private const string printAppearanceSchemeDecayKey = "PrintAppearanceScheme.Decay";
		private const string printAppearanceSchemeVoltageGenKey = "PrintAppearanceScheme.VoltageGen";

		private DocumentHolder _document;
		private DataSet _dataSet;
		private Axis _voltageAxis;
		private Axis _temperatureFAxis;
		private Axis _temperatureCAxis;
		private Axis _humidityAxis;
		private Axis _timeAxis;
		private Axis _timeDetailAxis;
		private AxisDescription _timeAxisDesc;
		private AxisDescription _voltageAxisDesc;
		private AxisDescription _temperatureFAxisDesc;
		private AxisDescription _temperatureCAxisDesc;
		private AxisDescription _humidityAxisDesc;
		/// <summary>
		/// Main curves, filled from the Meter table or by live capture. The one temperature curve
		/// feeds both the Fahrenheit and the Celsius axis.
		/// </summary>
		private ChartPoints _voltageData;
		private ChartPoints _temperatureData;
		private ChartPoints _humidityData;
		/// <summary>
		/// Hold the voltage points at maximum and minimum extrema. Release fills them, and so does
		/// PopulateFromDataSet for processed documents. Their vertical scale and centre are kept
		/// equal to the voltage curve's.
		/// </summary>
		private ChartPoints _highData;
		private ChartPoints _lowData;
		/// <summary>
		/// Created only in capture mode and set to null by StopData. UpdateChartAppearance, the
		/// Show methods and the Y adjustments check _captureFlag before touching them.
		/// </summary>
		private ChartPoints _voltagePreviewData;
		private ChartPoints _temperaturePreviewData;
		private ChartPoints _humidityPreviewData;
		/// <summary>
		/// True while the preview curves exist; StopData clears it.
		/// </summary>
		private bool _captureFlag;
		/// <summary>
		/// Offset into Charts where CaptureMeter stores incoming samples: 0 targets the main
		/// curves, 5 the preview curves.
		/// </summary>
		private int _pageIndex;
		/// <summary>
		/// Tracking state set by StartTrim, AddPeak and RemovePeak. OnEndTracking reads _trimMode
		/// and _peakMode and clears both; PeakAction reads the add and remove flags.
		/// </summary>
		private bool _trimMode;
		private bool _trimLeft;
		private bool _peakMode;
		private bool _addMinimumMode;
		private bool _addMaximumMode;
		private bool _removeMode;
		/// <summary>
		/// Created lazily by the Extrema property over the voltage curve. Its extremum indexes are
		/// positions in _voltageData.
		/// </summary>
		private ExtremumCollection _extrema;

		/// <summary>
		/// Builds the axes, axis descriptions and curves from the MainForm property sets. With
		/// captureFlag set, the chart starts empty and gets preview curves for live data; otherwise
		/// it loads the document's DataSet and enables scroll bars. In both cases axis units are
		/// then scaled by the document's slot-2 values and the trim bounds are restored from the
		/// document.
		/// </summary>
		public StripChartViewer(DocumentHolder document, bool captureFlag)
		{
			this._document = document;
			GlobalProperties globProp = MainForm.GlobalProperties;
			MeterProperties voltProp = MainForm.VoltageProperties;
			MeterProperties tempProp = MainForm.TemperatureProperties;
			MeterProperties humdProp = MainForm.HumidityProperties;

			// Layout stays suspended until every axis and curve is configured, and scroll bars
			// stay off for capture.
			this.SuspendLayout();
			this.AutoScrollBars = false;
			this.HScrollBarVisible = false;
			this.VScrollBarVisible = false;

			this.BackColor = globProp.BackgroundColor;

			this._dataSet = document.DataSet;

			// Voltage and humidity go on the left, Fahrenheit and Celsius on the right, coarse
			// time on top and detailed time at the bottom. FitMeter and FitMeterCentered depend on
			// LeftAxes[0], LeftAxes[1] and RightAxes[0] being voltage, humidity and Fahrenheit.
			this._voltageAxis = new Axis();
			this._temperatureFAxis = new Axis();
			this._temperatureCAxis = new Axis();
			this._humidityAxis = new Axis();
			this._timeAxis = new Axis();
			this._timeDetailAxis = new Axis();
			this.LeftAxes.Add(this._voltageAxis);
			this.LeftAxes.Add(this._humidityAxis);
			this.RightAxes.Add(this._temperatureFAxis);
			this.RightAxes.Add(this._temperatureCAxis);
			this.TopAxes.Add(this._timeAxis);
			this.BottomAxes.Add(this._timeDetailAxis);

			this._timeAxisDesc = new AxisDescription();
			this._voltageAxisDesc = new AxisDescription();
			this._temperatureFAxisDesc = new AxisDescription();
			this._temperatureCAxisDesc = new AxisDescription();
			this._humidityAxisDesc = new AxisDescription();
			
			// Each description pairs a horizontal axis with a vertical axis to place its caption.
			// The time caption is attached to the bottom axis and takes the bottom axis colour.
			this._timeAxisDesc.HorizontalAxis = this._timeDetailAxis;
			this._timeAxisDesc.VerticalAxis = this._voltageAxis;
			this._timeAxisDesc.ForeColor = globProp.BottomAxisColor;
			this._timeAxisDesc.Description = "Time [sec]";

			this._voltageAxisDesc.HorizontalAxis = this._timeAxis;
			this._voltageAxisDesc.VerticalAxis = this._voltageAxis;
			this._voltageAxisDesc.ForeColor = voltProp.AxisColor;
			this._voltageAxisDesc.Description = "Volts";

			this._temperatureFAxisDesc.HorizontalAxis = this._timeAxis;
			this._temperatureFAxisDesc.VerticalAxis = this._temperatureFAxis;
			this._temperatureFAxisDesc.ForeColor = tempProp.AxisColor;
			this._temperatureFAxisDesc.Description = "F";

			this._temperatureCAxisDesc.HorizontalAxis = this._timeAxis;
			this._temperatureCAxisDesc.VerticalAxis = this._temperatureCAxis;
			this._temperatureCAxisDesc.ForeColor = tempProp.AxisColor;
			this._temperatureCAxisDesc.Description = "C";

			this._humidityAxisDesc.HorizontalAxis = this._timeAxis;
			this._humidityAxisDesc.VerticalAxis = this._humidityAxis;
			this._humidityAxisDesc.ForeColor = humdProp.AxisColor;
			this._humidityAxisDesc.Description = "%Rh";

			this.AxisDescriptions.Add(this._timeAxisDesc);
			this.AxisDescriptions.Add(this._voltageAxisDesc);
			this.AxisDescriptions.Add(this._temperatureFAxisDesc);
			this.AxisDescriptions.Add(this._temperatureCAxisDesc);
			this.AxisDescriptions.Add(this._humidityAxisDesc);

			this._voltageData = new ChartPoints();
			this._temperatureData = new ChartPoints();
			this._humidityData = new ChartPoints();
			this._highData = new ChartPoints();
			this._lowData = new ChartPoints();

			this._voltageAxis.BaseNumber = 0.0f;
			this._voltageAxis.ChartPoints = this._voltageData;
			this._voltageAxis.Extent = 60;
			this._voltageAxis.ForeColor = voltProp.AxisColor;
			this._voltageAxis.GridVisible = voltProp.GridVisible;
			this._voltageAxis.MaxValue = 20000.0f;
			this._voltageAxis.MinValue = -20000.0f;
			this._voltageAxis.PixelsPerUnit = voltagePPUnit;
			this._voltageAxis.Unit = voltageUnit;
			this._voltageAxis.Visible = true;

			// Both temperature axes read the same curve. The Fahrenheit base of 50 equals the
			// Celsius base of 10, and the Celsius maximum 65.55556 is (150 − 32) × 5/9, so the two
			// scales span the same readings.
			this._temperatureFAxis.BaseNumber = 50.0f;
			this._temperatureFAxis.ChartPoints = this._temperatureData;
			this._temperatureFAxis.Extent = 40;
			this._temperatureFAxis.ForeColor = tempProp.AxisColor;
			this._temperatureFAxis.GridVisible = tempProp.GridVisible;
			this._temperatureFAxis.MaxValue = 150.0f;
			this._temperatureFAxis.MinValue = 32.0f;
			this._temperatureFAxis.PixelsPerUnit = temperaturePPUnit;
			this._temperatureFAxis.Unit = temperatureUnit;
			this._temperatureFAxis.Visible = false;

			this._temperatureCAxis.BaseNumber = 10.0f;
			this._temperatureCAxis.ChartPoints = this._temperatureData;
			this._temperatureCAxis.Extent = 40;
			this._temperatureCAxis.ForeColor = tempProp.AxisColor;
			this._temperatureCAxis.MaxValue = 65.55556f;
			this._temperatureCAxis.MinValue = 0.0f;
			this._temperatureCAxis.PixelsPerUnit = temperaturePPUnit;
			// The Celsius step is the Fahrenheit step converted by 5/9: 5 × 5/9 ≈ 2.78.
			this._temperatureCAxis.Unit = temperatureUnit * (float)5 / (float)9;
			this._temperatureCAxis.Visible = false;

			this._humidityAxis.BaseNumber = 40.0f;
			this._humidityAxis.ChartPoints = this._humidityData;
			this._humidityAxis.Extent = 40;
			this._humidityAxis.ForeColor = humdProp.AxisColor;
			this._humidityAxis.GridVisible = humdProp.GridVisible;
			this._humidityAxis.MaxValue = 100.0f;
			this._humidityAxis.MinValue = 0.0f;
			this._humidityAxis.PixelsPerUnit = humidityPPUnit;
			this._humidityAxis.Unit = humidityUnit;
			this._humidityAxis.Visible = false;

			// Both time axes take their X values from the voltage curve, so the voltage samples
			// define the time base for every curve.
			this._timeAxis.BaseNumber = 0.0f;
			this._timeAxis.ChartPoints = this._voltageData;
			this._timeAxis.Extent = 16;
			this._timeAxis.ForeColor = globProp.TopAxisColor;
			this._timeAxis.FormatStr = "{0:N3}";
			this._timeAxis.MaxValue = 999.0f;
			this._timeAxis.MinValue = 0.0f;
			this._timeAxis.PixelsPerUnit = 5000;
			this._timeAxis.Unit = 5.0f;
			this._timeAxis.Visible = true;

			this._timeDetailAxis.BaseNumber = 0.0f;
			this._timeDetailAxis.ChartPoints = this._voltageData;
			this._timeDetailAxis.Extent = 16;
			this._timeDetailAxis.ForeColor = globProp.BottomAxisColor;
			this._timeDetailAxis.GridVisible = globProp.GridVisible;
			this._timeDetailAxis.FormatStr = "{0:N3}";
			this._timeDetailAxis.MaxValue = 999.0f;
			this._timeDetailAxis.MinValue = 0.0f;
			this._timeDetailAxis.PixelsPerUnit = 5000;
			// Only the bottom axis carries trim bounds and a trim colour. TrimAction, UndoTrim,
			// EditAxisLabels and Release all read or set the trims on this axis.
			this._timeDetailAxis.TrimColor = globProp.TrimColor;
			this._timeDetailAxis.Unit = 5.0f;
			this._timeDetailAxis.Visible = true;

			this._voltageData.LineColor = voltProp.CaptureLineColor;
			this._voltageData.LineStyle = voltProp.CaptureLineStyle;
			this._voltageData.Visible = true;
			this._voltageData.XPos = 0;
			this._voltageData.XCenterPos = 0;
			this._voltageData.YFactor = 1.0f;
			this._voltageData.YPos = 0;
			// The voltage, high and low curves share YPos 0 and YCenterPos 200, so the extremum
			// markers sit on the voltage trace. The Y adjustment and fit methods keep them in
			// step.
			this._voltageData.YCenterPos = 200;

			this._temperatureData.LineColor = tempProp.CaptureLineColor;
			this._temperatureData.LineStyle = tempProp.CaptureLineStyle;
			this._temperatureData.Visible = false;
			this._temperatureData.XPos = 0;
			this._temperatureData.XCenterPos = 0;
			this._temperatureData.YFactor = 1.0f;
			this._temperatureData.YPos = 500;
			this._temperatureData.YCenterPos = 300;

			this._humidityData.LineColor = humdProp.CaptureLineColor;
			this._humidityData.LineStyle = humdProp.CaptureLineStyle;
			this._humidityData.Visible = false;
			this._humidityData.XPos = 0;
			this._humidityData.XCenterPos = 0;
			this._humidityData.YFactor = 1.0f;
			this._humidityData.YPos = 400;
			this._humidityData.YCenterPos = 300;

			this._highData.LineColor = globProp.HighPointsColor;
			this._highData.LineStyle = LineStyle.Dotted;
			this._highData.Visible = true;
			this._highData.XPos = 0;
			this._highData.XCenterPos = 0;
			this._highData.YFactor = 1.0f;
			this._highData.YPos = 0;
			this._highData.YCenterPos = 200;

			this._lowData.LineColor = globProp.LowPointsColor;
			this._lowData.LineStyle = LineStyle.Dotted;
			this._lowData.Visible = true;
			this._lowData.XPos = 0;
			this._lowData.XCenterPos = 0;
			this._lowData.YFactor = 1.0f;
			this._lowData.YPos = 0;
			this._lowData.YCenterPos = 200;

			// In capture mode all eight curves are added in a fixed order so that index+5 reaches
			// the matching preview curve. Otherwise PopulateFromDataSet adds the five main curves.
			if(captureFlag == true)
			{
				this._voltagePreviewData = new ChartPoints();
				this._temperaturePreviewData = new ChartPoints();
				this._humidityPreviewData = new ChartPoints();
			
				this.Charts.Add(this._voltageData);
				this.Charts.Add(this._temperatureData);
				this.Charts.Add(this._humidityData);
				this.Charts.Add(this._highData);
				this.Charts.Add(this._lowData);
				this.Charts.Add(this._voltagePreviewData);
				this.Charts.Add(this._temperaturePreviewData);
				this.Charts.Add(this._humidityPreviewData);

				this._voltagePreviewData.LineColor = voltProp.PreviewLineColor;
				this._voltagePreviewData.LineStyle = voltProp.PreviewLineStyle;
				this._voltagePreviewData.Visible = true;
				this._voltagePreviewData.XPos = 0;
				this._voltagePreviewData.XCenterPos = 0;
				this._voltagePreviewData.YFactor = 1.0f;
				this._voltagePreviewData.YPos = 0;
				this._voltagePreviewData.YCenterPos = 200;

				this._temperaturePreviewData.LineColor = tempProp.PreviewLineColor;
				this._temperaturePreviewData.LineStyle = tempProp.PreviewLineStyle;
				this._temperaturePreviewData.Visible = false;
				this._temperaturePreviewData.XPos = 0;
				this._temperaturePreviewData.XCenterPos = 0;
				this._temperaturePreviewData.YFactor = 1.0f;
				this._temperaturePreviewData.YPos = 500;
				this._temperaturePreviewData.YCenterPos = 300;

				this._humidityPreviewData.LineColor = humdProp.PreviewLineColor;
				this._humidityPreviewData.LineStyle = humdProp.PreviewLineStyle;
				this._humidityPreviewData.Visible = false;
				this._humidityPreviewData.XPos = 0;
				this._humidityPreviewData.XCenterPos = 0;
				this._humidityPreviewData.YFactor = 1.0f;
				this._humidityPreviewData.YPos = 400;
				this._humidityPreviewData.YCenterPos = 300;

				// A capture-mode chart starts with a single fixed label at 0 on the voltage axis.
				this._voltageAxis.Labels.Add(new AxisLabel(LabelType.Fixed, 0.0f));
			}
			else
			{
				this.PopulateFromDataSet();
				this.AutoScrollBars = true;
			}

			// Each axis step is multiplied by the document's slot-2 value for its meter. For
			// example, a voltage step of 5.0 with a slot value of 2 becomes 10.0.
			this._voltageAxis.Unit *= document.GetVValue(2);
			this._temperatureFAxis.Unit *= document.GetTValue(2);
			this._temperatureCAxis.Unit *= document.GetTValue(2);
			this._humidityAxis.Unit *= document.GetHValue(2);

			// Saved trim offsets are chart X values and are converted to axis label values here.
			// NaN marks a side that is not trimmed.
			this._timeDetailAxis.LowerTrim = 
				(this._document.IsLeftTrimmed == true) ? this._timeDetailAxis.LabelFromChart(this._document.TrimLeftOffset) : Single.NaN;
			this._timeDetailAxis.UpperTrim =
				(this._document.IsRightTrimmed == true) ? this._timeDetailAxis.LabelFromChart(this._document.TrimRightOffset) : Single.NaN;

			// The shared horizontal scale starts at 1/100. IncreaseSpeed, DecreaseSpeed, FitSpeed
			// and restored parameters change it later.
			this.Charts.XFactor = 1.0f / 100.0f;
			this.HAutoScroll = true;
			this._captureFlag = captureFlag;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Converts a chart-unit voltage to its axis label value and adds it as a Special label.
		/// CustomId tags the label's role: 0–2 form the low-point set and 3–5 the high-point set.
		/// UpdateChartAppearance recolours labels by these ranges, and Release uses them to detect
		/// existing reference labels.
		/// </summary>
		private void AddSpacialLabel(float labelValue, int customId, COLOR labelColor, COLOR lineColor)
		{
			labelValue = this._voltageAxis.LabelFromChart(labelValue);
			AxisLabel al = new AxisLabel(LabelType.Special, labelValue);
			al.CustomId = customId;
			al.LineColor = lineColor;
			al.ForeColor = labelColor;
			this._voltageAxis.Labels.Add(al);
		}

		/// <summary>
		/// Adds the three high-point reference labels with CustomIds 3–5. For VoltageGen they sit
		/// at mean − 3σ, mean and mean + 3σ of the high curve, so mean 100 and deviation 5 give 85,
		/// 100 and 115 chart units. For Decay they are the document's reset and cutoff voltages,
		/// added only when high points exist.
		/// </summary>
		private void AddAnalysisHighLabels()
		{
			COLOR labelColor = MainForm.GlobalProperties.HighPointsLabelColor;
			COLOR lineColor = MainForm.GlobalProperties.HighPointsLineColor;

			switch(this._document.Type)
			{
				case DocumentType.VoltageGen:
				{
					float avg;
					float dev = this._highData.CalculateDeviation(Single.NaN, Single.NaN, out avg);
					
					AddSpacialLabel(avg - (float)3 * dev, 3, labelColor, lineColor);
					AddSpacialLabel(avg                 , 4, labelColor, lineColor);
					AddSpacialLabel(avg + (float)3 * dev, 5, labelColor, lineColor);
				}
				break;
				case DocumentType.Decay:
				{
					if(this._highData.Count > 0)
					{
						AddSpacialLabel(this._document.ResetVoltage, 3, labelColor, lineColor);
						AddSpacialLabel(this._document.CutoffVoltage, 4, labelColor, lineColor);
					}
				}
				break;
			}
		}

		/// <summary>
		/// Mirrors AddAnalysisHighLabels for the low curve, using CustomIds 0–2. For Decay the
		/// reset and cutoff voltages are negated, so positive settings place these labels below
		/// zero.
		/// </summary>
		private void AddAnalysisLowLabels()
		{
			COLOR labelColor = MainForm.GlobalProperties.LowPointsLabelColor;
			COLOR lineColor = MainForm.GlobalProperties.LowPointsLineColor;

			switch(this._document.Type)
			{
				case DocumentType.VoltageGen:
				{
					float avg;
					float dev = this._lowData.CalculateDeviation(Single.NaN, Single.NaN, out avg);
					
					AddSpacialLabel(avg - (float)3 * dev, 0, labelColor, lineColor);
					AddSpacialLabel(avg                 , 1, labelColor, lineColor);
					AddSpacialLabel(avg + (float)3 * dev, 2, labelColor, lineColor);
				}
				break;
				case DocumentType.Decay:
				{
					if(this._lowData.Count > 0)
					{
						AddSpacialLabel(-this._document.ResetVoltage, 0, labelColor, lineColor);
						AddSpacialLabel(-this._document.CutoffVoltage, 1, labelColor, lineColor);
					}
				}
				break;
			}
		}

		/// <summary>
		/// Rebuilds the chart from the Meter and AnalysisPoint tables. Meter rows are split by type
		/// (1 voltage, 2 temperature, 3 humidity) into the main curves. AnalysisPoint rows are
		/// consumed in order and matched to voltage rows by equal X, so they must be in the same X
		/// order as the voltage rows; a row whose X never matches holds back every later row. Each
		/// match becomes an Extremum at that voltage point's index.
		/// </summary>
		private void PopulateFromDataSet()
		{
			GlobalProperties globProp = MainForm.GlobalProperties;

			ChartPoints voltPoints = this._voltageData;
			ChartPoints tempPoints = this._temperatureData;
			ChartPoints humdPoints = this._humidityData;
			ChartPoints highPoints = this._highData;
			ChartPoints lowPoints = this._lowData;

			// BeginUpdate and EndUpdate bracket the rebuild, so the chart redraws once at the end.
			this.BeginUpdate();

			DataRowCollection meterRows = this._dataSet.Tables["Meter"].Rows;
			DataRowCollection analysisPointRows = this._dataSet.Tables["AnalysisPoint"].Rows;

			// Extrema and the labels on both time axes are rebuilt from scratch. Points are
			// appended to the existing curves, so callers reset the curves first, as StopData
			// does.
			this.Extrema.Clear();
			this._timeAxis.Labels.Clear();
			this._timeDetailAxis.Labels.Clear();
			
			int pointIndex = 0;
			int pointCount = 0;

			// analysisRow is the next unmatched AnalysisPoint row, or null once every row is
			// consumed or the table is empty.
			DataRow analysisRow = (pointCount < analysisPointRows.Count) ? analysisPointRows[0] : null;
			
			foreach(DataRow row in meterRows)
			{
				// Columns 1–3 of a Meter row are the meter type, X and Y, the same layout
				// SavePoints writes.
				short meterType = (short)row[1];
				int x = (int)row[2];
				int y = (int)row[3];
				Point p = new Point(x, y);

				switch(meterType)
				{
					case 1: // voltage
					{
						voltPoints.Add(p);
						
						// pointIndex counts voltage rows only, so it is the index into
						// _voltageData. For example, voltage X values 0, 10, 20 and 30 with
						// analysis rows at X 10 and 30 give extrema at indexes 1 and 3.
						if(analysisRow != null && x == (int)analysisRow[2])
						{
							// Column 4 of an AnalysisPoint row is the maximum flag. The point is
							// copied into the high or low curve only for documents whose status is
							// Processed.
							bool highFlag = (bool)analysisRow[4];
							
							this.Extrema.Add(new Extremum(pointIndex, highFlag));
							
							if(this._document.Status == DocumentStatus.Processed)
							{
								if(highFlag == true)
								{
									highPoints.Add(p);
								}
								else
								{
									lowPoints.Add(p);
								}
							}
														
							++pointCount;
							analysisRow = (pointCount < analysisPointRows.Count) ? analysisPointRows[pointCount] : null;
						}
			
						++pointIndex;
					}
					break;
					case 2: // temperature
					{
						tempPoints.Add(p);
					}
					break;
					case 3: // humidity
					{
						humdPoints.Add(p);
					}
					break;
				}
			}
		
			// All curves are offset by the first voltage X, so drawing starts at the first sample.
			// Reading index 0 expects at least one voltage row.
			int startX = voltPoints[0].X;
		
			voltPoints.XPos = startX;
			tempPoints.XPos = startX;
			humdPoints.XPos = startX;
			highPoints.XPos = startX;
			lowPoints.XPos = startX;

			this.Charts.Add(voltPoints);
			this.Charts.Add(tempPoints);
			this.Charts.Add(humdPoints);
			this.Charts.Add(highPoints);
			this.Charts.Add(lowPoints);
					
			AxisLabel al = null;

			// Maximum labels go on the top time axis and minimum labels on the bottom axis, keyed
			// by voltage point index. UpdateChartAppearance relies on this split when it restyles
			// them.
			foreach(Extremum extremum in this.Extrema)
			{
				if(extremum.IsMaximum == true)
				{
					al = new AxisLabel(LabelType.Max, 0);
					al.ForeColor = globProp.HighPointsLabelColor;
					al.LineColor = globProp.HighPointsLineColor;
					al.Visible = globProp.HighPointsLabelVisible;

					this._timeAxis.Labels.Add(extremum.Index, al);
				}
				else
				{
					al = new AxisLabel(LabelType.Min, 0);
					al.ForeColor = globProp.LowPointsLabelColor;
					al.LineColor = globProp.LowPointsLineColor;
					al.Visible = globProp.LowPointsLabelVisible;
					this._timeDetailAxis.Labels.Add(extremum.Index, al);
				}
			}
			
			this.EndUpdate();
		}
	
		/// <summary>
		/// Returns whichever of the high and low curve extremes under limit has the larger
		/// magnitude, together with its offset. If only one curve yields a number, that one wins.
		/// With two numbers the larger absolute value wins and a tie goes to the low curve, so high
		/// 12 and low −15 return −15. When both are NaN, the low result (NaN) is returned.
		/// </summary>
		private float FindAbsoluteMaximum(float limit, out int offs)
		{
			int hOffs, lOffs;
			float hMax = this._highData.FindAbsoluteMaximum(Single.NaN, Single.NaN, limit, out hOffs);
			float lMax = this._lowData.FindAbsoluteMaximum(Single.NaN, Single.NaN, limit, out lOffs);

			if(Single.IsNaN(hMax) && !Single.IsNaN(lMax))
			{
				offs = lOffs;
				return lMax;
			}

			if(Single.IsNaN(lMax) && !Single.IsNaN(hMax))
			{
				offs = hOffs;
				return hMax;
			}

			if(Math.Abs(hMax) > Math.Abs(lMax))
			{
				offs = hOffs;
				return hMax;
			}

			offs = lOffs;
			return lMax;
		}

		/// <summary>
		/// Reads axis settings in exactly the order WriteAxisCollectionToStream writes them and
		/// applies them to the existing axes by position, so the stored count must not exceed the
		/// collection's size. Labels are appended, so labels already on an axis remain. A stored
		/// index below zero adds an unindexed label; any other index keys the label to that point.
		/// </summary>
		private void ReadAxisCollectionFromStream(Stream s, AxisCollection axes)
		{
			BinaryFormatter bfm = new BinaryFormatter();
			// The binder limits deserialized values to the primitive, string, Color and Point
			// types listed in ParameterBinder; any other type throws SerializationException.
			bfm.Binder = new ParameterBinder();

			int axCount = (int)bfm.Deserialize(s);

			for(int i = 0; i < axCount; ++i)
			{
				Axis ax = axes[i];

				ax.BackColor = (Color)bfm.Deserialize(s);
				ax.BaseNumber = (float)bfm.Deserialize(s);
				ax.ForeColor = (Color)bfm.Deserialize(s);
				ax.FormatStr = (string)bfm.Deserialize(s);
				ax.GridVisible = (bool)bfm.Deserialize(s);
				ax.LabelsVisible = (bool)bfm.Deserialize(s);
				ax.LowerTrim = (float)bfm.Deserialize(s);
				ax.MaxValue = (float)bfm.Deserialize(s);
				ax.MinValue = (float)bfm.Deserialize(s);
				ax.PixelsPerUnit = (int)bfm.Deserialize(s);
				ax.TrimColor = (Color)bfm.Deserialize(s);
				ax.Unit = (float)bfm.Deserialize(s);
				ax.UpperTrim = (float)bfm.Deserialize(s);
				ax.Visible = (bool)bfm.Deserialize(s);

				int labelCount = (int)bfm.Deserialize(s);

				for(int i1 = 0; i1 < labelCount; ++i1)
				{
					// The label type is stored as an int, because the binder admits no enum types.
					LabelType labelType = (LabelType)(int)bfm.Deserialize(s);
					float labelValue = (float)bfm.Deserialize(s);
					int labelIndex = (int)bfm.Deserialize(s);
					AxisLabel label = new AxisLabel(labelType, labelValue);

					label.CustomId = (int)bfm.Deserialize(s);
					label.ForeColor = (Color)bfm.Deserialize(s);
					label.LineColor = (Color)bfm.Deserialize(s);
					label.LineVisible = (bool)bfm.Deserialize(s);
					label.Visible = (bool)bfm.Deserialize(s);
					
					if(labelIndex < 0)
						ax.Labels.Add(label);
					else
						ax.Labels.Add(labelIndex, label);
				}
			}
		}

		/// <summary>
		/// Writes the axis count, then fourteen fields per axis and then its labels. When
		/// writeLabels is false, a label count of 0 is written, so the reader's layout stays the
		/// same.
		/// </summary>
		private void WriteAxisCollectionToStream(Stream s, AxisCollection axes, bool writeLabels)
		{
			BinaryFormatter bfm = new BinaryFormatter();

			bfm.Serialize(s, axes.Count);

			foreach(Axis ax in axes)
			{
				bfm.Serialize(s, ax.BackColor);
				bfm.Serialize(s, ax.BaseNumber);
				bfm.Serialize(s, ax.ForeColor);
				bfm.Serialize(s, ax.FormatStr);
				bfm.Serialize(s, ax.GridVisible);
				bfm.Serialize(s, ax.LabelsVisible);
				bfm.Serialize(s, ax.LowerTrim);
				bfm.Serialize(s, ax.MaxValue);
				bfm.Serialize(s, ax.MinValue);
				bfm.Serialize(s, ax.PixelsPerUnit);
				bfm.Serialize(s, ax.TrimColor);
				bfm.Serialize(s, ax.Unit);
				bfm.Serialize(s, ax.UpperTrim);
				bfm.Serialize(s, ax.Visible);

				if(writeLabels == false)
				{
					bfm.Serialize(s, 0);
					continue;
				}

				bfm.Serialize(s, ax.Labels.Count);

				foreach(AxisLabel label in ax.Labels)
				{
					// Each label writes eight fields in the order the reader expects. The label
					// type is written as an int to pass the binder on reading.
					bfm.Serialize(s, (int)label.LabelType);
					bfm.Serialize(s, label.Value);
					bfm.Serialize(s, label.Index);
					bfm.Serialize(s, label.CustomId);
					bfm.Serialize(s, label.ForeColor);
					bfm.Serialize(s, label.LineColor);
					bfm.Serialize(s, label.LineVisible);
					bfm.Serialize(s, label.Visible);
				}
			}
		}


		 
		/* Interface for external users */

		internal bool CaptureMeter(ref LoggerDataRecord[] data)
		{
			// Stores up to three logger records. A record with meterType > 0 goes to the curve at
			// _pageIndex + (low byte of meterType − 1); with _pageIndex 5, a temperature record of
			// type 2 lands in Charts[6], the temperature preview. Returns false as soon as the
			// target curve already holds 32768 points, skipping the remaining records. Any
			// exception is shown in a message box and the loop moves on to the next record.
			for(int i = 0; i < 3; ++i)
			{
				try
				{
					if(data[i].meterType > 0)
					{
						int meterIndex = ((int)data[i].meterType & 0xFF) - 1;
						int meterValue = data[i].meterValue;         

						 ChartPoints currentData = this.Charts[this._pageIndex + meterIndex];

						if(currentData.Count >= 32768)
							return false;

						// The record's time stamp becomes X and the raw meter value becomes Y;
						// each accepted value also goes to the current-measures dialog.
						currentData.Add(new Point((int)data[i].timeStamp, meterValue));

						MainForm.CurrentMeasuresDialog.SetCurrentMeasure(meterIndex, meterValue);
					}
				}
				catch(Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
			}

			return true;
		}

		/// <summary>
		/// Prepares a new capture run. With play true, samples go to the main curves, which are
		/// cleared, and scroll bars are hidden. With play false, samples go to the preview curves,
		/// and those are cleared too, which needs the preview curves created in capture mode.
		/// </summary>
		internal void StartData(bool play)
		{
			if(play == true)
			{
				this.BeginUpdate();
				this._pageIndex = 0;
				this.AutoScrollBars = false;
				this.HScrollBarVisible = false;
				this.VScrollBarVisible = false;

				this._voltageData.Reset();
				this._temperatureData.Reset();
				this._humidityData.Reset();
				this._highData.Reset();
				this._lowData.Reset();
				this.EndUpdate();
			}
			else
			{
				this.BeginUpdate();
				this._pageIndex = 5;

				this._voltageData.Reset();
				this._temperatureData.Reset();
				this._humidityData.Reset();
				this._highData.Reset();
				this._lowData.Reset();

				this._voltagePreviewData.Reset();
				this._temperaturePreviewData.Reset();
				this._humidityPreviewData.Reset();
				this.EndUpdate();
			}
		}

		/// <summary>
		/// Switches incoming samples from the preview curves to the main curves without clearing
		/// anything.
		/// </summary>
		internal void RecordData()
		{
			this._pageIndex = 0;
		}

		/// <summary>
		/// Leaves capture mode only when samples were going to the main curves. The live curves are
		/// cleared and the chart is rebuilt from the Meter and AnalysisPoint tables, so captured
		/// points not yet in the Meter table do not reappear. The preview curves are dropped and
		/// _captureFlag is cleared, so later calls skip the previews.
		/// </summary>
		internal void StopData()
		{
			if(this._pageIndex == 0)
			{
				this.BeginUpdate();
				this._captureFlag = false;

				this._voltageData.Reset();
				this._temperatureData.Reset();
				this._humidityData.Reset();

				this._voltagePreviewData = null;
				this._temperaturePreviewData = null;
				this._humidityPreviewData = null;

				this.Charts.Clear();
                
				this.PopulateFromDataSet();

				this.AutoScrollBars = true;
				this.EndUpdate();
			}
		}

		/// <summary>
		/// Restores display parameters in the order WriteParametersToStream wrote them. Curve
		/// values are read for each curve currently in Charts, so the chart must hold the same
		/// number of curves as when the stream was written: five outside capture mode, eight in it.
		/// </summary>
		internal void ReadParametersFromStream(Stream s)
		{
			BinaryFormatter bfm = new BinaryFormatter();
			bfm.Binder = new ParameterBinder();

			this.BeginUpdate();
			
			this.BackColor = (Color)bfm.Deserialize(s);
			this.ForeColor = (Color)bfm.Deserialize(s);
			this.ScrollPosition = (Point)bfm.Deserialize(s);
			this.Charts.XFactor = (float)bfm.Deserialize(s);
			this.Charts.YFactor = (float)bfm.Deserialize(s);

			foreach(ChartPoints cp in this.Charts)
			{
				cp.LineColor = (Color)bfm.Deserialize(s);
				// The line style is read as an int, because the binder admits no enum types.
				cp.LineStyle = (LineStyle)(int)bfm.Deserialize(s);
				cp.Visible = (bool)bfm.Deserialize(s);
				cp.XCenterPos = (int)bfm.Deserialize(s);
				cp.XFactor = (float)bfm.Deserialize(s);
				cp.XPos = (int)bfm.Deserialize(s);
				cp.YCenterPos = (int)bfm.Deserialize(s);
				cp.YFactor = (float)bfm.Deserialize(s);
				cp.YPos = (int)bfm.Deserialize(s);
			}

			// The axis collections follow in top, bottom, left, right order; the top and bottom
			// ones were written without labels.
			this.ReadAxisCollectionFromStream(s, this.TopAxes);
			this.ReadAxisCollectionFromStream(s, this.BottomAxes);
			this.ReadAxisCollectionFromStream(s, this.LeftAxes);
			this.ReadAxisCollectionFromStream(s, this.RightAxes);

			this.EndUpdate();
		}

		/// <summary>
		/// Writes control colours, scroll position and scales, then nine values per curve, then the
		/// four axis collections. Labels on the time axes are not written; PopulateFromDataSet and
		/// InsertAnalysisPoints rebuild them from the extrema.
		/// </summary>
		internal void WriteParametersToStream(Stream s)
		{
			BinaryFormatter bfm = new BinaryFormatter();

			bfm.Serialize(s, this.BackColor);
			bfm.Serialize(s, this.ForeColor);
			bfm.Serialize(s, this.ScrollPosition);
			bfm.Serialize(s, this.Charts.XFactor);
			bfm.Serialize(s, this.Charts.YFactor);

			foreach(ChartPoints cp in this.Charts)
			{
				bfm.Serialize(s, cp.LineColor);
				bfm.Serialize(s, (int)cp.LineStyle);
				bfm.Serialize(s, cp.Visible);
				bfm.Serialize(s, cp.XCenterPos);
				bfm.Serialize(s, cp.XFactor);
				bfm.Serialize(s, cp.XPos);
				bfm.Serialize(s, cp.YCenterPos);
				bfm.Serialize(s, cp.YFactor);
				bfm.Serialize(s, cp.YPos);
			}

			this.WriteAxisCollectionToStream(s, this.TopAxes, false);
			this.WriteAxisCollectionToStream(s, this.BottomAxes, false);
			this.WriteAxisCollectionToStream(s, this.LeftAxes, true);
			this.WriteAxisCollectionToStream(s, this.RightAxes, true);
		}

		/* Redefined method from base clas */
		protected override void OnEndTracking(EndTrackingEventArgs e)
		{
			// Finds the first voltage point after the release point; a negative index means none
			// was found. In trim mode MainForm receives that point's X, or NaN when there is none;
			// in peak mode it receives the index. Both calls also pass whether tracking was
			// cancelled. Both modes are cleared before the base handler runs.
			int index = this._voltageData.IndexFromPoint(e.TrackingPoint, SearchDirection.FindFirstAfter, -1);

			if(this._trimMode == true)
			{
				MainForm.OnTrimAction(
					e.Cancelled,
					this._trimLeft,
					(index >= 0) ? this._voltageData[index].X : Single.NaN);
			}
			else if(this._peakMode == true)
			{
				MainForm.OnPeakAction(e.Cancelled, index);
			}

			this._trimMode = false;
			this._peakMode = false;
			
			base.OnEndTracking (e);
		}


		/// <summary>
		/// Rewrites the Meter table from the three curves, tagging every row with the test id from
		/// the first TestHeader row. It then rewrites the AnalysisPoint table from Extrema, storing
		/// each extremum's voltage X, Y and maximum flag. PopulateFromDataSet reads these same
		/// columns back and matches analysis rows to voltage rows by X.
		/// </summary>
		public void SavePoints()
		{
			DataTable testHeader = this._dataSet.Tables["TestHeader"];
			int testId = (int)testHeader.Rows[0][0];
			DataTable meter = this._dataSet.Tables["Meter"];

			// Existing rows are cleared first, so repeated saves do not duplicate points.
			meter.Rows.Clear();

			for(int i = 0, n = this._voltageData.Count; i < n; ++i)
			{
				DataRow newMeasure = meter.NewRow();
				newMeasure[0] = testId;
				newMeasure[1] = (short)MeterType.Voltage;
				newMeasure[2] = this._voltageData[i].X;
				newMeasure[3] = this._voltageData[i].Y;

				meter.Rows.Add(newMeasure);
			}

			for(int i = 0, n = this._temperatureData.Count; i < n; ++i)
			{
				DataRow newMeasure = meter.NewRow();
				newMeasure[0] = testId;
				newMeasure[1] = (short)MeterType.Temperature;
				newMeasure[2] = this._temperatureData[i].X;
				newMeasure[3] = this._temperatureData[i].Y;

				meter.Rows.Add(newMeasure);
			}

			for(int i = 0, n = this._humidityData.Count; i < n; ++i)
			{
				DataRow newMeasure = meter.NewRow();
				newMeasure[0] = testId;
				newMeasure[1] = (short)MeterType.Humidity;
				newMeasure[2] = this._humidityData[i].X;
				newMeasure[3] = this._humidityData[i].Y;

				meter.Rows.Add(newMeasure);
			}

			DataTable analysisPoint = this._dataSet.Tables["AnalysisPoint"];
			analysisPoint.Rows.Clear();

			foreach(Extremum extremum in this.Extrema)
			{
				int index = extremum.Index;

				DataRow newAnalysis = analysisPoint.NewRow();

				newAnalysis[0] = testId;
				newAnalysis[1] = (short)MeterType.Voltage;
				newAnalysis[2] = this._voltageData[index].X;
				newAnalysis[3] = this._voltageData[index].Y;
				newAnalysis[4] = extremum.IsMaximum;

				analysisPoint.Rows.Add(newAnalysis);
			}
		}

		/// <summary>
		/// Lets the user edit one axis's labels in the label editor dialog. Special labels are set
		/// aside and appended after the edited set, so the editor replaces only the non-special
		/// labels. The editor allows special labels unless the document is Incomplete. Returns true
		/// only when the dialog is accepted; an unknown location leaves ax null and returns false.
		/// </summary>
		public bool EditAxisLabels(AxisLocation location, int index, string editorTitle, MeterProperties mProp)
		{
			Axis ax = null;

			switch(location)
			{
				case AxisLocation.Left:
					ax = this.LeftAxes[index];
					break;
				case AxisLocation.Top:
					ax = this.TopAxes[index];
					break;
				case AxisLocation.Right:
					ax = this.RightAxes[index];
					break;
				case AxisLocation.Bottom:
					ax = this.BottomAxes[index];
					break;
			}

			if(ax != null)
			{
				MainForm.LabelEditorDialog.EnableSpecialLabels = !(this._document.Status == DocumentStatus.Incomplete);

				MainForm.LabelEditorDialog.Axis = ax;
				// The editor receives the bottom axis trim bounds converted to chart units.
				MainForm.LabelEditorDialog.FromValue = this._timeDetailAxis.ChartFromLabel(this._timeDetailAxis.LowerTrim);
				MainForm.LabelEditorDialog.ToValue = this._timeDetailAxis.ChartFromLabel(this._timeDetailAxis.UpperTrim);
				MainForm.LabelEditorDialog.MeterProperties = mProp;
				MainForm.LabelEditorDialog.FormTitle = editorTitle;

				if(MainForm.LabelEditorDialog.ShowDialog() == DialogResult.OK)
				{
					this.BeginUpdate();

					ArrayList specialLabels = new ArrayList();

					// save the special labels
					foreach(AxisLabel al in ax.Labels)
					{
						if(al.LabelType == LabelType.Special)
							specialLabels.Add(al);
					}

					// clear the labels
					ax.Labels.Clear();

					// add the labels from editor labels
					foreach(EditorLabel el in MainForm.LabelEditorDialog.EditorLabels)
					{
						// Fixed labels use the parameterless constructor. Every label then takes
						// its value, colours, visibility and CustomId from the editor entry.
						AxisLabel newLabel = (el.LabelType == LabelType.Fixed) ? new AxisLabel() : new AxisLabel(el.LabelType, el.Value);

						newLabel.Value = el.Value;
						newLabel.ForeColor = el.LabelColor;
						newLabel.LineColor = el.LineColor;
						newLabel.Visible = el.LabelVisible;
						newLabel.LineVisible = el.LineVisible;
						newLabel.CustomId = el.CustomId;
						ax.Labels.Add(newLabel);
					}

					// return the special labels
					foreach(AxisLabel al in specialLabels)
						ax.Labels.Add(al);

					this.EndUpdate();

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Works the other way round from EditAxisLabels, on the voltage axis: the analysis editor
		/// replaces the special labels, and all other labels are kept and appended after them. For
		/// VoltageGen the editor gets the high and low curves; for Decay it gets the reset and
		/// cutoff voltages.
		/// </summary>
		public bool EditAnalysisLabels(GlobalProperties gProp)
		{
			Axis ax = this._voltageAxis;

			switch(this._document.Type)
			{
				case DocumentType.VoltageGen:
					MainForm.AnalysisLabelEditorDialog.HighData = this._highData;
					MainForm.AnalysisLabelEditorDialog.LowData = this._lowData;
					break;
				case DocumentType.Decay:
					MainForm.AnalysisLabelEditorDialog.ResetValue = this._document.ResetVoltage;
					MainForm.AnalysisLabelEditorDialog.CutoffValue = this._document.CutoffVoltage;
					break;
			}
			
			MainForm.AnalysisLabelEditorDialog.Type = this._document.Type;
			MainForm.AnalysisLabelEditorDialog.Axis = ax;
			

			if(MainForm.AnalysisLabelEditorDialog.ShowDialog() == DialogResult.OK)
			{
				this.BeginUpdate();

				ArrayList otherLabels = new ArrayList();

				// save the other labels
				foreach(AxisLabel al in ax.Labels)
				{
					if(al.LabelType != LabelType.Special)
					{
						otherLabels.Add(al);
					}
				}

				// NaN means no special label has been seen yet, so the first special label sets
				// both values. Values 3, −2 and 7 give max 7 and min −2, which become the print
				// fit range. Without special labels, the fit range is left unchanged.
				float maxValue = Single.NaN;
				float minValue = Single.NaN;

				// clear the labels
				ax.Labels.Clear();

				// add the labels from editor labels
				foreach(EditorLabel el in MainForm.AnalysisLabelEditorDialog.EditorLabels)
				{
					AxisLabel newLabel = (el.LabelType == LabelType.Fixed) ? new AxisLabel() : new AxisLabel(el.LabelType, el.Value);

					newLabel.Value = el.Value;
					newLabel.ForeColor = el.LabelColor;
					newLabel.LineColor = el.LineColor;
					newLabel.Visible = el.LabelVisible;
					newLabel.LineVisible = el.LineVisible;
					newLabel.CustomId = el.CustomId;

					if(el.LabelType == LabelType.Special)
					{
						if(Single.IsNaN(maxValue) || Single.IsNaN(maxValue) == false && el.Value > maxValue)
							maxValue = el.Value;

						if(Single.IsNaN(minValue) || Single.IsNaN(minValue) == false && el.Value < minValue)
							minValue = el.Value;
					}

					ax.Labels.Add(newLabel);
				}

				// Update Voltage Fit Parameters from custom labels
				if(Single.IsNaN(maxValue) == false)
					this._document.DocPrintOptions.VoltageFitParams.Max = maxValue;

				if(Single.IsNaN(minValue) == false)
					this._document.DocPrintOptions.VoltageFitParams.Min = minValue;
				
				// return the other labels
				foreach(AxisLabel al in otherLabels)
					ax.Labels.Add(al);

				this.EndUpdate();

				return true;
			}

			return false;
		}

		/// <summary>
		/// Rederives axis pixel spacing from the document's slot-2 scale values, rounded to whole
		/// pixels. For example, temperaturePPUnit 50 with a slot value of 2 gives 25 pixels per
		/// unit.
		/// </summary>
		public void DeviceControl()
		{
			DocumentHolder document = this._document;

			this.BeginUpdate();

			this._voltageAxis.PixelsPerUnit = (int)Math.Round(voltageUnit / document.GetVValue(2), 0);
			this._temperatureFAxis.PixelsPerUnit = (int)Math.Round(temperaturePPUnit / document.GetTValue(2), 0);
			this._temperatureCAxis.PixelsPerUnit = (int)Math.Round(temperaturePPUnit / document.GetTValue(2), 0);
			this._humidityAxis.PixelsPerUnit = (int)Math.Round(humidityPPUnit / document.GetHValue(2), 0);

			this.EndUpdate();
		}

		/// <summary>
		/// Applies a new set of appearance properties, expected in the order global, voltage,
		/// temperature, humidity. Extremum labels are restyled by axis: every top-axis label takes
		/// the high-point style and every bottom-axis label the low-point style. When schemeChanged
		/// is set, existing labels are recoloured as well, with voltage Special labels coloured by
		/// CustomId range (0–2 low, 3–5 high). The other labels take their meter's label colours.
		/// </summary>
		public void UpdateChartAppearance(PropertyObject[] propertyObjects, bool schemeChanged)
		{
			GlobalProperties globalProp = (GlobalProperties)propertyObjects[0];
			MeterProperties voltageProp = (MeterProperties)propertyObjects[1];
			MeterProperties temperatureProp = (MeterProperties)propertyObjects[2];
			MeterProperties humidityProp = (MeterProperties)propertyObjects[3];

			this.BeginUpdate();

			this.BackColor = globalProp.BackgroundColor;
			this._timeAxis.ForeColor = globalProp.TopAxisColor;
			this._timeDetailAxis.GridVisible = globalProp.GridVisible;
			this._timeDetailAxis.ForeColor = globalProp.BottomAxisColor;
			this._timeDetailAxis.TrimColor = globalProp.TrimColor;

			foreach(AxisLabel al in this._timeAxis.Labels)
			{
				al.ForeColor = globalProp.HighPointsLabelColor;
				al.LineColor = globalProp.HighPointsLineColor;
				al.Visible = globalProp.HighPointsLabelVisible;
			}
			
			foreach(AxisLabel al in this._timeDetailAxis.Labels)
			{
				al.ForeColor = globalProp.LowPointsLabelColor;
				al.LineColor = globalProp.LowPointsLineColor;
				al.Visible = globalProp.LowPointsLabelVisible;
			}
			
			if(schemeChanged)
			{
				foreach(AxisLabel al in this._voltageAxis.Labels)
				{
					switch(al.LabelType)
					{
						case LabelType.Special:
						{
							if(al.CustomId >= 0 && al.CustomId < 3)
							{
								al.ForeColor = MainForm.GlobalProperties.LowPointsLabelColor;
								al.LineColor = MainForm.GlobalProperties.LowPointsLineColor;
							}
							else if(al.CustomId >= 3 && al.CustomId < 6)
							{
								al.ForeColor = MainForm.GlobalProperties.HighPointsLabelColor;
								al.LineColor = MainForm.GlobalProperties.HighPointsLineColor;
							}
						}
						break;
						default:
						{
							al.ForeColor = MainForm.VoltageProperties.LabelColor;
							al.LineColor = MainForm.VoltageProperties.LabelLineColor;
						}
						break;
					}
				}

				foreach(AxisLabel al in this._humidityAxis.Labels)
				{
					al.ForeColor = MainForm.HumidityProperties.LabelColor;
					al.LineColor = MainForm.HumidityProperties.LabelLineColor;
				}

				foreach(AxisLabel al in this._temperatureCAxis.Labels)
				{
					al.ForeColor = MainForm.TemperatureProperties.LabelColor;
					al.LineColor = MainForm.TemperatureProperties.LabelLineColor;
				}

				foreach(AxisLabel al in this._temperatureFAxis.Labels)
				{
					al.ForeColor = MainForm.TemperatureProperties.LabelColor;
					al.LineColor = MainForm.TemperatureProperties.LabelLineColor;
				}
			}

			// Axis colours, grid and label visibility, curve styles and description colours follow
			// the new properties whether or not the scheme changed.
			this._voltageAxis.ForeColor = voltageProp.AxisColor;
			this._voltageAxis.GridVisible = voltageProp.GridVisible;
			this._voltageAxis.LabelsVisible = voltageProp.LabelsVisible;
			
			this._humidityAxis.ForeColor = humidityProp.AxisColor;
			this._humidityAxis.GridVisible = humidityProp.GridVisible;
			this._humidityAxis.LabelsVisible = humidityProp.LabelsVisible;
			
			this._temperatureFAxis.ForeColor = temperatureProp.AxisColor;
			this._temperatureFAxis.GridVisible = temperatureProp.GridVisible;
			this._temperatureFAxis.LabelsVisible = temperatureProp.LabelsVisible;
			
			this._temperatureCAxis.ForeColor = temperatureProp.AxisColor;
			this._temperatureCAxis.LabelsVisible = temperatureProp.LabelsVisible;

			bool showF = ((globalProp.TempAxesVisibility & TempAxesVisibility.Fahrenheit) != 0);
			bool showC = ((globalProp.TempAxesVisibility & TempAxesVisibility.Celsius) != 0);
			
			// The temperature axes follow the Fahrenheit and Celsius flags only while temperature
			// is shown. With F visible and only the Celsius flag set, F hides and C shows; axes
			// that are both hidden stay hidden.
			bool showT = this._temperatureFAxis.Visible || this._temperatureCAxis.Visible;

			this._temperatureFAxis.Visible = showT ? showF : false;
			this._temperatureCAxis.Visible = showT ? showC : false;

			this._voltageData.LineColor = voltageProp.CaptureLineColor;
			this._voltageData.LineStyle = voltageProp.CaptureLineStyle;

			this._temperatureData.LineColor = temperatureProp.CaptureLineColor;
			this._temperatureData.LineStyle = temperatureProp.CaptureLineStyle;

			this._humidityData.LineColor = humidityProp.CaptureLineColor;
			this._humidityData.LineStyle = humidityProp.CaptureLineStyle;

			this._highData.LineColor = globalProp.HighPointsColor;
			this._lowData.LineColor = globalProp.LowPointsColor;

			// Preview curves exist only in capture mode.
			if(this._captureFlag == true)
			{
				this._voltagePreviewData.LineColor = voltageProp.PreviewLineColor;
				this._voltagePreviewData.LineStyle = voltageProp.PreviewLineStyle;

				this._temperaturePreviewData.LineColor = temperatureProp.PreviewLineColor;
				this._temperaturePreviewData.LineStyle = temperatureProp.PreviewLineStyle;

				this._humidityPreviewData.LineColor = humidityProp.PreviewLineColor;
				this._humidityPreviewData.LineStyle = humidityProp.PreviewLineStyle;
			}

			this._timeAxisDesc.ForeColor = globalProp.BottomAxisColor;
			this._voltageAxisDesc.ForeColor = voltageProp.AxisColor;
			this._temperatureCAxisDesc.ForeColor = temperatureProp.AxisColor;
			this._temperatureFAxisDesc.ForeColor = temperatureProp.AxisColor;
			this._humidityAxisDesc.ForeColor = humidityProp.AxisColor;

			this.EndUpdate();
		}

		/* Zooming */

		public void IncreaseSpeed()
		{
			// Scales the shared horizontal factor by 1.1. DecreaseSpeed divides by the same
			// factor, so the two cancel: 1.0 → 1.1 → 1.0.
			this.Charts.XFactor *= 1.1f;			
		}

		public void DecreaseSpeed()
		{
			this.Charts.XFactor /= 1.1f;
		}

		/// <summary>
		/// Grows a curve's vertical scale by 1.2, so 1.0 → 1.2 → 1.44. The new scale is copied to
		/// the preview curve at index+5 in capture mode and, for voltage (index 0), to the high and
		/// low curves. index is 0–2 for voltage, temperature and humidity.
		/// </summary>
		public void IncreaseYFactor(int index)
		{
			ChartPoints ch = this.Charts[index];
			float factor = (ch.YFactor *= 1.2f);

			this.BeginUpdate();

			this.Charts[index].YFactor = factor;

			if(this._captureFlag == true)
				this.Charts[index + 5].YFactor = factor;

			if(index == 0)
			{
				this._highData.YFactor = factor;
				this._lowData.YFactor = factor;
			}

			this.EndUpdate();
		}

		/// <summary>
		/// Does the opposite of IncreaseYFactor, dividing by 1.2, with the same copying to the
		/// preview and extremum curves.
		/// </summary>
		public void DecreaseYFactor(int index)
		{
			ChartPoints ch = this.Charts[index];
			float factor = (ch.YFactor /= 1.2f);

			this.BeginUpdate();

			this.Charts[index].YFactor = factor;

			if(this._captureFlag == true)
				this.Charts[index + 5].YFactor = factor;

			if(index == 0)
			{
				this._highData.YFactor = factor;
				this._lowData.YFactor = factor;
			}

			this.EndUpdate();
		}

		/* Moving */

		public void IncreaseYPos(int index)
		{
			// Lowers the curve's vertical centre value by 10, so 200 becomes 190. The same centre
			// goes to its preview curve and, for voltage, to the high and low curves, so the
			// markers stay on the trace.
			int pos = this.Charts[index].YCenterPos - 10;

			this.BeginUpdate();
			this.Charts[index].YCenterPos = pos;

			if(this._captureFlag == true)
				this.Charts[index + 5].YCenterPos = pos;

			if(index == 0)
			{
				this._highData.YCenterPos = pos;
				this._lowData.YCenterPos = pos;
			}

			this.EndUpdate();
		}

		public void DecreaseYPos(int index)
		{
			// Counterpart of IncreaseYPos: adds 10 to the centre and copies it the same way.
			int pos = this.Charts[index].YCenterPos + 10;

			this.BeginUpdate();
			this.Charts[index].YCenterPos = pos;

			if(this._captureFlag == true)
				this.Charts[index + 5].YCenterPos = pos;

			if(index == 0)
			{
				this._highData.YCenterPos = pos;
				this._lowData.YCenterPos = pos;
			}

			this.EndUpdate();
		}

		/* Fitting */

		public void FitMeterCentered(int index, int lowMargin, int highMargin, float range)
		{
			// Fits a meter axis to a range symmetric about its BaseNumber. With range NaN, the
			// half-width d is the largest absolute Y of the curve and its preview, converted to
			// label units: YMax 300 and YMin −450 on the voltage axis (base 0) fit −d..+d, with d
			// the label value of 450. With a given range, d = |range − base|, so humidity base 40
			// and range 100 fit −20..100. Returns early only when range is NaN and both curves are
			// empty.
			int len1 = this.Charts[index].Count;
			int len2 = this._captureFlag ? this.Charts[index + 5].Count : 0;

			if(Single.IsNaN(range) && len1 <= 0 && len2 <= 0)
				return;

			Axis ax = null;
					
			// index 0 selects voltage (LeftAxes[0]), 1 Fahrenheit (RightAxes[0]) and 2 humidity
			// (LeftAxes[1]); any other value leaves ax null.
			switch(index)
			{
				case 0:
					ax = this.LeftAxes[0];
					break;
				case 1:
					ax = this.RightAxes[0];
					break;
				case 2:
					ax = this.LeftAxes[1];
					break;
			}

			float d = 0;
			float t = 0.0f;
			
			t = ax.BaseNumber;

			if(Single.IsNaN(range))
			{
				// int.MinValue marks an empty curve, so Math.Max picks the populated one.
				int val1 = int.MinValue;
				int val2 = int.MinValue;

				if(len1 > 0)
				{
					ChartPoints ch = this.Charts[index];
					val1 = Math.Max(Math.Abs(ch.YMax), Math.Abs(ch.YMin));
				}

				if(len2 > 0)
				{
					ChartPoints ch = this.Charts[index + 5];
					val2 = Math.Max(Math.Abs(ch.YMax), Math.Abs(ch.YMin));
				}

				d = Math.Abs(ax.LabelFromChart(Math.Max(val1, val2)) - t);
			}
			else
			{
				d = Math.Abs(range - t);
			}

			this.BeginUpdate();

			FitParams fp = new FitParams(FitOption.Free, t-d, t+d, lowMargin, highMargin);
			ax.Fit(ref fp, this.ChartDisplayRect.Width, this.ChartDisplayRect.Height);

			// After Fit, the main curve's centre and factor are copied to its preview and, for
			// voltage, to the high and low curves.
			int yCenter = this.Charts[index].YCenterPos;
			float yFactor = this.Charts[index].YFactor;
			
			if(this._captureFlag == true)
			{
				this.Charts[index + 5].YCenterPos = yCenter;
				this.Charts[index + 5].YFactor = yFactor;
			}

			if(index == 0)
			{
				this._highData.YCenterPos = yCenter;
				this._highData.YFactor = yFactor;
				this._lowData.YCenterPos = yCenter;
				this._lowData.YFactor = yFactor;
			}

			this.EndUpdate();
		}

		/// <summary>
		/// Fits a meter axis between the lowest and highest Y of the curve and its preview. A curve
		/// counts only if it has at least two points, and the method returns when neither has. The
		/// int.MaxValue and int.MinValue sentinels let Math.Min and Math.Max ignore an unused
		/// curve, so a curve spanning 10..80 with a one-point preview fits 10..80, converted to
		/// label units.
		/// </summary>
		public void FitMeter(int index, int lowMargin, int highMargin)
		{
			int len1 = this.Charts[index].Count;
			int len2 = this._captureFlag ? this.Charts[index + 5].Count : 0;

			if(len1 <= 1 && len2 <= 1)
				return;

			Axis ax = null;
					
			switch(index)
			{
				case 0:
					ax = this.LeftAxes[0];
					break;
				case 1:
					ax = this.RightAxes[0];
					break;
				case 2:
					ax = this.LeftAxes[1];
					break;
			}
					
			int min1 = int.MaxValue;
			int max1 = int.MinValue;
			int min2 = int.MaxValue;
			int max2 = int.MinValue;

			if(len1 > 1)
			{
				ChartPoints ch = this.Charts[index];
				min1 = ch.YMin;
				max1 = ch.YMax;
			}

			if(len2 > 1)
			{
				ChartPoints ch = this.Charts[index + 5];
				min2 = ch.YMin;
				max2 = ch.YMax;
			}

			float fMin = ax.LabelFromChart(Math.Min(min1, min2));
			float fMax = ax.LabelFromChart(Math.Max(max1, max2));

			this.BeginUpdate();

			FitParams fp = new FitParams(FitOption.Free, fMin, fMax, lowMargin, highMargin);
			ax.Fit(ref fp, this.ChartDisplayRect.Width, this.ChartDisplayRect.Height);

			int yCenter = this.Charts[index].YCenterPos;
			float yFactor = this.Charts[index].YFactor;
			
			if(this._captureFlag == true)
			{
				this.Charts[index + 5].YCenterPos = yCenter;
				this.Charts[index + 5].YFactor = yFactor;
			}

			if(index == 0)
			{
				this._highData.YCenterPos = yCenter;
				this._highData.YFactor = yFactor;
				this._lowData.YCenterPos = yCenter;
				this._lowData.YFactor = yFactor;
			}

			this.EndUpdate();
		}

		public void FitSpeed()
		{
			// Fits the bottom time axis to the display width less one pixel. The first curve's
			// resulting horizontal factor then becomes the shared factor for all curves.
			Axis tAxis = this.BottomAxes[0];

			this.BeginUpdate();
			FitParams fp = new FitParams(FitOption.Extent, 0.0f, 0.0f, 0, 0);
			tAxis.Fit(ref fp, this.ChartDisplayRect.Width - 1, this.ChartDisplayRect.Height);
			
			float xFactor = this.Charts[0].XFactor;
			
			this.Charts.XFactor = xFactor;

			this.EndUpdate();
		}

		/* Showing/hiding */

		public void ShowVoltage(bool show)
		{
			// Shows or hides voltage together with its extremum curves, its preview curve and its
			// axis. Hiding also turns the voltage grid off, and showing does not turn it back on.
			this.BeginUpdate();

			this._voltageData.Visible = show;
			this._highData.Visible = show;
			this._lowData.Visible = show;

			if(this._captureFlag)
				this._voltagePreviewData.Visible = show;

			this._voltageAxis.Visible = show;

			if(show == false)
				this._voltageAxis.GridVisible = false;

			this.EndUpdate();
		}

		/// <summary>
		/// Each temperature axis follows its global flag: showing with only the Fahrenheit flag set
		/// shows just the F axis. Hiding turns off the Fahrenheit grid.
		/// </summary>
		public void ShowTemperature(bool show)
		{
			GlobalProperties gProp = MainForm.GlobalProperties;
	
			this.BeginUpdate();

			TempAxesVisibility tav = gProp.TempAxesVisibility;
			bool showF = ((tav & TempAxesVisibility.Fahrenheit) != 0);
			bool showC = ((tav & TempAxesVisibility.Celsius) != 0);

			this._temperatureData.Visible = show;
			
			if(this._captureFlag)
				this._temperaturePreviewData.Visible = show;

			this._temperatureFAxis.Visible = show ? showF : false;
			this._temperatureCAxis.Visible = show ? showC : false;

			if(show == false)
				this._temperatureFAxis.GridVisible = false;

			this.EndUpdate();
		}

		public void ShowHumidity(bool show)
		{
			// Same pattern for humidity, including the preview curve and clearing the grid when
			// hidden.
			this.BeginUpdate();

			this._humidityData.Visible = show;

			if(this._captureFlag)
				this._humidityPreviewData.Visible = show;

			this._humidityAxis.Visible = show;
		
			if(show == false)
				this._humidityAxis.GridVisible = false;

			this.EndUpdate();
		}

		public void ShowVerticalGrid(bool show)
		{
			this._timeDetailAxis.GridVisible = show;
		}

		public bool IsVerticalGridVisible()
		{
			return this._timeDetailAxis.GridVisible;
		}

		/// <summary>
		/// index is 1-based here: 1 voltage, 2 Fahrenheit temperature, 3 humidity. Other values are
		/// ignored, and IsHorizontalGridVisible returns false for them.
		/// </summary>
		public void ShowHorizontalGrid(int index, bool show)
		{
			switch(index)
			{
				case 1:
					this._voltageAxis.GridVisible = show;
					break;
				case 2:
					this._temperatureFAxis.GridVisible = show;
					break;
				case 3:
					this._humidityAxis.GridVisible = show;
					break;
			}
		}

		public bool IsHorizontalGridVisible(int index)
		{
			switch(index)
			{
				case 1:
					return this._voltageAxis.GridVisible;
				case 2:
					return this._temperatureFAxis.GridVisible;
				case 3:
					return this._humidityAxis.GridVisible;
			}
			return false;
		}

		/* Trimming */

		public void StartTrim(bool trimLeft)
		{
			// Begins a tracking gesture for trimming, and all six axes start tracking at the
			// returned point. OnEndTracking later reports the chosen X to MainForm, with trimLeft
			// saying which side.
			Point p;

			if(this.StartTracking(true, true, out p) == true)
			{
				this._voltageAxis.StartTracking(p);
				this._temperatureFAxis.StartTracking(p);
				this._temperatureCAxis.StartTracking(p);
				this._humidityAxis.StartTracking(p);
				this._timeAxis.StartTracking(p);
				this._timeDetailAxis.StartTracking(p);
				this._trimMode = true;
				this._trimLeft = trimLeft;
			}
		}
	
		/// <summary>
		/// Sets one trim bound on the bottom axis from a chart X offset, after cancelling the
		/// special labels.
		/// </summary>
		public void TrimAction(bool trimLeft, float offset)
		{
			this.BeginUpdate();

			this.CancelSpecialLabels();

			if(trimLeft)
				this._timeDetailAxis.LowerTrim = this._timeDetailAxis.LabelFromChart(offset);
			else
				this._timeDetailAxis.UpperTrim = this._timeDetailAxis.LabelFromChart(offset);

			this.EndUpdate();
		}

		/// <summary>
		/// Resets one trim bound to NaN, again cancelling the special labels first.
		/// </summary>
		public void UndoTrim(bool trimLeft)
		{
			this.BeginUpdate();

			this.CancelSpecialLabels();

			if(trimLeft)
				this._timeDetailAxis.LowerTrim = Single.NaN;
			else
				this._timeDetailAxis.UpperTrim = Single.NaN;
					
			this.EndUpdate();
		}

		/* Analysis Points */

		public void InsertAnalysisPoints(ExtremumCollection extrema)
		{
			// Replaces the extremum labels with ones built from extrema, putting maxima on the top
			// axis and minima on the bottom axis, keyed by point index. extrema is then adopted as
			// the shared collection. Duplicates are disallowed only after the labels are built.
			GlobalProperties gProp = MainForm.GlobalProperties;
			
			this.BeginUpdate();

			this._timeAxis.Labels.Clear();
			this._timeDetailAxis.Labels.Clear();

			foreach(Extremum extremum in extrema)
			{
				AxisLabel al = null;

				if(extremum.IsMaximum)
				{
					al = new AxisLabel(LabelType.Max, 0);
					al.ForeColor = gProp.HighPointsLabelColor;
					al.LineColor = gProp.HighPointsLineColor;
					al.Visible = gProp.HighPointsLabelVisible;
					this._timeAxis.Labels.Add(extremum.Index, al);
				}
				else
				{
					al = new AxisLabel(LabelType.Min, 0);
					al.ForeColor = gProp.LowPointsLabelColor;
					al.LineColor = gProp.LowPointsLineColor;
					al.Visible = gProp.LowPointsLabelVisible;
					this._timeDetailAxis.Labels.Add(extremum.Index, al);
				}
			}

			this.EndUpdate();
			
			this._extrema = extrema;
			this._extrema.DuplicatesAllowed = false;
		}

		
		/// <summary>
		/// Drops the extrema and their labels and empties the high and low curves. The next Extrema
		/// access creates a fresh, empty collection.
		/// </summary>
		public void RemoveAnalysisPoints()
		{
			this.BeginUpdate();

			this._extrema = null;
			this._timeAxis.Labels.Clear();
			this._timeDetailAxis.Labels.Clear();
			this._highData.Reset();
			this._lowData.Reset();

			this.EndUpdate();
		}

		/// <summary>
		/// Creates the collection on first use, bound to the voltage curve, with duplicates
		/// disallowed.
		/// </summary>
		internal ExtremumCollection Extrema
		{
			get 
			{
				if(this._extrema == null)
				{
					this._extrema = new ExtremumCollection(this._voltageData);
					this._extrema.DuplicatesAllowed = false;
				}

				return this._extrema;
			}
		}
		
		/// <summary>
		/// Starts tracking for adding a maximum or minimum; only the voltage and top time axes
		/// track. PeakAction later receives the curve index that OnEndTracking found.
		/// </summary>
		public void AddPeak(bool isMaximum)
		{
			Point p;

			if(this.StartTracking(true, true, out p) == true)
			{
				this._voltageAxis.StartTracking(p);
				this._timeAxis.StartTracking(p);
				this._peakMode = true;
				this._addMinimumMode = !isMaximum;
				this._addMaximumMode = isMaximum;
				this._removeMode = false;
			}
		}

		/// <summary>
		/// Starts tracking for removing an extremum, without axis tracking.
		/// </summary>
		public void RemovePeak()
		{
			Point p;

			if(this.StartTracking(true, false, out p) == true)
			{
				this._peakMode = true;
				this._addMinimumMode = false;
				this._addMaximumMode = false;
				this._removeMode = true;
			}
		}

		/// <summary>
		/// Applies the pending add or remove to a voltage curve index; a negative index does
		/// nothing. Adding for VoltageGen snaps the index to the nearest peak of the requested kind
		/// and adds one extremum and one label. Adding for Decay snaps to the reset value, finds a
		/// start and an end point from the reset and cutoff voltages, and adds both as a pair.
		/// Because of this pairing, Release later reads the high and low curves as start/end pairs.
		/// </summary>
		public void PeakAction(int index)
		{
			DocumentHolder document = this._document;

			if(this._addMinimumMode == true || this._addMaximumMode == true)
			{
				if(index >= 0)
				{
					GlobalProperties gProp = MainForm.GlobalProperties;

					switch(document.Type)
					{
						case DocumentType.VoltageGen:
						{
							index = Extrema.SnapIndexToPeak(index, this._addMaximumMode);
							this.Extrema.Add(new Extremum(index, this._addMaximumMode));
						
							AxisLabel al = null;
						
							if(this._addMaximumMode == true)
							{
								al = new AxisLabel(LabelType.Max, 0);
								al.ForeColor = gProp.HighPointsLabelColor;
								al.LineColor = gProp.HighPointsLineColor;
								al.Visible = gProp.HighPointsLabelVisible;
								this._timeAxis.Labels.Add(index, al);
							}
							else
							{
								al = new AxisLabel(LabelType.Min, 0.0F);
								al.ForeColor = gProp.LowPointsLabelColor;
								al.LineColor = gProp.LowPointsLineColor;
								al.Visible = gProp.LowPointsLabelVisible;
								this._timeDetailAxis.Labels.Add(index, al);
							}
						}
						break;
						case DocumentType.Decay:
						{
							index = this.Extrema.SnapIndexToResetValue(index, document.ResetVoltage, document.CutoffVoltage, this._addMaximumMode);
							
							if(index >= 0)
							{
								ChartPoints voltageCurve = this._voltageData;
	
								int startingPoint;
								int endingPoint;
								voltageCurve.FindResetCutoffValues(index, document.ResetVoltage, document.CutoffVoltage, this._addMaximumMode, out startingPoint, out endingPoint);

								if(startingPoint >= 0 && endingPoint >= 0)
								{
									this.Extrema.Add(new Extremum(startingPoint, this._addMaximumMode));
									this.Extrema.Add(new Extremum(endingPoint, this._addMaximumMode));
						
									AxisLabel startingLabel = null;
									AxisLabel endingLabel = null;
						
									if(this._addMaximumMode == true)
									{
										startingLabel = new AxisLabel(LabelType.Max, 0);
										endingLabel = new AxisLabel(LabelType.Max, 0);
										startingLabel.ForeColor = gProp.HighPointsLabelColor;
										endingLabel.ForeColor = gProp.HighPointsLabelColor;
										startingLabel.LineColor = gProp.HighPointsLineColor;
										endingLabel.LineColor = gProp.HighPointsLineColor;
										startingLabel.Visible = gProp.HighPointsLabelVisible;
										endingLabel.Visible = gProp.HighPointsLabelVisible;
										this._timeAxis.Labels.Add(startingPoint, startingLabel);
										this._timeAxis.Labels.Add(endingPoint, endingLabel);
									}
									else
									{
										startingLabel = new AxisLabel(LabelType.Min, 0.0F);
										endingLabel = new AxisLabel(LabelType.Min, 0.0F);
										startingLabel.ForeColor = gProp.LowPointsLabelColor;
										endingLabel.ForeColor = gProp.LowPointsLabelColor;
										startingLabel.LineColor = gProp.LowPointsLineColor;
										endingLabel.LineColor = gProp.LowPointsLineColor;
										startingLabel.Visible = gProp.LowPointsLabelVisible;
										endingLabel.Visible = gProp.LowPointsLabelVisible;
										this._timeDetailAxis.Labels.Add(startingPoint, startingLabel);
										this._timeDetailAxis.Labels.Add(endingPoint, endingLabel);
									}
								}
							}
						}
						break;
					}
				}
			} // if
			
			if(this._removeMode && index >= 0)
			{
				switch(document.Type)
				{
					case DocumentType.VoltageGen:
					{
						// SnapIndexToExtremum yields a position in Extrema, not a curve index; the
						// label is then found by the extremum's curve index.
						int removeablePeakIndex = Extrema.SnapIndexToExtremum(index);
					
						if(removeablePeakIndex >= 0)
						{
							Extremum removableExtremum = this.Extrema[removeablePeakIndex];
							this.Extrema.RemoveAt(removeablePeakIndex);
						
							if(removableExtremum.IsMaximum == true)
								this._timeAxis.Labels.Remove(this._timeAxis.Labels.FindLabelFromIndex(removableExtremum.Index));
							else
								this._timeDetailAxis.Labels.Remove(this._timeDetailAxis.Labels.FindLabelFromIndex(removableExtremum.Index));
						}
					}
					break;
					case DocumentType.Decay:
					{
						int startingPeakIndex;
						int endingPeakIndex;
						// Both positions are looked up before anything is removed, and the extrema
						// are removed by value, because removing the first by position would shift
						// the second one's position.
						Extrema.SnapToDecayIndexes(index, document.ResetVoltage, document.CutoffVoltage, out startingPeakIndex, out endingPeakIndex);

						if(startingPeakIndex >= 0 && endingPeakIndex >= 0)
						{
							Extremum removableStartExtremum = this.Extrema[startingPeakIndex];
							Extremum removableEndExtremum = this.Extrema[endingPeakIndex];
							this.Extrema.Remove(removableStartExtremum);
							this.Extrema.Remove(removableEndExtremum);
						
							if(removableStartExtremum.IsMaximum == true)
								this._timeAxis.Labels.Remove(this._timeAxis.Labels.FindLabelFromIndex(removableStartExtremum.Index));
							else
								this._timeDetailAxis.Labels.Remove(this._timeDetailAxis.Labels.FindLabelFromIndex(removableStartExtremum.Index));
			
							if(removableEndExtremum.IsMaximum == true)
								this._timeAxis.Labels.Remove(this._timeAxis.Labels.FindLabelFromIndex(removableEndExtremum.Index));
							else
								this._timeDetailAxis.Labels.Remove(this._timeDetailAxis.Labels.FindLabelFromIndex(removableEndExtremum.Index));
						}
					}
					break;
				}
			}
		}

		/// <summary>
		/// Undoes the chart and table part of Release: special voltage labels are cancelled, the
		/// high and low curves are emptied and the AnalysisPoint table is cleared. Extrema and
		/// their time-axis labels are kept.
		/// </summary>
		public void Unrelease()
		{
			this.BeginUpdate();

			// cancel all special labels in voltage axis
			this.CancelSpecialLabels(LabelType.Special);

			// release voltage high and low data
			this._highData.Reset();
			this._lowData.Reset();

			// clear AnalysisPoints table
			DataTable analysisPoints = this._dataSet.Tables["AnalysisPoint"];
			analysisPoints.Rows.Clear();

			this.EndUpdate();
		}

		/// <summary>
		/// Commits the extrema as the document's analysis. For VoltageGen it first requires at
		/// least two extrema that alternate between maximum and minimum: Min, Max, Min passes,
		/// while Max, Max throws. It then rewrites the AnalysisPoint rows and rebuilds the high and
		/// low curves from Extrema. Statistics are computed within the trim bounds, TestHeader
		/// columns 26–45 are cleared and refilled per document type, and the print scheme is read
		/// from configuration.
		/// </summary>
		public void Release()
		{
			if(this._document.Type == DocumentType.VoltageGen)
			{
				if(this.Extrema.Count < 2)
					throw new Exception("There must be at least two extremums!");

				bool first = true;
				bool lastMax = false;

				foreach(Extremum extremum in this.Extrema)
				{
					if(first == false)
					{	
						// lastMax flips after each extremum, so any two extrema of the same kind
						// in a row throw.
						if(lastMax == true && extremum.IsMaximum == true || lastMax == false && extremum.IsMaximum == false)
							throw new Exception("Invalid extremum sequence! Minimum has to be followed by Maximum!");
						
						lastMax = !lastMax;
					}
					else
					{
						lastMax = extremum.IsMaximum;
						first = false;
					}
				}
			}

			this.BeginUpdate();

			// Automatic horizontal scrolling is off while the curves are rebuilt and is turned
			// back on at the end.
			this.HAutoScroll = false;

			// get analysisPoints
			DataTable testHeader = this._dataSet.Tables["TestHeader"];
			int testId = (int)testHeader.Rows[0][0];
			DataTable analysisPoints = this._dataSet.Tables["AnalysisPoint"];
										 analysisPoints.Rows.Clear();
			
			// release voltage high and low data
			this._highData.Reset();
			this._lowData.Reset();
			
			// i is later reused to receive the offsets from FindAbsoluteMaximum.
			int i = 0;

			foreach(Extremum extremum in this.Extrema)
			{
				int index = extremum.Index;
				
				DataRow newAnalysis = analysisPoints.NewRow();

				newAnalysis[0] = testId;
				newAnalysis[1] = (short)MeterType.Voltage;
				newAnalysis[2] = this._voltageData[index].X;
				newAnalysis[3] = this._voltageData[index].Y;
				newAnalysis[4] = extremum.IsMaximum;

				analysisPoints.Rows.Add(newAnalysis);
				++i;

				// update voltage high and low data
				if(extremum.IsMaximum)
					this._highData.Add(this._voltageData[index]);
				else
					this._lowData.Add(this._voltageData[index]);
			}

			DocumentHolder document = this._document;

			Axis tAxis = this._timeDetailAxis;
			Axis vAxis = this._voltageAxis;
			Axis tfAxis = this._temperatureFAxis;
			Axis hAxis = this._humidityAxis;

			// The trim bounds are converted back to chart X, so each average, minimum and maximum
			// below covers only the trimmed window.
			float lowerTrim = tAxis.ChartFromLabel(tAxis.LowerTrim);
			float upperTrim = tAxis.ChartFromLabel(tAxis.UpperTrim);

			float vAvg = vAxis.LabelFromChart(this._voltageData.CalculateWeightedAverage(lowerTrim, upperTrim));
			float vMin = vAxis.LabelFromChart(this._voltageData.FindGlobalMinimum(lowerTrim, upperTrim));
			float vMax = vAxis.LabelFromChart(this._voltageData.FindGlobalMaximum(lowerTrim, upperTrim));
			// Slots 5, 3 and 4 receive the average, minimum and maximum for each meter.
			// Temperature values are converted through the Fahrenheit axis.
			document.SetVValue(5, vAvg);
			document.SetVValue(3, vMin);
			document.SetVValue(4, vMax);

			float tAvg = tfAxis.LabelFromChart(this._temperatureData.CalculateWeightedAverage(lowerTrim, upperTrim));
			float tMin = tfAxis.LabelFromChart(this._temperatureData.FindGlobalMinimum(lowerTrim, upperTrim));
			float tMax = tfAxis.LabelFromChart(this._temperatureData.FindGlobalMaximum(lowerTrim, upperTrim));
			document.SetTValue(5, tAvg);
			document.SetTValue(3, tMin);
			document.SetTValue(4, tMax);

			float hAvg = hAxis.LabelFromChart(this._humidityData.CalculateWeightedAverage(lowerTrim, upperTrim));
			float hMin = hAxis.LabelFromChart(this._humidityData.FindGlobalMinimum(lowerTrim, upperTrim));
			float hMax = hAxis.LabelFromChart(this._humidityData.FindGlobalMaximum(lowerTrim, upperTrim));
			document.SetHValue(5, hAvg);
			document.SetHValue(3, hMin);
			document.SetHValue(4, hMax);

			DataRow analysisUpdate = this._dataSet.Tables["TestHeader"].Rows[0];

			// Columns 26–45 are cleared so that values from an earlier release or another document
			// type do not persist. VoltageGen refills columns 26–28 and Decay refills up to 26–45.
			analysisUpdate[26] = DBNull.Value;
			analysisUpdate[27] = DBNull.Value;
			analysisUpdate[28] = DBNull.Value;
			analysisUpdate[29] = DBNull.Value;
			analysisUpdate[30] = DBNull.Value;
			analysisUpdate[31] = DBNull.Value;
			analysisUpdate[32] = DBNull.Value;
			analysisUpdate[33] = DBNull.Value;
			analysisUpdate[34] = DBNull.Value;
			analysisUpdate[35] = DBNull.Value;
			analysisUpdate[36] = DBNull.Value;
			analysisUpdate[37] = DBNull.Value;
			analysisUpdate[38] = DBNull.Value;
			analysisUpdate[39] = DBNull.Value;
			analysisUpdate[40] = DBNull.Value;
			analysisUpdate[41] = DBNull.Value;
			analysisUpdate[42] = DBNull.Value;
			analysisUpdate[43] = DBNull.Value;
			analysisUpdate[44] = DBNull.Value;
			analysisUpdate[45] = DBNull.Value;

			switch(document.Type)
			{
				case DocumentType.VoltageGen:
				{
					float lowAverage;
					float highAverage;
					float lowDeviation = vAxis.LabelFromChart(this._lowData.CalculateDeviation(Single.NaN, Single.NaN, out lowAverage));
					float highDeviation = vAxis.LabelFromChart(this._highData.CalculateDeviation(Single.NaN, Single.NaN, out highAverage));

					lowAverage = vAxis.LabelFromChart(lowAverage);
					highAverage = vAxis.LabelFromChart(highAverage);

					float lowMin = vAxis.LabelFromChart(this._lowData.FindGlobalMinimum(Single.NaN, Single.NaN));
					float lowMax = vAxis.LabelFromChart(this._lowData.FindGlobalMaximum(Single.NaN, Single.NaN));
					float highMin = vAxis.LabelFromChart(this._highData.FindGlobalMinimum(Single.NaN, Single.NaN));
					float highMax = vAxis.LabelFromChart(this._highData.FindGlobalMaximum(Single.NaN, Single.NaN));

					// The set whose average is closer to zero goes to slots 7–10 and the other set
					// to slots 11–14. A high average of 2 and a low average of −5 put the high
					// statistics in 7–10.
					if(Math.Abs(highAverage) < Math.Abs(lowAverage))
					{
						document.SetVValue(10, highDeviation);
						document.SetVValue(14, lowDeviation);
						document.SetVValue(9, highAverage);
						document.SetVValue(13, lowAverage);
						document.SetVValue(8, highMax);
						document.SetVValue(7, highMin);
						document.SetVValue(12, lowMax);
						document.SetVValue(11, lowMin);
					}
					else
					{
						document.SetVValue(10, lowDeviation);
						document.SetVValue(14, highDeviation);
						document.SetVValue(9, lowAverage);
						document.SetVValue(13, highAverage);
						document.SetVValue(8, lowMax);
						document.SetVValue(7, lowMin);
						document.SetVValue(12, highMax);
						document.SetVValue(11, highMin);
					}
					
					this.AddAnalysisHighLabels();
					this.AddAnalysisLowLabels();

					// The print fit range becomes the span of all Special voltage labels,
					// including those just added.
					float fitMax = Single.NaN;
					float fitMin = Single.NaN;

					foreach(AxisLabel al in vAxis.Labels)
					{
						if(al.LabelType == LabelType.Special)
						{
							if(Single.IsNaN(fitMax) || Single.IsNaN(fitMax) == false && al.Value > fitMax)
								fitMax = al.Value;

							if(Single.IsNaN(fitMin) || Single.IsNaN(fitMin) == false && al.Value < fitMin)
								fitMin = al.Value;
						}
					}

					document.DocPrintOptions.VoltageFitParams.Max = fitMax;
					document.DocPrintOptions.VoltageFitParams.Min = fitMin;
					document.DocPrintOptions.VoltageFitParams.FitOption = FitOption.Free;
				
					// Each call passes the previous result's magnitude as the limit, giving a
					// chain of three values stored in columns 26–28. The offsets are discarded
					// into i.
					float maxDecayLength = FindAbsoluteMaximum(Single.MaxValue, out i);
					float peak1DecayLength = FindAbsoluteMaximum(Math.Abs(maxDecayLength), out i);
					float peak1RecoveryLength = FindAbsoluteMaximum(Math.Abs(peak1DecayLength), out i);

					analysisUpdate[26] = maxDecayLength;
					analysisUpdate[27] = peak1DecayLength;
					analysisUpdate[28] = peak1RecoveryLength;
					
					// Column 6 receives half the extremum count, rounded down by integer division,
					// so 7 extrema give 3.
					analysisUpdate[6] = this.Extrema.Count / 2;

					int printIndex = Config.GetInteger(StripChartViewer.printAppearanceSchemeVoltageGenKey, NumberStyles.Integer, -1);
					document.DocPrintOptions.PrintAppearanceScheme = printIndex;
				}
				break;
				case DocumentType.Decay:
				{
					ChartPoints highLength = new ChartPoints();
					ChartPoints lowLength = new ChartPoints();
					
					// Decay points come in start/end pairs, so the X difference within each pair
					// is one length: high points at X 100 and 160 give length 60 for peak 0. The
					// first ten high lengths go to columns 26–35 and the low lengths to 36–45,
					// converted to time labels.
					for(int k = 0, n = this._highData.Count; k < n; k += 2)
					{
						int v = this._highData[k + 1].X - this._highData[k].X;
						int peakIndex = k / 2;
						highLength.Add(new Point(peakIndex, v));

						if(peakIndex < 10)
						{
							analysisUpdate[26 + peakIndex] = tAxis.LabelFromChart(v);
						}
					}

					for(int k = 0, n = this._lowData.Count; k < n; k += 2)
					{
						int v = this._lowData[k + 1].X - this._lowData[k].X;
						int peakIndex = k / 2;
						lowLength.Add(new Point(peakIndex, v));
						
						if(peakIndex < 10)
						{
							analysisUpdate[36 + peakIndex] = tAxis.LabelFromChart(v);
						}
					}

					float highAverage;
					float lowAverage;
					float highDeviation = tAxis.LabelFromChart(highLength.CalculateDeviation(Single.NaN, Single.NaN, out highAverage));
					float lowDeviation = tAxis.LabelFromChart(lowLength.CalculateDeviation(Single.NaN, Single.NaN, out lowAverage));

					highAverage = tAxis.LabelFromChart(highAverage);
					lowAverage = tAxis.LabelFromChart(lowAverage);

					float highMin = tAxis.LabelFromChart(highLength.FindGlobalMinimum(Single.NaN, Single.NaN));
					float highMax = tAxis.LabelFromChart(highLength.FindGlobalMaximum(Single.NaN, Single.NaN));
					float lowMin = tAxis.LabelFromChart(lowLength.FindGlobalMinimum(Single.NaN, Single.NaN));
					float lowMax = tAxis.LabelFromChart(lowLength.FindGlobalMaximum(Single.NaN, Single.NaN));

					// For Decay, the low statistics always go to slots 7–10 and the high
					// statistics to slots 11–14.
					document.SetVValue(10, lowDeviation);
					document.SetVValue(14, highDeviation);
					document.SetVValue(9, lowAverage);
					document.SetVValue(13, highAverage);
					document.SetVValue(8, lowMax);
					document.SetVValue(7, lowMin);
					document.SetVValue(12, highMax);
					document.SetVValue(11, highMin);

					// copy lowLength points to highLength
					for(int k = 0, n = lowLength.Count; k < n; ++k)
					{
						highLength.Add(lowLength[k]);
					}

					float lengthAverage;
					float lengthDeviation = tAxis.LabelFromChart(highLength.CalculateDeviation(Single.NaN, Single.NaN, out lengthAverage));
					lengthAverage = tAxis.LabelFromChart(lengthAverage);

					float lengthMin = tAxis.LabelFromChart(highLength.FindGlobalMinimum(Single.NaN, Single.NaN));
					float lengthMax = tAxis.LabelFromChart(highLength.FindGlobalMaximum(Single.NaN, Single.NaN));
					
					document.SetVValue(5, lengthAverage);
					document.SetVValue(6, lengthDeviation);
					document.SetVValue(3, lengthMin);
					document.SetVValue(4, lengthMax);

					// Reference labels are added only for a side that has none yet, judged by
					// CustomId range, so repeated releases do not duplicate them.
					bool highLabelsFound = false;
					bool lowLabelsFound = false;

					foreach(AxisLabel al in vAxis.Labels)
					{
						if(al.LabelType == LabelType.Special)
						{
							if(al.CustomId >= 0 && al.CustomId < 3)
							{
								lowLabelsFound = true;
							}
							else if(al.CustomId >= 3 && al.CustomId < 6)
							{
								highLabelsFound = true;
							}
						}
					}

					if(lowLabelsFound == false)
						this.AddAnalysisLowLabels();

					if(highLabelsFound == false)
						this.AddAnalysisHighLabels();

					document.DocPrintOptions.PrintMaxRefLines = true;
					document.DocPrintOptions.PrintMinRefLines = true;

					int printIndex = Config.GetInteger(StripChartViewer.printAppearanceSchemeDecayKey, NumberStyles.Integer, -1);
					document.DocPrintOptions.PrintAppearanceScheme = printIndex;
				}
				break;
				// General documents get only the print appearance scheme from configuration.
				case DocumentType.General:
				{
					int printIndex = Config.GetInteger(StripChartViewer.printAppearanceSchemeGeneralKey, NumberStyles.Integer, -1);
					document.DocPrintOptions.PrintAppearanceScheme = printIndex;
				}
				break;
			}

			this.HAutoScroll = true;
			this.EndUpdate();
		}

		/// <summary>
		/// Limits the types BinaryFormatter may bind while reading chart parameters to short, int,
		/// long, float, bool, string, Color and Point, the types the writers produce. Any other
		/// type name throws SerializationException. Only the type name is checked, not the assembly
		/// name.
		/// </summary>
		private sealed class ParameterBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				switch(typeName)
				{
					case "System.Int16":
						return typeof(short);
					case "System.Int32":
						return typeof(int);
					case "System.Int64":
						return typeof(long);
					case "System.Single":
						return typeof(float);
					case "System.Boolean":
						return typeof(bool);
					case "System.String":
						return typeof(string);
					case "System.Drawing.Color":
						return typeof(Color);
					case "System.Drawing.Point":
						return typeof(Point);
				}

				throw new SerializationException("Unexpected type in chart parameters: " + typeName);
			}
		}
	}
}
