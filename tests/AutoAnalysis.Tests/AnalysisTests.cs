/*
 * Exercises the program's chart navigation, trimming, charge and decay analysis, peak editing and
 * release through the shared ProgramFixture. Each test imports a generated XML export of a chosen
 * document type and reading function, calls MainForm's static handlers or presses dialog buttons
 * through _program.Ui, then checks the document's status, trims, extrema and chart scales. Dialog
 * controls are private fields fetched by name with ProgramFixture.Field. ClickAt stands in for a
 * mouse click on a reading, so trimming and peak edits are driven as a user would.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlveTra.AutoAnalysis;
using AlveTra.AutoAnalysis.Analysis;
using AlveTra.AutoAnalysis.Document;
using RaldeNia.Windows.Forms;
using Xunit;

namespace AutoAnalysis.Tests
{
	/// <summary>
	/// xUnit runs the test classes of one named collection one after another, never in parallel
	/// with each other, so these tests do not run alongside the collection's other classes.
	/// </summary>
	[Collection("Program")]
	public class AnalysisTests
	{
		private readonly ProgramFixture _program;

		public AnalysisTests(ProgramFixture program)
		{
			_program = program;
		}

		/// <summary>
		/// Moves the chart's tracking cross to the screen point of a reading and clicks there, as the
		/// mouse does.
		/// </summary>
		private void ClickAt(DocumentHolder document, int readingIndex)
		{
			_program.Ui(() =>
			{
				StripChartViewer chart = document.StripChartViewer;
				// The reading's point in the chart's own screen frame; the lines below shift it
				// into the viewer's coordinates.
				Point point = chart.Charts[0].ScreenPoint(readingIndex);
				// X removes the chart's XCenterPos and adds the display rectangle's left edge and
				// the scroll offset; Y is simply fixed 10 pixels into the display.
				var cross = new Point(point.X - chart.Charts[0].XCenterPos + chart.ChartDisplayRect.Left + chart.ScrollPosition.X,
					chart.ChartDisplayRect.Top + 10);
				// TrackToPoint is not public, so it is reached by reflection on ChartControl.
				typeof(ChartControl).GetMethod("TrackToPoint", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(chart, new object[] { cross });
				// Ending the tracking right after moving the cross is what completes the click.
				chart.StopTracking(false);
			});
		}

		[Fact]
		public void ChartNavigationScalesAndMovesTheTraces()
		{
			// 200 readings of 500·sin(i/10), a wave that crosses zero and has room to scale.
			DocumentHolder document = _program.ImportXml(_program.MakeXmlExport(DocumentType.General, 200, i => (int)(500 * Math.Sin(i / 10.0))));
			ChartPoints voltage = document.StripChartViewer.Charts[0];
			float yFactor = voltage.YFactor;
			_program.Ui(() => MainForm.OnAmplifyUp(0));
			// Each amplify step multiplies the Y factor by 1.2, compared to three decimal places.
			Assert.Equal(yFactor * 1.2f, voltage.YFactor, 3);
			int yCenter = voltage.YCenterPos;
			_program.Ui(() => MainForm.OnYPosUp(0));
			// One step up moves the vertical centre 10 pixels toward the top, so YCenterPos falls
			// by 10.
			Assert.Equal(yCenter - 10, voltage.YCenterPos);
			float xFactor = voltage.XFactor;
			_program.Ui(() => MainForm.OnSpeedUp());
			// Each speed step multiplies the X factor by 1.1.
			Assert.Equal(xFactor * 1.1f, voltage.XFactor, 3);

			// Auto min/max puts the extremes at the margins; time auto fit spans the readings.
			_program.Ui(() => MainForm.OnFitMeter(0));
			Rectangle display = document.StripChartViewer.ChartDisplayRect;
			// The fitted trace spans the display height less 30 to 34 pixels of margin.
			Assert.InRange(voltage.ScreenYMax - voltage.ScreenYMin, display.Height - 34, display.Height - 30);
			_program.Ui(() => MainForm.OnFitSpeed());
			Assert.InRange(voltage.ScreenXMax - voltage.ScreenXMin, display.Width - 3, display.Width);

			// Scrolling a widened time scale moves the drawing through ScrollWindowEx.
			for (int i = 0; i < 5; i++)
				_program.Ui(() => MainForm.OnSpeedUp());
			// After five more speed steps the trace is wider than the display, so a negative
			// scroll position is kept rather than clamped, as the next assertion checks.
			_program.Ui(() => document.StripChartViewer.ScrollPosition = new Point(-50, 0));
			Assert.Equal(new Point(-50, 0), document.StripChartViewer.ScrollPosition);

			_program.Ui(() => MainForm.OnShowVerticalGrid(true));
			Assert.True(document.IsVerticalGridVisible());
			_program.Ui(() => MainForm.OnShowTemperature(true));
			Assert.True(document.StripChartViewer.Charts[1].Visible);
		}

		[Fact]
		public void TrimByDraggingAndUndo()
		{
			// Readings equal their index, 200 of them; fitting the time scale first puts every
			// reading on screen for ClickAt.
			DocumentHolder document = _program.ImportXml(_program.MakeXmlExport(DocumentType.General, 200, i => i));
			_program.Ui(() => MainForm.OnFitSpeed());
			_program.Ui(() => MainForm.OnStartTrim(true));
			Assert.Equal(ProcessingStatus.TrimLeft, document.ProcessingStatus);
			ClickAt(document, 50);
			Assert.True(document.IsLeftTrimmed);
			// A click on reading 50 gives an offset near 5000, so the bounds expect about 100
			// offset units per reading, give or take 200.
			Assert.InRange(document.TrimLeftOffset, 4800, 5200);
			Assert.Equal(ProcessingStatus.None, document.ProcessingStatus);

			_program.Ui(() => MainForm.OnStartTrim(false));
			ClickAt(document, 150);
			Assert.InRange(document.TrimRightOffset, 14800, 15200);

			// Undoing the left trim leaves the right trim in place.
			_program.Ui(() => MainForm.OnUndoTrim(true));
			Assert.False(document.IsLeftTrimmed);
			Assert.True(document.IsRightTrimmed);
		}

		[Fact]
		public void ChargeAnalysisFindsTheStepCyclesAndIsUndone()
		{
			// Three cycles starting in a valley: peaks and valleys every 5 s.
			DocumentHolder document = _program.ImportXml(_program.MakeXmlExport(DocumentType.VoltageGen, 310,
				i => (int)(-800 * Math.Cos(2 * Math.PI * i / 100))));
			// Opening the dialog and reading MainForm.EditingControlDialog in one call returns the
			// editor just shown.
			EditingControlForm editor = _program.Ui(() => { MainForm.OnShowChargeAnalysisDialog(); return MainForm.EditingControlDialog; });
			_program.Ui(() => ProgramFixture.Field<NumericUpDown>(editor, "nudStepCycles").Value = 3);
			_program.Ui(() => ProgramFixture.Field<Button>(editor, "btnChargeAnalysis").PerformClick());

			Assert.Equal(DocumentStatus.Analyzed, document.Status);
			Assert.Equal(3, document.StepCycles);
			ExtremumCollection extrema = document.StripChartViewer.Extrema;
			// -800·cos(2πi/100) starts in a valley and peaks at readings 50, 150 and 250 with
			// valleys at 100, 200 and 300, so three step cycles give six extrema, maximum first.
			Assert.Equal(6, extrema.Count);
			Assert.Equal(new[] { true, false, true, false, true, false }, Enumerable.Range(0, 6).Select(i => extrema[i].IsMaximum));
			// Choosing the result again draws its three maxima once on the top time axis.
			Axis topTime = ProgramFixture.Field<Axis>(document.StripChartViewer, "_timeAxis");
			ComboBox results = ProgramFixture.Field<ComboBox>(editor, "cmbChargeResults");
			_program.Ui(() => MainForm.OnChargeAnalysis((ExtremumCollection)results.SelectedItem));
			Assert.Equal(3, topTime.Labels.Count);

			_program.Ui(() => ProgramFixture.Field<Button>(editor, "btnChargeClear").PerformClick());
			// Clearing the analysis drops the status from Analyzed back to Edited and empties the
			// extrema.
			Assert.Equal(DocumentStatus.Edited, document.Status);
			Assert.Empty(document.StripChartViewer.Extrema);
		}

		[Fact]
		public void DecayAnalysisPairsResetAndCutoffAndIsUndone()
		{
			// Pulses of 1000 V decaying every 10 s, alternately positive and negative.
			DocumentHolder document = _program.ImportXml(_program.MakeXmlExport(DocumentType.Decay, 300,
				i => (i % 100) < 80 ? (int)((i / 100 % 2 == 0 ? 1 : -1) * 1000 * Math.Exp(-(i % 100) / 15.0)) : 0));
			EditingControlForm editor = _program.Ui(() => { MainForm.OnShowDecayAnalysisDialog(); return MainForm.EditingControlDialog; });
			_program.Ui(() =>
			{
				ProgramFixture.Field<NumericUpDown>(editor, "nudReset").Value = 900;
				ProgramFixture.Field<NumericUpDown>(editor, "nudCutoff").Value = 100;
				ProgramFixture.Field<Button>(editor, "btnDecayAnalysis").PerformClick();
			});

			Assert.Equal(DocumentStatus.Analyzed, document.Status);
			// Three pulses, at readings 0, 100 and 200, each give one reset and one cutoff point:
			// 1000·e^(-k/15) falls below 900 at k = 2 and below 100 at k = 35.
			Assert.Equal(6, document.StripChartViewer.Extrema.Count);
			Assert.Equal(900, document.ResetVoltage);

			_program.Ui(() => ProgramFixture.Field<Button>(editor, "btnDecayClear").PerformClick());
			Assert.Equal(DocumentStatus.Edited, document.Status);
		}

		[Fact]
		public void PeaksAreAddedAndRemovedAndTheDocumentReleased()
		{
			DocumentHolder document = _program.ImportXml(_program.MakeXmlExport(DocumentType.VoltageGen, 310,
				i => (int)(-800 * Math.Cos(2 * Math.PI * i / 100))));
			EditingControlForm editor = _program.Ui(() => { MainForm.OnShowChargeAnalysisDialog(); return MainForm.EditingControlDialog; });
			_program.Ui(() => ProgramFixture.Field<NumericUpDown>(editor, "nudStepCycles").Value = 3);
			_program.Ui(() => ProgramFixture.Field<Button>(editor, "btnChargeAnalysis").PerformClick());
			_program.Ui(() => MainForm.OnFitSpeed());
			int count = document.StripChartViewer.Extrema.Count;

			// A valley added at the start, then removed again.
			_program.Ui(() => MainForm.OnAddPeak(false));
			Assert.Equal(ProcessingStatus.AddMin, document.ProcessingStatus);
			ClickAt(document, 2);
			Assert.Equal(count + 1, document.StripChartViewer.Extrema.Count);
			_program.Ui(() => MainForm.OnRemovePeak());
			ClickAt(document, 2);
			Assert.Equal(count, document.StripChartViewer.Extrema.Count);
			Assert.Equal(DocumentStatus.Analyzed, document.Status);

			_program.Ui(() => MainForm.OnRelease());
			Assert.Equal(DocumentStatus.Processed, document.Status);
			_program.Ui(() => MainForm.OnUnrelease());
			Assert.Equal(DocumentStatus.Analyzed, document.Status);
		}

		[Fact]
		public void DecaySearchKeepsBetweenTheTrims()
		{
			DocumentHolder document = _program.ImportXml(_program.MakeXmlExport(DocumentType.Decay, 300,
				i => (i % 100) < 80 ? (int)((i / 100 % 2 == 0 ? 1 : -1) * 1000 * Math.Exp(-(i % 100) / 15.0)) : 0));
			// The left trim at 15000 falls between the second and third pulses.
			_program.Ui(() => MainForm.OnTrimAction(false, true, 15000));
			EditingControlForm editor = _program.Ui(() => { MainForm.OnShowDecayAnalysisDialog(); return MainForm.EditingControlDialog; });
			_program.Ui(() =>
			{
				ProgramFixture.Field<NumericUpDown>(editor, "nudReset").Value = 900;
				ProgramFixture.Field<NumericUpDown>(editor, "nudCutoff").Value = 100;
				ProgramFixture.Field<Button>(editor, "btnDecayAnalysis").PerformClick();
			});

			// Only the third pulse, at 20 s, lies after the left trim.
			ExtremumCollection extrema = document.StripChartViewer.Extrema;
			Assert.Equal(2, extrema.Count);
			// The first remaining extremum belongs to the pulse at reading 200, about two readings
			// after its start.
			Assert.InRange(document.StripChartViewer.Charts[0][extrema[0].Index].X, 20000, 21000);
		}

		[Fact]
		public void ProgramFitOptionsFitAsTheAxisOptionTheyName()
		{
			DocumentHolder document = _program.ImportXml(_program.MakeXmlExport(DocumentType.General, 200, i => (int)(500 * Math.Sin(i / 10.0))));
			_program.Ui(() =>
			{
				Axis axis = document.StripChartViewer.LeftAxes[0];
				ChartPoints voltage = document.StripChartViewer.Charts[0];
				// A custom range puts its ends at the margins.
				var custom = new FitParams(FitOption.Custom, -100, 100, 10, 10);
				// With 10-pixel margins on a 220-pixel height, the custom range -100 to 100 fills
				// 220 - 10 - 10 = 200 pixels.
				axis.Fit(ref custom, 400, 220);
				Assert.Equal(200, (axis.ChartFromLabel(100) - axis.ChartFromLabel(-100)) * voltage.YFactor, 1);
				// Fit to the readings spans them between the margins.
				var toFit = new FitParams(FitOption.ToFit, 0, 0, 10, 10);
				axis.Fit(ref toFit, 400, 220);
				// Fitting to the readings spans the same 200 pixels between the margins.
				Assert.Equal(200, voltage.ScreenYMax - voltage.ScreenYMin, 1);
				// A scale the axis has no rule for leaves it as it is.
				float factor = voltage.YFactor;
				var none = new FitParams(FitOption.None, -5, 5, 0, 0);
				axis.Fit(ref none, 400, 220);
				Assert.Equal(factor, voltage.YFactor);
			});
		}

		[Fact]
		public void PeaksArePickedByHandOnAnEditedDocumentAndAGeneralOneReleasedDirectlyAndUnreleased()
		{
			DocumentHolder voltageGen = _program.ImportXml(_program.MakeXmlExport(DocumentType.VoltageGen, 100, i => i % 50));
			EditingControlForm editor = _program.Ui(() => { MainForm.OnShowAdjustPeaksDialog(); return MainForm.EditingControlDialog; });
			// On an Edited voltage document peaks can be added by hand, but the release button is
			// off.
			Assert.True(_program.Ui(() => ProgramFixture.Field<Button>(editor, "btnAddMax").Enabled));
			Assert.False(_program.Ui(() => ProgramFixture.Field<Button>(editor, "btnRelease").Enabled));

			DocumentHolder general = _program.ImportXml(_program.MakeXmlExport(DocumentType.General, 100, i => i));
			// The click acts on the general document just imported, which a general document
			// allows directly, without analysis.
			_program.Ui(() => ProgramFixture.Field<Button>(editor, "btnRelease").PerformClick());
			Assert.Equal(DocumentStatus.Processed, general.Status);

			// Unreleased, it is Edited again: it can be trimmed and analysed.
			_program.Ui(() => ProgramFixture.Field<Button>(editor, "btnUnrelease").PerformClick());
			Assert.Equal(DocumentStatus.Edited, general.Status);
			Assert.True(_program.Ui(() => ProgramFixture.Field<Button>(editor, "btnTrimLeft").Enabled));
		}
	}
}
