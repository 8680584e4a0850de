/*
 * Shows reports in an embedded Crystal Reports viewer, picking the report group from the document
 * type and the report within that group from an index. DisplayReport passes the index to a
 * per-type Display method, which loads the .rpt file on first use, renders chart images into the
 * first TestHeader row, binds the DataSet and then shows or refreshes the viewer; FreeChartData
 * clears those image columns again afterwards. Column 21 holds the main chart, built by
 * CreateChartData or, for composed decay reports, by CreateDecayChartData, which first repacks the
 * captured series around high and low events. Analysis reports also write four smaller Gaussian
 * and table-driven charts into columns 22 to 25, and these take their colours from the main
 * painter, so the main chart must be built first. ReportDocument objects are created lazily and
 * kept, and the last index shown is remembered so RefreshReport can rebuild it.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;

using RaldeNia.Config;
using RaldeNia.Windows.Forms;
using RaldeNia.DataLogger.Properties;

namespace RaldeNia.DataLogger.Document
{
  /// <summary>
  /// Summary description for ReportViewer.
  /// </summary>
  public class ReportViewer : System.Windows.Forms.Control
  {
    //###########################################################################
    // Constant strings

    public const String reportFolderKey = "ReportFolder";

    //###########################################################################
    // Constants

    private const Int32 chargeGeneration            = 0;
    /// <summary>
    /// Report indices for VoltageGen documents, starting with chargeGeneration at 0, used by
    /// DisplayChargeReport. The Abs variants pass absolute true to the probability charts and the
    /// plain analysis variants pass false.
    /// </summary>
    private const Int32 chargeGenerationAnalysisAbs = 1;
    private const Int32 chargeGenerationAnalysis    = 2;
    private const Int32 voltageGeneration           = 3;
    private const Int32 voltageGenerationAnalysisAbs= 4;
    private const Int32 voltageGenerationAnalysis   = 5;

    /// <summary>
    /// Report indices for Decay documents. The Regular and Composed variants load the same .rpt
    /// files but build column 21 differently: Regular calls CreateChartData and Composed calls
    /// CreateDecayChartData.
    /// </summary>
    private const Int32 decayRegular                = 0;
    private const Int32 decayAnalysisRegular        = 1;
    private const Int32 decayComposed               = 2;
    private const Int32 decayAnalysisComposed       = 3;

    /// <summary>
    /// Report indices for General documents. All three groups reuse 0 and 1, so an index only has
    /// meaning together with the document type that DisplayReport switches on.
    /// </summary>
    private const Int32 generic                     = 0;
    private const Int32 genericSummary              = 1;

    //###########################################################################
    // Private members

    private DocumentHolder _document = null;

    /// <summary>
    /// Passed to each new ChartPainter as its ChartControl whenever a report image is built.
    /// </summary>
    private ChartControl _chart = null;
    /// <summary>
    /// Bound to every report. Its TestHeader table must have at least one row, with columns up to
    /// index 25, because the chart images are written into row 0, columns 21 to 25.
    /// </summary>
    private DataSet _dataSet = null;

    /// <summary>
    /// Index last passed to DisplayReport while a document was present. It is -1 until then, and -1
    /// falls into each switch's default branch, which empties the viewer.
    /// </summary>
    private Int32 _currentReport = -1;

    /// <summary>
    /// Backing fields for the VoltageGen group's ReportDocument objects. Read them only through the
    /// rd properties at the end of the class, which create them on first access, so the report code
    /// never sees null.
    /// </summary>
    private ReportDocument _rdChargeGeneration = null;
    private ReportDocument _rdChargeGenerationAnalysisAbs = null;
    private ReportDocument _rdChargeGenerationAnalysis = null;
    private ReportDocument _rdVoltageGeneration = null;
    private ReportDocument _rdVoltageGenerationAnalysisAbs = null;
    private ReportDocument _rdVoltageGenerationAnalysis = null;

    /// <summary>
    /// Backing fields for the Decay group, created on demand by the matching rd properties.
    /// </summary>
    private ReportDocument _rdDecayRegular = null;
    private ReportDocument _rdDecayAnalysisRegular = null;
    private ReportDocument _rdDecayComposed = null;
    private ReportDocument _rdDecayAnalysisComposed = null;

    /// <summary>
    /// Backing fields for the General group, created on demand by rdGeneric and rdGenericSummary.
    /// </summary>
    private ReportDocument _rdGeneric = null;
    private ReportDocument _rdGenericSummary = null;

    //###########################################################################
    // Child controls

    private CrystalDecisions.Windows.Forms.CrystalReportViewer crystalReportViewer;

    //###########################################################################
    // Private Methods

    /// <summary>
    /// Constructor
    /// </summary>
    public ReportViewer(DocumentHolder document, DataSet dataSet, ChartControl chart)
    {
      //#########################################################################
      // Windows.Forms generated code

      crystalReportViewer = new CrystalDecisions.Windows.Forms.CrystalReportViewer();

      // Layout is suspended while the child viewer is configured and added. ResumeLayout(false)
      // then resumes it without forcing an immediate layout pass.
      this.SuspendLayout();
      // 
      // crystalReportViewer
      // 
      crystalReportViewer.ActiveViewIndex = -1;
      // The group tree and drill-down are turned off, as are the close, go-to-page, group-tree,
      // refresh and text-search buttons. RefreshReport below rebuilds the chart images before the
      // viewer redraws.
      crystalReportViewer.DisplayGroupTree = false;
      // Fill docking sizes the viewer to the whole control, so the Location set below has no
      // visible effect.
      crystalReportViewer.Dock = DockStyle.Fill;
      crystalReportViewer.EnableDrillDown = false;
      crystalReportViewer.Location = new Point(17, 17);
      crystalReportViewer.Name = "crystalReportViewer";
      crystalReportViewer.ReportSource = null;
      crystalReportViewer.ShowCloseButton = false;
      crystalReportViewer.ShowGotoPageButton = false;
      crystalReportViewer.ShowGroupTreeButton = false;
      crystalReportViewer.ShowRefreshButton = false;
      crystalReportViewer.ShowTextSearchButton = false;
      crystalReportViewer.TabIndex = 1;

      base.Controls.Add(crystalReportViewer);
      base.Name = "ReportViewer";

      this.ResumeLayout(false);

      //#########################################################################
      // User code
      _document = document;
      // The constructor only stores references. No report is loaded and no chart is drawn until
      // DisplayReport runs.
      _chart = chart;
      _dataSet = dataSet;
      _currentReport = -1;
    }

    /// <summary>
    /// Erf table lookup
    /// </summary>
    private Single Erf(Int32 index)
    {
      // Lookup table that CreateProbabilityChartData reads with one entry per pixel column of its
      // curve. The values fall from just under 1 towards 0 as the index grows.
      Single[] erfDivided = new Single[]
      {
        0.9998f, 0.9998f, 0.9997f, 0.9997f, 0.9997f, 0.9997f, 0.9997f, 0.9997f, 0.9997f, 0.9996f,
        0.9996f, 0.9996f, 0.9996f, 0.9996f, 0.9996f, 0.9995f, 0.9995f, 0.9995f, 0.9995f, 0.9994f,
        0.9994f, 0.9994f, 0.9994f, 0.9993f, 0.9993f, 0.9993f, 0.9993f, 0.9992f, 0.9992f, 0.9991f,
        0.9991f, 0.9991f, 0.999f, 0.999f, 0.9989f, 0.9989f, 0.9989f, 0.9988f, 0.9988f, 0.9987f,
        0.9987f, 0.9986f, 0.9985f, 0.9985f, 0.9984f, 0.9983f, 0.9983f, 0.9982f, 0.9981f, 0.9981f,
        0.998f, 0.9979f, 0.9978f, 0.9977f, 0.9976f, 0.9975f, 0.9974f, 0.9973f, 0.9972f, 0.9971f,
        0.997f, 0.9969f, 0.9968f, 0.9967f, 0.9965f, 0.9964f, 0.9963f, 0.9961f, 0.996f, 0.9958f,
        0.9957f, 0.9955f, 0.9953f, 0.9952f, 0.995f, 0.9948f, 0.9946f, 0.9944f, 0.9942f, 0.994f,
        0.9938f, 0.9936f, 0.9933f, 0.9931f, 0.9929f, 0.9926f, 0.9923f, 0.9921f, 0.9918f, 0.9915f,
        0.9912f, 0.9909f, 0.9906f, 0.9903f, 0.99f, 0.9896f, 0.9893f, 0.9889f, 0.9885f, 0.9882f,
        0.9878f, 0.9874f, 0.987f, 0.9865f, 0.9861f, 0.9856f, 0.9852f, 0.9847f, 0.9842f, 0.9837f,
        0.9832f, 0.9827f, 0.9821f, 0.9816f, 0.981f, 0.9804f, 0.9798f, 0.9792f, 0.9786f, 0.9779f,
        0.9772f, 0.9766f, 0.9759f, 0.9751f, 0.9744f, 0.9737f, 0.9729f, 0.9721f, 0.9713f, 0.9705f,
        0.9696f, 0.9687f, 0.9678f, 0.9669f, 0.966f, 0.965f, 0.9641f, 0.9631f, 0.9621f, 0.961f,
        0.9599f, 0.9589f, 0.9577f, 0.9566f, 0.9554f, 0.9542f, 0.953f, 0.9518f, 0.9505f, 0.9492f,
        0.9479f, 0.9466f, 0.9452f, 0.9438f, 0.9424f, 0.9409f, 0.9394f, 0.9379f, 0.9364f, 0.9348f,
        0.9332f, 0.9316f, 0.9299f, 0.9282f, 0.9265f, 0.9247f, 0.9229f, 0.9211f, 0.9192f, 0.9174f,
        0.9154f, 0.9135f, 0.9115f, 0.9095f, 0.9074f, 0.9053f, 0.9032f, 0.901f, 0.8988f, 0.8966f,
        0.8944f, 0.892f, 0.8897f, 0.8873f, 0.8849f, 0.8825f, 0.88f, 0.8775f, 0.8749f, 0.8723f,
        0.8697f, 0.867f, 0.8643f, 0.8616f, 0.8588f, 0.856f, 0.8531f, 0.8502f, 0.8473f, 0.8444f,
        0.8413f, 0.8383f, 0.8352f, 0.8321f, 0.8289f, 0.8257f, 0.8225f, 0.8192f, 0.8159f, 0.8126f,
        0.8092f, 0.8058f, 0.8023f, 0.7988f, 0.7953f, 0.7917f, 0.7881f, 0.7845f, 0.7808f, 0.7771f,
        0.7734f, 0.7696f, 0.7658f, 0.7619f, 0.758f, 0.7541f, 0.7502f, 0.7462f, 0.7422f, 0.7381f,
        0.734f, 0.7299f, 0.7257f, 0.7216f, 0.7174f, 0.7131f, 0.7088f, 0.7045f, 0.7002f, 0.6958f,
        0.6915f, 0.687f, 0.6826f, 0.6781f, 0.6736f, 0.6691f, 0.6646f, 0.66f, 0.6554f, 0.6508f,
        0.6462f, 0.6415f, 0.6368f, 0.6321f, 0.6274f, 0.6227f, 0.6179f, 0.6131f, 0.6083f, 0.6035f,
        0.5987f, 0.5939f, 0.589f, 0.5841f, 0.5793f, 0.5744f, 0.5695f, 0.5645f, 0.5596f, 0.5547f,
        0.5497f, 0.5448f, 0.5398f, 0.5349f, 0.5299f, 0.5249f, 0.5199f, 0.515f, 0.51f, 0.505f,
        0.5f, 0.495f, 0.49f, 0.485f, 0.4801f, 0.4751f, 0.4701f, 0.4651f, 0.4602f, 0.4552f,
        0.4503f, 0.4453f, 0.4404f, 0.4355f, 0.4305f, 0.4256f, 0.4207f, 0.4159f, 0.411f, 0.4061f,
        0.4013f, 0.3965f, 0.3917f, 0.3869f, 0.3821f, 0.3773f, 0.3726f, 0.3679f, 0.3632f, 0.3585f,
        0.3538f, 0.3492f, 0.3446f, 0.34f, 0.3354f, 0.3309f, 0.3264f, 0.3219f, 0.3174f, 0.313f,
        0.3085f, 0.3042f, 0.2998f, 0.2955f, 0.2912f, 0.2869f, 0.2826f, 0.2784f, 0.2743f, 0.2701f,
        0.266f, 0.2619f, 0.2578f, 0.2538f, 0.2498f, 0.2459f, 0.242f, 0.2381f, 0.2342f, 0.2304f,
        0.2266f, 0.2229f, 0.2192f, 0.2155f, 0.2119f, 0.2083f, 0.2047f, 0.2012f, 0.1977f, 0.1942f,
        0.1908f, 0.1874f, 0.1841f, 0.1808f, 0.1775f, 0.1743f, 0.1711f, 0.1679f, 0.1648f, 0.1617f,
        0.1587f, 0.1556f, 0.1527f, 0.1498f, 0.1469f, 0.144f, 0.1412f, 0.1384f, 0.1357f, 0.133f,
        0.1303f, 0.1277f, 0.1251f, 0.1225f, 0.12f, 0.1175f, 0.1151f, 0.1127f, 0.1103f, 0.108f,
        0.1056f, 0.1034f, 0.1012f, 0.099f, 0.0968f, 0.0947f, 0.0926f, 0.0905f, 0.0885f, 0.0865f,
        0.0846f, 0.0826f, 0.0808f, 0.0789f, 0.0771f, 0.0753f, 0.0735f, 0.0718f, 0.0701f, 0.0684f,
        0.0668f, 0.0652f, 0.0636f, 0.0621f, 0.0606f, 0.0591f, 0.0576f, 0.0562f, 0.0548f, 0.0534f,
        0.0521f, 0.0508f, 0.0495f, 0.0482f, 0.047f, 0.0458f, 0.0446f, 0.0434f, 0.0423f, 0.0411f,
        0.0401f, 0.039f, 0.0379f, 0.0369f, 0.0359f, 0.035f, 0.034f, 0.0331f, 0.0322f, 0.0313f,
        0.0304f, 0.0295f, 0.0287f, 0.0279f, 0.0271f, 0.0263f, 0.0256f, 0.0249f, 0.0241f, 0.0234f,
        0.0228f, 0.0221f, 0.0214f, 0.0208f, 0.0202f, 0.0196f, 0.019f, 0.0184f, 0.0179f, 0.0173f,
        0.0168f, 0.0163f, 0.0158f, 0.0153f, 0.0148f, 0.0144f, 0.0139f, 0.0135f, 0.013f, 0.0126f,
        0.0122f, 0.0118f, 0.0115f, 0.0111f, 0.0107f, 0.0104f, 0.01f, 0.0097f, 0.0094f, 0.0091f,
        0.0088f, 0.0085f, 0.0082f, 0.0079f, 0.0077f, 0.0074f, 0.0071f, 0.0069f, 0.0067f, 0.0064f,
        0.0062f, 0.006f, 0.0058f, 0.0056f, 0.0054f, 0.0052f, 0.005f, 0.0048f, 0.0047f, 0.0045f,
        0.0043f, 0.0042f, 0.004f, 0.0039f, 0.0037f, 0.0036f, 0.0035f, 0.0033f, 0.0032f, 0.0031f,
        0.003f, 0.0029f, 0.0028f, 0.0027f, 0.0026f, 0.0025f, 0.0024f, 0.0023f, 0.0022f, 0.0021f,
        0.002f, 0.0019f, 0.0019f, 0.0018f, 0.0017f, 0.0017f, 0.0016f, 0.0015f, 0.0015f, 0.0014f,
        0.0013f, 0.0013f, 0.0012f, 0.0012f, 0.0011f, 0.0011f, 0.0011f, 0.001f, 0.001f, 0.0009f,
        0.0009f, 0.0009f, 0.0008f, 0.0008f, 0.0007f, 0.0007f, 0.0007f, 0.0007f, 0.0006f, 0.0006f,
        0.0006f, 0.0006f, 0.0005f, 0.0005f, 0.0005f, 0.0005f, 0.0004f, 0.0004f, 0.0004f, 0.0004f,
        0.0004f, 0.0004f, 0.0003f, 0.0003f, 0.0003f, 0.0003f, 0.0003f, 0.0003f, 0.0003f, 0.0002f,
        0.0002f, 0.0002f, 0.0002f, 0.0002f, 0.0002f, 0.0002f, 0.0002f, 0.0002f, 0.0002f, 0.0002f,
        0.0001f, 0.0001f, 0.0001f, 0.0001f, 0.0001f, 0.0001f, 0.0001f, 0.0001f, 0.0001f, 0.0001f,
        0.0001f, 0.0001f, 0.0001f, 0.0001f, 0.0001f, 0.0001f, 0.0001f, 0.0001f, 0.0001f, 0.0001f,
        0.0001f, 0.0001f, 0.0001f
      };

      // Indices of 592 and above read as 0, so a curve wider than the table flattens at zero. For
      // example, with 100 pixels per unit, indices 592 to 700 all give 0. A negative index has no
      // guard and throws IndexOutOfRangeException.
      if (index >= 592) return 0.0f;

      return erfDivided[index];
    }

    /// <summary>
    /// FreeChartData
    /// </summary>
    private void FreeChartData()
    {
      // Column 21 holds the main chart, 22 and 23 the three-sigma charts, and 24 and 25 the
      // probability charts. All five columns are cleared whichever report filled them. A missing
      // TestHeader table or an empty Rows collection makes this throw.
      DataRow row = _dataSet.Tables["TestHeader"].Rows[0];
      row[21] = DBNull.Value;
      row[22] = DBNull.Value;
      row[23] = DBNull.Value;
      row[24] = DBNull.Value;
      row[25] = DBNull.Value;
    }

    /// <summary>
    /// Copies an appearance scheme onto a painter. propertyObjects must hold a GlobalProperties at
    /// index 0 and MeterProperties at 1 to 3; otherwise a cast throws InvalidCastException, which
    /// the callers' catch blocks swallow. Meter 1 styles the first left axis and its ordinary
    /// labels, meter 2 both right (temperature) axes, and meter 3 the second left axis. The global
    /// object covers the background, the top and bottom axes and the high and low event series.
    /// </summary>
    private void ApplyAppearanceScheme(ChartPainter painter, PropertyObject[] propertyObjects)
    {
      GlobalProperties GP = (GlobalProperties) propertyObjects[0];
      MeterProperties MP1 = (MeterProperties) propertyObjects[1];
      MeterProperties MP2 = (MeterProperties) propertyObjects[2];
      MeterProperties MP3 = (MeterProperties) propertyObjects[3];

      // Backgrounds & Colors

      painter.BackColor = GP.BackgroundColor;

      // The bottom axis also gets the trim colour, used with the LowerTrim and UpperTrim range
      // that BuildDecayChartCollection sets for composed decay charts.
      painter.TopAxes[0].ForeColor = GP.TopAxisColor;
      painter.BottomAxes[0].ForeColor = GP.BottomAxisColor;
      painter.BottomAxes[0].TrimColor = GP.TrimColor;

      // Every top-axis label is styled with the high-point settings, including visibility. Every
      // bottom-axis label gets the low-point settings in the loop that follows.
      foreach (AxisLabel label in painter.TopAxes[0].Labels)
      {
        label.ForeColor = GP.HighPointsLabelColor;
        label.LineColor = GP.HighPointsLineColor;
        label.Visible = GP.HighPointsLabelVisible;
      }

      foreach (AxisLabel label in painter.BottomAxes[0].Labels)
      {
        label.ForeColor = GP.LowPointsLabelColor;
        label.LineColor = GP.LowPointsLineColor;
        label.Visible = GP.LowPointsLabelVisible;
      }

      Int32 customId;

      // The first left axis mixes label kinds. Ordinary labels take meter 1 colours and skip the
      // range tests; Custom labels are coloured by the CustomId range their id falls in.
      foreach (AxisLabel label in painter.LeftAxes[0].Labels)
      {
        if (label.LabelType != LabelType.Custom)
        {
          label.ForeColor = MP1.LabelColor;
          label.LineColor = MP1.LabelLineColor;

          continue;
        }

        customId = label.CustomId;

        // Both ranges are half-open: the start is inclusive and the end exclusive. A Custom label
        // whose id is in neither range keeps its current colours. Visible is never changed for
        // left-axis labels.
        if (customId >= (Int32) CustomId.LowPointsOneThicknessStart
            && customId < (Int32) CustomId.LowPointsOneThicknessEnd)
        {
          label.ForeColor = GP.LowPointsLabelColor;
          label.LineColor = GP.LowPointsLineColor;
        }

        if (customId >= (Int32) CustomId.HighPointsOneThicknessStart
            && customId < (Int32) CustomId.HighPointsOneThicknessEnd)
        {
          label.ForeColor = GP.HighPointsLabelColor;
          label.LineColor = GP.HighPointsLineColor;
        }
      }

      // Both right axes use the meter 2 settings. They differ only in visibility, which the
      // temperature flags below decide.
      foreach (AxisLabel label in painter.RightAxes[0].Labels)
      {
        label.ForeColor = MP2.LabelColor;
        label.LineColor = MP2.LabelLineColor;
      }

      foreach (AxisLabel label in painter.RightAxes[1].Labels)
      {
        label.ForeColor = MP2.LabelColor;
        label.LineColor = MP2.LabelLineColor;
      }

      foreach (AxisLabel label in painter.LeftAxes[1].Labels)
      {
        label.ForeColor = MP3.LabelColor;
        label.LineColor = MP3.LabelLineColor;
      }

      painter.LeftAxes[0].ForeColor = MP1.AxisColor;
      painter.LeftAxes[0].LabelsVisible = MP1.LabelsVisible;

      painter.LeftAxes[1].ForeColor = MP3.AxisColor;
      painter.LeftAxes[1].LabelsVisible = MP3.LabelsVisible;

      painter.RightAxes[0].ForeColor = MP2.AxisColor;
      painter.RightAxes[0].LabelsVisible = MP2.LabelsVisible;

      painter.RightAxes[1].ForeColor = MP2.AxisColor;
      painter.RightAxes[1].LabelsVisible = MP2.LabelsVisible;

      // TempAxesVisibility is a flags value and each bit is tested on its own, so both scales, one
      // scale or none can be shown. With neither bit set, both right axes are hidden.
      Boolean useFahrenheit = (GP.TempAxesVisibility & TempAxesVisibility.Fahrenheit) != TempAxesVisibility.None;
      Boolean useCelsius = (GP.TempAxesVisibility & TempAxesVisibility.Celsius) != TempAxesVisibility.None;

      painter.RightAxes[0].Visible = useFahrenheit;
      painter.RightAxes[1].Visible = useCelsius;

      // Line Colors & Styles

      // Standard line, capture 1
      painter.Charts[(Int32) ChartId._Meter1].LineColor = MP1.CaptureLineColor;
      painter.Charts[(Int32) ChartId._Meter2].LineColor = MP2.CaptureLineColor;
      painter.Charts[(Int32) ChartId._Meter3].LineColor = MP3.CaptureLineColor;

      // The high and low event series take the global high and low colours. The Create methods for
      // the three-sigma and probability charts later copy these same two colours onto their
      // curves.
      painter.Charts[(Int32) ChartId.HighPointsOneThickness].LineColor = GP.HighPointsColor;
      painter.Charts[(Int32) ChartId.LowPointsOneThickness].LineColor = GP.LowPointsColor;

      // Every chart from LowPointsOneThicknessEnd up to the current count takes meter 1's capture
      // colour. Only the colour is set for these charts, not the line style.
      for (Int32 i = (Int32) ChartId.LowPointsOneThicknessEnd, N = painter.Charts.Count; i < N; i++)
      {
        painter.Charts[i].LineColor = MP1.CaptureLineColor;
      }

      // Line styles are set only for the three meter series; the event series keep the styles they
      // already have.
      painter.Charts[(Int32) ChartId._Meter1].LineStyle = MP1.CaptureLineStyle;
      painter.Charts[(Int32) ChartId._Meter2].LineStyle = MP2.CaptureLineStyle;
      painter.Charts[(Int32) ChartId._Meter3].LineStyle = MP3.CaptureLineStyle;

      painter.AxisDescriptions[(Int32) AxisDescription.Time].ForeColor = GP.BottomAxisColor;
      painter.AxisDescriptions[(Int32) AxisDescription.Meter1].ForeColor = MP1.AxisColor;
      painter.AxisDescriptions[(Int32) AxisDescription.Meter2].ForeColor = MP2.AxisColor;
      // The temperature description uses meter 2's axis colour, the same colour as both right
      // axes.
      painter.AxisDescriptions[(Int32) AxisDescription.Temperature].ForeColor = MP2.AxisColor;
      painter.AxisDescriptions[(Int32) AxisDescription.Meter3].ForeColor = MP3.AxisColor;      
    }

    /// <summary>
    /// CreateChartData
    /// </summary>
    /// <returns></returns>
    private ChartPainter CreateChartData(ChartControl chart, Int32 imageWidth, Int32 imageHeight)
    {
      //########################################################
      // Load print options...
      DocumentHolder holder = _document;
      // The fit parameters are read from the document's print options and passed by ref to each
      // Fit call below, so those calls may write back into them.
      PrintOptions printOptions = holder.DocPrintOptions;

      //########################################################
      // Do a fantastic draw onto a memory DC
      ChartPainter painter = new ChartPainter();

      painter.ChartControl = chart;

      ChartPointsCollection charts = painter.Charts;

      // The plot area is the image size minus the total extent of the axes on each side, clamped
      // at 0. Example: a 997-pixel-wide image with left axes 120 and right axes 80 wide leaves 797
      // pixels across.
      Int32 availableWidth  = Math.Max(imageWidth - painter.LeftAxes.TotalExtent - painter.RightAxes.TotalExtent, 0);
      Int32 availableHeight = Math.Max(imageHeight - painter.TopAxes.TotalExtent - painter.BottomAxes.TotalExtent, 0);

      // Fitting the bottom (time) axis sets chart 0's horizontal centre and factor. Those are then
      // copied to charts 1 to 4 so all five share one time scale. Charts past index 4 are not
      // adjusted here.
      painter.BottomAxes[0].Fit(ref printOptions.TimeFitParams, availableWidth, availableHeight);
      
      //###############################
      // share scale & position

      Int32 centralPos = charts[0].XCenterPos;
      Single centralFac = charts[0].XFactor;

      charts[1].XCenterPos = centralPos;
      charts[2].XCenterPos = centralPos;
      charts[3].XCenterPos = centralPos;
      charts[4].XCenterPos = centralPos;

      charts[1].XFactor = centralFac;
      charts[2].XFactor = centralFac;
      charts[3].XFactor = centralFac;
      charts[4].XFactor = centralFac;

      // The voltage fit sets chart 0's vertical scale. Charts 3 and 4 are given the same centre
      // and factor so they plot on that scale, while charts 1 and 2 keep their own.
      painter.LeftAxes[0].Fit(ref printOptions.VoltageFitParams, availableWidth, availableHeight);

      Int32 refPos = charts[0].YCenterPos;
      Single refFac = charts[0].YFactor;

      charts[3].YCenterPos = refPos;
      charts[4].YCenterPos = refPos;

      charts[3].YFactor = refFac;
      charts[4].YFactor = refFac;

      // The temperature and humidity axes are fitted last, each from its own parameters.
      painter.RightAxes[0].Fit(ref printOptions.TemperatureFitParams, availableWidth, availableHeight);
      painter.LeftAxes[1].Fit(ref printOptions.HumidityFitParams, availableWidth, availableHeight);
        
      foreach (AxisLabel label in painter.TopAxes[0].Labels)
      {
        label.LineVisible = printOptions.PrintMaxRefLines;
      }

      foreach (AxisLabel label in painter.BottomAxes[0].Labels)
      {
        label.LineVisible = printOptions.PrintMinRefLines;
      }

      //#########################################################
      // Apply appearance scheme chosen in user options

      if (printOptions.UsePrintAppearanceScheme)
      {
        Int32 apprSchemeIndex = printOptions.PrintAppearanceScheme;

        // A negative index means no scheme is chosen. Otherwise the index becomes a two-digit
        // config key suffix: 3 gives AppearanceScheme.03 and 12 gives AppearanceScheme.12. A
        // missing key returns null and the default look is kept.
        if (apprSchemeIndex >= 0)
        {
          String apprSchemeFilename = Config.GetString(String.Format("{0}.{1:D2}", "AppearanceScheme", apprSchemeIndex), null);

          if (apprSchemeFilename != null)
          {
            // Any failure while reading or applying the scheme is ignored and the image is still
            // rendered. Settings applied before the failure stay in place, so a scheme can end up
            // partly applied.
            try
            {
              // Fresh property objects in the order ApplyAppearanceScheme casts them: one global,
              // then three meter objects.
              PropertyObject[] propertyObjects = new PropertyObject[]
            {
              new GlobalProperties(null),
              new MeterProperties(null),
              new MeterProperties(null),
              new MeterProperties(null)
            };

              AppearanceReader.ReadConfiguration(apprSchemeFilename, propertyObjects);

              ApplyAppearanceScheme(painter, propertyObjects);
            }
            catch (Exception)
            {
              // Nothing appropriate to do here
            }
          }
        }
      }

      //#########################################################
      // Store to document holder object for report viewer

      DataRow row = _dataSet.Tables["TestHeader"].Rows[0];

      // The image is rendered only now, after fitting and the scheme, so it reflects both. The
      // painter is returned so the analysis charts can copy its axis and event colours.
      row[21] = painter.GetImageBytes(imageWidth, imageHeight);

      //#########################################################
      // Return

      return painter;
    }

    /// <summary>
    /// CreateThreeSigmaChartData
    /// </summary>
    private ChartPainter CreateThreeSigmaChartData(ChartPainter chart, Int32 imageWidth, Int32 imageHeight, Single average, Single deviation)
    {
      //#########################################################
      //
      // Standard Normal Distribution
      // 
      // f(x) = 1 / (sqrt(2 * pi) * exp((x - mean)^2 / 2 * stdDev^2))
      //

      ChartPainter gaussianChart = new ChartPainter();

      // Builds a separate painter holding an exp(-x^2/2) curve over plus and minus 3.5 units, with
      // axes that map pixels back to measured values. Background and foreground come from the main
      // painter, so a scheme applied there carries over.
      gaussianChart.BackColor = chart.BackColor;
      gaussianChart.ForeColor = chart.ForeColor;

      // The width left for the curve after two 44-pixel vertical axes, matching the Extent given
      // to them below.
      Int32 availableWidth  = imageWidth - 44 * 2;
      Int32 availableHeight = imageHeight - /*easy*/32 - /*the axis*/1;
      // Example: a 324-pixel-high image leaves 291 pixels under the 32-pixel margin and 1-pixel
      // axis, and a peak height of 275 pixels.
      Int32 usableHeight    = availableHeight - /*the line must not reach near the top*/16;

      // The horizontal span is seven units, -3.5 to 3.5, and integer division fixes the width of
      // each unit. Example: a 973-pixel image leaves 885 pixels, which gives 126 pixels per unit.
      Int32 xPixelsPerUnit  = availableWidth / 7;
    
      ChartPoints gaussianPoints = new ChartPoints();

      // One point is added per pixel column, from round(-3.5 * xPixelsPerUnit) up to but not
      // including round(3.5 * xPixelsPerUnit). Math.Round rounds halves to even, so with 87 pixels
      // per unit the range is -304 to 303.
      for (Int32 i = (Int32) Math.Round(-3.5 * xPixelsPerUnit), N = (Int32) Math.Round(3.5 * xPixelsPerUnit); i < N; i++)
      {
        Double ex = (Double) i / xPixelsPerUnit;
        // The curve leaves out the 1/sqrt(2*pi) factor, so its peak at x = 0 is exactly
        // usableHeight. The vertical axes map 1/sqrt(2*pi) to that same height, so the labels
        // still read as density values. Example: one unit out, the point is 0.6065 * usableHeight,
        // which the axis reads as 0.2420.
        Double y = Math.Exp(-ex * ex / 2);

        gaussianPoints.Add(new Point(i, (Int32) Math.Round(usableHeight * y)));
      }

      // The X values are signed pixel offsets, so XPos starts at the first one with a factor of 1.
      // The Y values are already pixel heights, referred to availableHeight.
      gaussianPoints.XPos = (Int32) Math.Round(-3.5 * xPixelsPerUnit);
      gaussianPoints.XFactor = 1.0f;

      gaussianPoints.YCenterPos = availableHeight;
      gaussianPoints.YFactor = 1.0f;

      //#########################################################
      //
      // So we need a special axis to display it
      //
      
      Axis topAxis = new Axis();
      Axis rightAxis = new Axis();
      Axis bottomAxis = new Axis();
      Axis leftAxis = new Axis();

      // The peak of the standard normal density, about 0.3989. It is used as both MaxValue and
      // Unit, so one Unit spans usableHeight pixels.
      Single maxValue = (Single) (1.0 / Math.Sqrt(2.0 * Math.PI));

      // topAxis and rightAxis are the two vertical axes; topAxis is installed on the left further
      // down. They share these settings and differ only in their labels.
      topAxis.BaseNumber = rightAxis.BaseNumber = 0.0f;
      topAxis.ChartPoints = rightAxis.ChartPoints = gaussianPoints;
      topAxis.Extent = rightAxis.Extent = 44;
      topAxis.ForeColor = rightAxis.ForeColor = chart.LeftAxes[0].ForeColor;
      topAxis.FormatStr = rightAxis.FormatStr = "{0:N4}";
      topAxis.MaxValue = rightAxis.MaxValue = maxValue;
      topAxis.MinValue = rightAxis.MinValue = 0.0f;
      topAxis.PixelsPerUnit = rightAxis.PixelsPerUnit = usableHeight;
      topAxis.Unit = rightAxis.Unit = maxValue;

      // Labels sit at the density for x = -2, -1 and 0 (about 0.0540, 0.2420 and 0.3989), then for
      // x = 0.5 and 1.5 (about 0.3521 and 0.1295), shown to four decimals. The right-axis copies
      // have their reference lines hidden; the left-axis ones keep the default.
      for (Int32 i = -2; i <= 0; i++)
      {
        Single value = (Single) i;
        Single chartValue = (Single) (1 / Math.Sqrt(2 * Math.PI) * Math.Exp(-(value * value) / 2));

        topAxis.Labels.Add(new AxisLabel(LabelType.Max, chartValue));

        AxisLabel label = new AxisLabel(LabelType.Max, chartValue);

        label.LineVisible = false;
        
        rightAxis.Labels.Add(label);
      }

      for (Int32 i = 0; i < 2; i++)
      {
        Single value = 0.5f + i;
        Single chartValue = (Single) (1 / Math.Sqrt(2 * Math.PI) * Math.Exp(-(value * value) / 2));

        topAxis.Labels.Add(new AxisLabel(LabelType.Max, chartValue));

        AxisLabel label = new AxisLabel(LabelType.Max, chartValue);

        label.LineVisible = false;
        
        rightAxis.Labels.Add(label);
      }

      // bottomAxis and leftAxis are the horizontal axes. bottomAxis is installed on top and
      // leftAxis at the bottom. They count one deviation per xPixelsPerUnit pixels, starting at
      // average - 3.5 deviations on the left edge. Example: average 10 and deviation 2 give a base
      // of 3 and a range of 4 to 16.
      bottomAxis.BaseNumber = leftAxis.BaseNumber = average - 3.5f * deviation;
      bottomAxis.ChartPoints = leftAxis.ChartPoints = gaussianPoints;
      bottomAxis.Extent = leftAxis.Extent = 16;
      bottomAxis.ForeColor = leftAxis.ForeColor = chart.BottomAxes[0].ForeColor;
      bottomAxis.MaxValue = leftAxis.MaxValue = average + 3.0f * deviation;
      bottomAxis.MinValue = leftAxis.MinValue = average - 3.0f * deviation;
      bottomAxis.PixelsPerUnit = leftAxis.PixelsPerUnit = xPixelsPerUnit;
      bottomAxis.Unit = leftAxis.Unit = deviation;
        
      // Seven labels at average plus -3 to 3 deviations go only on the axis installed at the
      // bottom. With average 10 and deviation 2 they sit at 4, 6, and so on up to 16.
      for (Int32 i = -3; i <= 3; i++)
      {
        leftAxis.Labels.Add(new AxisLabel(LabelType.Max, average + i * deviation));
      }
      
      leftAxis.LabelsVisible = false;

      gaussianChart.Charts.Add(gaussianPoints);
      // The axes are installed crosswise to their names: topAxis on the left, rightAxis on the
      // right, bottomAxis on top and leftAxis at the bottom.
      gaussianChart.LeftAxes.Add(topAxis);
      gaussianChart.RightAxes.Add(rightAxis);
      gaussianChart.TopAxes.Add(bottomAxis);
      gaussianChart.BottomAxes.Add(leftAxis);

      return gaussianChart;
    }

    /// <summary>
    /// Builds a percent chart from the Erf table with the same layout as CreateThreeSigmaChartData.
    /// With absolute false, the table curve is plotted on a fixed 0 to 100 scale. With absolute
    /// true, the average is made non-negative, pixel columns whose measured value would be below
    /// zero are dropped, and the vertical scale is renormalised to the first column kept.
    /// </summary>
    private ChartPainter CreateProbabilityChartData(ChartPainter chart, Int32 imageWidth, Int32 imageHeight, Single average, Single deviation, Boolean absolute)
    {
      average = absolute ? Math.Abs(average) : average;

      ChartPainter erfChart = new ChartPainter();

      erfChart.BackColor = chart.BackColor;
      erfChart.ForeColor = chart.ForeColor;

      Int32 availableWidth = imageWidth - 44 * 2;
      Int32 availableHeight = imageHeight - /*easy*/32 - /*the axis*/1;
      Int32 usableHeight = availableHeight - 16;

      Int32 xPixelsPerUnit = availableWidth / 7;

      ChartPoints erfPoints = new ChartPoints();

      // va counts the deviations between the left edge (average - 3.5 deviations) and zero, and is
      // 0 when that edge is already at or above zero; without absolute it is fixed at 3.5.
      // Example: average 5 and deviation 2 give 3.5 - 2.5 = 1.
      Single va = absolute ? (Single) Math.Max(0, 3.5 - average / deviation) : 3.5f;
      // NaN means the scale will be taken from the first plotted point. That happens only when
      // absolute clipping actually drops columns (va not 0); otherwise the values are percentages
      // on a fixed scale of 100.
      Single maxValue = absolute ? (va != 0 ? Single.NaN : 100) : 100;

      Int32 minMaxOffsetPx = -1;
      // Positions are in pixels relative to the curve centre. startPx is where plotting begins,
      // stopPx is where table index 0 sits and endPx is the last column. Example, absolute with va
      // 1 and 100 pixels per unit: startPx is -250, stopPx is -350 and endPx is 450.
      Int32 startPx = (Int32) Math.Round((va - 3.5) * xPixelsPerUnit, 0);
      // Without absolute, stopPx equals startPx, so every column from table index 0 onward is
      // plotted. With 100 pixels per unit that is 0 to 700.
      Int32 stopPx = absolute ? (Int32) Math.Round(-3.5 * xPixelsPerUnit, 0) : startPx;
      Int32 endPx = (Int32) Math.Round((va + 3.5) * xPixelsPerUnit, 0);

      // The loop runs endPx - stopPx + 1 times and i doubles as the table index. In the absolute
      // example that is 801 passes.
      for (Int32 i = 0, N = endPx - stopPx + 1; i < N; i++)
      {
        // For a negative average the table is mirrored as 100 - 100 * Erf(i), so the curve rises
        // instead of falling. With absolute true the average was already made non-negative, so
        // this branch only applies when absolute is false.
        Single value = average >= 0 ? 100.0f * Erf(i) : 100.0f - 100.0f * Erf(i);

        // Columns before startPx are skipped; in the absolute example these are the first 100
        // indices. The first value kept becomes maxValue and its index becomes the offset, so the
        // curve starts at X 0 at full usableHeight.
        if (i >= startPx - stopPx)
        {
          if (Single.IsNaN(maxValue))
          {
            maxValue = value;
            minMaxOffsetPx = i;
          }

          // With a fixed scale, minMaxOffsetPx stays -1, so X runs from 1 upward. Y is the value
          // as a fraction of maxValue times usableHeight, rounded.
          erfPoints.Add(new Point(i - minMaxOffsetPx, (Int32) Math.Round(usableHeight * value / maxValue, 0)));
        }
      }

      erfPoints.XPos = 0;
      erfPoints.XFactor = 1.0f;

      erfPoints.YCenterPos = availableHeight;
      erfPoints.YFactor = 1.0f;

      Axis topAxis = new Axis();
      Axis rightAxis = new Axis();
      Axis bottomAxis = new Axis();
      Axis leftAxis = new Axis();

      // The vertical axes share one setup, as in CreateThreeSigmaChartData: a Unit of maxValue
      // over usableHeight pixels, and a range of 10 to 90 percent of maxValue.
      topAxis.BaseNumber = rightAxis.BaseNumber = 0.0f;
      topAxis.ChartPoints = rightAxis.ChartPoints = erfPoints;
      topAxis.Extent = rightAxis.Extent = 44;
      topAxis.ForeColor = rightAxis.ForeColor = chart.LeftAxes[0].ForeColor;
      topAxis.FormatStr = rightAxis.FormatStr = "{0:N2}";
      topAxis.MaxValue = rightAxis.MaxValue = 0.9f * maxValue;
      topAxis.MinValue = rightAxis.MinValue = 0.1f * maxValue;
      topAxis.PixelsPerUnit = rightAxis.PixelsPerUnit = usableHeight;
      topAxis.Unit = rightAxis.Unit = maxValue;

      // The axis installed on the left gets labels at 0, 20, and so on up to 100 percent of
      // maxValue; the right axis gets 10, 30, and so on up to 90, so the two sides interleave.
      // With maxValue 100 these read 0.00 to 100.00 in N2 format.
      for (Int32 i = 0; i <= 10; i += 2)
      {
        topAxis.Labels.Add(new AxisLabel(LabelType.Max, i * 0.1f * maxValue));
      }

      for (Int32 i = 1; i < 10; i += 2)
      {
        rightAxis.Labels.Add(new AxisLabel(LabelType.Max, i * 0.1f * maxValue));
      }

      // The left-edge value is average - 3.5 deviations, clamped to 0 with absolute so it lines up
      // with the first column kept. Example: average 5 and deviation 2 give -2, which is clamped
      // to 0.
      Single min = absolute ? (Single) Math.Max(0, average - 3.5 * deviation) : (Single) (average - 3.5 * deviation);

      bottomAxis.BaseNumber = leftAxis.BaseNumber = min;
      bottomAxis.ChartPoints = leftAxis.ChartPoints = erfPoints;
      bottomAxis.Extent = leftAxis.Extent = 16;
      bottomAxis.ForeColor = leftAxis.ForeColor = chart.BottomAxes[0].ForeColor;
      // The range runs from half a deviation to six and a half deviations past the left edge. With
      // min 0 and deviation 2 that is 1 to 13.
      bottomAxis.MaxValue = leftAxis.MaxValue = min + 6.5f * deviation;
      bottomAxis.MinValue = leftAxis.MinValue = min + 0.5f * deviation;
      bottomAxis.PixelsPerUnit = leftAxis.PixelsPerUnit = xPixelsPerUnit;
      bottomAxis.Unit = leftAxis.Unit = deviation;

      // Labels sit at whole deviations from the average, for i from -3 up to 3 + va truncated, and
      // negative values are skipped when absolute. In the absolute example i runs from -3 to 4,
      // giving 1, 3, and so on up to 13 once -1 is dropped. Without absolute, 3 + 3.5 truncates to
      // 6, which gives ten labels.
      for (Int32 i = -3; i <= (Int32) (3 + va); i++)
      {
        Single x = average + i * deviation;

        if (absolute && x < 0) continue;

        leftAxis.Labels.Add(new AxisLabel(LabelType.Max, x));
      }

      leftAxis.LabelsVisible = false;

      // The axes are installed crosswise to their names, as in CreateThreeSigmaChartData.
      erfChart.Charts.Add(erfPoints);
      erfChart.LeftAxes.Add(topAxis);
      erfChart.RightAxes.Add(rightAxis);
      erfChart.TopAxes.Add(bottomAxis);
      erfChart.BottomAxes.Add(leftAxis);

      return erfChart;
    }

    /// <summary>
    /// CreateStandingThreeSigmaChartData
    /// </summary>
    private void CreateStandingThreeSigmaChartData(ChartPainter chart, Int32 imageWidth, Int32 imageHeight)
    {
      DocumentHolder holder = _document;
      DataRow row = _dataSet.Tables["TestHeader"].Rows[0];

      Single average = (Single) holder.GetVValue(9);  // Standing average
      Single deviation = (Single) holder.GetVValue(10); // Standing deviation

      // Must run after the main painter is built and styled, because the curve takes that
      // painter's high-event line colour.
      ChartPainter gaussianChart = CreateThreeSigmaChartData(chart, imageWidth, imageHeight, average, deviation);

      gaussianChart.Charts[0].LineColor = chart.Charts[(Int32) ChartId.HighPointsOneThickness].LineColor;

      // Column 22 is read by the analysis reports once the data set is bound. DisplayReport clears
      // it afterwards through FreeChartData.
      row[22] = gaussianChart.GetImageBytes(imageWidth, imageHeight);
    }

    /// <summary>
    /// CreateWalkingThreeSigmaChartData
    /// </summary>
    private void CreateWalkingThreeSigmaChartData(ChartPainter chart, Int32 imageWidth, Int32 imageHeight)
    {
      DocumentHolder holder = _document;
      DataRow row = _dataSet.Tables["TestHeader"].Rows[0];

      Single average = (Single) holder.GetVValue(13); // Walking average
      Single deviation = (Single) holder.GetVValue(14); // Walking deviation

      // Same steps as the standing chart, but using the walking values and the low-event line
      // colour.
      ChartPainter gaussianChart = CreateThreeSigmaChartData(chart, imageWidth, imageHeight, average, deviation);

      gaussianChart.Charts[0].LineColor = chart.Charts[(Int32) ChartId.LowPointsOneThickness].LineColor;

      // Stored in column 23; it is cleared in the same way as column 22.
      row[23] = gaussianChart.GetImageBytes(imageWidth, imageHeight);
    }

    /// <summary>
    /// Same as CreateStandingThreeSigmaChartData but draws the probability chart into column 24.
    /// absolute is passed straight through to CreateProbabilityChartData.
    /// </summary>
    private void CreateStandingProbabilityChartData(ChartPainter chart, Int32 imageWidth, Int32 imageHeight, Boolean absolute)
    {
      DocumentHolder holder = _document;
      DataRow row = _dataSet.Tables["TestHeader"].Rows[0];

      Single average = (Single) holder.GetVValue(9);  // Standing average
      Single deviation = (Single) holder.GetVValue(10); // Standing deviation

      ChartPainter erfChart = CreateProbabilityChartData(chart, imageWidth, imageHeight, average, deviation, absolute);

      erfChart.Charts[0].LineColor = chart.Charts[(Int32) ChartId.HighPointsOneThickness].LineColor;

      row[24] = erfChart.GetImageBytes(imageWidth, imageHeight);
    }

    /// <summary>
    /// CreateWalkingProbabilityChartData
    /// </summary>
    private void CreateWalkingProbabilityChartData(ChartPainter chart, Int32 imageWidth, Int32 imageHeight, Boolean absolute)
    {
      DocumentHolder holder = _document;
      DataRow row = _dataSet.Tables["TestHeader"].Rows[0];

      Single average = (Single) holder.GetVValue(13); // Walking average
      Single deviation = (Single) holder.GetVValue(14); // Walking deviation

      // Uses the walking values and the low-event colour, and writes column 25.
      ChartPainter erfChart = CreateProbabilityChartData(chart, imageWidth, imageHeight, average, deviation, absolute);

      erfChart.Charts[0].LineColor = chart.Charts[(Int32) ChartId.LowPointsOneThickness].LineColor;

      row[25] = erfChart.GetImageBytes(imageWidth, imageHeight);
    }

    /// <summary>
    /// DisplayChargeReport
    /// </summary>
    private void DisplayChargeReport(Int32 index)
    {      
      // The report folder comes from config, defaulting to Reports, and is resolved against the
      // application's startup folder. Path.Combine returns the configured folder unchanged when it
      // is an absolute path.
      String reportFolder = Config.GetString(reportFolderKey, "Reports");

      // Any index without a case, including -1, empties the viewer instead of throwing.
      switch (index)
      {
        default:
        {
          crystalReportViewer.ReportSource = null;

          break;
        }

        case chargeGeneration:
        {
          // Each ReportDocument loads its .rpt file only once. The paper settings are applied at
          // that first load and then kept for the instance's lifetime.
          if (!rdChargeGeneration.IsLoaded)
          {
            rdChargeGeneration.Load(Path.Combine(Path.Combine(Application.StartupPath, reportFolder), "ChargeGeneration.rpt"));

            rdChargeGeneration.PrintOptions.PaperOrientation = PaperOrientation.Landscape;
            rdChargeGeneration.PrintOptions.PaperSize        = PaperSize.DefaultPaperSize;
            rdChargeGeneration.PrintOptions.PaperSource      = PaperSource.Auto;
            rdChargeGeneration.PrintOptions.PrinterDuplex    = PrinterDuplex.Default;
          }
          
          // The page content size is in twips (1440 per inch). After 45 twips are taken off the
          // width and 2520 off the height, it is converted to 96-dpi pixels. Example: a 15000 x
          // 10800 twip content area gives a 997 x 552 pixel chart.
          Int32 chartWidth = rdChargeGeneration.PrintOptions.PageContentWidth - 45;
          Int32 chartHeight = rdChargeGeneration.PrintOptions.PageContentHeight - 2520;

          // Fills column 21 as a side effect; this single-chart report does not use the returned
          // painter.
          ChartPainter chartPainter = CreateChartData(_chart, chartWidth * 96 / 1440, chartHeight * 96 / 1440);

          // The data set is bound only after the image is in the row, so the report gets the new
          // chart.
          rdChargeGeneration.SetDataSource(_dataSet);

          // A newly selected report is assigned to the viewer. If it is already showing, it is
          // refreshed instead so the viewer redraws it with the new data.
          if (crystalReportViewer.ReportSource != rdChargeGeneration)
          {
            crystalReportViewer.ReportSource = rdChargeGeneration;

            crystalReportViewer.Zoom(1);
          }
          else
          {
            crystalReportViewer.RefreshReport();

            crystalReportViewer.Zoom(1);
          }
          
          break;
        }

        case chargeGenerationAnalysisAbs:
        {
          if (!rdChargeGenerationAnalysisAbs.IsLoaded)
          {
            rdChargeGenerationAnalysisAbs.Load(Path.Combine(Path.Combine(Application.StartupPath, reportFolder), "ChargeGenerationAnalysisAbs.rpt"));

            rdChargeGenerationAnalysisAbs.PrintOptions.PaperOrientation = PaperOrientation.Portrait;
            rdChargeGenerationAnalysisAbs.PrintOptions.PaperSize        = PaperSize.DefaultPaperSize;
            rdChargeGenerationAnalysisAbs.PrintOptions.PaperSource      = PaperSource.Auto;
            rdChargeGenerationAnalysisAbs.PrintOptions.PrinterDuplex    = PrinterDuplex.Default;
          }
          
          // Analysis pages convert the full content area to pixels with nothing reserved. The main
          // chart then gets chartHeight - 576 pixels.
          Int32 chartWidth = rdChargeGenerationAnalysisAbs.PrintOptions.PageContentWidth * 96 / 1440;
          Int32 chartHeight = rdChargeGenerationAnalysisAbs.PrintOptions.PageContentHeight * 96 / 1440;

          // 672 pixels plus half of any height beyond 992 are taken from each small chart, so the
          // small charts gain half of any extra page height. Example: chartHeight 1000 gives 676,
          // which leaves 324 pixels for each small chart and 424 for the main chart.
          Int32 additionalHeight = 672 + (chartHeight - 992) / 2;

          ChartPainter chartPainter = CreateChartData(_chart, chartWidth, chartHeight - 576);

          // The main painter must exist before these four run, since they read its event line
          // colours; they write columns 22 to 25. The Abs reports pass true to the probability
          // charts.
          CreateStandingThreeSigmaChartData(chartPainter, chartWidth - 24, chartHeight - additionalHeight);
          CreateWalkingThreeSigmaChartData(chartPainter, chartWidth - 24, chartHeight - additionalHeight);
          CreateStandingProbabilityChartData(chartPainter, chartWidth - 24, chartHeight - additionalHeight, true);
          CreateWalkingProbabilityChartData(chartPainter, chartWidth - 24, chartHeight - additionalHeight, true);

          rdChargeGenerationAnalysisAbs.SetDataSource(_dataSet);

          if (crystalReportViewer.ReportSource != rdChargeGenerationAnalysisAbs)
          {
            crystalReportViewer.ReportSource = rdChargeGenerationAnalysisAbs;

            crystalReportViewer.Zoom(1);
          }
          else
          {
            crystalReportViewer.RefreshReport();

            crystalReportViewer.Zoom(1);
          }
          
          break;
        }

        // Same as the Abs case, except that the probability charts are drawn with absolute false.
        case chargeGenerationAnalysis:
        {
          if (!rdChargeGenerationAnalysis.IsLoaded)
          {
            rdChargeGenerationAnalysis.Load(Path.Combine(Path.Combine(Application.StartupPath, reportFolder), "ChargeGenerationAnalysis.rpt"));

            rdChargeGenerationAnalysis.PrintOptions.PaperOrientation = PaperOrientation.Portrait;
            rdChargeGenerationAnalysis.PrintOptions.PaperSize        = PaperSize.DefaultPaperSize;
            rdChargeGenerationAnalysis.PrintOptions.PaperSource      = PaperSource.Auto;
            rdChargeGenerationAnalysis.PrintOptions.PrinterDuplex    = PrinterDuplex.Default;
          }
          
          Int32 chartWidth = rdChargeGenerationAnalysis.PrintOptions.PageContentWidth * 96 / 1440;
          Int32 chartHeight = rdChargeGenerationAnalysis.PrintOptions.PageContentHeight * 96 / 1440;

          Int32 additionalHeight = 672 + (chartHeight - 992) / 2;

          ChartPainter chartPainter = CreateChartData(_chart, chartWidth, chartHeight - 576);

          CreateStandingThreeSigmaChartData(chartPainter, chartWidth - 24, chartHeight - additionalHeight);
          CreateWalkingThreeSigmaChartData(chartPainter, chartWidth - 24, chartHeight - additionalHeight);
          CreateStandingProbabilityChartData(chartPainter, chartWidth - 24, chartHeight - additionalHeight, false);
          CreateWalkingProbabilityChartData(chartPainter, chartWidth - 24, chartHeight - additionalHeight, false);

          rdChargeGenerationAnalysis.SetDataSource(_dataSet);

          if (crystalReportViewer.ReportSource != rdChargeGenerationAnalysis)
          {
            crystalReportViewer.ReportSource = rdChargeGenerationAnalysis;

            crystalReportViewer.Zoom(1);
          }
          else
          {
            crystalReportViewer.RefreshReport();

            crystalReportViewer.Zoom(1);
          }
          
          break;
        }

        // The three voltage cases repeat the charge steps and differ only in their .rpt files and
        // ReportDocument objects.
        case voltageGeneration:
        {
          if (!rdVoltageGeneration.IsLoaded)
          {
            rdVoltageGeneration.Load(Path.Combine(Path.Combine(Application.StartupPath, reportFolder), "VoltageGeneration.rpt"));

            rdVoltageGeneration.PrintOptions.PaperOrientation = PaperOrientation.Landscape;
            rdVoltageGeneration.PrintOptions.PaperSize        = PaperSize.DefaultPaperSize;
            rdVoltageGeneration.PrintOptions.PaperSource      = PaperSource.Auto;
            rdVoltageGeneration.PrintOptions.PrinterDuplex    = PrinterDuplex.Default;
          }
          
          Int32 chartWidth = rdVoltageGeneration.PrintOptions.PageContentWidth - 45;
          Int32 chartHeight = rdVoltageGeneration.PrintOptions.PageContentHeight - 2520;

          ChartPainter chartPainter = CreateChartData(_chart, chartWidth * 96 / 1440, chartHeight * 96 / 1440);

          rdVoltageGeneration.SetDataSource(_dataSet);
          
          if (crystalReportViewer.ReportSource != rdVoltageGeneration)
          {
            crystalReportViewer.ReportSource = rdVoltageGeneration;

            crystalReportViewer.Zoom(1);
          }
          else
          {
            crystalReportViewer.RefreshReport();

            crystalReportViewer.Zoom(1);
          }
          
          break;
        }

        case voltageGenerationAnalysisAbs:
        {
          if (!rdVoltageGenerationAnalysisAbs.IsLoaded)
          {
            rdVoltageGenerationAnalysisAbs.Load(Path.Combine(Path.Combine(Application.StartupPath, reportFolder), "VoltageGenerationAnalysisAbs.rpt"));

            rdVoltageGenerationAnalysisAbs.PrintOptions.PaperOrientation = PaperOrientation.Portrait;
            rdVoltageGenerationAnalysisAbs.PrintOptions.PaperSize        = PaperSize.DefaultPaperSize;
            rdVoltageGenerationAnalysisAbs.PrintOptions.PaperSource      = PaperSource.Auto;
            rdVoltageGenerationAnalysisAbs.PrintOptions.PrinterDuplex    = PrinterDuplex.Default;
          }
          
          Int32 chartWidth = rdVoltageGenerationAnalysisAbs.PrintOptions.PageContentWidth * 96 / 1440;
          Int32 chartHeight = rdVoltageGenerationAnalysisAbs.PrintOptions.PageContentHeight * 96 / 1440;

          Int32 additionalHeight = 672 + (chartHeight - 992) / 2;

          ChartPainter chartPainter = CreateChartData(_chart, chartWidth, chartHeight - 576);

          CreateStandingThreeSigmaChartData(chartPainter, chartWidth - 24, chartHeight - additionalHeight);
          CreateWalkingThreeSigmaChartData(chartPainter, chartWidth - 24, chartHeight - additionalHeight);
          CreateStandingProbabilityChartData(chartPainter, chartWidth - 24, chartHeight - additionalHeight, true);
          CreateWalkingProbabilityChartData(chartPainter, chartWidth - 24, chartHeight - additionalHeight, true);

          rdVoltageGenerationAnalysisAbs.SetDataSource(_dataSet);
          
          if (crystalReportViewer.ReportSource != rdVoltageGenerationAnalysisAbs)
          {
            crystalReportViewer.ReportSource = rdVoltageGenerationAnalysisAbs;

            crystalReportViewer.Zoom(1);
          }
          else
          {
            crystalReportViewer.RefreshReport();

            crystalReportViewer.Zoom(1);
          }
          
          break;
        }

        case voltageGenerationAnalysis:
        {
          if (!rdVoltageGenerationAnalysis.IsLoaded)
          {
            rdVoltageGenerationAnalysis.Load(Path.Combine(Path.Combine(Application.StartupPath, reportFolder), "VoltageGenerationAnalysis.rpt"));

            rdVoltageGenerationAnalysis.PrintOptions.PaperOrientation = PaperOrientation.Portrait;
            rdVoltageGenerationAnalysis.PrintOptions.PaperSize        = PaperSize.DefaultPaperSize;
            rdVoltageGenerationAnalysis.PrintOptions.PaperSource      = PaperSource.Auto;
            rdVoltageGenerationAnalysis.PrintOptions.PrinterDuplex    = PrinterDuplex.Default;
          }
          
          Int32 chartWidth = rdVoltageGenerationAnalysis.PrintOptions.PageContentWidth * 96 / 1440;
          Int32 chartHeight = rdVoltageGenerationAnalysis.PrintOptions.PageContentHeight * 96 / 1440;

          Int32 additionalHeight = 672 + (chartHeight - 992) / 2;

          ChartPainter chartPainter = CreateChartData(_chart, chartWidth, chartHeight - 576);

          CreateStandingThreeSigmaChartData(chartPainter, chartWidth - 24, chartHeight - additionalHeight);
          CreateWalkingThreeSigmaChartData(chartPainter, chartWidth - 24, chartHeight - additionalHeight);
          CreateStandingProbabilityChartData(chartPainter, chartWidth - 24, chartHeight - additionalHeight, false);
          CreateWalkingProbabilityChartData(chartPainter, chartWidth - 24, chartHeight - additionalHeight, false);

          rdVoltageGenerationAnalysis.SetDataSource(_dataSet);
          
          if (crystalReportViewer.ReportSource != rdVoltageGenerationAnalysis)
          {
            crystalReportViewer.ReportSource = rdVoltageGenerationAnalysis;

            crystalReportViewer.Zoom(1);
          }
          else
          {
            crystalReportViewer.RefreshReport();

            crystalReportViewer.Zoom(1);
          }
          
          break;
        }
      }
    }

    /// <summary>
    /// BuildDecayChart
    /// </summary>
    private void BuildDecayChart(ChartPointsCollection charts, Boolean high, ArrayList destCharts, Single resetValue, Single cutoffValue)
    {
      // Cuts the captured series into one section per event and packs the sections side by side.
      // eventPoints holds start and end points in pairs, so an odd count makes the [i + 1] read
      // throw. destCharts receives one meter 1 section per event, followed by the meter 2, meter 3
      // and event-line charts, which are always the last three entries.
      ChartPoints meter1Points = charts[(Int32) ChartId._Meter1];
      ChartPoints meter2Points = charts[(Int32) ChartId._Meter2];
      ChartPoints meter3Points = charts[(Int32) ChartId._Meter3];
      // high selects the high or the low event series. The Y tests below flip sign for low events,
      // comparing against -resetValue and -cutoffValue.
      ChartPoints eventPoints = charts[high ? (Int32) ChartId.HighPointsOneThickness : (Int32) ChartId.LowPointsOneThickness];

      // newMeter1Points collects meter 2 data and newMeter2Points collects meter 3 data;
      // BuildDecayChartCollection relies on that order.
      ChartPoints newMeter1Points = new ChartPoints();
      ChartPoints newMeter2Points = new ChartPoints();

      ChartPoints newPointsLine = new ChartPoints();

      // Only the horizontal factor is taken from meter 1 here. Each section chart below also
      // copies meter 1's vertical scale.
      newMeter1Points.XFactor = meter1Points.XFactor;
      newMeter2Points.XFactor = meter1Points.XFactor;

      newPointsLine.XFactor = meter1Points.XFactor;
      newPointsLine.LineStyle = LineStyle.Thick;

      // lastPointX is the total X removed between events so far, and lastX and lastY hold the
      // current event's start and end X. lastY starts at 0, so the first gap is measured from X 0.
      Int32 lastPointX = 0;

      Int32 lastX = 0;
      Int32 lastY = 0;

      // These read positions only move forward across events. Each point is therefore considered
      // by at most one event, and a window that overlaps an earlier one sees only points not yet
      // read.
      Int32 meter1StartIndex = 0, meter2StartIndex = 0, meter3StartIndex = 0;

      for (Int32 i = 0, N = eventPoints.Count; i < N; i += 2)
      {
        // Subtracting lastPointX from every X packs the events together. Example: for events 100
        // to 150 and 400 to 420, lastPointX is 100 and then 100 + (400 - 150) = 350. The second
        // event therefore starts at 400 - 350 = 50, where the first ended (150 - 100).
        lastPointX += eventPoints[i].X - lastY;

        lastX = eventPoints[i].X;
        lastY = eventPoints[i + 1].X;
        // The window reaches one event length past each end. Example: an event from 100 to 150
        // gives reco 50 and a window of 50 to 200.
        Int32 reco = eventPoints[i + 1].X - eventPoints[i].X;

        Int32 minX = eventPoints[i].X - reco;
        Int32 maxX = eventPoints[i + 1].X + reco;

        while (meter1StartIndex < meter1Points.Count && meter1Points[meter1StartIndex].X < minX) meter1StartIndex++;
        while (meter2StartIndex < meter2Points.Count && meter2Points[meter2StartIndex].X < minX) meter2StartIndex++;
        while (meter3StartIndex < meter3Points.Count && meter3Points[meter3StartIndex].X < minX) meter3StartIndex++;

        ChartPoints meter1SectionPoints = new ChartPoints();

        meter1SectionPoints.YCenterPos = meter1Points.YCenterPos;
        meter1SectionPoints.YPos = meter1Points.YPos;
        meter1SectionPoints.YFactor = meter1Points.YFactor;

        // Meter 1 points inside the window are copied with shifted X, with the two exceptions
        // below.
        while (meter1StartIndex < meter1Points.Count && meter1Points[meter1StartIndex].X < maxX)
        {
          // Before the event start, a point is dropped unless it has passed the reset level. For
          // high events that means Y at or above resetValue; for low events, Y at or below
          // -resetValue.
          if (meter1Points[meter1StartIndex].X < lastX && (high && meter1Points[meter1StartIndex].Y < resetValue || !high && meter1Points[meter1StartIndex].Y > -resetValue))
          {
            meter1StartIndex++;

            continue;
          }

          // After the event end, the first point past the cutoff closes the window early: Y above
          // cutoffValue for high, below -cutoffValue for low. maxX shrinks to that point's X, so
          // meters 2 and 3 are cut there too. The point itself is not read and is left for the
          // next event's scan.
          if (meter1Points[meter1StartIndex].X > lastY && (high && meter1Points[meter1StartIndex].Y > cutoffValue || !high && meter1Points[meter1StartIndex].Y < -cutoffValue))
          {
            maxX = meter1Points[meter1StartIndex].X;

            break;
          }

          Point p = meter1Points[meter1StartIndex++];

          meter1SectionPoints.Add(new Point(p.X - lastPointX, p.Y));
        }

        // Meters 2 and 3 are read up to the same maxX. Their points before the event start are
        // read and discarded, and the points kept go into one shared chart each rather than into
        // per-event sections.
        while (meter2StartIndex < meter2Points.Count && meter2Points[meter2StartIndex].X < maxX)
        {
          Point p = meter2Points[meter2StartIndex++];

          if (p.X - lastX >= 0) newMeter1Points.Add(new Point(p.X - lastPointX, p.Y));
        }

        while (meter3StartIndex < meter3Points.Count && meter3Points[meter3StartIndex].X < maxX)
        {
          Point p = meter3Points[meter3StartIndex++];

          if (p.X - lastX >= 0) newMeter2Points.Add(new Point(p.X - lastPointX, p.Y));
        }

        // Each event's meter 1 section is added as its own chart, in event order.
        destCharts.Add(meter1SectionPoints);

        // The event line gets the shifted start and end, with their original Y values.
        newPointsLine.Add(new Point((lastX - lastPointX), eventPoints[i].Y));
        newPointsLine.Add(new Point((lastY - lastPointX), eventPoints[i + 1].Y));
      }

      // These three are added last, in this order, so the caller finds them at Count - 3, Count -
      // 2 and Count - 1.
      destCharts.Add(newMeter1Points);
      destCharts.Add(newMeter2Points);
      destCharts.Add(newPointsLine);
    }

    /// <summary>
    /// BuildDecayChartCollection
    /// </summary>
    private void BuildDecayChartCollection(ChartPainter painter, Single resetValue, Single cutoffValue)
    {
      ChartPointsCollection charts = painter.Charts;

      // High and low events are processed separately and each packs from its own X 0, so high and
      // low sections share the same X range.
      ArrayList high = new ArrayList();
      ArrayList low = new ArrayList();

      BuildDecayChart(charts, true, high, resetValue, cutoffValue);
      BuildDecayChart(charts, false, low, resetValue, cutoffValue);

      // Meter 1 is rebuilt from every section, high ones first and then low ones, and each section
      // is also appended to the painter's charts as a chart of its own. The N = Count - 3 bounds
      // exclude the three trailing entries.
      charts[(Int32) ChartId._Meter1].Reset();

      for (Int32 i = 0, N = high.Count - 3; i < N; i++)
      {
        ChartPoints tmp = (ChartPoints) high[i];

        for (Int32 j = 0, O = tmp.Count; j < O; j++)
        {
          charts[(Int32) ChartId._Meter1].Add(tmp[j]);
        }

        charts.Add(tmp);
      }

      for (Int32 i = 0, N = low.Count - 3; i < N; i++)
      {
        ChartPoints tmp = (ChartPoints) low[i];

        for (Int32 j = 0, O = tmp.Count; j < O; j++)
        {
          charts[(Int32) ChartId._Meter1].Add(tmp[j]);
        }

        charts.Add(tmp);
      }

      // Meter 2 becomes the high list's meter 2 points followed by the low list's. Meter 3 is
      // rebuilt the same way from the Count - 2 entries.
      charts[(Int32) ChartId._Meter2].Reset();

      ChartPoints tmpPoints = (ChartPoints) high[high.Count - 3];

      for (Int32 i = 0, N = tmpPoints.Count; i < N; i++)
      {
        charts[(Int32) ChartId._Meter2].Add(tmpPoints[i]);          
      }       

      tmpPoints = (ChartPoints) low[low.Count - 3];

      for (Int32 i = 0, N = tmpPoints.Count; i < N; i++)
      {
        charts[(Int32) ChartId._Meter2].Add(tmpPoints[i]);
      }

      charts[(Int32) ChartId._Meter3].Reset();

      tmpPoints = (ChartPoints) high[high.Count - 2];

      for (Int32 i = 0, N = tmpPoints.Count; i < N; i++)
      {
        charts[(Int32) ChartId._Meter3].Add(tmpPoints[i]);          
      }

      tmpPoints = (ChartPoints) low[low.Count - 2];

      for (Int32 i = 0, N = tmpPoints.Count; i < N; i++)
      {
        charts[(Int32) ChartId._Meter3].Add(tmpPoints[i]);
      }

      // The top-axis labels are rebuilt at the shifted high-event positions, converted from chart
      // X by LabelFromChart. The bottom axis is rebuilt the same way from the low events.
      painter.TopAxes[0].Labels.Clear();

      charts[(Int32) ChartId.HighPointsOneThickness].Reset();

      tmpPoints = (ChartPoints) high[high.Count - 1];

      for (Int32 i = 0, N = tmpPoints.Count; i < N; i++)
      {
        charts[(Int32) ChartId.HighPointsOneThickness].Add(tmpPoints[i]);

        painter.TopAxes[0].Labels.Add(new AxisLabel(LabelType.High, painter.TopAxes[0].LabelFromChart((Single) tmpPoints[i].X)));
      }

      painter.BottomAxes[0].Labels.Clear();

      charts[(Int32) ChartId.LowPointsOneThickness].Reset();

      tmpPoints = (ChartPoints) low[low.Count - 1];

      for (Int32 i = 0, N = tmpPoints.Count; i < N; i++)
      {
        charts[(Int32) ChartId.LowPointsOneThickness].Add(tmpPoints[i]);

        painter.BottomAxes[0].Labels.Add(new AxisLabel(LabelType.Low, painter.BottomAxes[0].LabelFromChart((Single) tmpPoints[i].X)));
      }

      // The rightmost event point, high or low, sets the upper trim. An empty event series counts
      // as 0, so with no events at all the trim runs from 0 to LabelFromChart(0).
      Single xmax1 = charts[(Int32) ChartId.HighPointsOneThickness].Count > 0 ? charts[(Int32) ChartId.HighPointsOneThickness].XMax : 0;
      Single xmax2 = charts[(Int32) ChartId.LowPointsOneThickness].Count > 0 ? charts[(Int32) ChartId.LowPointsOneThickness].XMax : 0;
      Single xmax = Math.Max(xmax1, xmax2);

      painter.BottomAxes[0].LowerTrim = 0;
      painter.BottomAxes[0].UpperTrim = painter.BottomAxes[0].LabelFromChart(xmax);

      // Meter 1 still holds every section point but is hidden, so its data is drawn only through
      // the separate section charts.
      charts[(Int32) ChartId._Meter1].Visible = false;
    }

    /// <summary>
    /// CreateDecayChartData
    /// </summary>
    /// <returns></returns>
    private ChartPainter CreateDecayChartData(ChartControl chart, Int32 imageWidth, Int32 imageHeight)
    {
      //############################################################
      // Load print options...
      DocumentHolder holder = _document;
      // Same outline as CreateChartData, but the series are first repacked around events and the
      // shared scales are spread to every chart.
      PrintOptions printOptions = holder.DocPrintOptions;

      //############################################################
      //
      ChartPainter painter = new ChartPainter();
      ChartPointsCollection painterCharts;

      painter.ChartControl = chart;

      painterCharts = painter.Charts;
      // Every chart is given XPos 0 before the series are rebuilt around events.
      foreach (ChartPoints p in painterCharts)
      {
        p.XPos = 0;
      }

      // Must run before the scale-sharing loops below, so the section charts it appends are
      // covered by them.
      BuildDecayChartCollection(painter, holder.ResetVoltage, holder.CutoffVoltage);

      Int32 availableWidth  = Math.Max(imageWidth - painter.LeftAxes.TotalExtent - painter.RightAxes.TotalExtent, 0);
      Int32 availableHeight = Math.Max(imageHeight - painter.TopAxes.TotalExtent - painter.BottomAxes.TotalExtent, 0);

      painter.BottomAxes[0].Fit(ref printOptions.TimeFitParams, availableWidth, availableHeight);

      //###############################
      // share scale & position

      Int32 xPos = painterCharts[0].XPos;
      // Unlike CreateChartData, chart 0's XPos, centre and factor are copied to every chart,
      // including the appended sections.
      Int32 centralPos = painterCharts[0].XCenterPos;
      Single centralFac = painterCharts[0].XFactor;

      foreach (ChartPoints p in painterCharts)
      {
        p.XPos = xPos;
        p.XCenterPos = centralPos;
        p.XFactor = centralFac;
      }

      painter.LeftAxes[0].Fit(ref printOptions.VoltageFitParams, availableWidth, availableHeight);

      // Chart 0's vertical position, centre and factor go to every chart from MetersEnd up to the
      // current count, which includes the appended section charts. Charts below MetersEnd other
      // than chart 0 keep their own vertical scale.
      Int32 yPos = painterCharts[0].YPos;
      Int32 refPos = painterCharts[0].YCenterPos;
      Single refFac = painterCharts[0].YFactor;

      for (Int32 i = (Int32) ChartId.MetersEnd; i < painterCharts.Count; i++)
      {
        painterCharts[i].YPos = yPos;
        painterCharts[i].YCenterPos = refPos;
        painterCharts[i].YFactor = refFac;
      }

      painter.RightAxes[0].Fit(ref printOptions.TemperatureFitParams, availableWidth, availableHeight);
      painter.LeftAxes[1].Fit(ref printOptions.HumidityFitParams, availableWidth, availableHeight);
        
      foreach (AxisLabel i in painter.TopAxes[0].Labels)
      {
        i.LineVisible = printOptions.PrintMaxRefLines;
      }

      foreach (AxisLabel i in painter.BottomAxes[0].Labels)
      {
        i.LineVisible = printOptions.PrintMinRefLines;
      }

      //#########################################################
      // Apply appearance scheme chosen in user options

      if (printOptions.UsePrintAppearanceScheme)
      {
        // The appearance scheme is handled as in CreateChartData, and any failure is ignored.
        Int32 apprSchemeIndex = printOptions.PrintAppearanceScheme;

        if (apprSchemeIndex >= 0)
        {
          String apprSchemeFilename = Config.GetString(String.Format("{0}.{1:D2}", "AppearanceScheme", apprSchemeIndex), null);

          if (apprSchemeFilename != null)
          {
            try
            {
              PropertyObject[] propertyObjects = new PropertyObject[]
            {
              new GlobalProperties(null),
              new MeterProperties(null),
              new MeterProperties(null),
              new MeterProperties(null)
            };

              AppearanceReader.ReadConfiguration(apprSchemeFilename, propertyObjects);

              ApplyAppearanceScheme(painter, propertyObjects);
            }
            catch (Exception)
            {
              // Nothing appropriate to do here
            }
          }
        }
      }

      //#########################################################
      // Store to document holder object for report viewer

      DataRow row = _dataSet.Tables["TestHeader"].Rows[0];

      // Column 21 receives the composed chart in place of the plain one.
      row[21] = painter.GetImageBytes(imageWidth, imageHeight);

      //#########################################################
      // Return

      return painter;
    }

    /// <summary>
    /// DisplayDecayReport
    /// </summary>
    private void DisplayDecayReport(Int32 index)
    {
      // Same structure as DisplayChargeReport, but decay reports never draw the small analysis
      // charts, so only column 21 is filled.
      String reportFolder = Config.GetString(reportFolderKey, "Reports");

      switch (index)
      {
        default:
        {
          crystalReportViewer.ReportSource = null;

          break;
        }

        case decayRegular:
        {
          if (!rdDecayRegular.IsLoaded)
          {
            // rdDecayComposed also loads Decay.rpt into its own ReportDocument. The two cases
            // differ only in which builder fills column 21.
            rdDecayRegular.Load(Path.Combine(Path.Combine(Application.StartupPath, reportFolder), "Decay.rpt"));

            rdDecayRegular.PrintOptions.PaperOrientation = PaperOrientation.Landscape;
            rdDecayRegular.PrintOptions.PaperSize        = PaperSize.DefaultPaperSize;
            rdDecayRegular.PrintOptions.PaperSource      = PaperSource.Auto;
            rdDecayRegular.PrintOptions.PrinterDuplex    = CrystalDecisions.Shared.PrinterDuplex.Default;
          }
          
          Int32 chartWidth = rdDecayRegular.PrintOptions.PageContentWidth - 45;
          Int32 chartHeight = rdDecayRegular.PrintOptions.PageContentHeight - 2520;

          ChartPainter decayChart = CreateChartData(_chart, chartWidth * 96 / 1440, chartHeight * 96 / 1440);

          rdDecayRegular.SetDataSource(_dataSet);

          if (crystalReportViewer.ReportSource != rdDecayRegular)
          {
            crystalReportViewer.ReportSource = rdDecayRegular;

            crystalReportViewer.Zoom(1);
          }
          else
          {
            crystalReportViewer.RefreshReport();

            crystalReportViewer.Zoom(1);
          }

          break;
        }

        case decayAnalysisRegular:
        {
          if (!rdDecayAnalysisRegular.IsLoaded)
          {
            rdDecayAnalysisRegular.Load(Path.Combine(Path.Combine(Application.StartupPath, reportFolder), "DecayAnalysis.rpt"));

            rdDecayAnalysisRegular.PrintOptions.PaperOrientation = PaperOrientation.Portrait;
            rdDecayAnalysisRegular.PrintOptions.PaperSize        = PaperSize.DefaultPaperSize;
            rdDecayAnalysisRegular.PrintOptions.PaperSource      = PaperSource.Auto;
            rdDecayAnalysisRegular.PrintOptions.PrinterDuplex    = CrystalDecisions.Shared.PrinterDuplex.Default;
          }
          
          Int32 chartWidth = rdDecayAnalysisRegular.PrintOptions.PageContentWidth * 96 / 1440;
          Int32 chartHeight = rdDecayAnalysisRegular.PrintOptions.PageContentHeight * 96 / 1440;

          // The decay analysis layout uses the same portrait sizing as the other analysis reports:
          // the full content width, and the height minus 576.
          ChartPainter decayChart = CreateChartData(_chart, chartWidth, chartHeight - 576);

          rdDecayAnalysisRegular.SetDataSource(_dataSet);

          if (crystalReportViewer.ReportSource != rdDecayAnalysisRegular)
          {
            crystalReportViewer.ReportSource = rdDecayAnalysisRegular;

            crystalReportViewer.Zoom(1);
          }
          else
          {
            crystalReportViewer.RefreshReport();

            crystalReportViewer.Zoom(1);
          }
          
          break;
        }

        case decayComposed:
        {
          if (!rdDecayComposed.IsLoaded)
          {
            rdDecayComposed.Load(Path.Combine(Path.Combine(Application.StartupPath, reportFolder), "Decay.rpt"));

            rdDecayComposed.PrintOptions.PaperOrientation = PaperOrientation.Landscape;
            rdDecayComposed.PrintOptions.PaperSize        = PaperSize.DefaultPaperSize;
            rdDecayComposed.PrintOptions.PaperSource      = PaperSource.Auto;
            rdDecayComposed.PrintOptions.PrinterDuplex    = CrystalDecisions.Shared.PrinterDuplex.Default;
          }
          
          Int32 chartWidth = rdDecayComposed.PrintOptions.PageContentWidth - 45;
          Int32 chartHeight = rdDecayComposed.PrintOptions.PageContentHeight - 2520;

          // Composed reports repack the series around events before the image is rendered.
          ChartPainter decayChart = CreateDecayChartData(_chart, chartWidth * 96 / 1440, chartHeight * 96 / 1440);

          rdDecayComposed.SetDataSource(_dataSet);
          
          if (crystalReportViewer.ReportSource != rdDecayComposed)
          {
            crystalReportViewer.ReportSource = rdDecayComposed;

            crystalReportViewer.Zoom(1);
          }
          else
          {
            crystalReportViewer.RefreshReport();

            crystalReportViewer.Zoom(1);
          }
          
          break;
        }

        case decayAnalysisComposed:
        {
          if (!rdDecayAnalysisComposed.IsLoaded)
          {
            rdDecayAnalysisComposed.Load(Path.Combine(Path.Combine(Application.StartupPath, reportFolder), "DecayAnalysis.rpt"));

            rdDecayAnalysisComposed.PrintOptions.PaperOrientation = PaperOrientation.Portrait;
            rdDecayAnalysisComposed.PrintOptions.PaperSize        = PaperSize.DefaultPaperSize;
            rdDecayAnalysisComposed.PrintOptions.PaperSource      = PaperSource.Auto;
            rdDecayAnalysisComposed.PrintOptions.PrinterDuplex    = CrystalDecisions.Shared.PrinterDuplex.Default;
          }
          
          Int32 chartWidth = rdDecayAnalysisComposed.PrintOptions.PageContentWidth * 96 / 1440;
          Int32 chartHeight = rdDecayAnalysisComposed.PrintOptions.PageContentHeight * 96 / 1440;

          // Like the regular analysis case, but with the composed chart.
          ChartPainter decayChart = CreateDecayChartData(_chart, chartWidth, chartHeight - 576);

          rdDecayAnalysisComposed.SetDataSource(_dataSet);
          
          if (crystalReportViewer.ReportSource != rdDecayAnalysisComposed)
          {
            crystalReportViewer.ReportSource = rdDecayAnalysisComposed;

            crystalReportViewer.Zoom(1);
          }
          else
          {
            crystalReportViewer.RefreshReport();

            crystalReportViewer.Zoom(1);
          }
          
          break;
        }
      }
    }

    /// <summary>
    /// DisplayGenericReport
    /// </summary>
    private void DisplayGenericReport(Int32 index)
    {      
      // Generic uses the landscape single-chart sizing and GenericSummary the portrait analysis
      // sizing. Both draw only the main chart, with CreateChartData.
      String reportFolder = Config.GetString(reportFolderKey, "Reports");

      switch (index)
      {
        default:
        {
          crystalReportViewer.ReportSource = null;

          break;
        }

        case generic:
        {
          if (!rdGeneric.IsLoaded)
          {
            rdGeneric.Load(Path.Combine(Path.Combine(Application.StartupPath, reportFolder), "Generic.rpt"));

            rdGeneric.PrintOptions.PaperOrientation = PaperOrientation.Landscape;
            rdGeneric.PrintOptions.PaperSize        = PaperSize.DefaultPaperSize;
            rdGeneric.PrintOptions.PaperSource      = PaperSource.Auto;
            rdGeneric.PrintOptions.PrinterDuplex    = PrinterDuplex.Default;
          }
          
          Int32 chartWidth = rdGeneric.PrintOptions.PageContentWidth - 45;
          Int32 chartHeight = rdGeneric.PrintOptions.PageContentHeight - 2520;

          ChartPainter chartPainter = CreateChartData(_chart, chartWidth * 96 / 1440, chartHeight * 96 / 1440);

          rdGeneric.SetDataSource(_dataSet);

          if (crystalReportViewer.ReportSource != rdGeneric)
          {
            crystalReportViewer.ReportSource = rdGeneric;

            crystalReportViewer.Zoom(1);
          }
          else
          {
            crystalReportViewer.RefreshReport();

            crystalReportViewer.Zoom(1);
          }
          
          break;
        }

        case genericSummary:
        {
          if (!rdGenericSummary.IsLoaded)
          {
            rdGenericSummary.Load(Path.Combine(Path.Combine(Application.StartupPath, reportFolder), "GenericSummary.rpt"));

            rdGenericSummary.PrintOptions.PaperOrientation = PaperOrientation.Portrait;
            rdGenericSummary.PrintOptions.PaperSize        = PaperSize.DefaultPaperSize;
            rdGenericSummary.PrintOptions.PaperSource      = PaperSource.Auto;
            rdGenericSummary.PrintOptions.PrinterDuplex    = PrinterDuplex.Default;
          }
          
          Int32 chartWidth = rdGenericSummary.PrintOptions.PageContentWidth * 96 / 1440;
          Int32 chartHeight = rdGenericSummary.PrintOptions.PageContentHeight * 96 / 1440;

          ChartPainter chartPainter = CreateChartData(_chart, chartWidth, chartHeight - 576);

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
          }
          
          break;
        }
      }
    }

    //#################################################################################
    // Public methods

    /// <summary>
    /// DisplayReport
    /// </summary>
    public void DisplayReport(Int32 index)
    {
      // The wait cursor is set on the main form and restored in finally, so an exception from
      // loading or rendering still restores the cursor before it propagates.
      Cursor prevCursor = MainForm.Form.Cursor;
      MainForm.Form.Cursor = Cursors.WaitCursor;

      DocumentHolder holder = _document;

      try
      {
        // Without a document nothing is shown, and CurrentReport keeps its previous value.
        if (holder != null)
        {
          // A document type without a case leaves the viewer as it was, but the index is still
          // recorded and the image columns are cleared.
          switch (holder.Type)
          {
            // VoltageGen documents use the charge report group, which holds both the charge and
            // the voltage reports.
            case DocumentType.VoltageGen:
              {
                DisplayChargeReport(index);

                break;
              }

            case DocumentType.Decay:
              {
                DisplayDecayReport(index);

                break;
              }

            case DocumentType.General:
              {
                DisplayGenericReport(index);

                break;
              }
          }

          // Recorded even for indices that fell into a default branch, so RefreshReport repeats
          // the same choice.
          _currentReport = index;

          // Runs after the report is bound, so the image bytes are not kept in the row between
          // displays; each display renders them again.
          FreeChartData();
        }
      }
      finally
      {
        MainForm.Form.Cursor = prevCursor;
      }
    }

    /// <summary>
    /// ExportReport
    /// </summary>
    public void ExportReport()
    {
      // Acts on whatever report the viewer currently holds; no chart is regenerated first.
      crystalReportViewer.ExportReport();
    }

    /// <summary>
    /// PrintReport
    /// </summary>
    public void PrintReport()
    {
      // Prints the report currently in the viewer, as last built by DisplayReport.
      crystalReportViewer.PrintReport();
    }

    /// <summary>
    /// RefreshReport
    /// </summary>
    public void RefreshReport()
    {
      // Rebuilds every chart image and rebinds the data for the last index, rather than only
      // redrawing the viewer. Before any display, -1 empties the viewer.
      DisplayReport(_currentReport);
    }

    //#################################################################################
    // Properties

    private ReportDocument rdChargeGeneration
    {
      get
      {
        // Created on first access and then kept, so IsLoaded stays true after the first Load and
        // each .rpt file is read once per control. The other rd properties follow the same
        // pattern.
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

    public Int32 CurrentReport
    {
      // Its meaning depends on the document type, since the groups reuse the same indices. It is
      // -1 before any report has been displayed.
      get { return _currentReport; }
    }
  }
}
