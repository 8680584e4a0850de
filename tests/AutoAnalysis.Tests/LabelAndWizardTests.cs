/*
 * Tests of the axis labels, the scale factors and the session wizard, driven through the shared
 * ProgramFixture. Each test imports or creates a document, gives Answer a callback that fills in
 * the dialog opened by the MainForm handler run next through Ui, and then checks the document's
 * fields and the voltage axis' labels. The "Program" collection gives every test the same fixture
 * instance, and xUnit runs the tests of one collection one at a time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlveTra.AutoAnalysis;
using AlveTra.AutoAnalysis.Document;
using AlveTra.AutoAnalysis.Labels;
using AlveTra.AutoAnalysis.SessionWizard;
using RaldeNia.Windows.Forms;
using Xunit;

namespace AutoAnalysis.Tests
{
	[Collection("Program")]
	public class LabelAndWizardTests
	{
		private readonly ProgramFixture _program;

		public LabelAndWizardTests(ProgramFixture program)
		{
			_program = program;
		}

		/// <summary>
		/// A test of that type, one reading each 100 ms, imported as File > Import does with the XML filter.
		/// </summary>
		private DocumentHolder Import(DocumentType type, int count, Func<int, int> voltage)
		{
			DocumentHolder document = _program.ImportXml(_program.MakeXmlExport(type, count, voltage));
			Assert.Equal(type, document.Type);
			return document;
		}

		/// <summary>
		/// Two decay edges, up to 1100 V and down to -1100 V, each falling below 100 V.
		/// </summary>
		private DocumentHolder ImportDecay()
		{
			// Each half of the 300 readings is one edge: a ramp of 220 V a step (0, 220, 440, 660,
			// 880), then 1100·e^(−k/25) from k = 0 at i = 5. That falls below 100 V once k passes
			// 25·ln 11 ≈ 60, so at i = 65. The second half has the same shape, negated.
			return Import(DocumentType.Decay, 300, i => (int)((i < 150 ? 1 : -1) * (i % 150 < 5 ? 220 * (i % 150) : 1100 * Math.Exp(-(i % 150 - 5) / 25.0))));
		}

		/// <summary>
		/// The voltage axis' labels of one type, as "id:value" in id order.
		/// </summary>
		private static string[] Labels(DocumentHolder document, LabelType type)
		{
			// Sorting by id, and by value within an id, gives a fixed order that the tests compare
			// with Assert.Equal.
			return document.StripChartViewer.LeftAxes[0].Labels.Cast<AxisLabel>().Where(l => l.LabelType == type)
				.OrderBy(l => l.CustomId).ThenBy(l => l.Value).Select(l => l.CustomId + ":" + l.Value).ToArray();
		}

		[Fact]
		public void ScaleFactorsAreStoredAndRescaleTheAxes()
		{
			DocumentHolder document = Import(DocumentType.General, 50, i => i);
			_program.Answer(dialog =>
			{
				ProgramFixture.Field<NumericUpDown>(dialog, "nudVoltageScaleFactor").Value = 2;
				ProgramFixture.Field<NumericUpDown>(dialog, "nudTemperatureScaleFactor").Value = 2.5m;
				ProgramFixture.Field<NumericUpDown>(dialog, "nudHumidityScaleFactor").Value = 0.5m;
				dialog.DialogResult = DialogResult.OK;
			});
			_program.Ui(() => MainForm.OnScaleFactors());
			// The three factors set in the dialog come back through the document's value getters,
			// one for each meter.
			Assert.Equal(new[] { 2f, 2.5f, 0.5f }, new[] { document.GetVValue(2), document.GetTValue(2), document.GetHValue(2) });
			StripChartViewer chart = document.StripChartViewer;
			// The voltage, temperature and humidity axes are checked in that order, the same order
			// as the factors above.
			Assert.Equal(new[] { 2, 20, 100 }, new[] { chart.LeftAxes[0].PixelsPerUnit, chart.RightAxes[0].PixelsPerUnit, chart.LeftAxes[1].PixelsPerUnit });
		}

		[Fact]
		public void CustomLabelsOfEachMeterReachTheirAxis()
		{
			// The voltage column runs from −100 to 390 in steps of 10, so the voltage meter's
			// Maximum label is 390. The temperature and humidity maxima come from the other
			// columns of the generated export.
			DocumentHolder document = Import(DocumentType.General, 50, i => 10 * i - 100);
			StripChartViewer chart = document.StripChartViewer;
			var meters = new[]
			{
				Tuple.Create<Action, Axis, float>(MainForm.OnVoltageCustomLabels, chart.LeftAxes[0], 390f),
				Tuple.Create<Action, Axis, float>(MainForm.OnTemperatureCustomLabels, chart.RightAxes[0], 70.6f),
				Tuple.Create<Action, Axis, float>(MainForm.OnHumidityCustomLabels, chart.LeftAxes[1], 45f),
			};
			foreach (var meter in meters)
			{
				_program.Answer(dialog =>
				{
					// Checking Maximum adds a Maximum label, and Add adds a General label, which
					// is then set to 33.
					ProgramFixture.Field<CheckBox>(dialog, "ckbMaximum").Checked = true;
					ProgramFixture.Field<Button>(dialog, "btnAdd").PerformClick();
					((LabelCollectionEditorForm)dialog).EditorLabels.Cast<EditorLabel>().Single(l => l.LabelType == LabelType.General).Value = 33;
					// Only a label the user added can be removed.
					ProgramFixture.Field<ListBox>(dialog, "lsbLabelValues").SelectedItem = ((LabelCollectionEditorForm)dialog).EditorLabels.Cast<EditorLabel>().Single(l => l.LabelType == LabelType.Maximum);
					// The Remove click leaves the Maximum label in place, because the expected
					// result still holds both labels.
					ProgramFixture.Field<Button>(dialog, "btnRemove").PerformClick();
					dialog.DialogResult = DialogResult.OK;
				});
				_program.Ui(meter.Item1);
				// Formatting to one decimal lets the float values match the expected strings.
				string[] labels = meter.Item2.Labels.Cast<AxisLabel>().Select(l => l.LabelType + ":" + l.Value.ToString("0.0")).OrderBy(l => l).ToArray();
				Assert.Equal(new[] { "General:33.0", "Maximum:" + meter.Item3.ToString("0.0") }, labels);
			}

			// A font set on the axis sizes its labels, not the chart's font.
			Axis voltageAxis = chart.LeftAxes[0];
			_program.Ui(() =>
			{
				// The 24-point font is set on the axis only. Painting onto an off-screen bitmap
				// lays out the label rectangles, so their height can be checked.
				voltageAxis.Font = new Font(chart.Font.FontFamily, 24);
				using (var bitmap = new Bitmap(chart.Width, chart.Height))
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					Rectangle clip = voltageAxis.DisplayRect, area = chart.ChartDisplayRect;
					voltageAxis.Paint(g, ref clip, ref area);
					Assert.True(voltageAxis.Labels[0].DisplayRect.Height >= 30);
				}
			});
		}

		[Fact]
		public void AnalysisLabelsShowAndRemoveTheLabelsOfAReleasedDecay()
		{
			DocumentHolder document = ImportDecay();
			_program.Ui(() =>
			{
				// As Edit > Decay analysis searches and applies, then Release.
				Axis axis = document.StripChartViewer.LeftAxes[0];
				// The two thresholds are turned from label values into chart values on the voltage
				// axis before the search. Both NaN arguments are left unset.
				MainForm.OnDecayAnalysis(document.StripChartViewer.Charts[0].FindDecayPoints(float.NaN, float.NaN, axis.ChartFromLabel(1000), axis.ChartFromLabel(100)));
				MainForm.OnRelease();
			});
			Assert.Equal(DocumentStatus.Processed, document.Status);
			// The negative edge gets ids 0 and 1, and the positive edge gets ids 3 and 4, each id
			// paired with its 1000 V and 100 V levels.
			Assert.Equal(new[] { "0:-1000", "1:-100", "3:1000", "4:100" }, Labels(document, LabelType.Special));

			bool[] shown = null;
			_program.Answer(dialog =>
			{
				shown = new[] { ProgramFixture.Field<CheckBox>(dialog, "chbHighVoltageLabels").Checked, ProgramFixture.Field<CheckBox>(dialog, "chbLowVoltageLabels").Checked };
				// Unchecking this box removes the labels with ids 0 and 1, the ones on the
				// negative edge, as the next asserts show.
				ProgramFixture.Field<CheckBox>(dialog, "chbLowVoltageLabels").Checked = false;
				dialog.DialogResult = DialogResult.OK;
			});
			_program.Ui(() => MainForm.OnVoltageAnalysisLabels());
			Assert.Equal(new[] { true, true }, shown);
			Assert.Equal(new[] { "3:1000", "4:100" }, Labels(document, LabelType.Special));
		}

		[Fact]
		public void ReleasedChargeLabelsKeepTheirIdsThroughBothLabelEditors()
		{
			// Four cycles of growing amplitude: maxima at 15, 75, 135, 195, minima 30 samples later.
			DocumentHolder document = Import(DocumentType.VoltageGen, 240, i => (int)((800 + 10 * (i / 60)) * Math.Sin(2 * Math.PI * i / 60)));
			_program.Ui(() =>
			{
				var extrema = new ExtremumCollection(document.StripChartViewer.Charts[0]);
				// Extrema fall at 15, 45, …, 225, eight in all. true marks the maxima (15, 75,
				// 135, 195), and false marks the minima.
				for (int peak = 15; peak < 240; peak += 30)
					extrema.Add(new Extremum(peak, peak % 60 == 15));
				MainForm.OnChargeAnalysis(extrema);
				MainForm.OnRelease();
			});
			Assert.Equal(DocumentStatus.Processed, document.Status);
			string[] released = Labels(document, LabelType.Special);
			// The released labels get the six ids 0 to 5. The first three hold negative values and
			// the last three positive ones.
			Assert.Equal(new[] { "0", "1", "2", "3", "4", "5" }, released.Select(l => l.Split(':')[0]));
			Assert.True(released.Take(3).All(l => l.Contains(":-")) && released.Skip(3).All(l => !l.Contains(":-")), string.Join(" ", released));

			_program.Answer(dialog => dialog.DialogResult = DialogResult.OK);
			_program.Ui(() => MainForm.OnVoltageAnalysisLabels());
			Assert.Equal(released, Labels(document, LabelType.Special));
			// The highest voltage label becomes the maximum of the voltage fit parameters.
			Assert.Equal(document.StripChartViewer.LeftAxes[0].Labels.Cast<AxisLabel>().Max(l => l.Value), document.DocPrintOptions.VoltageFitParams.Max);

			// The custom label editor leaves the analysis labels to the chart, which keeps them once.
			_program.Answer(dialog => dialog.DialogResult = DialogResult.OK);
			_program.Ui(() => MainForm.OnVoltageCustomLabels());
			Assert.Equal(released, Labels(document, LabelType.Special));
		}

		/// <summary>
		/// Walks the session wizard's pages with the given choices on each page and finishes it.
		/// </summary>
		private void AnswerWizard(Action<SessionWizardPage[], Button> choose)
		{
			_program.Answer(dialog =>
			{
				// The callback gets the wizard's page array and its Next button, so it can fill
				// each page and move on.
				choose(ProgramFixture.Field<SessionWizardPage[]>(dialog, "_pages"), ProgramFixture.Field<Button>(dialog, "btnNext"));
				// Finish is expected to be enabled only after the choices are made.
				Assert.True(ProgramFixture.Field<Button>(dialog, "btnFinish").Enabled);
				ProgramFixture.Field<Button>(dialog, "btnFinish").PerformClick();
			});
			_program.Ui(() => MainForm.OnShowSessionWizard());
		}

		[Fact]
		public void WizardSetsUpANewVoltageGenerationTest()
		{
			_program.Ui(() => MainForm.OnNewSessionDocument());
			DocumentHolder document = MainForm.CurrentDocument;
			AnswerWizard((pages, next) =>
			{
				// The index is cast from DocumentType, so the combo's items follow the enum's
				// order.
				ProgramFixture.Field<ComboBox>(pages[0], "cmbTestType").SelectedIndex = (int)DocumentType.VoltageGen;
				next.PerformClick();
				ProgramFixture.Field<NumericUpDown>(pages[1], "nudAnticipatedSteps").Value = 12;
				next.PerformClick();
				ProgramFixture.Field<TextBox>(pages[3], "txbTechnician").Text = "Bea";
				ProgramFixture.Field<TextBox>(pages[3], "txbMaterialDescription").Text = "Nylon carpet";
				next.PerformClick();
				ProgramFixture.Field<TextBox>(pages[4], "txbCity").Text = "Springfield";
				ProgramFixture.Field<ComboBox>(pages[4], "cmbState").SelectedItem = "IL";
			});
			Assert.Same(document, MainForm.CurrentDocument);
			Assert.Equal(DocumentType.VoltageGen, document.Type);
			Assert.Equal(new object[] { (short)12, "Bea", "Nylon carpet", "Springfield", "IL" },
				new object[] { document.StepCycles, document.Technician, document.MaterialDescription, document.City, document.State });
			// The initial voltage of the config and zero.
			Assert.Equal(new[] { "0:-1000", "0:0", "0:1000" }, Labels(document, LabelType.Static));
		}

		[Fact]
		public void DecayWizardWantsAPairAndLabelsOnlyADocumentToRecord()
		{
			_program.Ui(() => MainForm.OnNewSessionDocument());
			DocumentHolder document = MainForm.CurrentDocument;
			bool[] nextEnabled = null;
			AnswerWizard((pages, next) =>
			{
				ProgramFixture.Field<ComboBox>(pages[0], "cmbTestType").SelectedIndex = (int)DocumentType.Decay;
				next.PerformClick();
				// Next is read before and after a standard value is chosen on page 2. The expected
				// pair shows that Next stays off until a choice is made.
				bool before = next.Enabled;
				ProgramFixture.Field<ComboBox>(pages[2], "cmbStandardValues").SelectedIndex = 1;
				nextEnabled = new[] { before, next.Enabled };
				next.PerformClick();
				next.PerformClick();
			});
			Assert.Equal(new[] { false, true }, nextEnabled);
			// Standard value 1 gives a reset of 1000 V and a cutoff of 50 V. These are the levels
			// the tracking labels below use, under the same ids as the released decay labels.
			Assert.Equal(new[] { 1000f, 50f }, new[] { document.ResetVoltage, document.CutoffVoltage });
			Assert.Equal(new[] { "0:-1000", "1:-50", "3:1000", "4:50" }, Labels(document, LabelType.Tracking));

			// A document with readings keeps its chart; the test type page starts from its type.
			DocumentHolder decay = ImportDecay();
			DocumentType shown = DocumentType.None;
			AnswerWizard((pages, next) =>
			{
				// The type page is read before any change, so it shows the type the imported
				// document already has.
				shown = (DocumentType)ProgramFixture.Field<ComboBox>(pages[0], "cmbTestType").SelectedIndex;
				next.PerformClick();
				// Custom values on an imported decay leave a 10 V cutoff. A document with readings
				// gets no tracking labels.
				ProgramFixture.Field<CheckBox>(pages[2], "ckbCustom").Checked = true;
				next.PerformClick();
				next.PerformClick();
			});
			Assert.Equal(DocumentType.Decay, shown);
			Assert.Equal(new[] { 1000f, 10f }, new[] { decay.ResetVoltage, decay.CutoffVoltage });
			Assert.Empty(Labels(decay, LabelType.Tracking));
		}
	}
}
