/*
 * Runs live capture and replay through MainForm's commands against a LoggerDevice, then checks
 * document states, recorded Meter rows and chart points. Start gives a preview, Record stores
 * readings, Pause toggles with Record, and Stop ends at ProcessingStatus.None with the document
 * Edited; a document that already has data plays instead. Two tests drive PortAmbasador directly,
 * checking the stop handshake and a start that gets no time answer. Waits use LoggerDevice.Until
 * because readings arrive asynchronously.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AlveTra.AutoAnalysis;
using AlveTra.AutoAnalysis.Document;
using AlveTra.Port.IO;
using RaldeNia.Windows.Forms;
using Xunit;

namespace AutoAnalysis.Tests
{
	[Collection("Program")]
	public class LiveDataTests
	{
		private readonly ProgramFixture _program;

		public LiveDataTests(ProgramFixture program)
		{
			_program = program;
		}

		private DocumentHolder NewDocument()
		{
			_program.Ui(() => MainForm.OnNewSessionDocument());
			return MainForm.CurrentDocument;
		}

		/// <summary>
		/// Joins the texts of the control's direct children, read through _program.Ui.
		/// </summary>
		private string Texts(Control control)
		{
			return _program.Ui(() => string.Join("|", control.Controls.Cast<Control>().Select(c => c.Text)));
		}

		[Fact]
		public void PreviewRecordPauseAndStopLeaveAnEditedDocumentWithTheRecordedReadings()
		{
			using (var device = new LoggerDevice())
			{
				DocumentHolder document = NewDocument();
				DateTime started = DateTime.Now;
				_program.Ui(() => MainForm.OnStartData());
				// Preview draws on chart 5 before anything is recorded, so the test waits for a
				// few points there.
				LoggerDevice.Until(() => document.StripChartViewer.Charts[5].Count > 2);
				Assert.Equal(ProcessingStatus.Preview, document.ProcessingStatus);
				// In preview, Record is offered and Start is not.
				Assert.True(_program.Ui(() => MainForm.Record && MainForm.ChartControlDialog.RecordButton.Enabled && !MainForm.Start));

				_program.Ui(() => MainForm.OnRecordData());
				DataTable meter = document.CaptureDataSet.Tables["Meter"];
				LoggerDevice.Until(() => meter.Rows.Count >= 30);
				// The box and the window show the readings: 250 V, 25.0 C, 45.5 %RH.
				foreach (Control measures in new Control[] { MainForm.CurrentMeasures, MainForm.CurrentMeasuresDialog.CurrentMeasures })
					LoggerDevice.Until(() => new[] { "250.00", "77.0°F", "25.0°C", "45.50%" }.All(Texts(measures).Contains));

				_program.Ui(() => MainForm.OnPauseData());
				// A second pause resumes recording instead of staying paused.
				Assert.Equal(ProcessingStatus.Pause, document.ProcessingStatus);
				_program.Ui(() => MainForm.OnPauseData());
				Assert.Equal(ProcessingStatus.Record, document.ProcessingStatus);
				_program.Ui(() => MainForm.OnStopData());
				LoggerDevice.Until(() => document.ProcessingStatus == ProcessingStatus.None);

				Assert.Equal(DocumentStatus.Edited, document.Status);
				var values = meter.Rows.Cast<DataRow>().GroupBy(row => (short)row[1], row => (int)row[3]);
				// Each channel holds one distinct value: 250 V, 770 tenths of °F and 455 tenths of
				// %RH, the readings shown above.
				Assert.Equal(new[] { "1:250", "2:770", "3:455" }, values.Select(g => g.Key + ":" + string.Join(",", g.Distinct())).OrderBy(s => s));
				// Every three Meter rows make one point on the voltage chart.
				Assert.Equal(meter.Rows.Count / 3, document.StripChartViewer.Charts[0].Count);
				// Offsets run from 0 at the first recorded reading, one interval (50 ms at 20/s) apart;
				// the document keeps the device's time at the start.
				int[] offsets = meter.Rows.Cast<DataRow>().Where(row => (short)row[1] == 1).Select(row => (int)row[2]).ToArray();
				Assert.Equal(Enumerable.Range(0, offsets.Length).Select(i => i * 50), offsets);
				// The start time may be up to 2 s before the test's own clock reading.
				Assert.InRange(document.StartTimeStamp, started.AddSeconds(-2), DateTime.Now);
				Assert.True(device.DataStopped.WaitOne(5000));
			}
		}

		[Fact]
		public void StopBeforeAFullBatchKeepsTheReadingsRecordedSoFar()
		{
			using (var device = new LoggerDevice())
			{
				// Two readings a second: the stop comes before a batch of ten readings is stored.
				Assert.True(PortAmbasador.Instance.SetSamplingRate(2));
				DocumentHolder document = NewDocument();
				_program.Ui(() => MainForm.OnStartData());
				LoggerDevice.Until(() => document.StripChartViewer.Charts[5].Count > 0);
				_program.Ui(() => MainForm.OnRecordData());
				// The stop is sent only after recording has reached the voltage chart.
				LoggerDevice.Until(() => document.StripChartViewer.Charts[0].Count > 0);
				_program.Ui(() => MainForm.OnStopData());
				LoggerDevice.Until(() => document.ProcessingStatus == ProcessingStatus.None);

				Assert.Equal(DocumentStatus.Edited, document.Status);
				Assert.NotEmpty(document.CaptureDataSet.Tables["Meter"].Rows);
				Assert.True(device.DataStopped.WaitOne(5000));
			}
		}

		[Fact]
		public void ReplayOfARecordedDocumentPausesAndStopsWithAllItsReadingsDrawn()
		{
			var data = new DataSet();
			MainForm.Logger.FillSchema(data, SchemaType.Source);
			int test = MainForm.Logger.AddTest(data, 0);
			for (int i = 0; i < 60; i++)
				data.Tables["Meter"].Rows.Add(test, (short)1, i * 100, i);
			MethodInfo insert = typeof(MainForm).GetMethod("InsertSessionDocument", BindingFlags.NonPublic | BindingFlags.Instance);
			int number = 0;
			// InsertSessionDocument is private, so it is invoked by reflection.
			_program.Ui(() => insert.Invoke(MainForm.Form, new object[] { new DocumentHolder(data, ref number) }));
			DocumentHolder document = MainForm.CurrentDocument;
			ChartPoints voltage = document.StripChartViewer.Charts[0];

			_program.Ui(() => MainForm.OnStartData());
			Assert.Equal(ProcessingStatus.Play, document.ProcessingStatus);
			LoggerDevice.Until(() => voltage.Count > 0);
			_program.Ui(() => MainForm.OnPauseData());
			Assert.Equal(ProcessingStatus.Pause, document.ProcessingStatus);
			Thread.Sleep(300);
			// Two counts taken 300 ms apart must agree while paused, with fewer than all 60 points
			// drawn.
			int drawn = voltage.Count;
			Thread.Sleep(300);
			Assert.Equal(drawn, voltage.Count);
			Assert.True(drawn < 60);

			_program.Ui(() => MainForm.OnStopData());
			LoggerDevice.Until(() => document.ProcessingStatus == ProcessingStatus.None);
			// Stop draws the rest, so all 60 points end up on the chart.
			Assert.Equal(60, voltage.Count);
			Assert.Equal(DocumentStatus.Edited, document.Status);
		}

		[Fact]
		public void StopWhileStreamingEndsTheStreamAndItsAnswerIsReadAsOk()
		{
			using (var device = new LoggerDevice())
			{
				PortAmbasador port = PortAmbasador.Instance;
				var log = new StringWriter();
				var listener = new TextWriterTraceListener(log);
				// The trace level is raised to Information and restored in finally, together with
				// removing the listener, so later tests see the old setup.
				SourceLevels level = port.Trace.Switch.Level;
				port.Trace.Switch.Level = SourceLevels.Information;
				port.Trace.Listeners.Add(listener);
				try
				{
					// One reading a second: STOP is sent right after one, while the next is due.
					Assert.True(port.SetSamplingRate(1));
					Assert.True(port.StartCapture());
					Assert.Equal(1, port.GetHeader().ReadsPerSecond);
					LoggerDevice.Until(() => port.GetSample() != null);
					port.StopCapture();
				}
				finally
				{
					port.Trace.Listeners.Remove(listener);
					port.Trace.Switch.Level = level;
				}
				Assert.Contains("Stop capture succeeded.", log.ToString());
				// The device reports that STOP came after one reading and was answered OK.
				Assert.True(device.Printed("STOP after 1 readings -> OK"));
				Assert.True(device.DataStopped.WaitOne(5000));
			}
		}

		[Fact]
		public void StartWithADeviceThatDoesNotTellItsTimeLeavesTheDocumentIdle()
		{
			// With these arguments the device gives no answer to the command shown as 0x0A. Start
			// then fails before START is sent, leaving the document idle and Incomplete with Start
			// still enabled.
			using (var device = new LoggerDevice("-q 0a"))
			{
				DocumentHolder document = NewDocument();
				_program.Ui(() => MainForm.OnStartData());

				Assert.Equal(ProcessingStatus.None, document.ProcessingStatus);
				Assert.Equal(DocumentStatus.Incomplete, document.Status);
				Assert.True(MainForm.Start);
				Assert.True(device.Printed("0x0A -> no answer"));
				Assert.False(device.Printed("START"));
			}
		}
	}
}
