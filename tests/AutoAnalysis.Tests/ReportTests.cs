/*
 * Drives the running program through its menus and dialogs to check the report view, the choice of
 * report, print options, printing, report export, appearance schemes and remarks. Each test builds
 * a dataset with the program's own adapter schema, writes it as XML and imports it through File >
 * Import, which makes it the current document. Menu clicks and control changes go to the UI thread
 * through the shared ProgramFixture. Answers for the modal dialogs a step opens must be queued
 * before the click that opens them, in the order the dialogs appear. Private fields and properties
 * are reached by reflection under the names the forms use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlveTra.AutoAnalysis;
using AlveTra.AutoAnalysis.Document;
using AlveTra.AutoAnalysis.Properties;
using RaldeNia.Windows.Forms;
using Xunit;

namespace AutoAnalysis.Tests
{
	/// <summary>
	/// Report view, choosing a report, print options, print and export report, appearance options
	/// and remarks, on released documents imported from XML.
	/// </summary>
	[Collection("Program")]
	public class ReportTests
	{
		/// <summary>
		/// Reflection flags for the private instance members read from report objects and from
		/// MainForm's toolbar handler.
		/// </summary>
		private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
		private readonly ProgramFixture _program;

		/// <summary>
		/// xUnit hands in the one ProgramFixture of the Program collection, so these tests share
		/// the same running program and its open documents.
		/// </summary>
		public ReportTests(ProgramFixture program)
		{
			_program = program;
		}

		/// <summary>
		/// Imports, through File > Import, an XML export of a test of that type whose voltage
		/// readings swing between -900 and 900 V; released unless another status is given.
		/// </summary>
		private DocumentHolder ImportReleased(DocumentType type, DocumentStatus status = DocumentStatus.Processed)
		{
			// The empty dataset takes the schema of the program's adapter and one new test row
			// from AddTest, so the written XML has the tables and columns the adapter lays out.
			var dataSet = new DataSet();
			MainForm.Logger.FillSchema(dataSet, SchemaType.Source);
			MainForm.Logger.AddTest(dataSet);
			DataRow header = dataSet.Tables["TestHeader"].Rows[0];
			// Status decides whether the report view is offered; the Edited case is used to see
			// the menu disabled.
			header["Status"] = (short)status;
			header["TestType"] = (short)type;
			header["ResetVoltage"] = 600f;
			header["CutoffVoltage"] = 200f;
			header["MaterialDescription"] = "PVC floor";
			// Select returns the MeterHeader rows with MeterType 1, the voltage meter; indexing
			// [0] throws if AddTest made none.
			DataRow voltage = dataSet.Tables["MeterHeader"].Select("MeterType = 1")[0];
			voltage["LowAverage"] = -850f;
			voltage["LowDeviation"] = 20f;
			voltage["HighAverage"] = 860f;
			voltage["HighDeviation"] = 15f;
			for (int i = 0; i < 200; i++)
			{
				// Readings are 100 ms apart and voltage follows 900 sin(i/8); one period is 2π × 8
				// ≈ 50 steps, so the 200 readings cover about four swings between -900 and 900,
				// while temperature stays at 700.
				dataSet.Tables["Meter"].Rows.Add(header[0], (short)1, i * 100, (int)(900 * Math.Sin(i / 8.0)));
				dataSet.Tables["Meter"].Rows.Add(header[0], (short)2, i * 100, 700);
			}
			string fileName = _program.TempFile(".xml");
			// IgnoreSchema writes the rows without an inline schema.
			dataSet.WriteXml(fileName, XmlWriteMode.IgnoreSchema);

			// Filter index 2 is the XML filter, as in ProgramFixture.ImportXml; the answer is
			// queued before the import call so the fixture's timer finds it when the dialog opens.
			_program.AnswerFileDialog(fileName, 2);
			_program.Ui(() => MainForm.OnImportSessionDocument());
			DocumentHolder document = MainForm.CurrentDocument;
			// On failure the message lists every dialog text collected so far, so an error box
			// raised by the import shows up there.
			Assert.True(document != null && document.Type == type, string.Join("\n", _program.Dialogs));
			return document;
		}

		/// <summary>
		/// The list sits in the report controller inside controllerHolder, both private fields, so
		/// it takes two reflection steps; tests read and set it inside Ui calls, on the UI thread
		/// that owns it.
		/// </summary>
		private ListBox ReportList
		{
			get
			{
				var holder = ProgramFixture.Field<Control>(_program.Form, "controllerHolder");
				return ProgramFixture.Field<ListBox>(ProgramFixture.Field<Control>(holder, "_reportController"), "lsbReports");
			}
		}

		/// <summary>
		/// Ui waits for the menu handler to finish, so any modal dialog it opened has already been
		/// answered or cancelled when this returns.
		/// </summary>
		private void ClickMenu(string name)
		{
			_program.Ui(() => ProgramFixture.Field<MenuItem>(_program.Form, name).PerformClick());
		}

		/// <summary>The report the document's viewer shows: its layout name and the data bound to it.</summary>
		private static Tuple<string, DataSet> Shown(DocumentHolder document)
		{
			// A null ReportSource yields a pair of nulls instead of throwing.
			Control viewer = ProgramFixture.Field<Control>(document.ReportViewer, "crystalReportViewer");
			object report = viewer.GetType().GetProperty("ReportSource").GetValue(viewer);
			if (report == null)
				return Tuple.Create<string, DataSet>(null, null);
			Type type = report.GetType();
			// LayoutName and Data are private instance properties of the report object, hence the
			// Private flags.
			return Tuple.Create((string)type.GetProperty("LayoutName", Private).GetValue(report),
				(DataSet)type.GetProperty("Data", Private).GetValue(report));
		}

		/// <summary>
		/// Chart images sit in columns ChartImage1, ChartImage2 and so on of the first TestHeader
		/// row; the as cast gives null when the cell holds no byte array, such as DBNull.
		/// </summary>
		private static byte[] Image(DataSet data, int number)
		{
			return data.Tables["TestHeader"].Rows[0]["ChartImage" + number] as byte[];
		}

		[Fact]
		public void ReportViewShowsTheChosenReportWithItsChartImages()
		{
			DocumentHolder document = ImportReleased(DocumentType.VoltageGen);
			ClickMenu("mitReportView");
			Assert.Equal(ViewerType.ReportView, document.ViewType);
			// A VoltageGen document lists six reports, the six layouts given for it in
			// EachTypeListsTheReportsItsViewerDraws.
			Assert.Equal(6, _program.Ui(() => ReportList.Items.Count));

			// The user picks the second report in the side panel.
			_program.Ui(() => ReportList.SelectedIndex = 1);
			Tuple<string, DataSet> shown = Shown(document);
			Assert.Equal("ChargeGenerationAnalysisAbs", shown.Item1);
			// The chosen report's data carries five chart images, and each must decode as a bitmap
			// wider than 300 and taller than 100 pixels.
			for (int i = 1; i <= 5; i++)
				using (var image = new Bitmap(new MemoryStream(Image(shown.Item2, i))))
					Assert.True(image.Width > 300 && image.Height > 100);
			// The images go into the report's dataset only; the document's own DataSet keeps
			// ChartImage1 empty.
			Assert.Null(Image(document.DataSet, 1));

			// The toolbar's toggle goes back to the strip chart and again to the same report.
			var toolBar = ProgramFixture.Field<ToolBar>(_program.Form, "toolBar");
			var toggle = ProgramFixture.Field<ToolBarButton>(_program.Form, "tbbReportView");
			// The toolbar handler is private, so it is invoked by reflection with the toggle
			// button, and Pushed is set first because no real click toggles the button.
			MethodInfo click = typeof(MainForm).GetMethod("toolBar_ButtonClick", Private);
			foreach (bool pushed in new[] { false, true })
				_program.Ui(() =>
				{
					toggle.Pushed = pushed;
					click.Invoke(_program.Form, new object[] { toolBar, new ToolBarButtonClickEventArgs(toggle) });
				});
			Assert.Equal(ViewerType.ReportView, document.ViewType);
			Assert.Equal(1, _program.Ui(() => ReportList.SelectedIndex));
			Assert.Equal("ChargeGenerationAnalysisAbs", Shown(document).Item1);
		}

		[Fact]
		public void EachTypeListsTheReportsItsViewerDraws()
		{
			// Layout names in list order for each type; Decay repeats Decay and DecayAnalysis, so
			// the check is made at every index rather than on distinct names.
			var layouts = new Dictionary<DocumentType, string[]>
			{
				{ DocumentType.VoltageGen, new[] { "ChargeGeneration", "ChargeGenerationAnalysisAbs", "ChargeGenerationAnalysis",
					"VoltageGeneration", "VoltageGenerationAnalysisAbs", "VoltageGenerationAnalysis" } },
				{ DocumentType.Decay, new[] { "Decay", "DecayAnalysis", "Decay", "DecayAnalysis" } },
				{ DocumentType.General, new[] { "Generic", "GenericSummary" } },
			};
			// Each pass imports a new document of that type, which becomes current, and opens its
			// report view, so the list count must match that type's layouts.
			foreach (var type in layouts)
			{
				DocumentHolder document = ImportReleased(type.Key);
				ClickMenu("mitReportView");
				Assert.Equal(type.Value.Length, _program.Ui(() => ReportList.Items.Count));
				for (int i = 0; i < type.Value.Length; i++)
				{
					// The for variable i is shared by all passes, but Ui runs the lambda and waits
					// before i changes, so it reads the current index.
					_program.Ui(() => ReportList.SelectedIndex = i);
					Tuple<string, DataSet> shown = Shown(document);
					Assert.Equal(type.Value[i], shown.Item1);
					Assert.NotNull(Image(shown.Item2, 1));
				}
			}

			// A document not yet released has no report view.
			ImportReleased(DocumentType.General, DocumentStatus.Edited);
			// With Edited status mitReportView stays disabled; Enabled is read on the UI thread.
			Assert.False(_program.Ui(() => ProgramFixture.Field<MenuItem>(_program.Form, "mitReportView").Enabled));
		}

		/// <summary>
		/// Sets the Text of a private control found by its field name, as typing into it would.
		/// </summary>
		private static void Set(Form form, string name, string text)
		{
			ProgramFixture.Field<Control>(form, name).Text = text;
		}

		/// <summary>
		/// Checked is set by reflection, so the field can be a radio button, a check box or any
		/// control with a Checked property; only true is ever set.
		/// </summary>
		private static void Check(Form form, string name)
		{
			object control = ProgramFixture.Field<object>(form, name);
			control.GetType().GetProperty("Checked").SetValue(control, true);
		}

		/// <summary>Opens File > Print options and holds the dialog open; the call ends when it closes.</summary>
		private Form HoldPrintOptions(out IAsyncResult call)
		{
			// Hold queues an answer that stores the dialog in Held instead of closing it;
			// BeginInvoke returns at once because OnPrintOptions blocks on the modal dialog until
			// it closes.
			_program.Hold();
			call = _program.Form.BeginInvoke(new Action(MainForm.OnPrintOptions));
			// Polls every 100 ms for up to 100 tries, about ten seconds, for the fixture's timer
			// to hand over the dialog; if it never shows, the caller gets null.
			for (int wait = 0; wait < 100 && _program.Held == null; wait++)
				System.Threading.Thread.Sleep(100);
			return _program.Held;
		}

		[Fact]
		public void PrintOptionsRedrawThenPrintAndExportSaveThePage()
		{
			DocumentHolder document = ImportReleased(DocumentType.General);
			ClickMenu("mitReportView");
			_program.Ui(() => ReportList.SelectedIndex = 0);
			// The first chart image before any option change, compared with the one after the
			// redraw.
			byte[] before = Image(Shown(document).Item2, 1);

			// OK: a voltage range and the standard scheme; the report is drawn again.
			_program.Answer(options =>
			{
				Check(options, "rdbVoltageRange");
				Set(options, "txbVoltageFrom", "-2000");
				Set(options, "txbVoltageTo", "2000");
				Check(options, "chbPrintMaxRefLines");
				ProgramFixture.Field<ComboBox>(options, "cmbPrintAppearanceScheme").SelectedIndex = 0;
				ProgramFixture.Field<Button>(options, "btnOk").PerformClick();
			});
			ClickMenu("mitPrintOptions");
			PrintOptions printOptions = document.DocPrintOptions;
			// Choosing the voltage range makes the fit Custom, with Min and Max taken from the two
			// text boxes.
			Assert.Equal(FitOption.Custom, printOptions.VoltageFitParams.FitOption);
			Assert.Equal(new[] { -2000f, 2000f }, new[] { printOptions.VoltageFitParams.Min, printOptions.VoltageFitParams.Max });
			Assert.True(printOptions.PrintMaxRefLines);
			Assert.Equal(0, printOptions.PrintAppearanceScheme);
			// The report is drawn again with the new options, so the chart bytes differ from the
			// earlier image.
			Assert.NotEqual(before, Image(Shown(document).Item2, 1));

			// Print: no printer here, so the page is saved instead.
			string page = _program.TempFile(".png");
			// Three answers in the order the dialogs open: Print in the options dialog, Yes to the
			// message that follows, then the save dialog with filter 1 and the page's file name.
			_program.Answer(options => ProgramFixture.Field<Button>(options, "btnPrint").PerformClick());
			_program.Answer(dialog => dialog.DialogResult = DialogResult.Yes);
			_program.AnswerFileDialog(page, 1);
			ClickMenu("mitPrintOptions");
			// Dialogs keeps every dialog in opening order, and the save dialog came after the
			// message, which puts the message second from last.
			Assert.Contains("No printer", _program.Dialogs[_program.Dialogs.Count - 2]);
			// The general test's report is a landscape page.
			using (var image = new Bitmap(page))
				Assert.True(image.Width > image.Height);

			// Export report, as the menu says, to RTF: the page as a picture.
			string rtf = _program.TempFile(".rtf");
			// Filter 3 of the export dialog is used for the RTF file.
			_program.AnswerFileDialog(rtf, 3);
			ClickMenu("mitExportReport");
			string text = File.ReadAllText(rtf);
			Assert.StartsWith(@"{\rtf1", text);
			// After the first line the RTF holds the picture as hexadecimal digits up to the
			// closing braces, so this keeps what follows the first newline and strips the trailing
			// braces.
			string hex = text.Substring(text.IndexOf('\n') + 1).TrimEnd('}');
			// Each pair of hex digits becomes one byte, so 4A gives 74; hex.Length / 2 drops an
			// odd final digit.
			byte[] png = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
			using (var image = new Bitmap(new MemoryStream(png)))
				Assert.True(image.Width > image.Height);
		}

		[Fact]
		public void PrintOptionsRefuseBadRangesAndStoreCelsiusAsFahrenheit()
		{
			DocumentHolder document = ImportReleased(DocumentType.Decay);
			ClickMenu("mitReportView");
			_program.Answer(options =>
			{
				Check(options, "_optCelcius");
				Set(options, "txbTemperatureFrom", "20");
				Set(options, "txbTemperatureTo", "30");
				ProgramFixture.Field<Button>(options, "btnOk").PerformClick();
			});
			ClickMenu("mitPrintOptions");
			// Typed in Celsius, stored in Fahrenheit.
			Assert.Equal(new[] { 68f, 86f }, new[] { document.DocPrintOptions.TemperatureFitParams.Min, document.DocPrintOptions.TemperatureFitParams.Max });
			// Sets the print options unit back to F so the Celsius choice made above does not
			// carry into later steps and tests.
			_program.Ui(() => MainForm.Settings.PrintOptionsTemeratureUnit = 'F');

			// A copy of the options as they stand, since none of the mistakes below may change
			// them.
			PrintOptions before = new PrintOptions();
			before.CopyFrom(document.DocPrintOptions);
			// Each row names a control to check, then two text boxes with the values typed into
			// them, which the dialog must refuse.
			var mistakes = new[]
			{
				new[] { "rdbVoltageRange", "txbVoltageFrom", "500", "txbVoltageTo", "-500" },
				new[] { "rdbTimeRange", "txbTimeFrom", "0", "txbTimeTo", "1000" },
				new[] { "chbPrintMinRefLines", "txbHumidityFrom", "ten", "txbHumidityTo", "70" },
			};
			// The dialog the program reuses is held open while each mistake is made.
			try
			{
				foreach (string[] mistake in mistakes)
				{
					IAsyncResult call;
					Form options = HoldPrintOptions(out call);
					// Counted before OK so the test can check that exactly one new dialog, the
					// error message, appeared.
					int dialogs = _program.Dialogs.Count;
					_program.Ui(() =>
					{
						Check(options, mistake[0]);
						Set(options, mistake[1], mistake[2]);
						Set(options, mistake[3], mistake[4]);
						// The error box OK opens is modal and has no queued answer, so the
						// fixture's timer records and cancels it before Ui returns.
						ProgramFixture.Field<Button>(options, "btnOk").PerformClick();
					});
					Assert.Equal(dialogs + 1, _program.Dialogs.Count);
					Assert.Contains("Invalid parameters", _program.Dialogs.Last());
					Assert.True(_program.Ui(() => options.Visible));
					// Cancel closes the held dialog, which lets OnPrintOptions return and
					// completes the call waited on next.
					_program.Ui(() => ProgramFixture.Field<Button>(options, "btnCancel").PerformClick());
					Assert.True(call.AsyncWaitHandle.WaitOne(10000));
				}
			}
			finally
			{
				// Held is cleared even when an assert fails, so the fixture's timer does not go on
				// skipping that form.
				_program.Held = null;
			}
			// The three refused ranges must not have reached the document's options.
			Assert.Equal(before.VoltageFitParams, document.DocPrintOptions.VoltageFitParams);
			Assert.Equal(before.TimeFitParams, document.DocPrintOptions.TimeFitParams);
			Assert.Equal(before.HumidityFitParams, document.DocPrintOptions.HumidityFitParams);
		}

		[Fact]
		public void AppearanceSchemeRecolorsTheChartAndRemarksReachTheReport()
		{
			DocumentHolder document = ImportReleased(DocumentType.General);
			// Picks the Standard scheme by its item text and returns OK without pressing a button.
			_program.Answer(dialog =>
			{
				ProgramFixture.Field<ComboBox>(dialog, "cmbAppearanceScheme").SelectedItem = "Standard";
				dialog.DialogResult = DialogResult.OK;
			});
			ClickMenu("mitAppearanceOptions");
			// Under Standard the voltage meter's capture line, AppearanceSettings[1], and the
			// capture-voltage chart are both blue.
			Assert.Equal(Color.Blue, ((MeterProperties)document.StripChartViewer.AppearanceSettings[1]).CaptureLineColor);
			Assert.Equal(Color.Blue, document.StripChartViewer.Charts[(int)DataIndex.CaptureVoltage].LineColor);

			// Opened again, the editor knows the scheme the chart now wears.
			int scheme = -2;
			_program.Answer(dialog =>
			{
				scheme = ProgramFixture.Field<ComboBox>(dialog, "cmbAppearanceScheme").SelectedIndex;
				dialog.DialogResult = DialogResult.Cancel;
			});
			ClickMenu("mitAppearanceOptions");
			Assert.Equal(0, scheme);

			// A background of no scheme chosen in its row with OK; opened again, the selected row
			// shows the document's value, not the text it showed at the close (Mono's grid kept it).
			_program.Answer(dialog =>
			{
				var grid = ProgramFixture.Field<PropertyGrid>(dialog, "propertyGrid");
				GridItem root = grid.SelectedGridItem;
				// The grid starts with some item selected; walking up to the root, then down
				// through the categories, finds BackgroundColor.
				while (root.Parent != null)
					root = root.Parent;
				// Single throws if no entry, or more than one, has that label.
				grid.SelectedGridItem = root.GridItems.Cast<GridItem>().SelectMany(c => c.GridItems.Cast<GridItem>()).Single(i => i.Label == "BackgroundColor");
				// Setting through the descriptor changes the selected object as an edit in the
				// grid would.
				grid.SelectedGridItem.PropertyDescriptor.SetValue(grid.SelectedObject, Color.Khaki);
				dialog.DialogResult = DialogResult.OK;
			});
			ClickMenu("mitAppearanceOptions");
			// The Khaki background lands in the global properties, AppearanceSettings[0].
			Assert.Equal(Color.Khaki, ((GlobalProperties)document.StripChartViewer.AppearanceSettings[0]).BackgroundColor);
			string[] row = null;
			_program.Answer(dialog =>
			{
				var grid = ProgramFixture.Field<PropertyGrid>(dialog, "propertyGrid");
				GridItem item = grid.SelectedGridItem;
				// Pairs the selected item's value, converted to text, with the grid's one edit
				// box; Single fails if the grid shows no TextBox or more than one.
				row = new[] { item.PropertyDescriptor.Converter.ConvertToString(item.Value), ProgramFixture.Descendants(grid).OfType<TextBox>().Single().Text };
				dialog.DialogResult = DialogResult.Cancel;
			});
			ClickMenu("mitAppearanceOptions");
			Assert.Equal(row[0], row[1]);

			ClickMenu("mitReportView");
			// A report is chosen first so the remarks can be checked in the data it shows.
			_program.Ui(() => ReportList.SelectedIndex = 1);
			_program.Answer(dialog =>
			{
				ProgramFixture.Field<TextBox>(dialog, "txbRemarks").Text = "Conditioned 24 h";
				dialog.DialogResult = DialogResult.OK;
			});
			ClickMenu("mitRemarks");
			Assert.Equal("Conditioned 24 h", document.Remarks);
			// OK stores the remarks on the document and in the TestHeader row of the shown
			// report's data.
			Assert.Equal("Conditioned 24 h", Shown(document).Item2.Tables["TestHeader"].Rows[0]["Remarks"]);

			_program.Answer(dialog =>
			{
				ProgramFixture.Field<TextBox>(dialog, "txbRemarks").Text = "dropped";
				dialog.DialogResult = DialogResult.Cancel;
			});
			ClickMenu("mitRemarks");
			// Cancel throws away the typed text and the earlier remarks remain.
			Assert.Equal("Conditioned 24 h", document.Remarks);
		}
	}
}
