/*
 * Drives the import-from-device dialog against a LoggerDevice. Reading lists the device's stored
 * tests, checking one enables OK, and the chosen test becomes a new edited document whose Meter
 * rows and chart hold its readings.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AlveTra.AutoAnalysis;
using AlveTra.AutoAnalysis.Document;
using Xunit;

namespace AutoAnalysis.Tests
{
	[Collection("Program")]
	public class ImportFromDeviceTests
	{
		private readonly ProgramFixture _program;

		public ImportFromDeviceTests(ProgramFixture program)
		{
			_program = program;
		}

		[Fact]
		public void ReadListsTheStoredTestsAndACheckedOneBecomesADocumentWithItsReadings()
		{
			using (var device = new LoggerDevice())
			{
				DateTime[] listed = null;
				bool okWithNoneChecked = true;
				_program.Answer(dialog =>
				{
					ProgramFixture.Field<Button>(dialog, "btnRead").PerformClick();
					var tests = ProgramFixture.Field<CheckedListBox>(dialog, "clbAvailableTests");
					// List items are parsed back as dates, so their text must be a timestamp
					// DateTime.Parse accepts.
					listed = tests.Items.Cast<object>().Select(item => DateTime.Parse(item.ToString())).ToArray();
					tests.SetItemChecked(1, true);
					tests.SelectedIndex = 1;
					// Unchecking the selected test changes no selection; OK follows the checks.
					tests.SetItemChecked(1, false);
					// The OK button's state is read while nothing is checked, and it must be
					// disabled.
					okWithNoneChecked = ProgramFixture.Field<Button>(dialog, "btnOk").Enabled;
					tests.SetItemChecked(1, true);
					ProgramFixture.Field<Button>(dialog, "btnOk").PerformClick();
				});
				_program.Ui(() => MainForm.OnImportFromDevice());

				Assert.Equal(new[] { new DateTime(2026, 3, 2, 9, 15, 0), new DateTime(2026, 3, 2, 11, 40, 30) }, listed);
				Assert.False(okWithNoneChecked);
				DocumentHolder document = MainForm.CurrentDocument;
				Assert.StartsWith("offloaded-", document.ToString());
				Assert.Equal(DocumentStatus.Edited, document.Status);
				Assert.Equal(new DateTime(2026, 3, 2, 11, 40, 30), document.StartTimeStamp);
				// The second test's two readings, 4 a second: volts, tenths of F, tenths of %RH.
				var rows = document.CaptureDataSet.Tables["Meter"].Rows.Cast<DataRow>()
					.OrderBy(row => (int)row[2]).ThenBy(row => (short)row[1])
					.Select(row => string.Format("{0}:{1}={2}", row[1], row[2], row[3]));
				// Ordering by offset and then channel makes the list independent of row order;
				// offsets 0 and 250 ms match four readings a second.
				Assert.Equal(new[] { "1:0=-50", "2:0=698", "3:0=450", "1:250=-40", "2:250=698", "3:250=450" }, rows);
				Assert.Equal(2, document.StripChartViewer.Charts[0].Count);
				// The device must see its data stream stopped within 5 s of the import.
				Assert.True(device.DataStopped.WaitOne(5000));
			}
		}
	}
}
