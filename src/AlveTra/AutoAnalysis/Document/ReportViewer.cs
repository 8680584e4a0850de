/*
 * Renders a test document as printable Crystal Reports inside a Windows Forms control.
 * DisplayReport picks a builder by the document's type. Each builder does the same steps: it loads
 * its .rpt template once, converts the page's printable size from twips to 96-dpi pixels, draws
 * chart images into the first row of the dataset's TestHeader table, binds the dataset and
 * refreshes the viewer. Images come from ChartPainter objects; analysis reports add bell-curve and
 * probability charts built from average and deviation values that the document supplies. After
 * each display the image columns are cleared, and the last index is kept so RefreshReport can
 * redraw the same report.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using RaldeNia.Windows.Forms;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CrystalDecisions.Windows.Forms;

namespace AlveTra.AutoAnalysis.Document
{
	/// <summary>
	/// Control whose only child is a docked CrystalReportViewer; all report selection goes through
	/// DisplayReport, and export and print act on whatever the viewer currently shows.
	/// </summary>
	public class ReportViewer : Control
	{
		/// <summary>
		/// Configuration key for the report folder. Its value, "Reports" when unset, is combined
		/// with Application.StartupPath to find the .rpt files.
		/// </summary>
		public const string reportFolderKey = "ReportFolder";

		/// <summary>
		/// Report indexes for VoltageGen documents, matched in DisplayChargeReport. The same
		/// numbers are reused by the decay and generic groups below, so an index means something
		/// only together with the document type.
		/// </summary>
		private const int chargeGeneration                                = 0;
		private const int chargeGenerationAnalysisAbs                     = 1;
		private const int chargeGenerationAnalysis                        = 2;
		
		private const int voltageGeneration                               = 3;
		private const int voltageGenerationAnalysisAbs                    = 4;
		private const int voltageGenerationAnalysis                       = 5;

		/// <summary>
		/// Report indexes for Decay documents, matched in DisplayDecayReport.
		/// </summary>
		private const int decayRegular                                    = 0;
		private const int decayAnalysisRegular                            = 1;
		private const int decayComposed                                   = 2;
		private const int decayAnalysisComposed                           = 3;
		
		/// <summary>
		/// Report indexes for General documents, matched in DisplayGenericReport.
		/// </summary>
		private const int generic                                         = 0;
		private const int genericSummary                                  = 1;

		/// <summary>
		/// Column positions in the first TestHeader row that receive PNG-style image bytes from
		/// ChartPainter.GetImageBytes; FreeChartData resets these same five columns to DBNull.
		/// </summary>
		private const int HEADER_TESTIMAGE                                = 21;
		private const int HEADER_THRESHOLDVOLTAGESIGMAIMAGE               = 22;
		private const int HEADER_CUTOFFVOLTAGESIGMAIMAGE                  = 23;
		private const int HEADER_THRESHOLDVOLTAGEPROBABILITYIMAGE         = 24;
		private const int HEADER_CUTOFFVOLTAGEPROBABILITYIMAGE            = 25;

		/// <summary>
		/// Indexes passed to DocumentHolder.GetVValue to read the average and deviation pairs that
		/// feed the sigma and probability charts.
		/// </summary>
		private const int VValue_ThresholdVoltageAverage                  = 9;
		private const int VValue_ThresholdVoltageDeviation                = 10;
		private const int VValue_CutoffVoltageAverage                     = 13;
		private const int VValue_CutoffVoltageDeviation                   = 14;

		/// <summary>
		/// Source of the document type, print options and reset/cutoff voltages used while building
		/// charts.
		/// </summary>
		private DocumentHolder _document;
		private ChartControl _chart;
		/// <summary>
		/// Dataset bound to every report; its TestHeader table must have at least one row, since
		/// every image method indexes Rows[0].
		/// </summary>
		private DataSet _dataSet;
		
		/// <summary>
		/// Index last passed to DisplayReport with a non-null document, or -1 before that;
		/// RefreshReport replays it.
		/// </summary>
		private int _currentReport;

		/// <summary>
		/// Backing fields for the lazily created report documents; each stays null until its rd...
		/// property is first read.
		/// </summary>
		private ReportDocument _rdChargeGeneration;
		private ReportDocument _rdChargeGenerationAnalysisAbs;
		private ReportDocument _rdChargeGenerationAnalysis;

		private ReportDocument _rdVoltageGeneration;
		private ReportDocument _rdVoltageGenerationAnalysisAbs;
		private ReportDocument _rdVoltageGenerationAnalysis;

		private ReportDocument _rdDecayRegular;
		private ReportDocument _rdDecayAnalysisRegular;
		private ReportDocument _rdDecayComposed;
		private ReportDocument _rdDecayAnalysisComposed;
		
		private ReportDocument _rdGeneric;
		private ReportDocument _rdGenericSummary;

		private CrystalReportViewer crystalReportViewer;

		/// <summary>
		/// Builds the hosted viewer with most toolbar buttons hidden and stores the document,
		/// dataset and chart control used later by the report builders.
		/// </summary>
		public ReportViewer(DocumentHolder document, DataSet dataSet, ChartControl chart)
		{
			_document = document;

			// The Graphics object is used only to trace the screen DPI; report image sizes are
			// always computed at a fixed 96 dpi below.
			Graphics gr = this.CreateGraphics();
			Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "ReportViewer. DipX: {0}. DipY: {1}", gr.DpiX, gr.DpiY);

			this.crystalReportViewer = new CrystalReportViewer();
			this.SuspendLayout();

			// Starting with no active view and no source leaves the viewer blank until
			// DisplayReport assigns a report.
			this.crystalReportViewer.ActiveViewIndex = -1;
			this.crystalReportViewer.Dock = DockStyle.Fill;
			this.crystalReportViewer.EnableDrillDown = false;
			this.crystalReportViewer.Location = new Point(17, 17);
			this.crystalReportViewer.Name = "crystalReportViewer";
			this.crystalReportViewer.ReportSource = null;
			this.crystalReportViewer.ShowCloseButton = false;
			this.crystalReportViewer.ShowGotoPageButton = false;
			this.crystalReportViewer.ShowGroupTreeButton = false;
			this.crystalReportViewer.ShowRefreshButton = false;
			this.crystalReportViewer.ShowTextSearchButton = false;
			this.crystalReportViewer.TabIndex = 1;
			this.crystalReportViewer.ToolPanelWidth = 0;
			this.crystalReportViewer.ShowParameterPanelButton = false;
			// Child is added between SuspendLayout and ResumeLayout so docking is applied once.
			this.Controls.Add(this.crystalReportViewer);

			this.Name = "ReportViewer";
			this.ResumeLayout(false);

			_chart = chart;
			_dataSet = dataSet;
			// -1 matches no case in any Display... switch, so a RefreshReport before the first
			// display only clears the viewer's source.
			_currentReport = -1;
		}

		/// <summary>
		/// Returns one entry of a fixed lookup table whose values fall from near 1 to near 0 as
		/// index grows. CreateProbabilityChartData passes a pixel offset as index, so each pixel
		/// column reads one entry.
		/// </summary>
		private float Erf(int index)
		{
			// Any index of 592 or more yields 0, letting callers run past the table's end; a
			// negative index is not guarded and throws IndexOutOfRangeException.
			if (index >= 592) return 0f;

			float[] Erf = {
				0.9998f,0.9998f,0.9997f,0.9997f,0.9997f,0.9997f,0.9997f,0.9997f,0.9997f,0.9996f,
				0.9996f,0.9996f,0.9996f,0.9996f,0.9996f,0.9995f,0.9995f,0.9995f,0.9995f,0.9994f,
				0.9994f,0.9994f,0.9994f,0.9993f,0.9993f,0.9993f,0.9993f,0.9992f,0.9992f,0.9991f,
				0.9991f,0.9991f,0.9990f,0.9990f,0.9989f,0.9989f,0.9989f,0.9988f,0.9988f,0.9987f,
				0.9987f,0.9986f,0.9985f,0.9985f,0.9984f,0.9983f,0.9983f,0.9982f,0.9981f,0.9981f,
				0.9980f,0.9979f,0.9978f,0.9977f,0.9976f,0.9975f,0.9974f,0.9973f,0.9972f,0.9971f,
				0.9970f,0.9969f,0.9968f,0.9967f,0.9965f,0.9964f,0.9963f,0.9961f,0.9960f,0.9958f,
				0.9957f,0.9955f,0.9953f,0.9952f,0.9950f,0.9948f,0.9946f,0.9944f,0.9942f,0.9940f,
				0.9938f,0.9936f,0.9933f,0.9931f,0.9929f,0.9926f,0.9923f,0.9921f,0.9918f,0.9915f,
				0.9912f,0.9909f,0.9906f,0.9903f,0.9900f,0.9896f,0.9893f,0.9889f,0.9885f,0.9882f,
				0.9878f,0.9874f,0.9870f,0.9865f,0.9861f,0.9856f,0.9852f,0.9847f,0.9842f,0.9837f,
				0.9832f,0.9827f,0.9821f,0.9816f,0.9810f,0.9804f,0.9798f,0.9792f,0.9786f,0.9779f,
				0.9772f,0.9766f,0.9759f,0.9751f,0.9744f,0.9737f,0.9729f,0.9721f,0.9713f,0.9705f,
				0.9696f,0.9687f,0.9678f,0.9669f,0.9660f,0.9650f,0.9641f,0.9631f,0.9621f,0.9610f,
				0.9599f,0.9589f,0.9577f,0.9566f,0.9554f,0.9542f,0.9530f,0.9518f,0.9505f,0.9492f,
				0.9479f,0.9466f,0.9452f,0.9438f,0.9424f,0.9409f,0.9394f,0.9379f,0.9364f,0.9348f,
				0.9332f,0.9316f,0.9299f,0.9282f,0.9265f,0.9247f,0.9229f,0.9211f,0.9192f,0.9174f,
				0.9154f,0.9135f,0.9115f,0.9095f,0.9074f,0.9053f,0.9032f,0.9010f,0.8988f,0.8966f,
				0.8944f,0.8920f,0.8897f,0.8873f,0.8849f,0.8825f,0.8800f,0.8775f,0.8749f,0.8723f,
				0.8697f,0.8670f,0.8643f,0.8616f,0.8588f,0.8560f,0.8531f,0.8502f,0.8473f,0.8444f,
				0.8413f,0.8383f,0.8352f,0.8321f,0.8289f,0.8257f,0.8225f,0.8192f,0.8159f,0.8126f,
				0.8092f,0.8058f,0.8023f,0.7988f,0.7953f,0.7917f,0.7881f,0.7845f,0.7808f,0.7771f,
				0.7734f,0.7696f,0.7658f,0.7619f,0.7580f,0.7541f,0.7502f,0.7462f,0.7422f,0.7381f,
				0.7340f,0.7299f,0.7257f,0.7216f,0.7174f,0.7131f,0.7088f,0.7045f,0.7002f,0.6958f,
				0.6915f,0.6870f,0.6826f,0.6781f,0.6736f,0.6691f,0.6646f,0.6600f,0.6554f,0.6508f,
				0.6462f,0.6415f,0.6368f,0.6321f,0.6274f,0.6227f,0.6179f,0.6131f,0.6083f,0.6035f,
				0.5987f,0.5939f,0.5890f,0.5841f,0.5793f,0.5744f,0.5695f,0.5645f,0.5596f,0.5547f,
				0.5497f,0.5448f,0.5398f,0.5349f,0.5299f,0.5249f,0.5199f,0.5150f,0.5100f,0.5050f,
				0.5000f,0.4950f,0.4900f,0.4850f,0.4801f,0.4751f,0.4701f,0.4651f,0.4602f,0.4552f,
				0.4503f,0.4453f,0.4404f,0.4355f,0.4305f,0.4256f,0.4207f,0.4159f,0.4110f,0.4061f,
				0.4013f,0.3965f,0.3917f,0.3869f,0.3821f,0.3773f,0.3726f,0.3679f,0.3632f,0.3585f,
				0.3538f,0.3492f,0.3446f,0.3400f,0.3354f,0.3309f,0.3264f,0.3219f,0.3174f,0.3130f,
				0.3085f,0.3042f,0.2998f,0.2955f,0.2912f,0.2869f,0.2826f,0.2784f,0.2743f,0.2701f,
				0.2660f,0.2619f,0.2578f,0.2538f,0.2498f,0.2459f,0.2420f,0.2381f,0.2342f,0.2304f,
				0.2266f,0.2229f,0.2192f,0.2155f,0.2119f,0.2083f,0.2047f,0.2012f,0.1977f,0.1942f,
				0.1908f,0.1874f,0.1841f,0.1808f,0.1775f,0.1743f,0.1711f,0.1679f,0.1648f,0.1617f,
				0.1587f,0.1556f,0.1527f,0.1498f,0.1469f,0.1440f,0.1412f,0.1384f,0.1357f,0.1330f,
				0.1303f,0.1277f,0.1251f,0.1225f,0.1200f,0.1175f,0.1151f,0.1127f,0.1103f,0.1080f,
				0.1056f,0.1034f,0.1012f,0.0990f,0.0968f,0.0947f,0.0926f,0.0905f,0.0885f,0.0865f,
				0.0846f,0.0826f,0.0808f,0.0789f,0.0771f,0.0753f,0.0735f,0.0718f,0.0701f,0.0684f,
				0.0668f,0.0652f,0.0636f,0.0621f,0.0606f,0.0591f,0.0576f,0.0562f,0.0548f,0.0534f,
				0.0521f,0.0508f,0.0495f,0.0482f,0.0470f,0.0458f,0.0446f,0.0434f,0.0423f,0.0411f,
				0.0401f,0.0390f,0.0379f,0.0369f,0.0359f,0.0350f,0.0340f,0.0331f,0.0322f,0.0313f,
				0.0304f,0.0295f,0.0287f,0.0279f,0.0271f,0.0263f,0.0256f,0.0249f,0.0241f,0.0234f,
				0.0228f,0.0221f,0.0214f,0.0208f,0.0202f,0.0196f,0.0190f,0.0184f,0.0179f,0.0173f,
				0.0168f,0.0163f,0.0158f,0.0153f,0.0148f,0.0144f,0.0139f,0.0135f,0.0130f,0.0126f,
				0.0122f,0.0118f,0.0115f,0.0111f,0.0107f,0.0104f,0.0100f,0.0097f,0.0094f,0.0091f,
				0.0088f,0.0085f,0.0082f,0.0079f,0.0077f,0.0074f,0.0071f,0.0069f,0.0067f,0.0064f,
				0.0062f,0.0060f,0.0058f,0.0056f,0.0054f,0.0052f,0.0050f,0.0048f,0.0047f,0.0045f,
				0.0043f,0.0042f,0.0040f,0.0039f,0.0037f,0.0036f,0.0035f,0.0033f,0.0032f,0.0031f,
				0.0030f,0.0029f,0.0028f,0.0027f,0.0026f,0.0025f,0.0024f,0.0023f,0.0022f,0.0021f,
				0.0020f,0.0019f,0.0019f,0.0018f,0.0017f,0.0017f,0.0016f,0.0015f,0.0015f,0.0014f,
				0.0013f,0.0013f,0.0012f,0.0012f,0.0011f,0.0011f,0.0011f,0.0010f,0.0010f,0.0009f,
				0.0009f,0.0009f,0.0008f,0.0008f,0.0007f,0.0007f,0.0007f,0.0007f,0.0006f,0.0006f,
				0.0006f,0.0006f,0.0005f,0.0005f,0.0005f,0.0005f,0.0004f,0.0004f,0.0004f,0.0004f,
				0.0004f,0.0004f,0.0003f,0.0003f,0.0003f,0.0003f,0.0003f,0.0003f,0.0003f,0.0002f,
				0.0002f,0.0002f,0.0002f,0.0002f,0.0002f,0.0002f,0.0002f,0.0002f,0.0002f,0.0002f,
				0.0001f,0.0001f,0.0001f,0.0001f,0.0001f,0.0001f,0.0001f,0.0001f,0.0001f,0.0001f,
				0.0001f,0.0001f,0.0001f,0.0001f,0.0001f,0.0001f,0.0001f,0.0001f,0.0001f,0.0001f,
				0.0001f,0.0001f
			};
			return Erf[index];
		}

		/// <summary>
		/// Clears every chart image written by the Create... methods so the dataset does not keep
		/// image bytes after DisplayReport returns.
		/// </summary>
		private void FreeChartData()
		{
			DataRow headerRow = _dataSet.Tables["TestHeader"].Rows[0];

			headerRow[HEADER_TESTIMAGE] = DBNull.Value;
			headerRow[HEADER_THRESHOLDVOLTAGESIGMAIMAGE] = DBNull.Value;
			headerRow[HEADER_CUTOFFVOLTAGESIGMAIMAGE] = DBNull.Value;
			headerRow[HEADER_THRESHOLDVOLTAGEPROBABILITYIMAGE] = DBNull.Value;
			headerRow[HEADER_CUTOFFVOLTAGEPROBABILITYIMAGE] = DBNull.Value;
		}

		/// <summary>
		/// Copies colors, visibility and line styles from a loaded appearance scheme onto a
		/// painter. propertyObjects must hold a GlobalProperties followed by three MeterProperties,
		/// or the casts throw; the painter must already have two left, two right, one top and one
		/// bottom axis, at least five charts and five axis descriptions.
		/// </summary>
		private void ApplyAppearanceScheme(ChartPainter painter, Properties.PropertyObject[] propertyObjects)
		{
			Properties.GlobalProperties global = (Properties.GlobalProperties)propertyObjects[0];
			Properties.MeterProperties meter1 = (Properties.MeterProperties)propertyObjects[1];
			Properties.MeterProperties meter2 = (Properties.MeterProperties)propertyObjects[2];
			Properties.MeterProperties meter3 = (Properties.MeterProperties)propertyObjects[3];

			painter.BackColor = global.BackgroundColor;
			painter.TopAxes[0].ForeColor = global.TopAxisColor;
			painter.BottomAxes[0].ForeColor = global.BottomAxisColor;
			painter.BottomAxes[0].TrimColor = global.TrimColor;

			// Top-axis labels mark high points and bottom-axis labels mark low points, so each set
			// takes its own global colors and visibility.
			foreach (AxisLabel label in painter.TopAxes[0].Labels)
			{
				label.ForeColor = global.HighPointsLabelColor;
				label.LineColor = global.HighPointsLineColor;
				label.Visible = global.HighPointsLabelVisible;
			}

			foreach (AxisLabel label in painter.BottomAxes[0].Labels)
			{
				label.ForeColor = global.LowPointsLabelColor;
				label.LineColor = global.LowPointsLineColor;
				label.Visible = global.LowPointsLabelVisible;
			}

			// On the first left axis, reference-line labels are colored by CustomId: 0–2 take the
			// low-point colors, 3–5 the high-point colors, and any other id keeps its current
			// colors. Every other label takes meter1's colors.
			foreach (AxisLabel label in painter.LeftAxes[0].Labels)
			{
				if (label.LabelType != LabelType.H_RefLineRef)
				{
					label.ForeColor = meter1.LabelColor;					
					label.LineColor = meter1.LabelLineColor;
				}
				else
				{
					int id = label.CustomId;
					if (id >= 0 && id < 3)
					{
						label.ForeColor = global.LowPointsLabelColor;
						label.LineColor = global.LowPointsLineColor;
					}
					if (id >= 3 && id < 6)
					{
						label.ForeColor = global.HighPointsLabelColor;
						label.LineColor = global.HighPointsLineColor;
					}
				}
			}
			// Both right axes and their labels use meter2's settings; they differ only in which
			// temperature scale is shown below.
			foreach (AxisLabel label in painter.RightAxes[0].Labels)
			{
				label.ForeColor = meter2.LabelColor;
				label.LineColor = meter2.LabelLineColor;
			}
			foreach (AxisLabel label in painter.RightAxes[1].Labels)
			{
				label.ForeColor = meter2.LabelColor;
				label.LineColor = meter2.LabelLineColor;
			}
			foreach (AxisLabel label in painter.LeftAxes[1].Labels)
			{
				label.ForeColor = meter3.LabelColor;
				label.LineColor = meter3.LabelLineColor;
			}

			painter.LeftAxes[0].ForeColor = meter1.AxisColor;
			painter.LeftAxes[0].LabelsVisible = meter1.LabelsVisible;
			painter.LeftAxes[1].ForeColor = meter3.AxisColor;
			painter.LeftAxes[1].LabelsVisible = meter3.LabelsVisible;

			painter.RightAxes[0].ForeColor = meter2.AxisColor;
			painter.RightAxes[0].LabelsVisible = meter2.LabelsVisible;
			painter.RightAxes[1].ForeColor = meter2.AxisColor;
			painter.RightAxes[1].LabelsVisible = meter2.LabelsVisible;

			// TempAxesVisibility is a flag set: Fahrenheit controls RightAxes[0] and Celsius
			// controls RightAxes[1], so both, one or neither may be visible.
			bool showFahrenheit = ((global.TempAxesVisibility & Properties.TempAxesVisibility.Fahrenheit) != 0);
			bool showCelsius = ((global.TempAxesVisibility & Properties.TempAxesVisibility.Celsius) != 0);

			painter.RightAxes[0].Visible = showFahrenheit;
			painter.RightAxes[1].Visible = showCelsius;

			// Charts 0–2 follow the three meters, 3 and 4 take the high and low point colors.
			painter.Charts[0].LineColor = meter1.CaptureLineColor;
			painter.Charts[1].LineColor = meter2.CaptureLineColor;
			painter.Charts[2].LineColor = meter3.CaptureLineColor;

			painter.Charts[3].LineColor = global.HighPointsColor;
			painter.Charts[4].LineColor = global.LowPointsColor;
			// Charts from index 5 onward exist only after BuildDecayChartCollection appends the
			// per-pulse segments; they are drawn in meter1's color so they look like one curve.
			for (int i = 5, count = painter.Charts.Count; i < count; ++i)
			{
				painter.Charts[i].LineColor = meter1.CaptureLineColor;
			}

			// Only the first three charts get a line style from the scheme; the pulse charts keep
			// theirs.
			painter.Charts[0].LineStyle = meter1.CaptureLineStyle;
			painter.Charts[1].LineStyle = meter2.CaptureLineStyle;
			painter.Charts[2].LineStyle = meter3.CaptureLineStyle;

			painter.AxisDescriptions[0].ForeColor = global.BottomAxisColor;
			painter.AxisDescriptions[1].ForeColor = meter1.AxisColor;
			painter.AxisDescriptions[2].ForeColor = meter2.AxisColor;
			painter.AxisDescriptions[3].ForeColor = meter2.AxisColor;
			painter.AxisDescriptions[4].ForeColor = meter3.AxisColor;
		}

		/// <summary>
		/// Renders the document's main chart at the given pixel size into the HEADER_TESTIMAGE
		/// column and returns the painter, whose colors the analysis sub-charts copy. Axes are
		/// fitted in a fixed order because scales are copied from chart 0 after each fit.
		/// </summary>
		private ChartPainter CreateChartData(ChartControl chart, int imageWidth, int imageHeight)
		{
			PrintOptions options = _document.DocPrintOptions;
			ChartPainter painter = new ChartPainter();
			painter.ChartControl = chart;
			ChartPointsCollection charts = painter.Charts;

			// Plot area is the image less the axis strips; a page smaller than the axes gives 0
			// rather than a negative size.
			int pixWidth = Math.Max(imageWidth - painter.LeftAxes.TotalExtent - painter.RightAxes.TotalExtent, 0);
			int pixHeight = Math.Max(imageHeight - painter.TopAxes.TotalExtent - painter.BottomAxes.TotalExtent, 0);

			// Fitting the bottom axis sets chart 0's horizontal scale, which must be read only
			// after this call.
			painter.BottomAxes[0].Fit(ref options.TimeFitParams, pixWidth, pixHeight);

			// Charts 1–4 get chart 0's horizontal scale so every curve lines up on the same time
			// axis.
			int xCenterPos = charts[0].XCenterPos;
			float xFactor = charts[0].XFactor;
			charts[1].XCenterPos = charts[2].XCenterPos = charts[3].XCenterPos = charts[4].XCenterPos = xCenterPos;
			charts[1].XFactor = charts[2].XFactor = charts[3].XFactor = charts[4].XFactor = xFactor;

			// Fitting the first left axis sets chart 0's vertical scale, copied next.
			painter.LeftAxes[0].Fit(ref options.VoltageFitParams, pixWidth, pixHeight);

			// Only charts 3 and 4 share chart 0's vertical scale; charts 1 and 2 are scaled by the
			// right and second left axes fitted below.
			int yCenterPos = charts[0].YCenterPos;
			float yFactor = charts[0].YFactor;
			charts[3].YCenterPos = charts[4].YCenterPos = yCenterPos;
			charts[3].YFactor = charts[4].YFactor = yFactor;

			painter.RightAxes[0].Fit(ref options.TemperatureFitParams, pixWidth, pixHeight);
			painter.LeftAxes[1].Fit(ref options.HumidityFitParams, pixWidth, pixHeight);

			// Reference lines of high points (top axis) and low points (bottom axis) are printed
			// only when the print options ask for them.
			foreach (AxisLabel label in painter.TopAxes[0].Labels)
			{
				label.LineVisible = options.PrintMaxRefLines;
			}
			foreach (AxisLabel label in painter.BottomAxes[0].Labels)
			{
				label.LineVisible = options.PrintMinRefLines;
			}


			if (options.UsePrintAppearanceScheme)
			{
				int index = options.PrintAppearanceScheme;
				if (index >= 0)
				{
					// The scheme is looked up by a two-digit key, for example index 3 reads
					// "AppearanceScheme.03"; a missing entry leaves the painter's existing
					// appearance.
					string schemeText = RaldeNia.Config.GetString(String.Format("{0}.{1:D2}", "AppearanceScheme", index), null);
					if (schemeText != null)
					{
						// Any exception while parsing or applying the scheme is swallowed, so the
						// image is still produced with whatever settings were applied before the
						// failure.
						try 
						{
							Properties.PropertyObject[] propertyObjects = new Properties.PropertyObject[]
							{
								new Properties.GlobalProperties(null),
									new Properties.MeterProperties(null),
									new Properties.MeterProperties(null),
									new Properties.MeterProperties(null)
							};

							Properties.AppearanceReader.ReadConfiguration(schemeText, propertyObjects);
							// The scheme's temperature-axis choice is replaced by the one on the
							// currently open document's strip chart, when a document is open.
							if (MainForm.CurrentDocument != null)
							{
								Properties.GlobalProperties global = (Properties.GlobalProperties)propertyObjects[0];
								global.TempAxesVisibility = ((Properties.GlobalProperties)MainForm.CurrentDocument.StripChartViewer.AppearanceSettings[0]).TempAxesVisibility;
							}
							ApplyAppearanceScheme(painter, propertyObjects);
						}
						catch(Exception) 
						{
						}
					}
				}
			}

			DataRow headerRow = _dataSet.Tables["TestHeader"].Rows[0];
			Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "Creating image. W: {0}. H: {1}", imageWidth, imageHeight);
			// The image is stored in the dataset before SetDataSource, which is how the report
			// receives it.
			headerRow[HEADER_TESTIMAGE] = painter.GetImageBytes(imageWidth, imageHeight);

			return painter;
		}

		/// <summary>
		/// Builds a painter with a bell curve over ±3.5 deviations, labeled in data units on the
		/// bottom axis and by standard normal density on the side axes. Only axis and background
		/// colors come from the source painter.
		/// </summary>
		private ChartPainter CreateThreeSigmaChartData(ChartPainter chart,
																	 int imageWidth, int imageHeight,
																	 float average, float deviation)
		{
			ChartPainter painter = new ChartPainter();
			painter.BackColor = chart.BackColor;
			painter.ForeColor = chart.ForeColor;

			ChartPoints curve = new ChartPoints();
			// The subtracted 88 and 32 equal the side axis extents (44 each) and top/bottom
			// extents (16 each) set below, with one more pixel off the height.
			int width = imageWidth - 88;
			int height = imageHeight - 32 - 1;
			int usableHeight = height - 16;
			// Seven sigma widths span the curve; for example imageWidth 788 gives width 700 and
			// 100 pixels per sigma, so x runs from -350 to 349.
			int pixelsPerSigma = width / 7;

			for (int i = (int)Math.Round(-3.5 * pixelsPerSigma, 0), count = (int)Math.Round(3.5 * pixelsPerSigma, 0); 
				i < count; ++i)
			{
				double sigma = (double)i / pixelsPerSigma;
				// exp(-σ²/2) is 1 at the center, so the peak reaches usableHeight pixels and the
				// tails near ±3.5σ are close to the baseline.
				double value = Math.Exp(-sigma * sigma / 2);
				curve.Add(new Point(i, (int)Math.Round(usableHeight * value)));
			}

			curve.XPos = (int)Math.Round(-3.5 * pixelsPerSigma, 0);
			curve.XFactor = 1f;
			// The baseline sits at the bottom of the plot area, so larger values draw upward.
			curve.YCenterPos = height;
			curve.YFactor = 1f;

			Axis leftAxis = new Axis();
			Axis rightAxis = new Axis();
			Axis topAxis = new Axis();
			Axis bottomAxis = new Axis();

			// Peak value of the standard normal density, about 0.3989; the side axes map this
			// value to usableHeight pixels, matching the curve's peak.
			float maxValue = (float)(1 / Math.Sqrt(2 * Math.PI));
			leftAxis.BaseNumber = rightAxis.BaseNumber = 0f;
			leftAxis.ChartPoints = rightAxis.ChartPoints = curve;
			leftAxis.Extent = rightAxis.Extent = 44;
			leftAxis.ForeColor = rightAxis.ForeColor = chart.LeftAxes[0].ForeColor;
			leftAxis.FormatStr = rightAxis.FormatStr = "{0:N4}";
			leftAxis.MaxValue = rightAxis.MaxValue = maxValue;
			leftAxis.MinValue = rightAxis.MinValue = 0f;
			leftAxis.PixelsPerUnit = rightAxis.PixelsPerUnit = usableHeight;
			leftAxis.Unit = rightAxis.Unit = maxValue;

			// Left labels at the density values for σ = -2, -1 and 0, plus 0.5 and 1.5 in the next
			// loop; right labels repeat them without reference lines.
			for (int i = -2; i <= 0; ++i)
			{
				float sigma = i;
				float value = (float)(1d / Math.Sqrt(2 * Math.PI) * Math.Exp(-sigma * sigma / 2));
				leftAxis.Labels.Add(new AxisLabel(LabelType.H_Regular, value));
				AxisLabel rightLabel = new AxisLabel(LabelType.H_Regular, value);
				rightLabel.LineVisible = false;
				rightAxis.Labels.Add(rightLabel);
			}

			for (int i = 0; i < 2; ++i)
			{
				float sigma = 0.5f + i;
				float value = (float)(1d / Math.Sqrt(2 * Math.PI) * Math.Exp(-sigma * sigma / 2));
				leftAxis.Labels.Add(new AxisLabel(LabelType.H_Regular, value));
				AxisLabel rightLabel = new AxisLabel(LabelType.H_Regular, value);
				rightLabel.LineVisible = false;
				rightAxis.Labels.Add(rightLabel);
			}

			// BaseNumber is the data value at the curve's leftmost pixel, 3.5 deviations below the
			// average, while Min and Max limit the drawn range to ±3 deviations.
			topAxis.BaseNumber = bottomAxis.BaseNumber = average - 3.5f * deviation;
			topAxis.ChartPoints = bottomAxis.ChartPoints = curve;
			topAxis.Extent = bottomAxis.Extent = 16;
			topAxis.ForeColor = bottomAxis.ForeColor = chart.BottomAxes[0].ForeColor;
			topAxis.MaxValue = bottomAxis.MaxValue = average + 3f * deviation;
			topAxis.MinValue = bottomAxis.MinValue = average - 3f * deviation;
			topAxis.PixelsPerUnit = bottomAxis.PixelsPerUnit = pixelsPerSigma;
			topAxis.Unit = bottomAxis.Unit = deviation;

			// Labels at average + i·deviation for i = -3..3 place a reference line at each whole
			// sigma, but the label text is hidden.
			for (int i = -3; i <= 3; ++i)
			{
				bottomAxis.Labels.Add(new AxisLabel(LabelType.H_Regular, average + i * deviation));
			}
			bottomAxis.LabelsVisible = false;

			painter.Charts.Add(curve);

			painter.LeftAxes.Add(leftAxis);
			painter.RightAxes.Add(rightAxis);

			painter.TopAxes.Add(topAxis);
			painter.BottomAxes.Add(bottomAxis);

			return painter;
		}

		/// <summary>
		/// Builds a painter whose curve is read from the Erf table, one entry per pixel, scaled to
		/// a percentage. With absolute set, the average is taken as positive and the plot may start
		/// partway along the table so it never reaches below zero on the data axis.
		/// </summary>
		private ChartPainter CreateProbabilityChartData(ChartPainter chart,
																		int imageWidth, int imageHeight,
																		float average, float deviation, bool absolute)
		{
			average = absolute ? Math.Abs(average) : average;

			ChartPainter painter = new ChartPainter();
			painter.BackColor = chart.BackColor;
			painter.ForeColor = chart.ForeColor;

			ChartPoints curve = new ChartPoints();
			int width = imageWidth - 88;
			int height = imageHeight - 32 - 1;
			int usableHeight = height - 16;
			int pixelsPerSigma = width / 7;
			// In absolute mode maxSigma is how far the plot is cut short on the left; for average
			// 1 and deviation 1 it is 2.5, and it becomes 0 once the average is at least 3.5
			// deviations.
			float maxSigma = absolute ? 
				(float)Math.Max(0, 3.5 - average / deviation) : 3.5f;
			// NaN marks that the vertical scale must be taken from the first plotted value;
			// otherwise the scale is fixed at 100.
			float maxValue = (absolute) ?
				(maxSigma != 0f) ? float.NaN : 100f : 100f;
			int startIndex = -1;

			// With pixelsPerSigma 100 and maxSigma 2.5: startPoint -100, firstPoint -350,
			// lastPoint 600, so the loop runs 951 times and plotting begins at i = 250. In
			// non-absolute mode maxSigma 3.5 gives firstPoint = startPoint = 0 and 701 iterations.
			int startPoint = (int)Math.Round((maxSigma - 3.5) * pixelsPerSigma, 0);
			int firstPoint = absolute ? (int)Math.Round(-3.5 * pixelsPerSigma, 0) : startPoint;
			int lastPoint = (int)Math.Round((maxSigma + 3.5) * pixelsPerSigma, 0);

			for (int i = 0, count = lastPoint - firstPoint + 1; i < count; ++i)
			{
				// A negative average flips the curve by taking 100 minus the table value; past
				// index 591 the table gives 0, so the value settles at 0 or 100.
				float value = average >= 0 ? 100f * Erf(i) : 100f - 100f * Erf(i);

				// Entries before startPoint are computed but not drawn.
				if (i >= startPoint - firstPoint)
				{
					// The first drawn value becomes the 100% height, and its index becomes x = 0
					// of the curve.
					if (float.IsNaN(maxValue))
					{
						maxValue = value;
						startIndex = i;
					}
					// When maxValue was preset, startIndex stays -1 and x equals i + 1.
					curve.Add(new Point(i - startIndex, (int)Math.Round(usableHeight * value / maxValue, 0)));
				}
			}

			curve.XPos = 0;
			curve.XFactor = 1f;
			curve.YCenterPos = height;
			curve.YFactor = 1f;

			Axis leftAxis = new Axis();
			Axis rightAxis = new Axis();
			Axis topAxis = new Axis();
			Axis bottomAxis = new Axis();

			leftAxis.BaseNumber = rightAxis.BaseNumber = 0f;
			leftAxis.ChartPoints = rightAxis.ChartPoints = curve;
			leftAxis.Extent = rightAxis.Extent = 44;
			leftAxis.ForeColor = rightAxis.ForeColor = chart.LeftAxes[0].ForeColor;
			leftAxis.FormatStr = rightAxis.FormatStr = "{0:N2}";
			// Side axes span 10%–90% of maxValue, with even tenths labeled on the left and odd
			// tenths on the right.
			leftAxis.MaxValue = rightAxis.MaxValue = maxValue * 0.9f;
			leftAxis.MinValue = rightAxis.MinValue = maxValue * 0.1f;
			leftAxis.PixelsPerUnit = rightAxis.PixelsPerUnit = usableHeight;
			leftAxis.Unit = rightAxis.Unit = maxValue;

			for (int i = 0; i <= 10; i+=2)
			{
				leftAxis.Labels.Add(new AxisLabel(LabelType.H_Regular, i * 0.1f * maxValue));
			}
			for (int i = 1; i < 10; i+=2)
			{
				rightAxis.Labels.Add(new AxisLabel(LabelType.H_Regular, i * 0.1f * maxValue));
			}

			// Data value at the curve's first pixel; absolute mode clamps it at 0 so the axis
			// never shows negative values.
			float baseSigma = absolute ? 
				(float)Math.Max(0, average - 3.5 * deviation) : (float)(average - 3.5 * deviation);
			topAxis.BaseNumber = bottomAxis.BaseNumber = baseSigma;
			topAxis.ChartPoints = bottomAxis.ChartPoints = curve;
			topAxis.Extent = bottomAxis.Extent = 16;
			topAxis.ForeColor = bottomAxis.ForeColor = chart.BottomAxes[0].ForeColor;
			topAxis.MaxValue = bottomAxis.MaxValue = baseSigma + 6.5f * deviation;
			topAxis.MinValue = bottomAxis.MinValue = baseSigma + 0.5f * deviation;
			topAxis.PixelsPerUnit = bottomAxis.PixelsPerUnit = pixelsPerSigma;
			topAxis.Unit = bottomAxis.Unit = deviation;

			// One reference line per whole deviation from -3 up to 3 + maxSigma, skipping negative
			// values in absolute mode; label text is hidden.
			for (int i = -3; i <= 3 + maxSigma; ++i)
			{
				float value = average + i * deviation;
				if (absolute && value < 0)
					continue;

				bottomAxis.Labels.Add(new AxisLabel(LabelType.H_Regular, value));
			}
			bottomAxis.LabelsVisible = false;

			painter.Charts.Add(curve);

			painter.LeftAxes.Add(leftAxis);
			painter.RightAxes.Add(rightAxis);

			painter.TopAxes.Add(topAxis);
			painter.BottomAxes.Add(bottomAxis);

			return painter;
		}


		/// <summary>
		/// Renders the bell curve for the GetVValue pair at indexes 9 and 10, colored like chart 3
		/// of the main painter, into the HEADER_THRESHOLDVOLTAGESIGMAIMAGE column.
		/// </summary>
		private void CreateStandingThreeSigmaChartData(ChartPainter chart, int imageWidth, int imageHeight)
		{
			DocumentHolder doc = _document;
			DataRow headerRow = _dataSet.Tables["TestHeader"].Rows[0];

			float average = (float)doc.GetVValue(VValue_ThresholdVoltageAverage);
			float deviation = (float)doc.GetVValue(VValue_ThresholdVoltageDeviation);

			ChartPainter painter = CreateThreeSigmaChartData(chart,
				imageWidth, imageHeight, average, deviation);
			painter.Charts[0].LineColor = chart.Charts[3].LineColor;

			headerRow[HEADER_THRESHOLDVOLTAGESIGMAIMAGE] = painter.GetImageBytes(imageWidth, imageHeight);
		}

		/// <summary>
		/// Same as CreateStandingThreeSigmaChartData but for the pair at indexes 13 and 14, chart
		/// 4's color and the HEADER_CUTOFFVOLTAGESIGMAIMAGE column.
		/// </summary>
		private void CreateWalkingThreeSigmaChartData(ChartPainter chart, int imageWidth, int imageHeight)
		{
			DocumentHolder doc = _document;
			DataRow headerRow = _dataSet.Tables["TestHeader"].Rows[0];

			float average = (float)doc.GetVValue(VValue_CutoffVoltageAverage);
			float deviation = (float)doc.GetVValue(VValue_CutoffVoltageDeviation);

			ChartPainter painter = CreateThreeSigmaChartData(chart,
				imageWidth, imageHeight, average, deviation);
			painter.Charts[0].LineColor = chart.Charts[4].LineColor;

			headerRow[HEADER_CUTOFFVOLTAGESIGMAIMAGE] = painter.GetImageBytes(imageWidth, imageHeight);
		}

		/// <summary>
		/// Renders the probability chart for the pair at indexes 9 and 10, colored like chart 3,
		/// into HEADER_THRESHOLDVOLTAGEPROBABILITYIMAGE.
		/// </summary>
		private void CreateStandingProbabilityChartData(ChartPainter chart, int imageWidth, int imageHeight, bool absolute)
		{
			DocumentHolder doc = _document;
			DataRow headerRow = _dataSet.Tables["TestHeader"].Rows[0];

			float average = (float)doc.GetVValue(VValue_ThresholdVoltageAverage);
			float deviation = (float)doc.GetVValue(VValue_ThresholdVoltageDeviation);

			ChartPainter painter = CreateProbabilityChartData(chart,
				imageWidth, imageHeight, average, deviation, absolute);
			painter.Charts[0].LineColor = chart.Charts[3].LineColor;

			headerRow[HEADER_THRESHOLDVOLTAGEPROBABILITYIMAGE] = painter.GetImageBytes(imageWidth, imageHeight);
		}

		/// <summary>
		/// Renders the probability chart for the pair at indexes 13 and 14, colored like chart 4,
		/// into HEADER_CUTOFFVOLTAGEPROBABILITYIMAGE.
		/// </summary>
		private void CreateWalkingProbabilityChartData(ChartPainter chart, int imageWidth, int imageHeight, bool absolute)
		{
			DocumentHolder doc = _document;
			DataRow headerRow = _dataSet.Tables["TestHeader"].Rows[0];

			float average = (float)doc.GetVValue(VValue_CutoffVoltageAverage);
			float deviation = (float)doc.GetVValue(VValue_CutoffVoltageDeviation);

			ChartPainter painter = CreateProbabilityChartData(chart,
				imageWidth, imageHeight, average, deviation, absolute);
			painter.Charts[0].LineColor = chart.Charts[4].LineColor;

			headerRow[HEADER_CUTOFFVOLTAGEPROBABILITYIMAGE] = painter.GetImageBytes(imageWidth, imageHeight);
		}


		/// <summary>
		/// Shows one of the six VoltageGen reports; any other index clears the viewer. Each case
		/// renders its images first and binds the dataset afterward, so the report sees the new
		/// images.
		/// </summary>
		private void DisplayChargeReport(int index)
		{
			// Twips taken off the page width before conversion in the landscape reports.
			const int rptOffset = 45;

			string reportPath = RaldeNia.Config.GetString(reportFolderKey, "Reports");

			switch (index)
			{
				case chargeGeneration:
				{
					// A report file is loaded and its print options set only once per
					// ReportViewer; later calls reuse the loaded document.
					if (!rdChargeGeneration.IsLoaded)
					{
						rdChargeGeneration.Load(Path.Combine(Path.Combine(Application.StartupPath, reportPath), "ChargeGeneration.rpt"));

						rdChargeGeneration.PrintOptions.DissociatePageSizeAndPrinterPaperSize = true;
						rdChargeGeneration.PrintOptions.PaperOrientation = PaperOrientation.Landscape;

						rdChargeGeneration.PrintOptions.PaperSize = PaperSize.DefaultPaperSize;
						rdChargeGeneration.PrintOptions.PaperSource = PaperSource.Auto;
						rdChargeGeneration.PrintOptions.PrinterDuplex = PrinterDuplex.Default;
					}

					// Page sizes are in twips (1440 per inch) and images are drawn at 96 dpi: a
					// 10800-twip width becomes (10800 - 45) × 96 / 1440 = 717 pixels.
					int imageWidth = (rdChargeGeneration.PrintOptions.PageContentWidth - rptOffset) * 96 / 1440;
					// The chart takes 66% of the page height.
					int imageHeight = (int)(rdChargeGeneration.PrintOptions.PageContentHeight * 0.66) * 96 / 1440;

					CreateChartData(_chart, imageWidth, imageHeight);

					rdChargeGeneration.SetDataSource(_dataSet);
					crystalReportViewer.ReportSource = rdChargeGeneration;
					crystalReportViewer.RefreshReport();
					crystalReportViewer.Zoom(1);
					break;
				}
				case chargeGenerationAnalysisAbs:
				{
					if (!rdChargeGenerationAnalysisAbs.IsLoaded)
					{
						rdChargeGenerationAnalysisAbs.Load(Path.Combine(Path.Combine(Application.StartupPath, reportPath), "ChargeGenerationAnalysisAbs.rpt"));

						rdChargeGenerationAnalysisAbs.PrintOptions.DissociatePageSizeAndPrinterPaperSize = true;
						rdChargeGenerationAnalysisAbs.PrintOptions.PaperOrientation = PaperOrientation.Portrait;

						rdChargeGenerationAnalysisAbs.PrintOptions.PaperSize = PaperSize.DefaultPaperSize;
						rdChargeGenerationAnalysisAbs.PrintOptions.PaperSource = PaperSource.Auto;
						rdChargeGenerationAnalysisAbs.PrintOptions.PrinterDuplex = PrinterDuplex.Default;
					}

					int imageWidth = (rdChargeGenerationAnalysisAbs.PrintOptions.PageContentWidth) * 96 / 1440;
					int imageHeight = (rdChargeGenerationAnalysisAbs.PrintOptions.PageContentHeight) * 96 / 1440;
					// topHeight is the part of the page above the sub-charts, grown by half of any
					// height over 992 pixels; for a 1000-pixel page it is 676, leaving 324 pixels
					// for each sub-chart.
					int topHeight = 672 + (imageHeight - 992) / 2; // in 96 dpi

					//we use a fixed image height, as some labels are placed outside of the chart image,
					//and thus using the whole height would make the analysis image too big.
					Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "Printing ChargeGenerationAnalysisAbs. Page Content W: {0}. Page Content H: {1}. Scale factor: {2}",
						rdChargeGenerationAnalysisAbs.PrintOptions.PageContentWidth,
						rdChargeGenerationAnalysisAbs.PrintOptions.PageContentHeight,
						topHeight);

					// The main chart gets the page height less 576 pixels (six inches at 96 dpi),
					// 424 pixels for a 1000-pixel page.
					ChartPainter painter = 
						CreateChartData(_chart, imageWidth, imageHeight - 576);

					// The four sub-charts must run after CreateChartData, because they copy colors
					// from the painter it returns; each is 24 pixels narrower than the page.
					CreateStandingThreeSigmaChartData(painter, imageWidth - 24, imageHeight - topHeight);
					CreateWalkingThreeSigmaChartData(painter, imageWidth - 24, imageHeight - topHeight);
					// The Abs reports pass absolute = true, which clamps the probability charts at
					// zero.
					CreateStandingProbabilityChartData(painter, imageWidth - 24, imageHeight - topHeight, true);
					CreateWalkingProbabilityChartData(painter, imageWidth - 24, imageHeight - topHeight, true);
					rdChargeGenerationAnalysisAbs.SetDataSource(_dataSet);
					crystalReportViewer.ReportSource = rdChargeGenerationAnalysisAbs;
					crystalReportViewer.RefreshReport();
					crystalReportViewer.Zoom(1);
					break;
				}
				case chargeGenerationAnalysis:
				{
					if (!rdChargeGenerationAnalysis.IsLoaded)
					{
						rdChargeGenerationAnalysis.Load(Path.Combine(Path.Combine(Application.StartupPath, reportPath), "ChargeGenerationAnalysis.rpt"));

						rdChargeGenerationAnalysis.PrintOptions.DissociatePageSizeAndPrinterPaperSize = true;
						rdChargeGenerationAnalysis.PrintOptions.PaperOrientation = PaperOrientation.Portrait;

						rdChargeGenerationAnalysis.PrintOptions.PaperSize = PaperSize.DefaultPaperSize;
						rdChargeGenerationAnalysis.PrintOptions.PaperSource = PaperSource.Auto;
						rdChargeGenerationAnalysis.PrintOptions.PrinterDuplex = PrinterDuplex.Default;
					}

					int imageWidth = (rdChargeGenerationAnalysis.PrintOptions.PageContentWidth) * 96 / 1440;
					int imageHeight = (rdChargeGenerationAnalysis.PrintOptions.PageContentHeight) * 96 / 1440;
					int topHeight = 672 + (imageHeight - 992) / 2; // in 96 dpi

					//we use a fixed image height, as some labels are placed outside of the chart image,
					//and thus using the whole height would make the analysis image too big.
					ChartPainter painter = 
						CreateChartData(_chart, imageWidth, imageHeight - 576);
					CreateStandingThreeSigmaChartData(painter, imageWidth - 24, imageHeight - topHeight);
					CreateWalkingThreeSigmaChartData(painter, imageWidth - 24, imageHeight - topHeight);
					// The non-Abs analysis passes absolute = false, so the probability charts use
					// the signed average.
					CreateStandingProbabilityChartData(painter, imageWidth - 24, imageHeight - topHeight, false);
					CreateWalkingProbabilityChartData(painter, imageWidth - 24, imageHeight - topHeight, false);
					rdChargeGenerationAnalysis.SetDataSource(_dataSet);
					crystalReportViewer.ReportSource = rdChargeGenerationAnalysis;
					crystalReportViewer.RefreshReport();
					crystalReportViewer.Zoom(1);
					break;
				}
				case voltageGeneration:
				{
					if (!rdVoltageGeneration.IsLoaded)
					{
						rdVoltageGeneration.Load(Path.Combine(Path.Combine(Application.StartupPath, reportPath), "VoltageGeneration.rpt"));

						rdVoltageGeneration.PrintOptions.DissociatePageSizeAndPrinterPaperSize = true;
						rdVoltageGeneration.PrintOptions.PaperOrientation = PaperOrientation.Landscape;

						rdVoltageGeneration.PrintOptions.PaperSize = PaperSize.DefaultPaperSize;
						rdVoltageGeneration.PrintOptions.PaperSource = PaperSource.Auto;
						rdVoltageGeneration.PrintOptions.PrinterDuplex = PrinterDuplex.Default;
					}

					int imageWidth = (rdVoltageGeneration.PrintOptions.PageContentWidth - rptOffset) * 96 / 1440;
					// 2520 twips (1.75 inches) of page height are left out of the chart image.
					int imageHeight = (rdVoltageGeneration.PrintOptions.PageContentHeight - 2520) * 96 / 1440;

					CreateChartData(_chart, imageWidth, imageHeight);

					rdVoltageGeneration.SetDataSource(_dataSet);
					crystalReportViewer.ReportSource = rdVoltageGeneration;
					crystalReportViewer.RefreshReport();
					crystalReportViewer.Zoom(1);
					break;
				}
				case voltageGenerationAnalysisAbs:
				{
					if (!rdVoltageGenerationAnalysisAbs.IsLoaded)
					{
						rdVoltageGenerationAnalysisAbs.Load(Path.Combine(Path.Combine(Application.StartupPath, reportPath), "VoltageGenerationAnalysisAbs.rpt"));

						rdVoltageGenerationAnalysisAbs.PrintOptions.DissociatePageSizeAndPrinterPaperSize = true;
						rdVoltageGenerationAnalysisAbs.PrintOptions.PaperOrientation = PaperOrientation.Portrait;

						rdVoltageGenerationAnalysisAbs.PrintOptions.PaperSize = PaperSize.DefaultPaperSize;
						rdVoltageGenerationAnalysisAbs.PrintOptions.PaperSource = PaperSource.Auto;
						rdVoltageGenerationAnalysisAbs.PrintOptions.PrinterDuplex = PrinterDuplex.Default;
					}

					int imageWidth = (rdVoltageGenerationAnalysisAbs.PrintOptions.PageContentWidth) * 96 / 1440;
					int imageHeight = (rdVoltageGenerationAnalysisAbs.PrintOptions.PageContentHeight) * 96 / 1440;
					int topHeight = 672 + (imageHeight - 992) / 2; // in 96 dpi

					//we use a fixed image height, as some labels are placed outside of the chart image,
					//and thus using the whole height would make the analysis image too big.
					ChartPainter painter = 
						CreateChartData(_chart, imageWidth, imageHeight - 576);
					CreateStandingThreeSigmaChartData(painter, imageWidth - 24, imageHeight - topHeight);
					CreateWalkingThreeSigmaChartData(painter, imageWidth - 24, imageHeight - topHeight);
					CreateStandingProbabilityChartData(painter, imageWidth - 24, imageHeight - topHeight, true);
					CreateWalkingProbabilityChartData(painter, imageWidth - 24, imageHeight - topHeight, true);
					rdVoltageGenerationAnalysisAbs.SetDataSource(_dataSet);
					crystalReportViewer.ReportSource = rdVoltageGenerationAnalysisAbs;
					crystalReportViewer.RefreshReport();
					crystalReportViewer.Zoom(1);
					break;
				}
				case voltageGenerationAnalysis:
				{
					if (!rdVoltageGenerationAnalysis.IsLoaded)
					{
						rdVoltageGenerationAnalysis.Load(Path.Combine(Path.Combine(Application.StartupPath, reportPath), "VoltageGenerationAnalysis.rpt"));

						rdVoltageGenerationAnalysis.PrintOptions.DissociatePageSizeAndPrinterPaperSize = true;
						rdVoltageGenerationAnalysis.PrintOptions.PaperOrientation = PaperOrientation.Portrait;

						rdVoltageGenerationAnalysis.PrintOptions.PaperSize = PaperSize.DefaultPaperSize;
						rdVoltageGenerationAnalysis.PrintOptions.PaperSource = PaperSource.Auto;
						rdVoltageGenerationAnalysis.PrintOptions.PrinterDuplex = PrinterDuplex.Default;
					}

					int imageWidth = (rdVoltageGenerationAnalysis.PrintOptions.PageContentWidth) * 96 / 1440;
					int imageHeight = (rdVoltageGenerationAnalysis.PrintOptions.PageContentHeight) * 96 / 1440;
					int topHeight = 672 + (imageHeight - 992) / 2; // in 96 dpi

					//we use a fixed image height, as some labels are placed outside of the chart image,
					//and thus using the whole height would make the analysis image too big.
					ChartPainter painter = 
						CreateChartData(_chart, imageWidth, imageHeight - 576);
					CreateStandingThreeSigmaChartData(painter, imageWidth - 24, imageHeight - topHeight);
					CreateWalkingThreeSigmaChartData(painter, imageWidth - 24, imageHeight - topHeight);
					CreateStandingProbabilityChartData(painter, imageWidth - 24, imageHeight - topHeight, false);
					CreateWalkingProbabilityChartData(painter, imageWidth - 24, imageHeight - topHeight, false);
					rdVoltageGenerationAnalysis.SetDataSource(_dataSet);
					crystalReportViewer.ReportSource = rdVoltageGenerationAnalysis;
					crystalReportViewer.RefreshReport();
					crystalReportViewer.Zoom(1);
					break;
				}
				// Unknown indexes, including the initial -1, leave the viewer with no report.
				default:
				{
					crystalReportViewer.ReportSource = null;
					break;
				}
			}
		}

		/// <summary>
		/// Cuts the strip chart into one segment per pulse of the chosen polarity and packs the
		/// segments side by side. pulseLines holds start/end point pairs in ascending X order,
		/// because the cursors below never move back. destCharts receives one chart per pulse, then
		/// voltage, temperature and pulse marks as its last three entries.
		/// </summary>
		private void BuildDecayChart(ChartPointsCollection charts, bool high, ArrayList destCharts,
													 float resetValue, float cutoffValue)
		{
			ChartPoints time = charts[0];
			ChartPoints voltage = charts[1];
			ChartPoints temperature = charts[2];
			// Chart 3 holds the high pulses and chart 4 the low pulses.
			ChartPoints pulseLines = charts[high ? 3 : 4];

			ChartPoints newVoltage = new ChartPoints();
			ChartPoints newTemperature = new ChartPoints();
			ChartPoints pulseChart = new ChartPoints();
			newVoltage.XFactor = time.XFactor;
			newTemperature.XFactor = time.XFactor;
			pulseChart.XFactor = time.XFactor;
			pulseChart.LineStyle = LineStyle.Dash;

			// shift totals the gaps removed so far; end starts at 0, so the first pulse's start is
			// the first gap.
			int shift = 0;
			int start = 0, end = 0;
			int timeStart = 0, voltageStart = 0, temperatureStart = 0;
			for (int i = 0, count = pulseLines.Count; i < count; i += 2)
			{
				// Each pulse is moved left by the gap since the previous pulse's end: pairs
				// (100,150) and (400,450) give shifts 100 then 350, so the second pulse starts at
				// x = 50 where the first ended.
				shift += pulseLines[i].X - end;
				
				start = pulseLines[i].X;
				end = pulseLines[i + 1].X;
				int period = pulseLines[i + 1].X - pulseLines[i].X;
				int timeStart_, timeEnd_;
				// Each window extends one pulse length before the start and after the end.
				timeStart_ = pulseLines[i].X - period;
				timeEnd_ = pulseLines[i + 1].X + period;

				// Cursors carry over between pulses and only skip points left of the current
				// window.
				while (timeStart < time.Count && time[timeStart].X < timeStart_) 
					timeStart++;
				while (voltageStart < voltage.Count && voltage[voltageStart].X < timeStart_) 
					voltageStart++;
				while (temperatureStart < temperature.Count && temperature[temperatureStart].X < timeStart_) 
					temperatureStart++;

				// Each segment keeps chart 0's vertical scale, so all segments draw at the same
				// height.
				ChartPoints timeChart = new ChartPoints();
				timeChart.YCenterPos = time.YCenterPos;
				timeChart.YPos = time.YPos;
				timeChart.YFactor = time.YFactor;


				while (timeStart < time.Count && time[timeStart].X < timeEnd_)
				{
					// Before the pulse starts, chart 0 points not yet past the reset level are
					// dropped: below resetValue for high pulses, above -resetValue for low ones.
					if (time[timeStart].X < start)
					{
						if (high && time[timeStart].Y < resetValue || (!high && time[timeStart].Y > -resetValue))
						{
							timeStart++;
							continue;
						}
					}
					
					// After the pulse ends, the first point past the cutoff level ends the window;
					// timeEnd_ also limits the voltage and temperature points copied below.
					if (time[timeStart].X > end)
					{
						if (high && time[timeStart].Y > cutoffValue || (!high && time[timeStart].Y < -cutoffValue))
						{
							timeEnd_ = time[timeStart].X;
							break;
						}
					}

					Point pt = time[timeStart++];
					timeChart.Add(new Point(pt.X - shift, pt.Y));
				}

				while (voltageStart < voltage.Count && voltage[voltageStart].X < timeEnd_)
				{
					Point pt = voltage[voltageStart++];
					// Voltage and temperature are kept only from the pulse start on.
					if (pt.X - start >= 0)
					{
						newVoltage.Add(new Point(pt.X - shift, pt.Y));
					}
				}

				while (temperatureStart < temperature.Count && temperature[temperatureStart].X < timeEnd_)
				{
					Point pt = temperature[temperatureStart++];
					if (pt.X - start >= 0)
					{
						newTemperature.Add(new Point(pt.X - shift, pt.Y));
					}
				}

				destCharts.Add(timeChart);

				// Pulse marks are kept in the same shifted coordinates as the segments.
				pulseChart.Add(new Point(start - shift, pulseLines[i].Y));
				pulseChart.Add(new Point(end - shift, pulseLines[i + 1].Y));
			}

			// These three always come last, which BuildDecayChartCollection relies on when
			// indexing from the end.
			destCharts.Add(newVoltage);
			destCharts.Add(newTemperature);
			destCharts.Add(pulseChart);
		}

		/// <summary>
		/// Rebuilds the painter's charts into the packed decay layout: high pulses first, then low
		/// ones. Both BuildDecayChart calls must run before any chart is reset, since both read the
		/// original charts 0–4.
		/// </summary>
		private void BuildDecayChartCollection(ChartPainter painter,
																 float resetValue, float cutoffValue)
		{
			ChartPointsCollection charts = painter.Charts;

			ArrayList highCharts = new ArrayList();
			ArrayList lowCharts = new ArrayList();

			BuildDecayChart(charts, true, highCharts, resetValue, cutoffValue);
			BuildDecayChart(charts, false, lowCharts, resetValue, cutoffValue);

			charts[0].Reset();
			// Every entry except the last three is a pulse segment; its points are also gathered
			// into chart 0, and the segment itself is appended as a new chart at index 5 or later.
			for (int i = 0, count = highCharts.Count - 3; i < count; ++i)
			{
				ChartPoints curve = (ChartPoints)highCharts[i];

				for (int j = 0, count2 = curve.Count; j < count2; ++j)
					charts[0].Add(curve[j]);

				charts.Add(curve);

			}
			for (int i = 0, count = lowCharts.Count - 3; i < count; ++i)
			{
				ChartPoints curve = (ChartPoints)lowCharts[i];
				for (int j = 0, count2 = curve.Count; j < count2; ++j)
					charts[0].Add(curve[j]);

				charts.Add(curve);
			}
			
			// Charts 1 and 2 become the high-pulse voltage and temperature followed by the
			// low-pulse ones.
			charts[1].Reset();
			ChartPoints voltageCurve = (ChartPoints)highCharts[highCharts.Count - 3];
			for (int i = 0, count = voltageCurve.Count; i < count; ++i)
				charts[1].Add(voltageCurve[i]);
			voltageCurve = (ChartPoints)lowCharts[lowCharts.Count - 3];
			for (int i = 0, count = voltageCurve.Count; i < count; ++i)
				charts[1].Add(voltageCurve[i]);

			charts[2].Reset();
			ChartPoints temperatureCurve = (ChartPoints)highCharts[highCharts.Count - 2];
			for (int i = 0, count = temperatureCurve.Count; i < count; ++i)
				charts[2].Add(temperatureCurve[i]);
			temperatureCurve = (ChartPoints)lowCharts[lowCharts.Count - 2];
			for (int i = 0, count = temperatureCurve.Count; i < count; ++i)
				charts[2].Add(temperatureCurve[i]);

			// Pulse marks replace charts 3 and 4, and each mark gets a high or low label on the
			// top or bottom axis at its shifted position.
			painter.TopAxes[0].Labels.Clear();
			charts[3].Reset();
			ChartPoints pulseCurve = (ChartPoints)highCharts[highCharts.Count - 1];
			for (int i = 0, count = pulseCurve.Count; i < count; ++i)
			{
				charts[3].Add(pulseCurve[i]);
				painter.TopAxes[0].Labels.Add(new AxisLabel(LabelType.H_HighPoint, painter.TopAxes[0].LabelFromChart(pulseCurve[i].X)));
			}

			painter.BottomAxes[0].Labels.Clear();
			charts[4].Reset();
			pulseCurve = (ChartPoints)lowCharts[lowCharts.Count - 1];
			for (int i = 0, count = pulseCurve.Count; i < count; ++i)
			{
				charts[4].Add(pulseCurve[i]);
				painter.BottomAxes[0].Labels.Add(new AxisLabel(LabelType.H_LowPoint, painter.BottomAxes[0].LabelFromChart(pulseCurve[i].X)));
			}

			// Bottom axis trims run from 0 to the farthest pulse mark; with no pulses at all the
			// end is 0.
			float maxTopValue = charts[3].Count > 0 ? charts[3].XMax : 0f;
			float maxBottomValue = charts[4].Count > 0 ? charts[4].XMax : 0f;
			float maxXValue = Math.Max(maxTopValue, maxBottomValue);
			painter.BottomAxes[0].SetTrims(0f, painter.BottomAxes[0].LabelFromChart(maxXValue));

			// Chart 0 holds every segment point but is hidden, since the segments at index 5 and
			// up are drawn separately.
			charts[0].Visible =	false;
		}

		/// <summary>
		/// Like CreateChartData but first rearranges the curves into packed decay segments, then
		/// gives every curve the horizontal scale and charts 3 and up the vertical scale of chart
		/// 0. It does not override the temperature-axis setting and writes the image to
		/// HEADER_TESTIMAGE.
		/// </summary>
		private ChartPainter CreateDecayChartData(ChartControl chart, int imageWidth, int imageHeight)
		{
			PrintOptions options = _document.DocPrintOptions;
			ChartPainter painter = new ChartPainter();
			painter.ChartControl = chart;
			ChartPointsCollection charts = painter.Charts;

			// X offsets are zeroed first because BuildDecayChart works on raw point X values.
			foreach (ChartPoints curve in painter.Charts)
			{
				curve.XPos = 0;
			}

			BuildDecayChartCollection(painter, _document.ResetVoltage, _document.CutoffVoltage);

			int pixWidth = Math.Max(imageWidth - painter.LeftAxes.TotalExtent - painter.RightAxes.TotalExtent, 0);
			int pixHeight = Math.Max(imageHeight - painter.TopAxes.TotalExtent - painter.BottomAxes.TotalExtent, 0);

			painter.BottomAxes[0].Fit(ref options.TimeFitParams, pixWidth, pixHeight);

			int xPos = charts[0].XPos;
			int xCenterPos = charts[0].XCenterPos;
			float xFactor = charts[0].XFactor;
			foreach (ChartPoints curve in painter.Charts)
			{
				curve.XPos = xPos;
				curve.XCenterPos = xCenterPos;
				curve.XFactor = xFactor;
			}

			painter.LeftAxes[0].Fit(ref options.VoltageFitParams, pixWidth, pixHeight);

			int yPos = charts[0].YPos;
			int yCenterPos = charts[0].YCenterPos;
			float yFactor = charts[0].YFactor;
			// Charts 1 and 2 are left to the right and second left axes; pulse marks and segments
			// share chart 0's vertical scale.
			for (int i = 3, count = charts.Count; i < count; ++i)
			{
				charts[i].YPos = yPos;
				charts[i].YCenterPos = yCenterPos;
				charts[i].YFactor = yFactor;
			}

			painter.RightAxes[0].Fit(ref options.TemperatureFitParams, pixWidth, pixHeight);
			painter.LeftAxes[1].Fit(ref options.HumidityFitParams, pixWidth, pixHeight);

			foreach (AxisLabel label in painter.TopAxes[0].Labels)
			{
				label.LineVisible = options.PrintMaxRefLines;
			}
			foreach (AxisLabel label in painter.BottomAxes[0].Labels)
			{
				label.LineVisible = options.PrintMinRefLines;
			}

			if (options.UsePrintAppearanceScheme)
			{
				int index = options.PrintAppearanceScheme;
				if (index >= 0)
				{
					string schemeText = RaldeNia.Config.GetString(String.Format("{0}.{1:D2}", "AppearanceScheme", index), null);
					if (schemeText != null)
					{
						try 
						{
							Properties.PropertyObject[] propertyObjects = new Properties.PropertyObject[]
							{
								new Properties.GlobalProperties(null),
									new Properties.MeterProperties(null),
									new Properties.MeterProperties(null),
									new Properties.MeterProperties(null)
							};

							Properties.AppearanceReader.ReadConfiguration(schemeText, propertyObjects);
						
							ApplyAppearanceScheme(painter, propertyObjects);
						}
						catch(Exception) 
						{
						}
					}
				}
			}

			DataRow headerRow = _dataSet.Tables["TestHeader"].Rows[0];
			headerRow[HEADER_TESTIMAGE] = painter.GetImageBytes(imageWidth, imageHeight);

			return painter;
		}

		/// <summary>
		/// Shows one of the four Decay reports; any other index clears the viewer. Regular reports
		/// draw the chart as captured, composed ones use CreateDecayChartData, and the analysis
		/// variants shrink the chart by 576 pixels without adding sub-charts.
		/// </summary>
		private void DisplayDecayReport(int index)
		{
			const int rptOffset = 45;

			string reportPath = RaldeNia.Config.GetString(reportFolderKey, "Reports");

			switch (index)
			{
				case decayRegular:
				{
					if (!rdDecayRegular.IsLoaded)
					{
						rdDecayRegular.Load(Path.Combine(Path.Combine(Application.StartupPath, reportPath), "Decay.rpt"));

						rdDecayRegular.PrintOptions.DissociatePageSizeAndPrinterPaperSize = true;
						rdDecayRegular.PrintOptions.PaperOrientation = PaperOrientation.Landscape;

						rdDecayRegular.PrintOptions.PaperSize = PaperSize.DefaultPaperSize;
						rdDecayRegular.PrintOptions.PaperSource = PaperSource.Auto;
						rdDecayRegular.PrintOptions.PrinterDuplex = PrinterDuplex.Default;
					}

					int imageWidth = (rdDecayRegular.PrintOptions.PageContentWidth - rptOffset) * 96 / 1440;
					int imageHeight = (rdDecayRegular.PrintOptions.PageContentHeight - 2520) * 96 / 1440;

					CreateChartData(_chart, imageWidth, imageHeight);

					rdDecayRegular.SetDataSource(_dataSet);
					crystalReportViewer.ReportSource = rdDecayRegular;
					crystalReportViewer.RefreshReport();
					crystalReportViewer.Zoom(1);

					break;
				}
				case decayAnalysisRegular:
				{
					if (!rdDecayAnalysisRegular.IsLoaded)
					{
						rdDecayAnalysisRegular.Load(Path.Combine(Path.Combine(Application.StartupPath, reportPath), "DecayAnalysis.rpt"));

						rdDecayAnalysisRegular.PrintOptions.DissociatePageSizeAndPrinterPaperSize = true;
						rdDecayAnalysisRegular.PrintOptions.PaperOrientation = PaperOrientation.Portrait;

						rdDecayAnalysisRegular.PrintOptions.PaperSize = PaperSize.DefaultPaperSize;
						rdDecayAnalysisRegular.PrintOptions.PaperSource = PaperSource.Auto;
						rdDecayAnalysisRegular.PrintOptions.PrinterDuplex = PrinterDuplex.Default;
					}

					int imageWidth = (rdDecayAnalysisRegular.PrintOptions.PageContentWidth) * 96 / 1440;
					int imageHeight = (rdDecayAnalysisRegular.PrintOptions.PageContentHeight) * 96 / 1440;

					CreateChartData(_chart, imageWidth, imageHeight - 576);

					rdDecayAnalysisRegular.SetDataSource(_dataSet);
					crystalReportViewer.ReportSource = rdDecayAnalysisRegular;
					crystalReportViewer.RefreshReport();
					crystalReportViewer.Zoom(1);
					break;
				}

				case decayComposed:
				{
					if (!rdDecayComposed.IsLoaded)
					{
						// Same template file as decayRegular but loaded into its own
						// ReportDocument, so each keeps separate state.
						rdDecayComposed.Load(Path.Combine(Path.Combine(Application.StartupPath, reportPath), "Decay.rpt"));

						rdDecayComposed.PrintOptions.DissociatePageSizeAndPrinterPaperSize = true;
						rdDecayComposed.PrintOptions.PaperOrientation = PaperOrientation.Landscape;

						rdDecayComposed.PrintOptions.PaperSize = PaperSize.DefaultPaperSize;
						rdDecayComposed.PrintOptions.PaperSource = PaperSource.Auto;
						rdDecayComposed.PrintOptions.PrinterDuplex = PrinterDuplex.Default;
					}

					int imageWidth = (rdDecayComposed.PrintOptions.PageContentWidth - rptOffset) * 96 / 1440;
					int imageHeight = (rdDecayComposed.PrintOptions.PageContentHeight - 2520) * 96 / 1440;

					CreateDecayChartData(_chart, imageWidth, imageHeight);

					rdDecayComposed.SetDataSource(_dataSet);
					crystalReportViewer.ReportSource = rdDecayComposed;
					crystalReportViewer.RefreshReport();
					crystalReportViewer.Zoom(1);
					break;
				}
				case decayAnalysisComposed:
				{
					if (!rdDecayAnalysisComposed.IsLoaded)
					{
						rdDecayAnalysisComposed.Load(Path.Combine(Path.Combine(Application.StartupPath, reportPath), "DecayAnalysis.rpt"));

						rdDecayAnalysisComposed.PrintOptions.DissociatePageSizeAndPrinterPaperSize = true;
						rdDecayAnalysisComposed.PrintOptions.PaperOrientation = PaperOrientation.Portrait;

						rdDecayAnalysisComposed.PrintOptions.PaperSize = PaperSize.DefaultPaperSize;
						rdDecayAnalysisComposed.PrintOptions.PaperSource = PaperSource.Auto;
						rdDecayAnalysisComposed.PrintOptions.PrinterDuplex = PrinterDuplex.Default;
					}

					int imageWidth = (rdDecayAnalysisComposed.PrintOptions.PageContentWidth) * 96 / 1440;
					int imageHeight = (rdDecayAnalysisComposed.PrintOptions.PageContentHeight) * 96 / 1440;

					CreateDecayChartData(_chart, imageWidth, imageHeight - 576);

					rdDecayAnalysisComposed.SetDataSource(_dataSet);
					crystalReportViewer.ReportSource = rdDecayAnalysisComposed;
					crystalReportViewer.RefreshReport();
					crystalReportViewer.Zoom(1);
					break;
				}
				default:
				{
					crystalReportViewer.ReportSource = null;
					break;
				}
			}
		}

		/// <summary>
		/// Shows one of the two General reports; any other index clears the viewer. Unlike the
		/// other builders it refreshes only when the viewer already shows this report and otherwise
		/// just assigns the new source.
		/// </summary>
		private void DisplayGenericReport(int index)
		{
			const int rptOffset = 45;

			string reportPath = RaldeNia.Config.GetString(reportFolderKey, "Reports");

			switch (index)
			{
				case generic:
				{
					if (!rdGeneric.IsLoaded)
					{
						rdGeneric.Load(Path.Combine(Path.Combine(Application.StartupPath, reportPath), "Generic.rpt"));

						rdGeneric.PrintOptions.DissociatePageSizeAndPrinterPaperSize = true;
						rdGeneric.PrintOptions.PaperOrientation = PaperOrientation.Landscape;

						rdGeneric.PrintOptions.PaperSize = PaperSize.DefaultPaperSize;
						rdGeneric.PrintOptions.PaperSource = PaperSource.Auto;
						rdGeneric.PrintOptions.PrinterDuplex = PrinterDuplex.Default;
					}

					int imageWidth = (rdGeneric.PrintOptions.PageContentWidth - rptOffset) * 96 / 1440;
					int imageHeight = (rdGeneric.PrintOptions.PageContentHeight - 2520) * 96 / 1440;

					CreateChartData(_chart, imageWidth, imageHeight);

					rdGeneric.SetDataSource(_dataSet);
					// Assigning a different ReportSource is relied on to display it; an unchanged
					// source needs RefreshReport to pick up the new data.
					if (crystalReportViewer.ReportSource != rdGeneric)
					{
						crystalReportViewer.ReportSource = rdGeneric;
						crystalReportViewer.Zoom(1);
					}
					else
					{
						crystalReportViewer.RefreshReport();
						crystalReportViewer.Zoom(1);
						break;
					}
					break;
				}
				case genericSummary:
				{
					if (!rdGenericSummary.IsLoaded)
					{
						rdGenericSummary.Load(Path.Combine(Path.Combine(Application.StartupPath, reportPath), "GenericSummary.rpt"));

						rdGenericSummary.PrintOptions.DissociatePageSizeAndPrinterPaperSize = true;
						rdGenericSummary.PrintOptions.PaperOrientation = PaperOrientation.Portrait;

						rdGenericSummary.PrintOptions.PaperSize = PaperSize.DefaultPaperSize;
						rdGenericSummary.PrintOptions.PaperSource = PaperSource.Auto;
						rdGenericSummary.PrintOptions.PrinterDuplex = PrinterDuplex.Default;
					}

					int imageWidth = (rdGenericSummary.PrintOptions.PageContentWidth) * 96 / 1440;
					int imageHeight = (rdGenericSummary.PrintOptions.PageContentHeight) * 96 / 1440;

					CreateChartData(_chart, imageWidth, imageHeight - 576);

					rdGenericSummary.SetDataSource(_dataSet);
					if (crystalReportViewer.ReportSource != rdGenericSummary)
					{
						crystalReportViewer.ReportSource = rdGenericSummary;
						crystalReportViewer.Zoom(1);
					}
					else
					{
						crystalReportViewer.RefreshReport();
						crystalReportViewer.Zoom(1);
						break;
					}
					break;
				}
				default:
				{
					crystalReportViewer.ReportSource = null;
					break;
				}
			}
		}


		/// <summary>
		/// Public entry point: shows report index for the current document type with a wait cursor.
		/// A null document does nothing and keeps the previous index; an unknown type shows nothing
		/// but still records the index.
		/// </summary>
		public void DisplayReport(int index)
		{
			// The cursor is restored in finally, so a failing report load still leaves the normal
			// cursor.
			Cursor saveCursor = MainForm.Form.Cursor;
			MainForm.Form.Cursor = Cursors.WaitCursor;
			DocumentHolder doc = _document;
			try
			{
				if (doc != null)
				{
					switch (doc.Type)
					{
						case DocumentType.VoltageGen:
							DisplayChargeReport(index);
							break;
						case DocumentType.Decay:
							DisplayDecayReport(index);
							break;
						case DocumentType.General:
							DisplayGenericReport(index);
							break;
						default:
							break;
					}

					_currentReport = index;

					// Image columns are cleared only after the report has been bound and
					// refreshed.
					FreeChartData();
				}
			}
			finally
			{
				MainForm.Form.Cursor = saveCursor;
			}
		}

		/// <summary>
		/// Export and print act on the report currently in the viewer.
		/// </summary>
		public void ExportReport()
		{
			crystalReportViewer.ExportReport();
		}

		public void PrintReport()
		{
			crystalReportViewer.PrintReport();
		}

		/// <summary>
		/// Redraws the last report from current document data; before any display this clears the
		/// viewer.
		/// </summary>
		public void RefreshReport()
		{
			DisplayReport(_currentReport);
		}

		/// <summary>
		/// Creates the ReportDocument on first read; loading the .rpt file is separate and happens
		/// in the Display... methods when IsLoaded is false. The other rd... properties follow the
		/// same pattern.
		/// </summary>
		private ReportDocument rdChargeGeneration
		{
			get
			{
				if (_rdChargeGeneration == null)
				{
					_rdChargeGeneration = new ReportDocument();
				}

				return _rdChargeGeneration;
			}
		}

		private ReportDocument rdChargeGenerationAnalysisAbs
		{
			get
			{
				if (_rdChargeGenerationAnalysisAbs == null)
				{
					_rdChargeGenerationAnalysisAbs = new ReportDocument();
				}

				return _rdChargeGenerationAnalysisAbs;
			}
		}

		private ReportDocument rdChargeGenerationAnalysis
		{
			get
			{
				if (_rdChargeGenerationAnalysis == null)
				{
					_rdChargeGenerationAnalysis = new ReportDocument();
				}

				return _rdChargeGenerationAnalysis;
			}
		}

		private ReportDocument rdVoltageGeneration
		{
			get
			{
				if (_rdVoltageGeneration == null)
				{
					_rdVoltageGeneration = new ReportDocument();
				}

				return _rdVoltageGeneration;
			}
		}

		private ReportDocument rdVoltageGenerationAnalysisAbs
		{
			get
			{
				if (_rdVoltageGenerationAnalysisAbs == null)
				{
					_rdVoltageGenerationAnalysisAbs = new ReportDocument();
				}

				return _rdVoltageGenerationAnalysisAbs;
			}
		}

		private ReportDocument rdVoltageGenerationAnalysis
		{
			get
			{
				if (_rdVoltageGenerationAnalysis == null)
				{
					_rdVoltageGenerationAnalysis = new ReportDocument();
				}

				return _rdVoltageGenerationAnalysis;
			}
		}

		private ReportDocument rdDecayRegular
		{
			get
			{
				if (_rdDecayRegular == null)
				{
					_rdDecayRegular = new ReportDocument();
				}

				return _rdDecayRegular;
			}
		}

		private ReportDocument rdDecayComposed
		{
			get
			{
				if (_rdDecayComposed == null)
				{
					_rdDecayComposed = new ReportDocument();
				}

				return _rdDecayComposed;
			}
		}

		private ReportDocument rdDecayAnalysisRegular
		{
			get
			{
				if (_rdDecayAnalysisRegular == null)
				{
					_rdDecayAnalysisRegular = new ReportDocument();
				}

				return _rdDecayAnalysisRegular;
			}
		}

		private ReportDocument rdDecayAnalysisComposed
		{
			get
			{
				if (_rdDecayAnalysisComposed == null)
				{
					_rdDecayAnalysisComposed = new ReportDocument();
				}

				return _rdDecayAnalysisComposed;
			}
		}

		private ReportDocument rdGeneric
		{
			get
			{
				if (_rdGeneric == null)
				{
					_rdGeneric = new ReportDocument();
				}

				return _rdGeneric;
			}
		}

		private ReportDocument rdGenericSummary
		{
			get
			{
				if (_rdGenericSummary == null)
				{
					_rdGenericSummary = new ReportDocument();
				}

				return _rdGenericSummary;
			}
		}

		/// <summary>
		/// -1 until DisplayReport has run with a document.
		/// </summary>
		public int CurrentReport { get { return _currentReport; } }
	}
}
