/*
 * Exercises the document life cycle through MainForm's static commands: XML import and export,
 * save-as and reopen, the close and exit prompts, Excel export and the Excel range import.
 * Documents come from an XML export generated by the fixture. Commands run through _program.Ui,
 * and their dialogs are answered beforehand with Answer or AnswerFileDialog. Rows reduces the
 * Meter table to sorted strings, so two documents compare equal whatever their row order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlveTra.AutoAnalysis;
using AlveTra.AutoAnalysis.Document;
using RaldeNia.Windows.Forms;
using Xunit;

namespace AutoAnalysis.Tests
{
	[Collection("Program")]
	public class DocumentTests
	{
		private readonly ProgramFixture _program;

		public DocumentTests(ProgramFixture program)
		{
			_program = program;
		}

		private static string[] Rows(DocumentHolder document)
		{
			// The first column is left out and the rows are sorted, so only the remaining values
			// are compared, not row order.
			return document.DataSet.Tables["Meter"].Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray.Skip(1))).OrderBy(r => r).ToArray();
		}

		private string MakeXmlExport()
		{
			// Builds a general-type export from 50 and a sine of the index; once imported it
			// yields the 150 Meter rows asserted below.
			return _program.MakeXmlExport(DocumentType.General, 50, i => (int)(1000 * Math.Sin(i / 4.0)));
		}

		[Fact]
		public void XmlImportAndExportCarryTheReadings()
		{
			DocumentHolder imported = _program.ImportXml(MakeXmlExport());
			Assert.Equal(150, imported.DataSet.Tables["Meter"].Rows.Count);

			string exported = _program.TempFile(".xml");
			// Answers the save dialog with this path and choice 2, which gives a file ImportXml
			// can read back; the Excel test uses 1.
			_program.AnswerFileDialog(exported, 2);
			_program.Ui(() => MainForm.OnExportSessionDocument());
			DocumentHolder again = _program.ImportXml(exported);
			Assert.Equal(Rows(imported), Rows(again));
		}

		[Fact]
		public void SaveAndOpenKeepEveryField()
		{
			DocumentHolder document = _program.ImportXml(MakeXmlExport());
			_program.Ui(() =>
			{
				document.Remarks = "remarks";
				document.MaterialDescription = "material";
				document.Technician = "tech";
				document.Affiliation = "lab";
				document.Address = "1 Road";
				document.City = "Town";
				document.State = "CA";
				document.Province = "Province";
				document.ZipCode = "12345";
				document.Country = "Land";
				document.AreaInfo = "area";
				document.Type = DocumentType.Decay;
				document.ResetVoltage = 1000;
				document.CutoffVoltage = 100;
				document.SetVValue(2, 1.5f);
				document.SetTValue(2, 2.5f);
				document.SetHValue(2, 3.5f);
				document.DocPrintOptions.VoltageFitParams = new FitParams(FitOption.Range, -50, 50, 3, 4);
				document.DocPrintOptions.PrintMaxRefLines = true;
			});
			string fileName = _program.TempFile(".aad");
			_program.AnswerFileDialog(fileName);
			Assert.True(_program.Ui(() => MainForm.OnSaveAsSessionDocument()));
			// Saving under a new name clears Modified, so the close that follows asks nothing and
			// the document leaves the open list.
			Assert.False(document.Modified);
			_program.Ui(() => MainForm.OnCloseSessionDocument());
			Assert.DoesNotContain(document, _program.Documents.Cast<DocumentHolder>());

			_program.Ui(() => MainForm.OnOpenSessionDocument(fileName));
			DocumentHolder opened = MainForm.CurrentDocument;
			Assert.Equal(fileName, opened.FileName);
			foreach (string field in new[] { "Remarks", "MaterialDescription", "Technician", "Affiliation", "Address", "City",
				"State", "Province", "ZipCode", "Country", "AreaInfo", "Type", "Status", "ResetVoltage", "CutoffVoltage", "StartTimeStamp" })
			{
				// Non-public flags are included so that properties that are not public are
				// compared too. Values are read from the saved object, which is still held after
				// the close.
				PropertyInfo property = typeof(DocumentHolder).GetProperty(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
				Assert.Equal(property.GetValue(document), property.GetValue(opened));
			}
			Assert.Equal(new[] { 1.5f, 2.5f, 3.5f }, new[] { opened.GetVValue(2), opened.GetTValue(2), opened.GetHValue(2) });
			Assert.Equal(document.DocPrintOptions.VoltageFitParams, opened.DocPrintOptions.VoltageFitParams);
			Assert.True(opened.DocPrintOptions.PrintMaxRefLines);
			Assert.Equal(Rows(document), Rows(opened));
		}

		[Fact]
		public void CloseAsksToSaveAChangedDocumentAndExitRefusesWhilePlaying()
		{
			DocumentHolder document = _program.ImportXml(MakeXmlExport());
			// Cancel on the save prompt keeps the changed document open.
			_program.Answer(dialog => dialog.DialogResult = DialogResult.Cancel);
			_program.Ui(() => MainForm.OnCloseSessionDocument());
			Assert.Contains("Do you want to save", _program.Dialogs.Last());
			Assert.Contains(document, _program.Documents.Cast<DocumentHolder>());

			_program.Ui(() => document.StartData());
			Assert.True(document.IsPlaying());
			// While the document plays, closing the main form is refused with a message.
			_program.Ui(() => _program.Form.Close());
			Assert.Contains("cannot be closed", _program.Dialogs.Last());
			_program.Ui(() => document.StopData());
			// Playback does not end at once, so the test polls for up to 10 s (100 × 100 ms).
			for (int wait = 0; wait < 100 && _program.Ui(() => document.IsPlaying()); wait++)
				System.Threading.Thread.Sleep(100);

			// Exit offers to save every changed document; cancelling it keeps the program open.
			_program.Answer(dialog => dialog.DialogResult = DialogResult.Cancel);
			_program.Ui(() => _program.Form.Close());
			Assert.StartsWith("SaveForm", _program.Dialogs.Last());
			Assert.True(_program.Ui(() => _program.Form.Visible));

			// Answering No on the close prompt discards the changes and removes the document.
			_program.Answer(dialog => dialog.DialogResult = DialogResult.No);
			_program.Ui(() => MainForm.OnCloseSessionDocument());
			Assert.DoesNotContain(document, _program.Documents.Cast<DocumentHolder>());
		}

		[Fact]
		public void ExcelExportWritesTheDocumentsData()
		{
			DocumentHolder document = _program.ImportXml(MakeXmlExport());
			_program.Ui(() => document.Technician = "Excel tester");
			string exported = _program.TempFile(".xls");
			_program.AnswerFileDialog(exported, 1);
			_program.Ui(() => MainForm.OnExportSessionDocument());
			string text = File.ReadAllText(exported);
			Assert.Contains("Excel tester", text);
			// The text holds the technician set just before and a value bounded by tabs.
			Assert.Contains("\t4900\t", text);
		}

		private static void Click(Form form, string button)
		{
			((Button)form.GetType().GetField(button, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).PerformClick();
		}

		/// <summary>
		/// Selects cells of one column in the Excel stand-in's sheet window, as a user drags over them.
		/// </summary>
		private static void SelectCells(int column, int firstRow, int count)
		{
			Form sheet = null;
			// The sheet window appears some time after the import starts, so it is polled for up
			// to 10 s. The grid is then changed through the window's Invoke, on the thread that
			// owns it.
			for (int wait = 0; wait < 100 && sheet == null; wait++, System.Threading.Thread.Sleep(100))
				sheet = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "SheetWindow");
			sheet.Invoke(new Action(() =>
			{
				DataGridView grid = ProgramFixture.Descendants(sheet).OfType<DataGridView>().First();
				grid.ClearSelection();
				for (int row = firstRow; row < firstRow + count; row++)
					grid[column, row].Selected = true;
			}));
		}

		[Fact]
		public void ExcelImportTakesTheSelectedRangesAndChecksThem()
		{
			string book = _program.TempFile(".csv");
			File.WriteAllLines(book, new[] { "Time [ms],Voltage [V]" }.Concat(Enumerable.Range(0, 10).Select(i => (i * 100) + "," + (i * 7 - 20))));
			int count = _program.Documents.Count;
			// Holds the next dialog instead of answering it and starts the import with
			// BeginInvoke. The modal import dialog then runs while this thread waits up to 10 s
			// for it and goes on driving it.
			IAsyncResult OpenImport()
			{
				_program.AnswerFileDialog(book, 1);
				_program.Hold();
				IAsyncResult opening = _program.Form.BeginInvoke(new Action(MainForm.OnImportSessionDocument));
				for (int wait = 0; wait < 100 && _program.Held == null; wait++)
					System.Threading.Thread.Sleep(100);
				return opening;
			}
			OpenImport();
			Form import = _program.Held;

			// Eleven cells from row 0 include the header text, which the time range refuses as non
			// numeric.
			SelectCells(0, 0, 11);
			_program.Ui(() => Click(import, "btnGetTimeRange"));
			Assert.Contains("Non numeric", _program.Dialogs.Last());
			SelectCells(0, 1, 10);
			_program.Ui(() => Click(import, "btnGetTimeRange"));
			// Four voltage cells against ten time cells fail the equal-count check. After that,
			// the voltage range is set to the time column itself and is refused as well.
			SelectCells(1, 1, 4);
			_program.Ui(() => Click(import, "btnGetVoltageRange"));
			_program.Ui(() => Click(import, "btnOk"));
			Assert.Contains("must be equal", _program.Dialogs.Last());
			SelectCells(0, 1, 10);
			_program.Ui(() => Click(import, "btnGetVoltageRange"));
			_program.Ui(() => Click(import, "btnOk"));
			Assert.Contains("cannot be equal", _program.Dialogs.Last());

			// Ranges of matching size from different columns are accepted; the document appears
			// asynchronously, so the document count is polled.
			SelectCells(1, 1, 10);
			_program.Ui(() => Click(import, "btnGetVoltageRange"));
			_program.Ui(() => Click(import, "btnOk"));
			for (int wait = 0; wait < 100 && _program.Documents.Count == count; wait++)
				System.Threading.Thread.Sleep(100);
			// Excel has closed with the dialog and the main window is back.
			Assert.Equal(FormWindowState.Normal, _program.Ui(() => _program.Form.WindowState));
			DocumentHolder document = MainForm.CurrentDocument;
			Assert.Equal(DocumentStatus.Edited, document.Status);
			// Each row reads as 1, then the time, then the voltage, sorted as strings the way Rows
			// sorts them.
			Assert.Equal(Enumerable.Range(0, 10).Select(i => "1," + (i * 100) + "," + (i * 7 - 20)).OrderBy(r => r), Rows(document));

			// The kept dialog shown again after that OK and closed from code, both ranges chosen: Cancel, no document.
			count = _program.Documents.Count;
			// Assert.Same shows the dialog object is reused, and the pending import call must
			// return within 10 s after the close.
			IAsyncResult importing = OpenImport();
			Assert.Same(import, _program.Held);
			SelectCells(0, 1, 10);
			_program.Ui(() => Click(import, "btnGetTimeRange"));
			SelectCells(1, 1, 10);
			_program.Ui(() => Click(import, "btnGetVoltageRange"));
			_program.Ui(() => import.Close());
			Assert.True(importing.AsyncWaitHandle.WaitOne(10000));
			Assert.Equal(count, _program.Documents.Count);
		}
	}
}
