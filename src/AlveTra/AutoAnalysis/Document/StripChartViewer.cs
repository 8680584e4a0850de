/*
 * Shows the voltage, temperature and humidity readings of one test document as strip charts
 * against time, with dotted high and low overlays for the analysed extrema. It runs in one of two
 * modes. In capture mode, CaptureMeter appends live logger records to either the recorded charts
 * or the preview charts, depending on _pageIndex. In document mode, PopulateFromDataSet loads the
 * points from the document's DataSet "Meter" and "AnalysisPoint" tables. Trim and peak edits start
 * with a tracking gesture, and OnEndTracking passes the result to MainForm; TrimAction and
 * PeakAction apply such results. Release checks the extrema, rewrites the analysis rows and fills
 * the document and header statistics.
 */
#region Using directives

using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;

using RaldeNia.Windows.Forms;

using AlveTra.AutoAnalysis.Labels;
using AlveTra.AutoAnalysis.Properties;
using AlveTra.Common;

#endregion

namespace AlveTra.AutoAnalysis.Document
{
	public class StripChartViewer : ChartControl
	{
		private const int maxArraySize = 65536;
		/// <summary>
		/// Display scale constants. voltagePPUnit serves the voltage axis and, multiplied by 1000,
		/// both time axes (5000 pixels per unit). The three Unit constants are later multiplied by
		/// the document's slot-2 value in the constructor.
		/// </summary>
		private const int voltagePPUnit = 5;
		private const int temperaturePPUnit = 50;
		private const int humidityPPUnit = 50;
		private const float voltageUnit = 5f;
		private const float temperatureUnit = 5f;
		private const float humidityUnit = 5f;

		/// <summary>
		/// Configuration keys that Release reads to choose a print appearance scheme for General,
		/// Decay and VoltageGen documents. A missing key yields -1.
		/// </summary>
		private const String printAppearanceSchemeGeneralKey = "PrintAppearanceScheme.General";
		private const String printAppearanceSchemeDecayKey = "PrintAppearanceScheme.Decay";
		private const String printAppearanceSchemeVoltageGenKey = "PrintAppearanceScheme.VoltageGen";

		/// <summary>
		/// The document whose DataSet, type, status, trim offsets and voltage settings this viewer
		/// reads, and whose values Release writes back.
		/// </summary>
		private DocumentHolder _document;

		/// <summary>
		/// The document's own DataSet, not a copy. SavePoints, Unrelease and Release rewrite its
		/// tables directly.
		/// </summary>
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
		/// The positions of these charts in Charts matter. Index 0 is voltage, 1 temperature, 2
		/// humidity, 3 high and 4 low, and the preview charts in capture mode are 5 to 7.
		/// CaptureMeter, FitMeter and the YFactor/YPos methods address charts by these numbers.
		/// </summary>
		private ChartPoints _voltageData;
		private ChartPoints _temperatureData;
		private ChartPoints _humidityData;
		private ChartPoints _highData;
		private ChartPoints _lowData;

		/// <summary>
		/// These exist only while _captureFlag is true. StopData sets them to null, so every use of
		/// them is guarded by _captureFlag.
		/// </summary>
		private ChartPoints _voltagePreviewData;
		private ChartPoints _temperaturePreviewData;
		private ChartPoints _humidityPreviewData;

		/// <summary>
		/// True while the preview charts exist. Methods that mirror changes onto Charts[index + 5]
		/// check it first.
		/// </summary>
		private bool _captureFlag;
		/// <summary>
		/// Offset added to a meter's type in CaptureMeter. 0 sends samples to the recorded charts
		/// and 5 sends them to the preview charts.
		/// </summary>
		private int _pageIndex;

		/// <summary>
		/// Set by StartTrim and cleared in OnEndTracking. _trimLeft records which edge the gesture
		/// trims.
		/// </summary>
		private bool _trimMode;
		private bool _trimLeft;

		/// <summary>
		/// _peakMode marks a running peak gesture. The add/remove flags tell PeakAction whether to
		/// add a maximum, add a minimum or remove an extremum.
		/// </summary>
		private bool _peakMode;
		private bool _addMinimumMode;
		private bool _addMaximumMode;
		private bool _removeMode;

		/// <summary>
		/// Created lazily by Extrema. It is set to null by RemoveAnalysisPoints and replaced by
		/// InsertAnalysisPoints.
		/// </summary>
		private ExtremumCollection _extrema;

		/// <summary>
		/// The viewer's own appearance objects, indexed by MeterType. UpdateGlobalProperties writes
		/// into them and ShowTemperature reads them.
		/// </summary>
		private PropertyObject[] _appearanceProperties;

		public StripChartViewer(DocumentHolder document, bool captureFlag)
		{
			// Every scale, colour and visibility below is taken from the MainForm defaults. A
			// stream read through ReadParametersFromStream can override them later.
			_document = document;

			GlobalProperties gprop = MainForm.DefaultGlobalProperties;
			MeterProperties vprop = MainForm.DefaultVoltageProperties;
			MeterProperties tprop = MainForm.DefaultTemperatureProperties;
			MeterProperties hprop = MainForm.DefaultHumidityProperties;

			_appearanceProperties = PropertyObject.CopyAppearanceOptions(MainForm.DefaultPropertyObjects);

			// Paired with ResumeLayout(false) at the end, so the axis and chart setup does not
			// trigger a layout pass for each property.
			this.SuspendLayout();

			// Scroll bars stay hidden during capture. The document branch below turns
			// AutoScrollBars back on after loading.
			this.AutoScrollBars = false;
			this.HScrollBarVisible = false;
			this.VScrollBarVisible = false;

			this.BackColor = gprop.BackgroundColor;

			_dataSet = document.DataSet;

			_voltageAxis = new Axis();
			_temperatureFAxis = new Axis();
			_temperatureCAxis = new Axis();
			_humidityAxis = new Axis();
			_timeAxis = new Axis();
			_timeDetailAxis = new Axis();

			// The positions in these collections are relied on elsewhere. FitMeter treats
			// LeftAxes[0] as voltage, LeftAxes[1] as humidity and RightAxes[0] as Fahrenheit. The
			// stream reader also sets axes by position.
			this.LeftAxes.Add(_voltageAxis);
			this.LeftAxes.Add(_humidityAxis);
			this.RightAxes.Add(_temperatureFAxis);
			this.RightAxes.Add(_temperatureCAxis);
			this.TopAxes.Add(_timeAxis);
			this.BottomAxes.Add(_timeDetailAxis);
					
			_timeAxisDesc = new AxisDescription();
			_voltageAxisDesc = new AxisDescription();
			_temperatureFAxisDesc = new AxisDescription();
			_temperatureCAxisDesc = new AxisDescription();
			_humidityAxisDesc = new AxisDescription();

			// The "Time [sec]" caption belongs to the bottom detail axis. UpdateChartAppearance
			// therefore colours it with the bottom axis colour.
			_timeAxisDesc.HorizontalAxis = _timeDetailAxis;
			_timeAxisDesc.VerticalAxis = _voltageAxis;
			_timeAxisDesc.ForeColor = gprop.BottomAxisColor;
			_timeAxisDesc.Description = "Time [sec]";

			_voltageAxisDesc.HorizontalAxis = _timeAxis;
			_voltageAxisDesc.VerticalAxis = _voltageAxis;
			_voltageAxisDesc.ForeColor = vprop.AxisColor;
			_voltageAxisDesc.Description = "Volts";

			_temperatureFAxisDesc.HorizontalAxis = _timeAxis;
			_temperatureFAxisDesc.VerticalAxis = _temperatureFAxis;
			_temperatureFAxisDesc.ForeColor = tprop.AxisColor;
			_temperatureFAxisDesc.Description = "F°";

			_temperatureCAxisDesc.HorizontalAxis = _timeAxis;
			_temperatureCAxisDesc.VerticalAxis = _temperatureCAxis;
			_temperatureCAxisDesc.ForeColor = tprop.AxisColor;
			_temperatureCAxisDesc.Description = "C°";
		
			_humidityAxisDesc.HorizontalAxis = _timeAxis;
			_humidityAxisDesc.VerticalAxis = _humidityAxis;
			_humidityAxisDesc.ForeColor = hprop.AxisColor;
			_humidityAxisDesc.Description = "%Rh";

			this.AxisDescriptions.Add(_timeAxisDesc);
			this.AxisDescriptions.Add(_voltageAxisDesc);
			this.AxisDescriptions.Add(_temperatureFAxisDesc);
			this.AxisDescriptions.Add(_temperatureCAxisDesc);
			this.AxisDescriptions.Add(_humidityAxisDesc);

			_voltageData = new ChartPoints();
			_temperatureData = new ChartPoints();
			_humidityData = new ChartPoints();
			_highData = new ChartPoints();
			_lowData = new ChartPoints();

			_voltageAxis.BaseNumber = 0;
			_voltageAxis.ChartPoints = _voltageData;
			_voltageAxis.Extent = 60;
			_voltageAxis.ForeColor = vprop.AxisColor;
			_voltageAxis.GridVisible = vprop.GridVisible;
			// The voltage axis spans -20000 to 20000 around a base of 0. FitMeterCentered uses
			// BaseNumber as the centre of a symmetric fit.
			_voltageAxis.MaxValue = 20000f;
			_voltageAxis.MinValue = -20000f;
			_voltageAxis.PixelsPerUnit = voltagePPUnit;
			_voltageAxis.Unit = voltageUnit;
			_voltageAxis.Visible = true;

			// The Fahrenheit axis spans 32 to 150 with a step of 5. It is hidden until
			// ShowTemperature or a stored setting makes it visible.
			_temperatureFAxis.BaseNumber = 50;
			_temperatureFAxis.ChartPoints = _temperatureData;
			_temperatureFAxis.Extent = 40;
			_temperatureFAxis.ForeColor = tprop.AxisColor;
			_temperatureFAxis.GridVisible = tprop.GridVisible;
            _temperatureFAxis.MaxValue = 150f;
            _temperatureFAxis.MinValue = 32f;
            _temperatureFAxis.PixelsPerUnit = temperaturePPUnit;
			_temperatureFAxis.Unit = temperatureUnit;
			_temperatureFAxis.Visible = false;
			_temperatureFAxis.FormatStr = "{0:N1}";

			// This axis plots the same temperature points as the Fahrenheit axis. Its numbers are
			// the Fahrenheit ones converted: (150 − 32) × 5/9 ≈ 65.56 for the maximum and 5 × 5/9
			// ≈ 2.78 for the unit.
			_temperatureCAxis.BaseNumber = 10;
			_temperatureCAxis.ChartPoints = _temperatureData;
			_temperatureCAxis.Extent = 40;
			_temperatureCAxis.ForeColor = tprop.AxisColor;
			_temperatureCAxis.MaxValue = 65.55556f;
			_temperatureCAxis.MinValue = 0f;
			_temperatureCAxis.PixelsPerUnit = temperaturePPUnit;
			_temperatureCAxis.Unit = 2.7777777778f;
			_temperatureCAxis.Visible = false;
			_temperatureCAxis.FormatStr = "{0:N1}";

			_humidityAxis.BaseNumber = 40;
			_humidityAxis.ChartPoints = _humidityData;
			_humidityAxis.Extent = 40;
			_humidityAxis.ForeColor = hprop.AxisColor;
			_humidityAxis.GridVisible = hprop.GridVisible;
			_humidityAxis.MaxValue = 100;
			_humidityAxis.MinValue = 0;
			_humidityAxis.PixelsPerUnit = humidityPPUnit;
			_humidityAxis.Unit = humidityUnit;
			_humidityAxis.Visible = false;
			_humidityAxis.FormatStr = "{0:N1}";

			// The top time axis carries the maximum labels and the bottom detail axis carries the
			// minimum labels and the trim marks. Both measure the voltage points.
			_timeAxis.BaseNumber = 0;
			_timeAxis.ChartPoints = _voltageData;
			_timeAxis.Extent = 16;
			_timeAxis.ForeColor = gprop.TopAxisColor;
			_timeAxis.FormatStr = "{0:N3}";
			_timeAxis.MaxValue = 999;
			_timeAxis.MinValue = 0;
			_timeAxis.PixelsPerUnit = 1000 * voltagePPUnit;
			_timeAxis.Unit = voltageUnit;
			_timeAxis.Visible = true;

			_timeDetailAxis.BaseNumber = 0;
			_timeDetailAxis.ChartPoints = _voltageData;
			_timeDetailAxis.Extent = 16;
			_timeDetailAxis.ForeColor = gprop.BottomAxisColor;
			_timeDetailAxis.GridVisible = gprop.GridVisible;
			_timeDetailAxis.FormatStr = "{0:N3}";
			_timeDetailAxis.MaxValue = 999;
			_timeDetailAxis.MinValue = 0;
			_timeDetailAxis.PixelsPerUnit = 1000 * voltagePPUnit;
			_timeDetailAxis.TrimColor = gprop.TrimColor;
			_timeDetailAxis.Unit = voltageUnit;
			_timeDetailAxis.Visible = true;

			// The recorded voltage trace is drawn at vertical centre 200. The high and low
			// overlays below use the same geometry so that they sit on top of it.
			_voltageData.LineColor = vprop.CaptureLineColor;
			_voltageData.LineStyle = vprop.CaptureLineStyle;
			_voltageData.Visible = true;
			_voltageData.XPos = 0;
			_voltageData.XCenterPos = 0;
			_voltageData.YFactor = 1f;
			_voltageData.YPos = 0;
			_voltageData.YCenterPos = 200;

			_temperatureData.LineColor = tprop.CaptureLineColor;
			_temperatureData.LineStyle = tprop.CaptureLineStyle;
			_temperatureData.Visible = false;
			_temperatureData.XPos = 0;
			_temperatureData.XCenterPos = 0;
			_temperatureData.YFactor = 1f;
			// Temperature and humidity get offsets of 500 and 400 pixels, so the three traces
			// start apart vertically.
			_temperatureData.YPos = 200 + 300;
			_temperatureData.YCenterPos = 300;

			_humidityData.LineColor = hprop.CaptureLineColor;
			_humidityData.LineStyle = hprop.CaptureLineStyle;
			_humidityData.Visible = false;
			_humidityData.XPos = 0;
			_humidityData.XCenterPos = 0;
			_humidityData.YFactor = 1f;
			_humidityData.YPos = 200 + 200;
			_humidityData.YCenterPos = 300;

			_highData.LineColor = gprop.HighPointsColor;
			_highData.LineStyle = RaldeNia.Windows.Forms.LineStyle.Dotted;
			_highData.Visible = true;
			_highData.XPos = 0;
			_highData.XCenterPos = 0;
			_highData.YFactor = 1f;
			_highData.YPos = 0;
			_highData.YCenterPos = 200;

			_lowData.LineColor = gprop.LowPointsColor;
			_lowData.LineStyle = RaldeNia.Windows.Forms.LineStyle.Dotted;
			_lowData.Visible = true;
			_lowData.XPos = 0;
			_lowData.XCenterPos = 0;
			_lowData.YFactor = 1f;
			_lowData.YPos = 0;
			_lowData.YCenterPos = 200;

			// In capture mode all eight charts are added in one fixed order. That order is what
			// gives the preview charts indexes 5 to 7 for the _pageIndex and index + 5 arithmetic.
			if (captureFlag)
			{
				_voltagePreviewData = new ChartPoints();
				_temperaturePreviewData = new ChartPoints();
				_humidityPreviewData = new ChartPoints();

				this.Charts.Add(_voltageData);
				this.Charts.Add(_temperatureData);
				this.Charts.Add(_humidityData);
				this.Charts.Add(_highData);
				this.Charts.Add(_lowData);
				this.Charts.Add(_voltagePreviewData);
				this.Charts.Add(_temperaturePreviewData);
				this.Charts.Add(_humidityPreviewData);

				_voltagePreviewData.LineColor = vprop.PreviewLineColor;
				_voltagePreviewData.LineStyle = vprop.PreviewLineStyle;
				_voltagePreviewData.Visible = true;
				_voltagePreviewData.XPos = 0;
				_voltagePreviewData.XCenterPos = 0;
				_voltagePreviewData.YFactor = 1f;
				_voltagePreviewData.YPos = 0;
				_voltagePreviewData.YCenterPos = 200;
			
				_temperaturePreviewData.LineColor = tprop.PreviewLineColor;
				_temperaturePreviewData.LineStyle = tprop.PreviewLineStyle;
				_temperaturePreviewData.Visible = false;
				_temperaturePreviewData.XPos = 0;
				_temperaturePreviewData.XCenterPos = 0;
				_temperaturePreviewData.YFactor = 1f;
				_temperaturePreviewData.YPos = 200 + 300;
				_temperaturePreviewData.YCenterPos = 300;

				_humidityPreviewData.LineColor = hprop.PreviewLineColor;
				_humidityPreviewData.LineStyle = hprop.PreviewLineStyle;
				_humidityPreviewData.Visible = false;
				_humidityPreviewData.XPos = 0;
				_humidityPreviewData.XCenterPos = 0;
				_humidityPreviewData.YFactor = 1f;
				_humidityPreviewData.YPos = 200 + 200;
				_humidityPreviewData.YCenterPos = 300;

				// The capture view starts with one inherited label at value 0 on the voltage axis.
				_voltageAxis.Labels.Add(new AxisLabel(LabelType.Inherited, 0));
			}
			else
			{
				// In document mode PopulateFromDataSet adds the five charts itself, in the same
				// order 0 to 4.
				PopulateFromDataSet();
				this.AutoScrollBars = true;
			}

			// Each meter's axis step is multiplied by the document's slot-2 value for that meter.
			// DeviceControl later recomputes PixelsPerUnit from the same slots.
			_voltageAxis.Unit *= document.GetVValue(2);
			_temperatureFAxis.Unit *= document.GetTValue(2);
			_temperatureCAxis.Unit *= document.GetTValue(2);
			_humidityAxis.Unit *= document.GetHValue(2);

			// Stored trim offsets are chart X positions. They are converted to time labels here,
			// and NaN stands for an untrimmed edge, as in UndoTrim.
			_timeDetailAxis.LowerTrim = document.IsLeftTrimmed ? _timeDetailAxis.LabelFromChart(document.TrimLeftOffset) : Single.NaN;
			_timeDetailAxis.UpperTrim = document.IsRightTrimmed ? _timeDetailAxis.LabelFromChart(document.TrimRightOffset) : Single.NaN;

			this.Charts.XFactor = .01f;
			this.HAutoScroll = true;
			_captureFlag = captureFlag;
			
			this.ResumeLayout(false);
		}

		internal PropertyObject[] AppearanceSettings
		{
			get { return _appearanceProperties; }
		}

		/// <summary>
		/// Created on first use over the voltage points with duplicates disabled. Once
		/// RemoveAnalysisPoints has set the field to null, the next read starts a new empty
		/// collection.
		/// </summary>
		internal ExtremumCollection Extrema
		{
			get
			{
				if (_extrema == null)
				{
					_extrema = new ExtremumCollection(_voltageData);
					_extrema.DuplicatesAllowed = false;
				}
				return _extrema;
			}
		}

		/// <summary>
		/// Turns a chart value into a voltage-axis label value and adds it as a special label.
		/// CustomId 0 to 2 marks low-side lines and 3 to 5 high-side lines. UpdateChartAppearance
		/// and the Decay branch of Release tell the two sides apart by these ranges.
		/// </summary>
		private void AddSpacialLabel(float labelValue, int customId, Color labelColor, Color lineColor)
		{
			labelValue = _voltageAxis.LabelFromChart(labelValue);
			AxisLabel label = new AxisLabel(LabelType.Special, labelValue);
			label.CustomId = customId;
			label.LineColor = lineColor;
			label.ForeColor = labelColor;
			_voltageAxis.Labels.Add(label);
		}

		/// <summary>
		/// For VoltageGen, adds lines at the high points' average and at three deviations either
		/// side; for example, an average of 100 and a deviation of 5 give 85, 100 and 115. For
		/// Decay, it adds the reset and cutoff voltages, but only when high points exist.
		/// </summary>
		private void AddAnalysisHighLabels()
		{
			Color labelColor = MainForm.DefaultGlobalProperties.HighPointsLabelColor;
			Color lineColor = MainForm.DefaultGlobalProperties.HighPointsLineColor;
			switch (_document.Type)
			{
				case DocumentType.VoltageGen:
					float avg;
					float dev = _highData.CalculateDeviation(float.NaN, float.NaN, out avg);
					AddSpacialLabel(avg - 3 * dev, 3, labelColor, lineColor);
					AddSpacialLabel(avg, 4, labelColor, lineColor);
					AddSpacialLabel(avg + 3 * dev, 5, labelColor, lineColor);
					break;

				case DocumentType.Decay:
					if (_highData.Count > 0)
					{
						AddSpacialLabel(_document.ResetVoltage, 3, labelColor, lineColor);
						AddSpacialLabel(_document.CutoffVoltage, 4, labelColor, lineColor);
					}
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Mirrors AddAnalysisHighLabels for the low points, using ids 0 to 2. For Decay the reset
		/// and cutoff voltages are negated, so the lines fall below zero.
		/// </summary>
		private void AddAnalysisLowLabels()
		{
			Color labelColor = MainForm.DefaultGlobalProperties.LowPointsLabelColor;
			Color lineColor = MainForm.DefaultGlobalProperties.LowPointsLineColor;
			switch (_document.Type)
			{
				case DocumentType.VoltageGen:
					float avg;
					float dev = _lowData.CalculateDeviation(float.NaN, float.NaN, out avg);
					AddSpacialLabel(avg - 3 * dev, 0, labelColor, lineColor);
					AddSpacialLabel(avg, 1, labelColor, lineColor);
					AddSpacialLabel(avg + 3 * dev, 2, labelColor, lineColor);
					break;

				case DocumentType.Decay:
					if (_lowData.Count > 0)
					{
						AddSpacialLabel(-_document.ResetVoltage, 0, labelColor, lineColor);
						AddSpacialLabel(-_document.CutoffVoltage, 1, labelColor, lineColor);
					}
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Rebuilds the charts and the extremum labels from the Meter rows. It is called by the
		/// constructor in document mode and by StopData after the charts are cleared.
		/// </summary>
		private void PopulateFromDataSet()
		{
			GlobalProperties gprop = MainForm.DefaultGlobalProperties;
			ChartPoints voltageData = _voltageData;
			ChartPoints temperatureData = _temperatureData;
			ChartPoints humidityData = _humidityData;
			ChartPoints highData = _highData;
			ChartPoints lowData = _lowData;

			this.BeginUpdate();

			// Meter rows hold the type in column 1 (1 voltage, 2 temperature, 3 humidity), X in
			// column 2 and Y in column 3. Rows of any other type are skipped.
			DataRowCollection meterRows = _dataSet.Tables["Meter"].Rows;
			DataRowCollection analysisRows = _dataSet.Tables["AnalysisPoint"].Rows;
			Extrema.Clear();
			_timeAxis.Labels.Clear();
			_timeDetailAxis.Labels.Clear();
			int index = 0;
			int aindex = 0;
			// Only the current analysis row is compared, and only with voltage points. Analysis
			// rows must therefore come in the same order as the voltage rows they match. If an
			// analysis row's X never equals a voltage X, no later analysis row is matched.
			DataRow arow = (aindex < analysisRows.Count) ? analysisRows[0] : null;
			foreach (DataRow row in meterRows)
			{
				short mtype = (short)row[1];
				int x = (int)row[2];
				int y = (int)row[3];
				Point p = new Point(x, y);
				switch ((int)mtype)
				{
					case 1:
						voltageData.Add(p);
						if (arow != null)
							if (x == (int)arow[2])
							{
								bool ismax = (bool)arow[4];
								// index counts voltage points only, so an Extremum's Index is a
								// position within _voltageData and not within the Meter table.
								Extrema.Add(new Extremum(index, ismax));
								// The dotted high and low overlays are filled only for processed
								// documents. Other documents get their extrema as labels without
								// overlays.
								if (_document.Status == DocumentStatus.Processed)
									if (ismax)
										highData.Add(p);
									else
										lowData.Add(p);
								aindex++;
								arow = (aindex < analysisRows.Count) ? analysisRows[aindex] : null;
							}
						index++;
						break;
					case 2:
						temperatureData.Add(p);
						break;
					case 3:
						humidityData.Add(p);
						break;
				}
			}
			// Every chart is shifted so that the first voltage sample is drawn at the left edge.
			// With no voltage points the shift is 0.
			int firstPosition = voltageData.Count > 0 ? voltageData[0].X : 0;
			voltageData.XPos = firstPosition;
			temperatureData.XPos = firstPosition;
			humidityData.XPos = firstPosition;
			highData.XPos = firstPosition;
			lowData.XPos = firstPosition;
			// Added in the order voltage, temperature, humidity, high, low, which gives Charts
			// indexes 0 to 4.
			this.Charts.Add(voltageData);
			this.Charts.Add(temperatureData);
			this.Charts.Add(humidityData);
			this.Charts.Add(highData);
			this.Charts.Add(lowData);
			AxisLabel label = null;
			// Maxima are labelled on the top time axis and minima on the bottom detail axis, each
			// keyed by its voltage index. This is the pairing that PeakAction uses when it removes
			// a label.
			foreach (Extremum extremum in Extrema)
			{
				if (extremum.IsMaximum)
				{
					label = new AxisLabel(LabelType.Maximum, 0);
					label.ForeColor = gprop.HighPointsLabelColor;
					label.LineColor = gprop.HighPointsLineColor;
					label.Visible = gprop.HighPointsLabelVisible;
					_timeAxis.Labels.Add(extremum.Index, label);
				}
				else
				{
					label = new AxisLabel(LabelType.Minimum, 0);
					label.ForeColor = gprop.LowPointsLabelColor;
					label.LineColor = gprop.LowPointsLineColor;
					label.Visible = gprop.LowPointsLabelVisible;
					_timeDetailAxis.Labels.Add(extremum.Index, label);
				}
			}
			this.EndUpdate();
		}

		/// <summary>
		/// Asks the high and low overlays for their largest magnitude under limit and returns the
		/// larger one together with its offset. If only one side gives a number, that side wins. A
		/// tie, or NaN on both sides, returns the low side's result. Release passes each result's
		/// magnitude as the next limit to collect the three largest values.
		/// </summary>
		private float FindAbsoluteMaximum(float limit, out int offs)
		{
			int offs1, offs2;
			float d1 = _highData.FindAbsoluteMaximum(float.NaN, float.NaN, limit, out offs1);
			float d2 = _lowData.FindAbsoluteMaximum(float.NaN, float.NaN, limit, out offs2);
			if (Single.IsNaN(d1) && !Single.IsNaN(d2))
			{
				offs = offs2;
				return d2;
			}
			if (Single.IsNaN(d2) && !Single.IsNaN(d1))
			{
				offs = offs1;
				return d1;
			}
			if (Math.Abs(d1) > Math.Abs(d2))
			{
				offs = offs1;
				return d1;
			}
			offs = offs2;
			return d2;
		}

		/// <summary>
		/// Reads fields in exactly the order WriteAxisCollectionToStream writes them. The count
		/// comes from the stream and axes are taken by position, so the stream may not hold more
		/// axes than the collection has.
		/// </summary>
		private void ReadAxisCollectionFromStream(Stream s, AxisCollection axes)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Binder = new ParameterTypeBinder();
			int count = (int)formatter.Deserialize(s);
			for (int j = 0; j < count; j++)
			{
				Axis axis = axes[j];
				axis.BackColor = (Color)formatter.Deserialize(s);
				axis.BaseNumber = (float)formatter.Deserialize(s);
				axis.ForeColor = (Color)formatter.Deserialize(s);
				axis.FormatStr = (string)formatter.Deserialize(s);
				axis.GridVisible = (bool)formatter.Deserialize(s);
				axis.LabelsVisible = (bool)formatter.Deserialize(s);
				axis.LowerTrim = (float)formatter.Deserialize(s);
				axis.MaxValue = (float)formatter.Deserialize(s);
				axis.MinValue = (float)formatter.Deserialize(s);
				axis.PixelsPerUnit = (int)formatter.Deserialize(s);
				axis.TrimColor = (Color)formatter.Deserialize(s);
				axis.Unit = (float)formatter.Deserialize(s);
				axis.UpperTrim = (float)formatter.Deserialize(s);
				axis.Visible = (bool)formatter.Deserialize(s);
				int labelCount = (int)formatter.Deserialize(s);
				for (int i = 0; i < labelCount; i++)
				{
					// The label type is stored as an int, because the binder admits only
					// primitives, strings, Color and Point.
					LabelType labelType = (LabelType)(int)formatter.Deserialize(s);
					float value = (float)formatter.Deserialize(s);
					int index =  (int)formatter.Deserialize(s);
					AxisLabel label = new AxisLabel(labelType, value);
					label.CustomId =  (int)formatter.Deserialize(s);
					label.ForeColor = (Color)formatter.Deserialize(s);
					label.LineColor = (Color)formatter.Deserialize(s);
					label.LineVisible = (bool)formatter.Deserialize(s);
					label.Visible = (bool)formatter.Deserialize(s);
					// Labels read here are added to whatever labels the axis already holds;
					// nothing is cleared first. A negative index appends the label without a point
					// index.
					if (index < 0) // temporary support for older format!
						axis.Labels.Add(label);
					else
						axis.Labels.Add(index, label);
				}
			}
		}

		/// <summary>
		/// Writes the axis count and then a fixed sequence of fields for each axis. With
		/// writeLabels false, the label count is written as 0 and no labels follow, so the reader
		/// adds nothing for that axis.
		/// </summary>
		private void WriteAxisCollectionToStream(Stream s, AxisCollection axes, bool writeLabels)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Serialize(s, axes.Count);
			foreach (Axis axis in axes)
			{
				formatter.Serialize(s, axis.BackColor);
				formatter.Serialize(s, axis.BaseNumber);
				formatter.Serialize(s, axis.ForeColor);
				formatter.Serialize(s, axis.FormatStr);
				formatter.Serialize(s, axis.GridVisible);
				formatter.Serialize(s, axis.LabelsVisible);
				formatter.Serialize(s, axis.LowerTrim);
				formatter.Serialize(s, axis.MaxValue);
				formatter.Serialize(s, axis.MinValue);
				formatter.Serialize(s, axis.PixelsPerUnit);
				formatter.Serialize(s, axis.TrimColor);
				formatter.Serialize(s, axis.Unit);
				formatter.Serialize(s, axis.UpperTrim);
				formatter.Serialize(s, axis.Visible);
				if (!writeLabels)
				{
					formatter.Serialize(s, 0);
					continue;
				}
				formatter.Serialize(s, axis.Labels.Count);
				foreach (AxisLabel label in axis.Labels)
				{
					formatter.Serialize(s, (int)label.LabelType);
					formatter.Serialize(s, label.Value);
					formatter.Serialize(s, label.Index);
					formatter.Serialize(s, label.CustomId);
					formatter.Serialize(s, label.ForeColor);
					formatter.Serialize(s, label.LineColor);
					formatter.Serialize(s, label.LineVisible);
					formatter.Serialize(s, label.Visible);
				}
			}
		}

		/// <summary>
		/// Each of the three records with a positive meter type adds one point (timestamp, value)
		/// to the chart _pageIndex + type − 1. For example, a type whose low byte is 1 goes to
		/// chart 0 when recording and to chart 5 in preview. Both current-measure displays are
		/// updated as well.
		/// </summary>
		internal bool CaptureMeter(ref LoggerDataRecord[] data)
		{
            
			for(int i = 0; i < 3; i++)
			{
				try
				{
					if (data[i].meterType > 0)
					{
						int type = (data[i].meterType & 0xFF) - 1;

						int val = data[i].meterValue;
						ChartPoints meterPoints = this.Charts[_pageIndex + type];

						// When the target chart reaches 49152 points, the method returns false at
						// once and the remaining records are not added.
						if (meterPoints.Count >= 49152)
							return false;

						meterPoints.Add(new Point((int)data[i].timeStamp, val));
						Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "########### {0}", meterPoints.Count);
						MainForm.CurrentMeasuresDialog.CurrentMeasures.SetCurrentMeasure((int) type, val);
						MainForm.CurrentMeasures.SetCurrentMeasure((int) type, val);
					}
					}
				catch (Exception e)
				{
					MessageBox.Show( e.Message, AutoAnalysis.ERROR_TITLE );
					Tracer.TraceSource.TraceEvent(TraceEventType.Error, 0, e.ToString());
				}
			}

			return true;
		}

		/// <summary>
		/// Play mode records straight into charts 0 to 4 and hides the scroll bars. Otherwise,
		/// samples go to the preview charts at offset 5 and those are cleared too, which needs the
		/// preview charts that only capture mode creates.
		/// </summary>
		internal void StartData(bool play)
		{
			if (play)
			{
				this.BeginUpdate();
				_pageIndex = 0;
				this.AutoScrollBars = false;
				this.HScrollBarVisible = false;
				this.VScrollBarVisible = false;

				_voltageData.Reset();
				_temperatureData.Reset();
				_humidityData.Reset();
				_highData.Reset();
				_lowData.Reset();

				this.EndUpdate();
			}
			else
			{
				this.BeginUpdate();
				_pageIndex = 5;

				_voltageData.Reset();
				_temperatureData.Reset();
				_humidityData.Reset();
				_highData.Reset();
				_lowData.Reset();

				_voltagePreviewData.Reset();
				_temperaturePreviewData.Reset();
				_humidityPreviewData.Reset();
				this.EndUpdate();
			}
		}

		/// <summary>
		/// Switches incoming samples to the recorded charts without clearing anything.
		/// </summary>
		internal void RecordData()
		{
			_pageIndex = 0;
		}

		/// <summary>
		/// Does nothing in preview. While recording, it leaves capture mode, drops the live points
		/// and the preview charts, and reloads everything from the DataSet. Points held only in the
		/// charts are lost unless SavePoints has already written them to the Meter table.
		/// </summary>
		internal void StopData()
		{
			if (_pageIndex == 0)
			{
				this.BeginUpdate();
				_captureFlag = false;

				_voltageData.Reset();
				_temperatureData.Reset();
				_humidityData.Reset();

				_voltagePreviewData = null;
				_temperaturePreviewData = null;
				_humidityPreviewData = null;
				this.Charts.Clear();

				PopulateFromDataSet();
				this.AutoScrollBars = true;

				this.EndUpdate();
			}
		}

		/// <summary>
		/// Restricts deserialization to Color, Point, primitive types and string. Any other type in
		/// the stream throws a SerializationException. This is why the writers turn enums into
		/// ints.
		/// </summary>
		private sealed class ParameterTypeBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				if (typeName == typeof(Color).FullName)
					return typeof(Color);
				if (typeName == typeof(Point).FullName)
					return typeof(Point);
				// With throwOnError false an unknown name gives null and falls through to the
				// exception, rather than failing inside GetType.
				Type type = Type.GetType(typeName, false);
				if (type != null && (type.IsPrimitive || type == typeof(string)))
					return type;
				throw new SerializationException("Unexpected type in stream: " + typeName);
			}
		}

		/// <summary>
		/// Reads the values in the order WriteParametersToStream writes them. One block is read for
		/// each chart present, so the stream must come from a viewer with the same number of
		/// charts: 8 in capture mode, 5 otherwise.
		/// </summary>
		internal void ReadParametersFromStream(Stream s)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Binder = new ParameterTypeBinder();
			this.BeginUpdate();
			this.BackColor = (Color)formatter.Deserialize(s);
			this.ForeColor = (Color)formatter.Deserialize(s);
			this.ScrollPosition = (Point)formatter.Deserialize(s);
			this.Charts.XFactor = (float)formatter.Deserialize(s);
			this.Charts.YFactor = (float)formatter.Deserialize(s);
			foreach (ChartPoints chart in this.Charts)
			{
				chart.LineColor = (Color)formatter.Deserialize(s);
				chart.LineStyle = (RaldeNia.Windows.Forms.LineStyle)(int)formatter.Deserialize(s);
				chart.Visible = (bool)formatter.Deserialize(s);
				chart.XCenterPos = (int)formatter.Deserialize(s);
				chart.XFactor = (float)formatter.Deserialize(s);
				chart.XPos = (int)formatter.Deserialize(s);
				chart.YCenterPos = (int)formatter.Deserialize(s);
				chart.YFactor = (float)formatter.Deserialize(s);
				chart.YPos = (int)formatter.Deserialize(s);
			}
			ReadAxisCollectionFromStream(s, this.TopAxes);
			ReadAxisCollectionFromStream(s, this.BottomAxes);
			ReadAxisCollectionFromStream(s, this.LeftAxes);
			ReadAxisCollectionFromStream(s, this.RightAxes);
			this.EndUpdate();
			// Brings the viewer's own appearance objects back in line with the axis state just
			// loaded.
			UpdateAppearanceSettings();
		}

		private void UpdateAppearanceSettings()
		{
			UpdateGlobalProperties();
			UpdateHumidityProperties();
			UpdateTemperatureProperties();
			UpdateVoltageProperties();
		}

		private void UpdateGlobalProperties()
		{
			// The F and C flags are rebuilt from the visible temperature axes. When neither axis
			// is visible, the default choice from MainForm is stored instead of None, so that
			// hiding the temperature does not erase the F/C selection.
			GlobalProperties gprop = _appearanceProperties[(int)MeterType.Global] as GlobalProperties;
			gprop.GridVisible = _timeDetailAxis.GridVisible;
			gprop.TempAxesVisibility = TempAxesVisibility.None;
			if (_temperatureFAxis.Visible)
				gprop.TempAxesVisibility |= TempAxesVisibility.Fahrenheit;
			if (_temperatureCAxis.Visible)
				gprop.TempAxesVisibility |= TempAxesVisibility.Celsius;
			if (gprop.TempAxesVisibility == TempAxesVisibility.None)
				gprop.TempAxesVisibility = MainForm.DefaultGlobalProperties.TempAxesVisibility;
		}

		private void UpdateVoltageProperties()
		{
		}

		private void UpdateTemperatureProperties()
		{
		}

		private void UpdateHumidityProperties()
		{
		}

		/// <summary>
		/// The order of writes here defines the stream format that ReadParametersFromStream and
		/// ReadAxisCollectionFromStream expect. The line style goes out as an int, for the binder.
		/// </summary>
		internal void WriteParametersToStream(Stream s)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Serialize(s, this.BackColor);
			formatter.Serialize(s, this.ForeColor);
			formatter.Serialize(s, this.ScrollPosition);
			formatter.Serialize(s, this.Charts.XFactor);
			formatter.Serialize(s, this.Charts.YFactor);
			foreach (ChartPoints chart in this.Charts)
			{
				formatter.Serialize(s, chart.LineColor);
				formatter.Serialize(s, (int)chart.LineStyle);
				formatter.Serialize(s, chart.Visible);
				formatter.Serialize(s, chart.XCenterPos);
				formatter.Serialize(s, chart.XFactor);
				formatter.Serialize(s, chart.XPos);
				formatter.Serialize(s, chart.YCenterPos);
				formatter.Serialize(s, chart.YFactor);
				formatter.Serialize(s, chart.YPos);
			}
			// The top and bottom axes carry the extremum labels built from the data, so they are
			// saved without labels. The left and right axes keep their user labels.
			WriteAxisCollectionToStream(s, TopAxes, false);
			WriteAxisCollectionToStream(s, BottomAxes, false);
			WriteAxisCollectionToStream(s, LeftAxes, true);
			WriteAxisCollectionToStream(s, RightAxes, true);
		}

		protected override void OnEndTracking(EndTrackingEventArgs e)
		{
			// Finds the voltage point nearest the tracking point along the time direction; -1
			// means none was found.
			int index = _voltageData.IndexFromPoint(e.TrackingPoint, SearchDirection.Horizontal, -1);
			if (_trimMode)
				MainForm.OnTrimAction(e.Cancelled, _trimLeft, index >= 0? _voltageData[index].X : Single.NaN);
			else if (_peakMode)
			{
				MainForm.OnPeakAction(e.Cancelled, index);
			}
			_trimMode = false;
			_peakMode = false;
			base.OnEndTracking(e);
		}

		/// <summary>
		/// Replaces the entire Meter table with the current chart points, tagged with the header id
		/// from TestHeader row 0, column 0. The type code written here is what PopulateFromDataSet
		/// reads back.
		/// </summary>
		public void SavePoints()
		{
			DataTable headerTable = _dataSet.Tables["TestHeader"];
			int hdrId = (int)headerTable.Rows[0][0];
			DataTable meterTable = _dataSet.Tables["Meter"];
			meterTable.Rows.Clear();
			{
				for (int i = 0, limit = _voltageData.Count; i < limit; i++)
				{
					DataRow row = meterTable.NewRow();
					row[0] = hdrId;
					row[1] = (short)(MeterType.Voltage);
					row[2] = _voltageData[i].X;
					row[3] = _voltageData[i].Y;
					meterTable.Rows.Add(row);
				}

				for (int i = 0, limit = _temperatureData.Count; i < limit; i++)
				{
					DataRow row = meterTable.NewRow();
					row[0] = hdrId;
					row[1] = (short)(MeterType.Temperature);
					row[2] = _temperatureData[i].X;
					row[3] = _temperatureData[i].Y;
					meterTable.Rows.Add(row);
				}

				for (int i = 0, limit = _humidityData.Count; i < limit; i++)
				{
					DataRow row = meterTable.NewRow();
					row[0] = hdrId;
					row[1] = (short)(MeterType.Humidity);
					row[2] = _humidityData[i].X;
					row[3] = _humidityData[i].Y;
					meterTable.Rows.Add(row);
				}
			}

			// Analysis rows store each extremum's voltage X and Y together with a maximum flag.
			// They follow the order of the Extrema collection, which PopulateFromDataSet's single
			// cursor relies on.
			DataTable analysisTable = _dataSet.Tables["AnalysisPoint"];
			analysisTable.Rows.Clear();
			// save analysis table
			foreach (Extremum extremum in this.Extrema)
			{
				int index = extremum.Index;
				DataRow row = analysisTable.NewRow();
				row[0] = hdrId;
				row[1] = (short)(MeterType.Voltage);
				row[2] = _voltageData[index].X;
				row[3] = _voltageData[index].Y;
				row[4] = extremum.IsMaximum;
				analysisTable.Rows.Add(row);
			}
		}

		/// <summary>
		/// Returns false when the location matches no case or the dialog is cancelled. On OK, all
		/// non-special labels are replaced with the editor's labels, and the special labels are put
		/// back afterwards, so this editor cannot remove them.
		/// </summary>
		public bool EditAxisLabels(AxisLocation location, int index, string editorTitle, MeterProperties mProp)
		{
			Axis axis = null;

			switch (location)
			{
				case AxisLocation.Left:
					axis = this.LeftAxes[index];
					break;
				case AxisLocation.Top:
					axis = this.TopAxes[index];
					break;
				case AxisLocation.Right:
					axis = this.RightAxes[index];
					break;
				case AxisLocation.Bottom:
					axis = this.BottomAxes[index];
					break;
			}
			if (axis != null)
			{
				// Special labels can be edited only once the document is no longer Incomplete. The
				// dialog receives the trim range as chart values.
				MainForm.LabelEditorDialog.EnableSpecialLabels = _document.Status != DocumentStatus.Incomplete;
				MainForm.LabelEditorDialog.Axis = axis;
				MainForm.LabelEditorDialog.FromValue = _timeDetailAxis.ChartFromLabel(_timeDetailAxis.LowerTrim);
				MainForm.LabelEditorDialog.ToValue = _timeDetailAxis.ChartFromLabel(_timeDetailAxis.UpperTrim);
				MainForm.LabelEditorDialog.MeterProperties = mProp;
				MainForm.LabelEditorDialog.FormTitle = editorTitle;
				if (MainForm.LabelEditorDialog.ShowDialog() == DialogResult.OK)
				{
					this.BeginUpdate();

					ArrayList specials = new ArrayList();
					foreach (AxisLabel label in axis.Labels)
					{
						if (label.LabelType == LabelType.Special)
							specials.Add(label);
					}
					axis.Labels.Clear();

					foreach (EditorLabel editorLabel in MainForm.LabelEditorDialog.EditorLabels)
					{
						// An inherited label is built with the parameterless constructor and then
						// gets its value from the next line, like the other label kinds.
						AxisLabel newLabel = editorLabel.LabelType == LabelType.Inherited? new AxisLabel() : new AxisLabel(editorLabel.LabelType, editorLabel.Value);
						newLabel.Value = editorLabel.Value;
						newLabel.ForeColor = editorLabel.LabelColor;
						newLabel.LineColor = editorLabel.LineColor;
						newLabel.Visible = editorLabel.LabelVisible;
						newLabel.LineVisible = editorLabel.LineVisible;
						newLabel.CustomId = editorLabel.CustomId;
						axis.Labels.Add(newLabel);
					}
					foreach (AxisLabel label in specials)
						axis.Labels.Add(label);

					this.EndUpdate();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The counterpart of EditAxisLabels: non-special voltage labels are preserved, while
		/// special labels are replaced by the editor's. The lowest and highest special values
		/// become the print fit range; for example, specials at 85, 100 and 115 give Min 85 and Max
		/// 115. With no special labels, the range is left unchanged.
		/// </summary>
		public bool EditAnalysisLabels(GlobalProperties gProp)
		{
			Axis axis = _voltageAxis;
			switch (_document.Type)
			{
				case DocumentType.VoltageGen:
					MainForm.AnalysisLabelEditorDialog.HighData = _highData;
					MainForm.AnalysisLabelEditorDialog.LowData = _lowData;
					break;
				
				case DocumentType.Decay:
					MainForm.AnalysisLabelEditorDialog.ResetValue = _document.ResetVoltage;
					MainForm.AnalysisLabelEditorDialog.CutoffValue = _document.CutoffVoltage;
					break;

				default:
					break;
			}
			MainForm.AnalysisLabelEditorDialog.Type = _document.Type;
			MainForm.AnalysisLabelEditorDialog.Axis = axis;
			if (MainForm.AnalysisLabelEditorDialog.ShowDialog() == DialogResult.OK)
			{
				this.BeginUpdate();

				// Despite its name, this list collects the labels that are not special, so they
				// can be put back after the editor's labels.
				ArrayList specials = new ArrayList();
				foreach (AxisLabel label in axis.Labels)
				{
					if (label.LabelType != LabelType.Special)
						specials.Add(label);
				}
				float maxValue = Single.NaN;
				float minValue = Single.NaN;
				axis.Labels.Clear();

				foreach (EditorLabel editorLabel in MainForm.AnalysisLabelEditorDialog.EditorLabels)
				{
					AxisLabel newLabel = editorLabel.LabelType == LabelType.Inherited? new AxisLabel() : new AxisLabel(editorLabel.LabelType, editorLabel.Value);
					newLabel.Value = editorLabel.Value;
					newLabel.ForeColor = editorLabel.LabelColor;
					newLabel.LineColor = editorLabel.LineColor;
					newLabel.Visible = editorLabel.LabelVisible;
					newLabel.LineVisible = editorLabel.LineVisible;
					newLabel.CustomId = editorLabel.CustomId;
					if (editorLabel.LabelType == LabelType.Special)
					{
						if (Single.IsNaN(maxValue) || (!Single.IsNaN(maxValue) && editorLabel.Value > maxValue))
							maxValue = editorLabel.Value;
						if (Single.IsNaN(minValue) || (!Single.IsNaN(minValue) && editorLabel.Value < minValue))
							minValue = editorLabel.Value;
					}
					axis.Labels.Add(newLabel);
				}
				if (!Single.IsNaN(maxValue))
					_document.DocPrintOptions.VoltageFitParams.Max = maxValue;
				if (!Single.IsNaN(minValue))
					_document.DocPrintOptions.VoltageFitParams.Min = minValue;

				foreach (AxisLabel label in specials)
					axis.Labels.Add(label);

				this.EndUpdate();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Recomputes pixel density from the document's slot-2 values and rounds to whole pixels.
		/// For example, a temperature slot value of 2 gives 50 / 2 = 25. Voltage divides the unit
		/// constant 5 rather than a pixels-per-unit constant.
		/// </summary>
		public void DeviceControl()
		{
			DocumentHolder doc = _document;
			this.BeginUpdate();
			_voltageAxis.PixelsPerUnit = (int)Math.Round(voltageUnit / doc.GetVValue(2));
			_temperatureFAxis.PixelsPerUnit = (int)Math.Round(temperaturePPUnit / doc.GetTValue(2));
			_temperatureCAxis.PixelsPerUnit = (int)Math.Round(temperaturePPUnit / doc.GetTValue(2));
			_humidityAxis.PixelsPerUnit = (int)Math.Round(humidityPPUnit / doc.GetHValue(2));
			this.EndUpdate();
		}

		/// <summary>
		/// propertyObjects is indexed by MeterType. Top-axis labels get the high-point colours and
		/// bottom-axis labels the low-point colours, because maxima and minima are placed on those
		/// axes.
		/// </summary>
		public void UpdateChartAppearance(PropertyObject[] propertyObjects, bool schemeChanged)
		{
			GlobalProperties gprop = (GlobalProperties)propertyObjects[(int)MeterType.Global];
			MeterProperties vprop = (MeterProperties)propertyObjects[(int)MeterType.Voltage];
			MeterProperties tprop = (MeterProperties)propertyObjects[(int)MeterType.Temperature];
			MeterProperties hprop = (MeterProperties)propertyObjects[(int)MeterType.Humidity];

			this.BeginUpdate();
			this.BackColor = gprop.BackgroundColor;
			_timeAxis.ForeColor = gprop.TopAxisColor;
			_timeDetailAxis.GridVisible = gprop.GridVisible;
			_timeDetailAxis.ForeColor = gprop.BottomAxisColor;
			_timeDetailAxis.TrimColor = gprop.TrimColor;
			foreach (AxisLabel label in _timeAxis.Labels)
			{
				label.ForeColor = gprop.HighPointsLabelColor;
				label.LineColor = gprop.HighPointsLineColor;
				label.Visible = gprop.HighPointsLabelVisible;
			}
			foreach (AxisLabel label in _timeDetailAxis.Labels)
			{
				label.ForeColor = gprop.LowPointsLabelColor;
				label.LineColor = gprop.LowPointsLineColor;
				label.Visible = gprop.LowPointsLabelVisible;
			}
			// Label colours are overwritten only when the scheme changes. Special voltage labels
			// are coloured by CustomId range: 0–2 low, 3–5 high, others untouched. Every other
			// label takes its meter's colours.
			if (schemeChanged)
			{
				foreach (AxisLabel label in _voltageAxis.Labels)
				{
					LabelType type = label.LabelType;
					if (type == LabelType.Special)
					{
						if (label.CustomId >= 0 && label.CustomId < 3)
						{
							label.ForeColor = gprop.LowPointsLabelColor;
							label.LineColor = gprop.LowPointsLineColor;
						}
						else if (label.CustomId >= 3 && label.CustomId < 6)
						{
							label.ForeColor = gprop.HighPointsLabelColor;
							label.LineColor = gprop.HighPointsLineColor;
						}
					}
					else
					{
						label.ForeColor = vprop.LabelColor;
						label.LineColor = vprop.LabelLineColor;
					}
				}
				foreach (AxisLabel label in _humidityAxis.Labels)
				{
					label.ForeColor = hprop.LabelColor;
					label.LineColor = hprop.LabelLineColor;
				}
				foreach (AxisLabel label in _temperatureCAxis.Labels)
				{
					label.ForeColor = tprop.LabelColor;
					label.LineColor = tprop.LabelLineColor;
				}
				foreach (AxisLabel label in _temperatureFAxis.Labels)
				{
					label.ForeColor = tprop.LabelColor;
					label.LineColor = tprop.LabelLineColor;
				}
			}
			_voltageAxis.ForeColor = vprop.AxisColor;
			_voltageAxis.GridVisible = vprop.GridVisible;
			_voltageAxis.LabelsVisible = vprop.LabelsVisible;
			_humidityAxis.ForeColor = hprop.AxisColor;
			_humidityAxis.GridVisible = hprop.GridVisible;
			_humidityAxis.LabelsVisible = hprop.LabelsVisible;
			_temperatureFAxis.ForeColor = tprop.AxisColor;
			_temperatureFAxis.GridVisible = tprop.GridVisible;
			_temperatureFAxis.LabelsVisible = tprop.LabelsVisible;
			_temperatureCAxis.ForeColor = tprop.AxisColor;
			_temperatureCAxis.LabelsVisible = tprop.LabelsVisible;

			bool showF = (gprop.TempAxesVisibility & TempAxesVisibility.Fahrenheit) != TempAxesVisibility.None;
			bool showC = (gprop.TempAxesVisibility & TempAxesVisibility.Celsius) != TempAxesVisibility.None;
			// The F/C choice is applied only when a temperature axis was already visible, so a
			// hidden temperature trace stays hidden.
			bool oldShowTemp = _temperatureFAxis.Visible || _temperatureCAxis.Visible;
			_temperatureFAxis.Visible = oldShowTemp ? showF : false;
			_temperatureCAxis.Visible = oldShowTemp ? showC : false;

			_voltageData.LineColor = vprop.CaptureLineColor;
			_voltageData.LineStyle = vprop.CaptureLineStyle;
			_temperatureData.LineColor = tprop.CaptureLineColor;
			_temperatureData.LineStyle = tprop.CaptureLineStyle;
			_humidityData.LineColor = hprop.CaptureLineColor;
			_humidityData.LineStyle = hprop.CaptureLineStyle;
			_highData.LineColor = gprop.HighPointsColor;
			_lowData.LineColor = gprop.LowPointsColor;
			if (_captureFlag)
			{
				_voltagePreviewData.LineColor = vprop.PreviewLineColor;
				_voltagePreviewData.LineStyle = vprop.PreviewLineStyle;
				_temperaturePreviewData.LineColor = tprop.PreviewLineColor;
				_temperaturePreviewData.LineStyle = tprop.PreviewLineStyle;
				_humidityPreviewData.LineColor = hprop.PreviewLineColor;
				_humidityPreviewData.LineStyle = hprop.PreviewLineStyle;
			}
			_timeAxisDesc.ForeColor = gprop.BottomAxisColor;
			_voltageAxisDesc.ForeColor = vprop.AxisColor;
			_temperatureCAxisDesc.ForeColor = tprop.AxisColor;
			_temperatureFAxisDesc.ForeColor = tprop.AxisColor;
			_humidityAxisDesc.ForeColor = hprop.AxisColor;
			this.EndUpdate();
		}

		/// <summary>
		/// Each call scales the horizontal zoom of all charts by 1.1; DecreaseSpeed divides by the
		/// same factor.
		/// </summary>
		public void IncreaseSpeed()
		{
			this.Charts.XFactor *= 1.1f;
		}

		public void DecreaseSpeed()
		{
			this.Charts.XFactor /= 1.1f;
		}

		/// <summary>
		/// index is 0 for voltage, 1 for temperature and 2 for humidity. The factor grows by 1.2
		/// (for example 1 to 1.2). It is mirrored onto the preview chart in capture mode and, for
		/// voltage, onto the high and low overlays, so that they stay aligned.
		/// </summary>
		public void IncreaseYFactor(int index)
		{
			ChartPoints chart = this.Charts[index];
			float yf = chart.YFactor *= 1.2f;
			this.BeginUpdate();
			this.Charts[index].YFactor = yf;
			if (_captureFlag)
				this.Charts[index + 5].YFactor = yf;
			if (index == 0)
			{
				_highData.YFactor = yf;
				_lowData.YFactor = yf;
			}
			this.EndUpdate();
		}

		public void DecreaseYFactor(int index)
		{
			ChartPoints chart = this.Charts[index];
			float yf = chart.YFactor /= 1.2f;
			this.BeginUpdate();
			this.Charts[index].YFactor = yf;
			if (_captureFlag)
				this.Charts[index + 5].YFactor = yf;
			if (index == 0)
			{
				_highData.YFactor = yf;
				_lowData.YFactor = yf;
			}
			this.EndUpdate();

		}

		/// <summary>
		/// Moves the trace's vertical centre 10 pixels, up here and down in DecreaseYPos, with the
		/// same mirroring as IncreaseYFactor.
		/// </summary>
		public void IncreaseYPos(int index)
		{
			int yp = this.Charts[index].YCenterPos -= 10;
			this.BeginUpdate();
			this.Charts[index].YCenterPos = yp;
			if (_captureFlag)
				this.Charts[index + 5].YCenterPos = yp;
			if (index == 0)
			{
				_highData.YCenterPos = yp;
				_lowData.YCenterPos = yp;
			}
			this.EndUpdate();

		}

		public void DecreaseYPos(int index)
		{
			int yp = this.Charts[index].YCenterPos += 10;
			this.BeginUpdate();
			this.Charts[index].YCenterPos = yp;
			if (_captureFlag)
				this.Charts[index + 5].YCenterPos = yp;
			if (index == 0)
			{
				_highData.YCenterPos = yp;
				_lowData.YCenterPos = yp;
			}
			this.EndUpdate();

		}

		/// <summary>
		/// Fits the meter's axis symmetrically around its BaseNumber. When range is NaN, the
		/// half-span comes from the largest Y magnitude in the recorded and preview charts.
		/// Otherwise, it is |range − base|; for example, a base of 50 and a range of 80 give a view
		/// of 20 to 80. Nothing happens when range is NaN and both charts are empty.
		/// </summary>
		public void FitMeterCentered(int index, int lowMargin, int highMargin, float range)
		{
			int ccount = this.Charts[index].Count;
			int pcount = _captureFlag? this.Charts[index + 5].Count : 0;
			if (float.IsNaN(range) && ccount <= 0 && pcount <= 0)
				return;
			Axis axis = null;
			// Chart indexes map to axes as 0 voltage (LeftAxes[0]), 1 Fahrenheit (RightAxes[0])
			// and 2 humidity (LeftAxes[1]).
			switch (index)
			{
				case 0:
					axis = this.LeftAxes[0];
					break;
				case 1:
					axis = this.RightAxes[0];
					break;
				case 2:
					axis = this.LeftAxes[1];
					break;
			}
			float vmin = 0f;
			float vmax = 0f;
			float mid = axis.BaseNumber;
			if (float.IsNaN(range))
			{
				// int.MinValue marks a chart without points, so Math.Max picks whichever chart has
				// data.
				int min0 = int.MinValue;
				int max0 = int.MinValue;
				if (ccount > 0)
				{
					ChartPoints chart = this.Charts[index];
					min0 = Math.Max(Math.Abs(chart.YMax), Math.Abs(chart.YMin));
				}
				if (pcount > 0)
				{
					ChartPoints chart = this.Charts[index + 5];
					max0 = Math.Max(Math.Abs(chart.YMax), Math.Abs(chart.YMin));
				}
				vmin = Math.Abs(axis.LabelFromChart(Math.Max(min0, max0)) - mid);
			}
			else
			{
				vmin = Math.Abs(range - mid);
			}
			vmax = vmin;
			this.BeginUpdate();
			FitParams f = new FitParams(RaldeNia.Windows.Forms.FitOption.ViewCustom, mid - vmin, mid + vmax, lowMargin, highMargin);
			axis.Fit(ref f, this.ChartDisplayRect.Width, this.ChartDisplayRect.Height);
			// After the fit, the recorded chart's centre and factor are copied to the preview and
			// overlay charts so they keep drawing in the same place.
			int ycPos = this.Charts[index].YCenterPos;
			float yf = this.Charts[index].YFactor;
			if (_captureFlag)
			{
				this.Charts[index + 5].YCenterPos = ycPos;
				this.Charts[index + 5].YFactor = yf;
			}
			if (index == 0)
			{
				_highData.YCenterPos = ycPos;
				_highData.YFactor = yf;
				_lowData.YCenterPos = ycPos;
				_lowData.YFactor = yf;
			}
			this.EndUpdate();
		}

		/// <summary>
		/// Fits the axis to the lowest and highest Y values over the recorded and preview charts.
		/// Nothing happens unless one of them has at least two points. The MaxValue/MinValue
		/// sentinels drop a chart that was not measured.
		/// </summary>
		public void FitMeter(int index, int lowMargin, int highMargin)
		{
			int ccount = this.Charts[index].Count;
			int pcount = _captureFlag? this.Charts[index + 5].Count : 0;
			if (ccount <= 1 && pcount <= 1)
				return;
			Axis axis = null;
			switch (index)
			{
				case 0:
					axis = this.LeftAxes[0];
					break;
				case 1:
					axis = this.RightAxes[0];
					break;
				case 2:
					axis = this.LeftAxes[1];
					break;
			}
			int cmin = int.MaxValue;
			int cmax = int.MinValue;
			int pmin = int.MaxValue;
			int pmax = int.MinValue;
			if (ccount > 1)
			{
				ChartPoints chart = this.Charts[index];
				cmin = chart.YMin;
				cmax = chart.YMax;
			}
			if (pcount > 1)
			{
				ChartPoints chart = this.Charts[index + 5];
				pmin = chart.YMin;
				pmax = chart.YMax;
			}
			float vmin = axis.LabelFromChart(Math.Min(cmin, pmin));
			float vmax = axis.LabelFromChart(Math.Max(cmax, pmax));
			this.BeginUpdate();
			FitParams f = new FitParams(RaldeNia.Windows.Forms.FitOption.ViewCustom, vmin, vmax, lowMargin, highMargin);
			axis.Fit(ref f, this.ChartDisplayRect.Width, this.ChartDisplayRect.Height);
			int ycPos = this.Charts[index].YCenterPos;
			float yf = this.Charts[index].YFactor;
			if (_captureFlag)
			{
				this.Charts[index + 5].YCenterPos = ycPos;
				this.Charts[index + 5].YFactor = yf;
			}
			if (index == 0)
			{
				_highData.YCenterPos = ycPos;
				_highData.YFactor = yf;
				_lowData.YCenterPos = ycPos;
				_lowData.YFactor = yf;
			}
			this.EndUpdate();
		}

		/// <summary>
		/// Fits the bottom time axis to the display width less one pixel, then applies chart 0's
		/// resulting X factor to all charts.
		/// </summary>
		public void FitSpeed()
		{
			Axis axis = this.BottomAxes[0];
			this.BeginUpdate();
			FitParams f = new FitParams(RaldeNia.Windows.Forms.FitOption.ViewSpan, 0, 0, 0, 0);
			axis.Fit(ref f, this.ChartDisplayRect.Width - 1, this.ChartDisplayRect.Height);
			float yf = this.Charts[0].XFactor;
			this.Charts.XFactor = yf;
			this.EndUpdate();
		}

		/// <summary>
		/// Hiding a meter also turns its grid off, but showing it again does not restore the grid.
		/// </summary>
		public void ShowVoltage(bool show)
		{
			this.BeginUpdate();
			_voltageData.Visible = show;
			_highData.Visible = show;
			_lowData.Visible = show;
			if (_captureFlag)
				_voltagePreviewData.Visible = show;
			_voltageAxis.Visible = show;
			if (!show)
				_voltageAxis.GridVisible = false;
			this.EndUpdate();
		}

		public void ShowTemperature(bool show)
		{
			// The F/C choice comes from the viewer's own appearance objects, falling back to the
			// MainForm defaults when there are none. Only the Fahrenheit grid is switched off on
			// hide.
			GlobalProperties gprop = _appearanceProperties == null
				                 ? MainForm.DefaultGlobalProperties
				                 : _appearanceProperties[(int)MeterType.Global] as GlobalProperties;

			this.BeginUpdate();
			TempAxesVisibility tempAxesVisibility = gprop.TempAxesVisibility;
			bool showF = (tempAxesVisibility & TempAxesVisibility.Fahrenheit) != TempAxesVisibility.None;
			bool showC = (tempAxesVisibility & TempAxesVisibility.Celsius) != TempAxesVisibility.None;
			_temperatureData.Visible = show;
			if (_captureFlag)
				_temperaturePreviewData.Visible = show;
			_temperatureFAxis.Visible = show ? showF : false;
			_temperatureCAxis.Visible = show ? showC : false;
			if (!show)
				_temperatureFAxis.GridVisible = false;
			this.EndUpdate();
		}

		public void ShowHumidity(bool show)
		{
			this.BeginUpdate();
			_humidityData.Visible = show;
			if (_captureFlag)
				_humidityPreviewData.Visible = show;
			_humidityAxis.Visible = show;
			if (!show)
				_humidityAxis.GridVisible = false;
			this.EndUpdate();
		}

		public void ShowVerticalGrid(bool show)
		{
			_timeDetailAxis.GridVisible = show;
		}

		public bool IsVerticalGridVisible()
		{
			return _timeDetailAxis.GridVisible;
		}

		/// <summary>
		/// Here the meter index starts at 1 (1 voltage, 2 temperature, 3 humidity), unlike the
		/// 0-based chart indexes of the fit and scale methods. Temperature controls only the
		/// Fahrenheit grid.
		/// </summary>
		public void ShowHorizontalGrid(int index, bool show)
		{
			switch (index)
			{
				case 1: //Voltage
					_voltageAxis.GridVisible = show;
					break;
				case 2: //Temperature
					_temperatureFAxis.GridVisible = show;
					break;
				case 3: //Humidity
					_humidityAxis.GridVisible = show;
					break;
				default:
					break;
			}
		}

		public bool IsHorizontalGridVisible(int index)
		{
			switch (index)
			{
				case 1: //Voltage
					return _voltageAxis.GridVisible;
				case 2: //Temperature
					return _temperatureFAxis.GridVisible;
				case 3: //Humidity
					return _humidityAxis.GridVisible;
				default:
					return false;
			}
		}

		/// <summary>
		/// Every axis is set tracking at the start point, but only when the base StartTracking
		/// succeeds. OnEndTracking reads the mode flags afterwards.
		/// </summary>
		public void StartTrim(bool trimLeft)
		{
			Point p = new Point();
			if (this.StartTracking(true, true, out p))
			{
				_voltageAxis.StartTracking(p);
				_temperatureFAxis.StartTracking(p);
				_temperatureCAxis.StartTracking(p);
				_humidityAxis.StartTracking(p);
				_timeAxis.StartTracking(p);
				_timeDetailAxis.StartTracking(p);
				_trimMode = true;
				_trimLeft = trimLeft;
			}
		}

		/// <summary>
		/// offset is a chart X position. It becomes a time label on the detail axis, which holds
		/// both trim marks.
		/// </summary>
		public void TrimAction(bool trimLeft, float offset)
		{
			this.BeginUpdate();
			this.CancelSpecialLabels();
			if (trimLeft)
				_timeDetailAxis.LowerTrim = _timeDetailAxis.LabelFromChart(offset);
			else
				_timeDetailAxis.UpperTrim = _timeDetailAxis.LabelFromChart(offset);
			this.EndUpdate();
		}

		/// <summary>
		/// NaN marks the edge as untrimmed, as in the constructor.
		/// </summary>
		public void UndoTrim(bool trimLeft)
		{
			this.BeginUpdate();
			this.CancelSpecialLabels();
			if (trimLeft)
				_timeDetailAxis.LowerTrim = float.NaN;
			else
				_timeDetailAxis.UpperTrim = float.NaN;
			this.EndUpdate();
		}

		/// <summary>
		/// Rebuilds the extremum labels from the given collection and then adopts that same
		/// collection instance, which has duplicates turned off. The high and low overlays are not
		/// filled here.
		/// </summary>
		public void InsertAnalysisPoints(ExtremumCollection extrema)
		{
			GlobalProperties gprop = MainForm.DefaultGlobalProperties;
			this.BeginUpdate();
			_timeAxis.Labels.Clear();
			_timeDetailAxis.Labels.Clear();
			foreach (Extremum extremum in extrema)
			{
				AxisLabel label = null;
				if (extremum.IsMaximum)
				{
					label = new AxisLabel(LabelType.Maximum, 0);
					label.ForeColor = gprop.HighPointsLabelColor;
					label.LineColor = gprop.HighPointsLineColor;
					label.Visible = gprop.HighPointsLabelVisible;
					_timeAxis.Labels.Add(extremum.Index, label);
				}
				else
				{
					label = new AxisLabel(LabelType.Minimum, 0);
					label.ForeColor = gprop.LowPointsLabelColor;
					label.LineColor = gprop.LowPointsLineColor;
					label.Visible = gprop.LowPointsLabelVisible;
					_timeDetailAxis.Labels.Add(extremum.Index, label);
				}
			}
			this.EndUpdate();
			_extrema = extrema;				
			_extrema.DuplicatesAllowed = false;
		}

		/// <summary>
		/// Drops the extrema and their labels and empties both overlays. The next Extrema read
		/// creates an empty collection.
		/// </summary>
		public void RemoveAnalysisPoints()
		{
			this.BeginUpdate();
			_extrema = null;
			_timeAxis.Labels.Clear();
			_timeDetailAxis.Labels.Clear();
			_highData.Reset();
			_lowData.Reset();
			this.EndUpdate();
		}

		/// <summary>
		/// Only the voltage axis and the top time axis track during an add gesture. The flags
		/// decide whether PeakAction adds a maximum or a minimum.
		/// </summary>
		public void AddPeak(bool isMaximum)
		{
			Point p = new Point();
			if (this.StartTracking(true, true, out p))
			{
				_voltageAxis.StartTracking(p);
				_timeAxis.StartTracking(p);
				_peakMode = true;
				_addMinimumMode = !isMaximum;
				_addMaximumMode = isMaximum;
				_removeMode = false;
			}
		}

		/// <summary>
		/// Removal tracks without any axis trackers and switches PeakAction into remove mode.
		/// </summary>
		public void RemovePeak()
		{
			Point p = new Point();
			if (this.StartTracking(true, false, out p))
			{
				_peakMode = true;
				_addMinimumMode = false;
				_addMaximumMode = false;
				_removeMode = true;
			}
		}

		/// <summary>
		/// index is the voltage sample from OnEndTracking; negative values are ignored. The mode
		/// flags set by AddPeak or RemovePeak choose between adding and removing.
		/// </summary>
		public void PeakAction(int index)
		{
			DocumentHolder doc = _document;
			if (_addMinimumMode || _addMaximumMode)
			{
				if (index >= 0)
				{
					GlobalProperties gprop = MainForm.DefaultGlobalProperties;
					switch (doc.Type)
					{
						case DocumentType.VoltageGen:
							// VoltageGen snaps the chosen sample to a nearby peak of the requested
							// kind and adds one extremum with its label.
							index = Extrema.SnapIndexToPeak(index, _addMaximumMode);
							Extremum extremum = new Extremum(index, _addMaximumMode);
							this.Extrema.Add(extremum);

							AxisLabel label = null;
							
							if (_addMaximumMode)
							{
								label = new AxisLabel(LabelType.Maximum, 0);
								label.ForeColor = gprop.HighPointsLabelColor;
								label.LineColor = gprop.HighPointsLineColor;
								label.Visible = gprop.HighPointsLabelVisible;
								_timeAxis.Labels.Add(index, label);
							}
							else
							{
								label = new AxisLabel(LabelType.Minimum, 0);
								label.ForeColor = gprop.LowPointsLabelColor;
								label.LineColor = gprop.LowPointsLineColor;
								label.Visible = gprop.LowPointsLabelVisible;
								_timeDetailAxis.Labels.Add(index, label);
							}
							break;
						case DocumentType.Decay:	
							// Decay adds extrema in pairs. The chosen sample is snapped to a reset
							// crossing, FindResetCutoffValues gives the begin and end indexes, and
							// both indexes become extrema of the same kind. Nothing is added
							// unless both are found.
							index = Extrema.SnapIndexToResetValue(index, doc.ResetVoltage, doc.CutoffVoltage, _addMaximumMode);
							if (index >= 0)
							{
								ChartPoints voltageData = _voltageData;
								int beginIndex = 0;
								int endIndex = 0;
								voltageData.FindResetCutoffValues(index, doc.ResetVoltage, doc.CutoffVoltage, _addMaximumMode, out beginIndex, out endIndex);
								if (beginIndex >= 0 && endIndex >= 0)
								{
									Extrema.Add(new Extremum(beginIndex, _addMaximumMode));
									Extrema.Add(new Extremum(endIndex, _addMaximumMode));
									AxisLabel beginLabel = null;
									AxisLabel endLabel = null;
									if (_addMaximumMode)
									{
										beginLabel = new AxisLabel(LabelType.Maximum, 0);
										endLabel = new AxisLabel(LabelType.Maximum, 0);
										beginLabel.ForeColor = gprop.HighPointsLabelColor;
										endLabel.ForeColor = gprop.HighPointsLabelColor;
										beginLabel.LineColor = gprop.HighPointsLineColor;
										endLabel.LineColor = gprop.HighPointsLineColor;
										beginLabel.Visible = gprop.HighPointsLabelVisible;
										endLabel.Visible = gprop.HighPointsLabelVisible;
										_timeAxis.Labels.Add(beginIndex, beginLabel);
										_timeAxis.Labels.Add(endIndex, endLabel);
									}
									else
									{
										beginLabel = new AxisLabel(LabelType.Minimum, 0);
										endLabel = new AxisLabel(LabelType.Minimum, 0);
										beginLabel.ForeColor = gprop.LowPointsLabelColor;
										endLabel.ForeColor = gprop.LowPointsLabelColor;
										beginLabel.LineColor = gprop.LowPointsLineColor;
										endLabel.LineColor = gprop.LowPointsLineColor;
										beginLabel.Visible = gprop.LowPointsLabelVisible;
										endLabel.Visible = gprop.LowPointsLabelVisible;
										_timeDetailAxis.Labels.Add(beginIndex, beginLabel);
										_timeDetailAxis.Labels.Add(endIndex, endLabel);
									}
								}
							}
							break;
						default:
							break;
					}
				}
			}
			else if (_removeMode)
			{
				if (index >= 0)
				{
					switch (doc.Type)
					{
						case DocumentType.VoltageGen:
							// SnapIndexToExtremum returns a position in the Extrema collection,
							// not a sample index. The label is then found by the extremum's sample
							// index on the axis that matches its kind.
							int extremumIndex = Extrema.SnapIndexToExtremum(index);
							if (extremumIndex >= 0)
							{
								Extremum extremum = Extrema[extremumIndex];
								this.Extrema.RemoveAt(extremumIndex);
								
								if (extremum.IsMaximum)
									_timeAxis.Labels.Remove(_timeAxis.Labels.FindLabelFromIndex(extremum.Index));
								else
									_timeDetailAxis.Labels.Remove(_timeDetailAxis.Labels.FindLabelFromIndex(extremum.Index));
							}
							break;
						case DocumentType.Decay:
							int firstIndex = 0;
							int secondIndex = 0;
							Extrema.SnapToDecayIndexes(index, doc.ResetVoltage, doc.CutoffVoltage, out firstIndex, out secondIndex);
							if (firstIndex >= 0 && secondIndex >= 0)
							{
								// Both extrema are read before either is removed, because removing
								// the first one would shift the collection position of the second.
								Extremum firstExtremum = Extrema[firstIndex];
								Extremum secondExtremum = Extrema[secondIndex];
								this.Extrema.Remove(firstExtremum);
								this.Extrema.Remove(secondExtremum);

								if (firstExtremum.IsMaximum)
									_timeAxis.Labels.Remove(_timeAxis.Labels.FindLabelFromIndex(firstExtremum.Index));
								else
									_timeDetailAxis.Labels.Remove(_timeDetailAxis.Labels.FindLabelFromIndex(firstExtremum.Index));

								if (secondExtremum.IsMaximum)
									_timeAxis.Labels.Remove(_timeAxis.Labels.FindLabelFromIndex(secondExtremum.Index));
								else
									_timeDetailAxis.Labels.Remove(_timeDetailAxis.Labels.FindLabelFromIndex(secondExtremum.Index));
							}
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Undoes the result of Release: special labels, overlays and analysis rows are cleared.
		/// The Extrema collection and its time labels stay in place.
		/// </summary>
		public void Unrelease()
		{
			this.BeginUpdate();
			this.CancelSpecialLabels(LabelType.Special);
			_highData.Reset();
			_lowData.Reset();
			DataTable analysisTable = _dataSet.Tables["AnalysisPoint"];
			analysisTable.Rows.Clear();
			this.EndUpdate();
		}

		public void Release()
		{
			// For VoltageGen there must be at least two extrema, and no two neighbours may be of
			// the same kind. For example, max, min, max passes, and max, max fails on the second
			// item. These checks throw before BeginUpdate, so the view is left unchanged.
			if (_document.Type == DocumentType.VoltageGen)
			{
				if (this.Extrema.Count < 2)
					throw new Exception("There must be at least two extremums!");
				bool first = true;
				bool chk = false;
				foreach (Extremum extr in this.Extrema)
				{
					if (!first)
					{  
						if ((chk && extr.IsMaximum) || (!chk && !extr.IsMaximum))
							throw new Exception("Invalid extremum sequence! Minimum has to be followed by Maximum!");
						chk = !chk;
					}
					else
					{
						chk = extr.IsMaximum;
						first = false;
					}
				}
			}
			this.BeginUpdate();
			// Auto-scroll is switched off while the overlays and labels are rebuilt, and switched
			// back on just before EndUpdate.
			this.HAutoScroll = false;
			DataTable headerTable = _dataSet.Tables["TestHeader"];
			int hdrId = (int)headerTable.Rows[0][0];
			{
				DataTable analysisTable = _dataSet.Tables["AnalysisPoint"];
				analysisTable.Rows.Clear();
				// The analysis rows and both overlays are rebuilt from Extrema in collection
				// order, each from the voltage sample at the extremum's index.
				_highData.Reset();
				_lowData.Reset();
				// save analysis table
				for (int i = 0; i < this.Extrema.Count; i++)
				{
					Extremum extremum = this.Extrema[i];
					int index = extremum.Index;
					DataRow row = analysisTable.NewRow();
					row[0] = hdrId;
					row[1] = (short)(MeterType.Voltage);
					row[2] = _voltageData[index].X;
					row[3] = _voltageData[index].Y;
					row[4] = extremum.IsMaximum;
					analysisTable.Rows.Add(row);
					if (extremum.IsMaximum)
						_highData.Add(_voltageData[index]);
					else
						_lowData.Add(_voltageData[index]);
				}
			}
			DocumentHolder doc = _document;
			Axis taxis = _timeDetailAxis;
			Axis vaxis = _voltageAxis;
			Axis faxis = _temperatureFAxis;
			Axis haxis = _humidityAxis;
			// The trim marks are converted back to chart X positions. Average, minimum and maximum
			// for each meter are taken over that range and stored in slots 5, 3 and 4.
			float tStart = taxis.ChartFromLabel(taxis.LowerTrim);
			float tEnd = taxis.ChartFromLabel(taxis.UpperTrim);
			{
				float avg = vaxis.LabelFromChart(_voltageData.CalculateWeightedAverage(tStart, tEnd));
				float min = vaxis.LabelFromChart(_voltageData.FindGlobalMinimum(tStart, tEnd));
				float max = vaxis.LabelFromChart(_voltageData.FindGlobalMaximum(tStart, tEnd));
				doc.SetVValue(5, avg);
				doc.SetVValue(3, min);
				doc.SetVValue(4, max);
			}
			{	
				// Temperature statistics are converted with the Fahrenheit axis.
				float avg = faxis.LabelFromChart(_temperatureData.CalculateWeightedAverage(tStart, tEnd));
				float min = faxis.LabelFromChart(_temperatureData.FindGlobalMinimum(tStart, tEnd));
				float max = faxis.LabelFromChart(_temperatureData.FindGlobalMaximum(tStart, tEnd));
				doc.SetTValue(5, avg);
				doc.SetTValue(3, min);
				doc.SetTValue(4, max);
			}
			{
				float avg = haxis.LabelFromChart(_humidityData.CalculateWeightedAverage(tStart, tEnd));
				float min = haxis.LabelFromChart(_humidityData.FindGlobalMinimum(tStart, tEnd));
				float max = haxis.LabelFromChart(_humidityData.FindGlobalMaximum(tStart, tEnd));
				doc.SetHValue(5, avg);
				doc.SetHValue(3, min);
				doc.SetHValue(4, max);
			}
			DataRow hrow = _dataSet.Tables["TestHeader"].Rows[0];
			// Header columns 26 to 45 are cleared before the type-specific branches fill some of
			// them. VoltageGen fills 26–28 and Decay fills up to ten values in 26–35 and ten in
			// 36–45.
			hrow[26] = DBNull.Value;
			hrow[27] = DBNull.Value;
			hrow[28] = DBNull.Value;
			hrow[29] = DBNull.Value;
			hrow[30] = DBNull.Value;
			hrow[31] = DBNull.Value;
			hrow[32] = DBNull.Value;
			hrow[33] = DBNull.Value;
			hrow[34] = DBNull.Value;
			hrow[35] = DBNull.Value;
			hrow[36] = DBNull.Value;
			hrow[37] = DBNull.Value;
			hrow[38] = DBNull.Value;
			hrow[39] = DBNull.Value;
			hrow[40] = DBNull.Value;
			hrow[41] = DBNull.Value;
			hrow[42] = DBNull.Value;
			hrow[43] = DBNull.Value;
			hrow[44] = DBNull.Value;
			hrow[45] = DBNull.Value;
			if (doc.Type == DocumentType.VoltageGen)
			{
				{
					float avg, dev, minAvg, maxAvg, min, max = 0f;
					// Here avg holds the low points' deviation and dev the high points' deviation.
					// minAvg and maxAvg hold the low and high averages, min and max the low
					// extremes, and pmin and pmax the high extremes.
					avg = vaxis.LabelFromChart(_lowData.CalculateDeviation(float.NaN, float.NaN, out minAvg));
					dev = vaxis.LabelFromChart(_highData.CalculateDeviation(float.NaN, float.NaN, out maxAvg));
					minAvg = vaxis.LabelFromChart(minAvg);
					maxAvg = vaxis.LabelFromChart(maxAvg);
					min = vaxis.LabelFromChart(_lowData.FindGlobalMinimum(float.NaN, float.NaN));
					max = vaxis.LabelFromChart(_lowData.FindGlobalMaximum(float.NaN, float.NaN));
					float pmin, pmax = 0f;
					pmin = vaxis.LabelFromChart(_highData.FindGlobalMinimum(float.NaN, float.NaN));
					pmax = vaxis.LabelFromChart(_highData.FindGlobalMaximum(float.NaN, float.NaN));
					// The series whose average has the smaller magnitude goes into slots 7–10. For
					// example, a high average of 8 and a low average of −3 fail the test, so the
					// low series fills slots 7–10 and the high series slots 11–14.
					if (Math.Abs(maxAvg) < Math.Abs(minAvg))
					{
						doc.SetVValue(10, dev); // HigAvg
						doc.SetVValue(14, avg); // LowAvg
						doc.SetVValue(9, maxAvg); // HigPeak
						doc.SetVValue(13, minAvg); // LowPeak
						doc.SetVValue(8, pmax); // HigPeakPeak
						doc.SetVValue(7, pmin); // HigPeakValley
						doc.SetVValue(12, max); // LowPeakPeak
						doc.SetVValue(11, min); // LowPeakValley
					}
					else
					{
						doc.SetVValue(10, avg); // HigAvg
						doc.SetVValue(14, dev); // LowAvg
						doc.SetVValue(9, minAvg); // HigPeak
						doc.SetVValue(13, maxAvg); // LowPeak
						doc.SetVValue(8, max); // HigPeakPeak
						doc.SetVValue(7, min); // HigPeakValley
						doc.SetVValue(12, pmax); // LowPeakPeak
						doc.SetVValue(11, pmin); // LowPeakValley
					}
					AddAnalysisHighLabels();
					AddAnalysisLowLabels();
					// The print fit range is taken from the special labels just added; it stays
					// NaN when there are none.
					float pMin = Single.NaN;
					float pMax = Single.NaN;
					foreach (AxisLabel label in vaxis.Labels)
					{
						if (label.LabelType == LabelType.Special)
						{
							if (Single.IsNaN(pMax) || (!Single.IsNaN(pMax) && label.Value > pMax))
								pMax = label.Value;
							if (Single.IsNaN(pMin) || (!Single.IsNaN(pMin) && label.Value < pMin))
								pMin = label.Value;							
						}
					}
					doc.DocPrintOptions.VoltageFitParams.Max = pMax;
					doc.DocPrintOptions.VoltageFitParams.Min = pMin;
					doc.DocPrintOptions.VoltageFitParams.FitOption = RaldeNia.Windows.Forms.FitOption.ViewCustom;
				}
				// analysis specific fields
				{
					int index;
					// The three largest magnitudes over both overlays, each found below the
					// previous one's magnitude, go into header columns 26 to 28.
					float val1 = FindAbsoluteMaximum(float.MaxValue, out index);
					float val2 = FindAbsoluteMaximum(Math.Abs(val1), out index);
					float val3 = FindAbsoluteMaximum(Math.Abs(val2), out index);
					hrow[26] = val1;
					hrow[27] = val2;
					hrow[28] = val3;
					// Column 6 gets the number of extremum pairs; integer division turns 7 extrema
					// into 3.
					hrow[6] = this.Extrema.Count/2;
					int printScheme = RaldeNia.Config.GetInteger(printAppearanceSchemeVoltageGenKey, NumberStyles.Integer, -1);
					doc.DocPrintOptions.PrintAppearanceScheme = printScheme; //VoltageGen Scheme
				}
			}
			else if (doc.Type == DocumentType.Decay)
			{
				{
					ChartPoints highPoints = new ChartPoints();
					ChartPoints lowPoints = new ChartPoints();
					// Overlay points are taken in pairs, as PeakAction adds them for Decay. Each
					// duration is the second X minus the first, converted by the time axis; for
					// example, X values 1000 and 1600 give 600 chart units.
					for (int i = 0, limit = _highData.Count; i < limit; i += 2)
					{
						int value = _highData[i + 1].X - _highData[i].X;
						int index = i/2;
						highPoints.Add(new Point(index, value));
						if (index < 10)
							hrow[26 + index] = taxis.LabelFromChart(value);
					}
					for (int i = 0, limit = _lowData.Count; i < limit; i += 2)
					{
						int value = _lowData[i + 1].X - _lowData[i].X;
						int index = i/2;
						lowPoints.Add(new Point(index, value));
						if (index < 10)
							hrow[36 + index] = taxis.LabelFromChart(value);
					}
					float avg, dev, minAvg, maxAvg, min, max = 0f;
					avg = taxis.LabelFromChart(highPoints.CalculateDeviation(float.NaN, float.NaN, out minAvg));
					dev = taxis.LabelFromChart(lowPoints.CalculateDeviation(float.NaN, float.NaN, out maxAvg));
					minAvg = taxis.LabelFromChart(minAvg);
					maxAvg = taxis.LabelFromChart(maxAvg);
					min = taxis.LabelFromChart(highPoints.FindGlobalMinimum(float.NaN, float.NaN));
					max = taxis.LabelFromChart(highPoints.FindGlobalMaximum(float.NaN, float.NaN));
					float pmin, pmax = 0f;
					pmin = taxis.LabelFromChart(lowPoints.FindGlobalMinimum(float.NaN, float.NaN));
					pmax = taxis.LabelFromChart(lowPoints.FindGlobalMaximum(float.NaN, float.NaN));
					// With these assignments, the low-point durations fill slots 7–10 and the
					// high-point durations fill slots 11–14.
					doc.SetVValue(10, dev); // HigAvg
					doc.SetVValue(14, avg); // LowAvg
					doc.SetVValue(9, maxAvg); // HigPeak
					doc.SetVValue(13, minAvg); // LowPeak
					doc.SetVValue(8, pmax); // HigPeakPeak
					doc.SetVValue(7, pmin); // HigPeakValley
					doc.SetVValue(12, max); // LowPeakPeak
					doc.SetVValue(11, min); // LowPeakValley
					// The low durations are appended to the high ones, so slots 3–6 describe all
					// durations together.
					for (int j = 0, k = lowPoints.Count; j < k; j++)
						highPoints.Add(lowPoints[j]);

					max = taxis.LabelFromChart(highPoints.CalculateDeviation(float.NaN, float.NaN, out minAvg));
					minAvg = taxis.LabelFromChart(minAvg);
					min = taxis.LabelFromChart(highPoints.FindGlobalMinimum(float.NaN, float.NaN));
					pmax = taxis.LabelFromChart(highPoints.FindGlobalMaximum(float.NaN, float.NaN));
					doc.SetVValue(5, minAvg); // FullAvg
					doc.SetVValue(6, max); // FullDev
					doc.SetVValue(3, min); // FullMin
					doc.SetVValue(4, pmax); // FullMax

					// Reset and cutoff lines are added only for a side that has no special label
					// yet (ids 0–2 low, 3–5 high), so labels already present are not duplicated.
					bool flag1 = false;
					bool flag2 = false;
					foreach (AxisLabel label in vaxis.Labels)
					{
						if (label.LabelType == LabelType.Special)
						{
							if (label.CustomId >= 0 && label.CustomId < 3)
								flag2 = true;
							else if (label.CustomId >= 3 && label.CustomId < 6)
								flag1 = true;
						}
					}
					if (!flag2)
						AddAnalysisLowLabels();
					if (!flag1)
						AddAnalysisHighLabels();
				}
				doc.DocPrintOptions.PrintMaxRefLines = true;
				doc.DocPrintOptions.PrintMinRefLines = true;
				int printScheme = RaldeNia.Config.GetInteger(printAppearanceSchemeDecayKey, NumberStyles.Integer, -1);
				doc.DocPrintOptions.PrintAppearanceScheme = printScheme; //Decay Scheme
			}
			else if (doc.Type == DocumentType.General)
			{
				int printScheme = RaldeNia.Config.GetInteger(printAppearanceSchemeGeneralKey, NumberStyles.Integer, -1);
				doc.DocPrintOptions.PrintAppearanceScheme = printScheme; //General Scheme			
			}
			this.HAutoScroll = true;
			this.EndUpdate();
		}
	}
}
