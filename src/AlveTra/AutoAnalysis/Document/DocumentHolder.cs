/*
 * Holds one test document and shows it through a strip-chart viewer or a report viewer, hosted
 * either on its own form or on a tab page. The document is a DataSet with one test-header row, one
 * meter-header row for each of voltage, temperature and humidity, and tables of meter samples and
 * analysis points. Each constructor builds or loads that DataSet, then caches its header rows in
 * DoInternalAssignments and creates the viewers in InitComponent. Header properties and the
 * Get/Set value methods read and write those cached rows, and the setters mark the document
 * modified. Capture, replay, trim and peak commands move _processingStatus between states and pass
 * the work to the strip chart or the logger, and completion callbacks switch back to the UI thread
 * before they touch controls. A saved file holds three sections of BinaryFormatter records,
 * written and read in the same order: document data, print options, then the strip chart's own
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

using AlveTra.AutoAnalysis;
using AlveTra.AutoAnalysis.Properties;
using AlveTra.Port.IO;
using AlveTra.Data;

using RaldeNia.Windows.Forms;
using RaldeNia;

using AutoAnalysis = AlveTra.AutoAnalysis.AutoAnalysis;

namespace AlveTra.AutoAnalysis.Document
{
	////////////////////////////////////////////////////////////////////////////////
	/// DocumentHolder is a class for holding the viewing objects of a document. It
	/// can be shown on its own form or on a tab page.
	////////////////////////////////////////////////////////////////////////////////
	public class DocumentHolder : UserControl, ICaptureControl
	{
		////////////////////////////////////////////////////////////////////////////////

		public DocumentHolder(ref int newDocumentNumber)
		{
			// Creates an empty document. CreateDataSet supplies a fresh schema with one test
			// already added, so DoInternalAssignments finds the header rows it needs.
			_dataSet = CreateDataSet();
			DoInternalAssignments();
			// Passes true as the strip chart's capture flag. The file and XML constructors pass
			// whether Status is Incomplete, and the other constructors pass false.
			InitComponent(true);

			// newDocumentNumber is a counter shared by the caller. The title uses the counter plus
			// one and then increments it, so a counter at 0 gives untitled-1 and is left at 1.
			_form.Text = _tabPage.Text = _title = string.Format("untitled-{0}", newDocumentNumber + 1);
			++newDocumentNumber;

			// A new document counts as modified, so CanClose asks whether to save it before it
			// closes.
			_modified = true;
		}

		////////////////////////////////////////////////////////////////////////////////

		public DocumentHolder(string fileName)
		{
			// Loads a saved document file. DoInternalAssignments must run before the read, because
			// ReadDocumentFromStream writes its values into the cached header rows of the freshly
			// added test.
			_dataSet = CreateDataSet();
			DoInternalAssignments();

			// The three sections are read in the order Save writes them. A reader that consumes
			// one record too few or too many misaligns every later section.
			FileStream fs = new FileStream(fileName, FileMode.Open);
			try
			{
				ReadDocumentFromStream(fs);
				// InitComponent sits between the two reads. It needs the Status that was just read
				// to set the capture flag, and it creates the default _printOptions that
				// ReadPrintOptionsFromStream then overwrites.
				InitComponent(Status == DocumentStatus.Incomplete);
				ReadPrintOptionsFromStream(fs);
				_stripChartViewer.ReadParametersFromStream(fs);
			}
			finally
			{
				// The finally closes the file even when a signature, version or type check throws.
				// The exception still reaches the caller.
				fs.Close();
			}

			// ExternalFileName is stored in test-header column 10, and its setter marks the
			// document modified. That is why _modified is cleared only on the last line.
			_form.Text = _tabPage.Text = ExternalFileName = Path.GetFileName(fileName);
			_fileName = fileName;

			_modified = false;
		}

		////////////////////////////////////////////////////////////////////////////////

		public DocumentHolder(string fileName, ref int importedDocumentNumber)
		{
			// Imports an XML export. GetSortedDataSet(string) reads it into the logger's schema
			// and re-copies the rows in TimeOffset order before the header rows are cached.
			_dataSet = GetSortedDataSet(fileName);
			DoInternalAssignments();
			InitComponent(Status == DocumentStatus.Incomplete);

			_form.Text = _tabPage.Text = _title = string.Format("imported-{0}", importedDocumentNumber + 1);
			// Clearing ExternalFileName overwrites the path stored in the imported header. With
			// _fileName empty, ToString falls back to the generated title.
			_fileName = ExternalFileName = string.Empty;
			++importedDocumentNumber;

			_modified = true;
		}

		////////////////////////////////////////////////////////////////////////////////

		public DocumentHolder(DocumentImportData importData, ref int importedDocumentNumber)
		{
			// Builds a document from DocumentImportData. The voltage samples become meter rows,
			// and the ambient readings are then copied into the temperature and humidity meter
			// headers.
			_dataSet = GetSortedDataSet(importData);
			DoInternalAssignments();

			// Passes false as the capture flag. Status is set to Edited further down, whatever the
			// new test row held.
			InitComponent(false);

            const float sensorMult = .1f;
			const float sensorOffset = 0.0f;

			// Raw readings are scaled by one tenth with no offset, so a Temperature of 235 becomes
			// 23.5.
			float val = sensorMult * importData.Temperature + sensorOffset;

			// The same scaled value goes into columns 5, 3 and 4 of the temperature meter header.
			// The humidity value goes into the same three columns of its own header.
			SetTValue(5, val);
			SetTValue(3, val);
			SetTValue(4, val);

			val = sensorMult * importData.Humidity + sensorOffset;

			SetHValue(5, val);
			SetHValue(3, val);
			SetHValue(4, val);

			// Type, StartTimeStamp and Status each mark the document modified through their
			// setters. _modified is set true again at the end anyway.
			Type = importData.TestType;
			StartTimeStamp = importData.TestDateTime;

			Status = DocumentStatus.Edited;

			_form.Text = _tabPage.Text = _title = string.Format("imported-{0}", importedDocumentNumber + 1);
			_fileName = ExternalFileName = string.Empty;
			++importedDocumentNumber;

			_modified = true;
		}

		////////////////////////////////////////////////////////////////////////////////

		public DocumentHolder(DataSet dataSet, ref int offloadedDocumentNumber)
		{
			// Builds a document from a DataSet the caller already holds. GetSortedDataSet copies
			// its rows into a new DataSet through ItemArray, so the caller's DataSet is not shared
			// with this document.
			_dataSet = GetSortedDataSet(dataSet);
			DoInternalAssignments();
			InitComponent(false);

			// Unlike the import constructors, this one leaves _fileName at its empty initial value
			// and does not touch ExternalFileName. Whatever column 10 held in the given DataSet is
			// kept.
			_form.Text = _tabPage.Text = _title = string.Format("offloaded-{0}", offloadedDocumentNumber + 1);
			++offloadedDocumentNumber;

			_modified = true;
		}

		////////////////////////////////////////////////////////////////////////////////

		private DataSet CreateDataSet()
		{
			// Starts from the logger's table schema, then has the logger add a test.
			// DoInternalAssignments relies on that test supplying a TestHeader row and a
			// MeterHeader row for each meter type, because it indexes them without checks.
			DataSet ds = new DataSet();
			MainForm.Logger.FillSchema(ds, SchemaType.Source);
			MainForm.Logger.AddTest(ds);

			return ds;
		}

		////////////////////////////////////////////////////////////////////////////////

		private void DoInternalAssignments()
		{
			// Caches the header rows that every property and every Get/Set value method uses. Any
			// code that replaces _dataSet must call this again, or those members keep working on
			// the old rows.
			_testHeader = _dataSet.Tables["TestHeader"].Rows[0];

			string selectCriteria = "MeterType = {0}";
			DataTable table = _dataSet.Tables["MeterHeader"];

			// Select with a filter such as "MeterType = n" returns the matching rows. The [0]
			// throws IndexOutOfRangeException when a meter type has no header row, so a DataSet
			// missing any of the three fails here.
			_vMeterHeader = table.Select(string.Format(selectCriteria, (short)MeterType.Voltage))[0];
			_tMeterHeader = table.Select(string.Format(selectCriteria, (short)MeterType.Temperature))[0];
			_hMeterHeader = table.Select(string.Format(selectCriteria, (short)MeterType.Humidity))[0];
		}

		////////////////////////////////////////////////////////////////////////////////

		private DataSet GetSortedDataSet(string fileName)
		{
			// FillSchema runs before ReadXml with IgnoreSchema, so the XML rows load into the
			// logger's typed columns. Any inline schema in the file is ignored, and data that does
			// not fit the existing schema is dropped.
			DataSet dataSet = new DataSet();
			MainForm.Logger.FillSchema(dataSet, SchemaType.Source);
			dataSet.ReadXml(fileName, XmlReadMode.IgnoreSchema);

			return GetSortedDataSet(dataSet);
		}

		////////////////////////////////////////////////////////////////////////////////

		private DataSet GetSortedDataSet(DocumentImportData importData)
		{
			// Starts from a new test so each meter row can take the test id from column 0 of the
			// header row.
			DataSet dataSet = CreateDataSet();
			DataTable tTable = dataSet.Tables["TestHeader"];
			int id = (int)tTable.Rows[0][0];

			DataTable mTable = dataSet.Tables["Meter"];
			int count = importData.TimeData.Length;
			// The loop runs over TimeData's length and indexes VoltageData with the same index.
			// VoltageData must therefore be at least as long as TimeData, or an
			// IndexOutOfRangeException is thrown.
			for (int i = 0; i != count; ++i)
			{
				DataRow row = mTable.NewRow();
				// Meter columns are, in order, test id, meter type, time offset and value.
				// ReplayChart and the file reader use the same layout.
				row[0] = id;
				row[1] = (short)MeterType.Voltage;
				row[2] = importData.TimeData[i];
				row[3] = importData.VoltageData[i];

				mTable.Rows.Add(row);
			}

			// The rows are sorted again even though they were added in TimeData order, because
			// nothing checks that TimeData is ascending.
			return GetSortedDataSet(dataSet);
		}

		////////////////////////////////////////////////////////////////////////////////

		private DataSet GetSortedDataSet(DataSet dataSet)
		{
			// Copies into a fresh schema only the first test-header row, every meter-header row,
			// and the meter and analysis rows ordered by TimeOffset. Rows are added from their
			// ItemArray, so the copies are new rows that belong only to the new DataSet.
			DataTable tTable = dataSet.Tables["TestHeader"];
			DataTable mhTable = dataSet.Tables["MeterHeader"];
			DataTable mTable = dataSet.Tables["Meter"];
			DataTable aTable = dataSet.Tables["AnalysisPoint"];

			DataSet sortedDataSet = new DataSet();
			MainForm.Logger.FillSchema(sortedDataSet, SchemaType.Source);

			DataTable newTTable = sortedDataSet.Tables["TestHeader"];
			DataTable newMhTable = sortedDataSet.Tables["MeterHeader"];
			DataTable newMTable = sortedDataSet.Tables["Meter"];
			DataTable newATable = sortedDataSet.Tables["AnalysisPoint"];

			// Copy test header.

			newTTable.Rows.Add(tTable.Rows[0].ItemArray);

			// Copy meter headers.

			foreach (DataRow mhRow in mhTable.Rows)
				newMhTable.Rows.Add(mhRow.ItemArray);

			// Copy sorted meter data.

			DataRow[] rows = mTable.Select(string.Empty, "TimeOffset", DataViewRowState.CurrentRows);
			// Select with an empty filter takes every current row, skipping deleted ones, sorted
			// ascending by TimeOffset. ReplayChart paces playback by these offsets, and a row that
			// went backwards would add no delay.
			foreach (DataRow row in rows)
				newMTable.Rows.Add(row.ItemArray);

			// Copy sorted analysis point data.

			rows = aTable.Select(string.Empty, "TimeOffset", DataViewRowState.CurrentRows);
			foreach (DataRow row in rows)
				newATable.Rows.Add(row.ItemArray);

			// Only these four tables are filled. Any other table in the logger's schema stays
			// empty.
			return sortedDataSet;
		}

		////////////////////////////////////////////////////////////////////////////////

		private void InitComponent(bool captureFlag)
		{
			// Wires up the host form, creates both viewers and the default print options, and
			// shows the strip chart first. _dataSet must already be set, because the report viewer
			// receives it here.
			Name = "ViewerHolder";
			// The Closing handler lets CanClose veto closing the document's form.
			_form.Closing += new CancelEventHandler(form_Closing);
			// Mono's MDI client (only Mono's Form has the field window_manager) raises no MdiChildActivate
			// when it activates a form on a click or after another closes, only that form's Activated,
			// and after the last closes only its Deactivate; when the form left active was never
			// deactivated (the focus was in the main form's panel), a close raises neither, and only
			// the closed form's Disposed comes once the form left active is the active one; a form
			// activated again so (by a click, or in the Window list) raises only its GotFocus: all
			// tell the main form.
			if (typeof(Form).GetField("window_manager", BindingFlags.NonPublic | BindingFlags.Instance) != null)
			{
				_form.Activated += new EventHandler(MainForm.Form.MainForm_MdiChildActivate);
				_form.Deactivate += new EventHandler(MainForm.Form.MainForm_MdiChildActivate);
				_form.Disposed += new EventHandler(MainForm.Form.MainForm_MdiChildActivate);
				_form.GotFocus += new EventHandler(MainForm.Form.MainForm_MdiChildActivate);
			}
			_tabPage.BorderStyle = BorderStyle.Fixed3D;

			// captureFlag is passed straight to the strip chart. It is true for a new document,
			// false for imported or offloaded data, and Status == Incomplete for loaded files.
			_stripChartViewer = new StripChartViewer(this, captureFlag);
			_stripChartViewer.ContextMenu = MainForm.ChartContextMenu;

			// The report viewer shares this DataSet and the strip chart, so reports are built from
			// the same rows the chart edits.
			_reportViewer = new ReportViewer(this, _dataSet, _stripChartViewer);

			// Default fit parameters for each axis: a fit option, two float bounds and two int
			// margins. A loaded file overwrites all of them in ReadPrintOptionsFromStream.
			FitParams fpTime = new FitParams(FitOption.Automatic, 0.0f, 100.0f, 16, 16);
			FitParams fpVoltage = new FitParams(FitOption.KeepLow, -300.0f, 100.0f, 16, 16);
			FitParams fpTemp = new FitParams(FitOption.KeepBoth, 40.0f, 80.0f, 0, 16);
			FitParams fpHumid = new FitParams(FitOption.KeepBoth, 25.0f, 70.0f, 0, 16);

			// The two false flags are the reference-line settings that are saved with the
			// document. The appearance-scheme flag and number come from Config, with true and -1
			// as the defaults passed in.
			_printOptions = new PrintOptions(fpTime, fpVoltage, fpTemp, fpHumid, 
				false, false, Config.GetBool("UsePrintAppearanceScheme", true),
				Config.GetInteger("PrintAppearanceScheme", NumberStyles.Integer, -1));

			// Docks the strip chart into this control. SetCurrentViewer does nothing when that
			// viewer is already current.
			SetCurrentViewer(_stripChartViewer);
		}

		////////////////////////////////////////////////////////////////////////////////

		private void HandleCaptureComplete(Exception ex, bool invokeAgain)
		{
			// Called by the capture side when a pass ends. Off the UI thread, it re-invokes itself
			// through the cached CaptureComplete delegate with a blocking Invoke, so everything
			// below runs on the control's thread.
			if (!InvokeRequired)
			{
				Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.HandleCaptureComplete. Recording: {0}", _recording == true ? "ON" : "OFF");

				// Only a pass that was recording changes the document. If at least one meter row
				// was captured, the chart stops and Status becomes Edited; a recording with no
				// rows leaves Status at Incomplete.
				if (_recording)
				{
					DataTable table = _dataSet.Tables["Meter"];
					Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.HandleCaptureComplete. Meter rows count: {0}", table.Rows.Count);

					if (table.Rows.Count > 0)
					{
						_stripChartViewer.StopData();
						Status = DocumentStatus.Edited;
					}

					Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.HandleCaptureComplete. Setting recording mode OFF");
					// Recording is switched off in both cases, so CaptureMode reads false from
					// here on.
					_recording = false;
				}

				// An error ends the pass: it is reported, processing returns to None, and the main
				// form is told to update for the document.
				if (ex != null)
				{
					MainForm.ReportError(ex);
					_processingStatus = ProcessingStatus.None;
					Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.HandleCaptureComplete. Processing status set to {0}", _processingStatus);
					MainForm.OnSetDocument();
				}
				else
				{
					Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.HandleCaptureComplete. Status: {0}. Invoke again: {1}", Status, invokeAgain);

					// The document is still Incomplete here if the pass was not recording or
					// recorded no rows. If invokeAgain is set, capture restarts through StartData,
					// and a failure to restart is handled like a capture error.
					if (Status == DocumentStatus.Incomplete)
					{
						if (invokeAgain)
						{
							try
							{
								StartData();
							}
							catch (Exception exc)
							{
								MainForm.ReportError(exc);
								_processingStatus = ProcessingStatus.None;
								Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.HandleCaptureComplete. Processing status set to {0}", _processingStatus);
								MainForm.OnSetDocument();
							}
						}
						else
						{
							_processingStatus = ProcessingStatus.None;
							Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.HandleCaptureComplete. Processing status set to {0}", _processingStatus);
							MainForm.OnSetDocument();
						}
					}
					else
					{
						// A document that has become Edited is not restarted, even when
						// invokeAgain is set.
						_processingStatus = ProcessingStatus.None;
						Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.HandleCaptureComplete. Processing status set to {0}", _processingStatus);
						MainForm.OnSetDocument();
					}
				}
			}
			else
				Invoke(CaptureComplete, new object[] { ex, invokeAgain });
		}

		////////////////////////////////////////////////////////////////////////////////

		private int ReplayChart()
		{
			// Runs on a thread-pool thread started by StartData and feeds the meter rows to the
			// chart one at a time. It paces the voltage trace, obeys the pause and cancel flags,
			// and returns how many rows it handed over.
			Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "ReplayChart. Replaying chart.");

			bool pause = false;

			int lastOffset2 = 0;
			int index = 0;

			foreach (DataRow row in _dataSet.Tables["Meter"].Rows)
			{
				// _cancel is set by StopData and is checked before each row, so the row in
				// progress is always finished first.
				if (_cancel)
					break;

				// index counts the rows handed to the chart. A cancel breaks before the increment,
				// so index equals the number of rows already shown, and ReplayChartCompleteSafe
				// starts from there.
				++index;

				// The low byte of the meter type minus the voltage type gives the chart index.
				// Voltage maps to 0, and the other types map to their distance from Voltage in the
				// enum.
				int meterIndex = (((int)(short)row[1]) & 0xFF) - (int)MeterType.Voltage;
				int timeOffset = (int)row[2];
				int meterValue = (int)row[3];

				// AddChartPoint sends each point to the UI thread with Invoke, which blocks this
				// thread until the point has been added.
				AddChartPoint(meterIndex, timeOffset, meterValue);

				// Only voltage points are paced. The thread sleeps for the gap since the previous
				// voltage point, capped at 20 ms, so a gap of 7 sleeps 7 ms and a gap of 500
				// sleeps 20 ms.
				if (meterIndex == 0)
				{
					try
					{
						if (timeOffset > lastOffset2)
							// Poor man's speed control.
							Thread.Sleep(Math.Min(timeOffset - lastOffset2, 20));
					}
					catch (Exception)
					{
					}

					lastOffset2 = timeOffset;
				}

				// When _pause is set, the loop waits in 100 ms steps until PauseData or StartData
				// clears it or StopData sets _cancel. _pause is cleared after the wait either way,
				// and a cancel during the wait ends the outer loop at the next row.
				if (!pause && _pause)
				{
					while (_pause)
					{
						if (_cancel)
							break;

						Thread.Sleep(100);
					}

					_pause = pause = false;
				}
			}

			return index;
		}

		////////////////////////////////////////////////////////////////////////////////

		private delegate int ReplayChartHandler();

		////////////////////////////////////////////////////////////////////////////////

		private void AddChartPoint(int index, int x, int y)
		{
			// Adds a point to the chart at the given index on the UI thread. When called from a
			// worker, it caches a delegate to itself on first use and marshals the call with
			// Invoke.
			if (InvokeRequired)
			{
				if (_addChartPoint == null)
                    _addChartPoint = AddChartPoint;

				Invoke(_addChartPoint, new object[] { index, x, y });			
			}
			else
				_stripChartViewer.Charts[index].Add(new Point(x, y));
		}

		////////////////////////////////////////////////////////////////////////////////

		private void ReplayChartComplete(IAsyncResult ar)
		{
			try
			{
				// Runs on the pool thread when ReplayChart ends. EndInvoke needs the handler
				// passed as AsyncState; it returns the row count or rethrows an exception from
				// ReplayChart, and any exception here is only traced.
				ReplayChartHandler work = ar.AsyncState as ReplayChartHandler;
				if (work == null)
					return;

				int index = work.EndInvoke(ar);
				ReplayChartCompleteSafe(index);
			}
			catch (Exception ex)
			{
				Tracer.TraceSource.TraceEvent(TraceEventType.Error, 0, ex.ToString());
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		private delegate void ReplayCompleteSafeHandler(int index);

		////////////////////////////////////////////////////////////////////////////////

		private void ReplayChartCompleteSafe(int index)
		{
			// Finishes a replay on the UI thread. It adds the meter rows from index onward, draws
			// every analysis point, and returns processing to None.
			if (!InvokeRequired)
			{
				StripChartViewer scViewer = _stripChartViewer;
				DataRowCollection meterRows = _dataSet.Tables["Meter"].Rows;
				DataRowCollection analysisRows = _dataSet.Tables["AnalysisPoint"].Rows;

				// BeginUpdate and EndUpdate bracket the bulk adds, and horizontal autoscroll stays
				// off until they are done.
				scViewer.BeginUpdate();

				scViewer.HAutoScroll = false;

				// With 1000 meter rows and a replay cancelled after 300, rows 300 to 999 are added
				// here. A full replay returns 1000 and this loop adds nothing.
				for (int i = index; i < meterRows.Count; ++i)
				{
					DataRow row = meterRows[i];

					int meterIndex = (((int)(short)row[1]) & 0xFF) - (int)MeterType.Voltage;
					int x = (int)row[2];
					int y = (int)row[3];

					scViewer.Charts[meterIndex].Add(new Point(x, y));
				}

				// An analysis point goes to chart 3 when its column 4 flag marks a maximum and to
				// chart 4 otherwise. The file format stores the same flag for each point.
				for (int i = 0; i < analysisRows.Count; ++i)
				{
					DataRow row = analysisRows[i];

					bool isMaximum = (bool)row[4];
					int x = (int)row[2];
					int y = (int)row[3];

					if (isMaximum)
						scViewer.Charts[3].Add(new Point(x, y));
					else
						scViewer.Charts[4].Add(new Point(x, y));
				}

				scViewer.AutoScrollBars = true;

				scViewer.HAutoScroll = true;

				scViewer.EndUpdate();

				_processingStatus = ProcessingStatus.None;
				Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.ReplayChartComplete. Processing status set to {0}", _processingStatus);
				MainForm.OnSetDocument();
			}
			else
				Invoke(new ReplayCompleteSafeHandler(ReplayChartCompleteSafe), new object[] { index });
		}

		////////////////////////////////////////////////////////////////////////////////

		private void SetCurrentViewer(Control viewer)
		{
			// Swaps the control docked in this holder. The old viewer is removed but not disposed,
			// so it can be shown again, and null leaves the holder empty.
			if (!object.ReferenceEquals(_currentViewer, viewer))
			{
				if (_currentViewer != null)
					this.Controls.Remove(_currentViewer);

				_currentViewer = viewer;

				if (viewer != null)
				{
					this.Controls.Add(viewer);

					viewer.Dock = DockStyle.Fill;
				}
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		private void ReadDocumentFromStream(Stream s)
		{
			// Reads the document section field by field, in exactly the order
			// WriteDocumentToStream writes it, each value as its own BinaryFormatter record.
			// DocumentBinder limits which types the formatter resolves, and every cast is exact,
			// so a record of another type throws InvalidCastException.
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Binder = new DocumentBinder();

			// The signature and the version must each equal this class's field. Any other value
			// stops the load with an ApplicationException before any document field is set.
			uint signature = (uint)formatter.Deserialize(s);
			if (signature != signaturePicture)
				throw new ApplicationException("Not a AlveTra document file.");

			uint version = (uint)formatter.Deserialize(s);
			if (version != versionPicture)
				throw new ApplicationException("Document version not supported.");

			Status = (DocumentStatus)(short)formatter.Deserialize(s);
			StartTimeStamp = (DateTime)formatter.Deserialize(s);
			// Trim, reset and cutoff values are stored as NaN when unset, and their setters turn
			// NaN into DBNull. A step count of 0 becomes DBNull the same way.
			TrimLeftOffset = (float)formatter.Deserialize(s);
			TrimRightOffset = (float)formatter.Deserialize(s);
			Type = (DocumentType)(short)formatter.Deserialize(s);
			StepCycles = (short)formatter.Deserialize(s);
			ResetVoltage = (float)formatter.Deserialize(s);
			CutoffVoltage = (float)formatter.Deserialize(s);

			// The strings are read in the writer's fixed order, which is not their column order.
			// MaterialDescription, in column 9, comes first.
			MaterialDescription = (string)formatter.Deserialize(s);
			Technician = (string)formatter.Deserialize(s);
			Affiliation = (string)formatter.Deserialize(s);
			Address = (string)formatter.Deserialize(s);
			City = (string)formatter.Deserialize(s);
			State = (string)formatter.Deserialize(s);
			ZipCode = (string)formatter.Deserialize(s);
			Province = (string)formatter.Deserialize(s);
			Country = (string)formatter.Deserialize(s);
			AreaInfo = (string)formatter.Deserialize(s);
			Remarks = (string)formatter.Deserialize(s);

			int count;
			float reading;
			// Twenty optional readings fill test-header columns 26 to 45. NaN in the file stands
			// for DBNull.
			for (count = 0; count < 20; ++count)
			{
				reading = (float)formatter.Deserialize(s);
				if (float.IsNaN(reading))
					_testHeader[26 + count] = DBNull.Value;
				else
					_testHeader[26 + count] = reading;
			}

			// For each of voltage, temperature and humidity, the meter-header columns are read in
			// the order 2, 5, 6, 3, 4, 13, 14, 11, 12, 9, 10, 7, 8, mirroring the writer. The
			// setters ignore NaN, so a column that was null when saved keeps whatever the new test
			// gave it.
			SetVValue(2, (float)formatter.Deserialize(s));
			SetVValue(5, (float)formatter.Deserialize(s));
			SetVValue(6, (float)formatter.Deserialize(s));
			SetVValue(3, (float)formatter.Deserialize(s));
			SetVValue(4, (float)formatter.Deserialize(s));
			SetVValue(13, (float)formatter.Deserialize(s));
			SetVValue(14, (float)formatter.Deserialize(s));
			SetVValue(11, (float)formatter.Deserialize(s));
			SetVValue(12, (float)formatter.Deserialize(s));
			SetVValue(9, (float)formatter.Deserialize(s));
			SetVValue(10, (float)formatter.Deserialize(s));
			SetVValue(7, (float)formatter.Deserialize(s));
			SetVValue(8, (float)formatter.Deserialize(s));
			
			SetTValue(2, (float)formatter.Deserialize(s));
			SetTValue(5, (float)formatter.Deserialize(s));
			SetTValue(6, (float)formatter.Deserialize(s));
			SetTValue(3, (float)formatter.Deserialize(s));
			SetTValue(4, (float)formatter.Deserialize(s));
			SetTValue(13, (float)formatter.Deserialize(s));
			SetTValue(14, (float)formatter.Deserialize(s));
			SetTValue(11, (float)formatter.Deserialize(s));
			SetTValue(12, (float)formatter.Deserialize(s));
			SetTValue(9, (float)formatter.Deserialize(s));
			SetTValue(10, (float)formatter.Deserialize(s));
			SetTValue(7, (float)formatter.Deserialize(s));
			SetTValue(8, (float)formatter.Deserialize(s));
			
			SetHValue(2, (float)formatter.Deserialize(s));
			SetHValue(5, (float)formatter.Deserialize(s));
			SetHValue(6, (float)formatter.Deserialize(s));
			SetHValue(3, (float)formatter.Deserialize(s));
			SetHValue(4, (float)formatter.Deserialize(s));
			SetHValue(13, (float)formatter.Deserialize(s));
			SetHValue(14, (float)formatter.Deserialize(s));
			SetHValue(11, (float)formatter.Deserialize(s));
			SetHValue(12, (float)formatter.Deserialize(s));
			SetHValue(9, (float)formatter.Deserialize(s));
			SetHValue(10, (float)formatter.Deserialize(s));
			SetHValue(7, (float)formatter.Deserialize(s));
			SetHValue(8, (float)formatter.Deserialize(s));

			// Samples are attached to the id of the test created in the constructor, not to any id
			// from the file.
			int id = (int)_testHeader[0];
			DataTable mTable = _dataSet.Tables["Meter"];

			// The count selects the layout. A negative count means parallel arrays of meter types
			// and points follow; zero or more means that many type, offset and value triples
			// follow, one record each.
			int rowCount = (int)formatter.Deserialize(s);
			if (rowCount < 0)
			{
				// Oursave  = version 1

				short[] meterIndex = (short[])formatter.Deserialize(s);
				Point[] offsetData = (Point[])formatter.Deserialize(s);

				// The number of rows comes from the Point array, so meterIndex must be at least as
				// long.
				int length = offsetData.Length;
				for (count = 0; count < length; ++count)
				{
					DataRow row = mTable.NewRow();

					row[0] = id;
					row[1] = meterIndex[count];
					row[2] = offsetData[count].X;
					row[3] = offsetData[count].Y;

					mTable.Rows.Add(row);
				}
			}
			else
			{
				// Other versions.

				for (count = 0; count < rowCount; ++count)
				{
					DataRow row = mTable.NewRow();

					row[0] = id;
					row[1] = (short)formatter.Deserialize(s);
					row[2] = (int)formatter.Deserialize(s);
					row[3] = (int)formatter.Deserialize(s);

					mTable.Rows.Add(row);
				}
			}

			DataTable aTable = _dataSet.Tables["AnalysisPoint"];

			// The analysis section uses the same count convention, with a third parallel array of
			// maximum flags.
			rowCount = (int)formatter.Deserialize(s);
			if (rowCount < 0)
			{
				// Oursave  = version 1

				short[] meterIndex = (short[])formatter.Deserialize(s);
				Point[] offsetData = (Point[])formatter.Deserialize(s);
				bool[] isMaximum = (bool[])formatter.Deserialize(s);

				int length = offsetData.Length;
				for (count = 0; count < length; ++count)
				{
					DataRow row = aTable.NewRow();

					row[0] = id;
					row[1] = meterIndex[count];
					row[2] = offsetData[count].X;
					row[3] = offsetData[count].Y;
					row[4] = isMaximum[count];

					aTable.Rows.Add(row);
				}
			}
			else
			{
				// Other versions.

				for (count = 0; count < rowCount; ++count)
				{
					DataRow row = aTable.NewRow();

					row[0] = id;
					row[1] = (short)formatter.Deserialize(s);
					row[2] = (int)formatter.Deserialize(s);
					row[3] = (int)formatter.Deserialize(s);
					row[4] = (bool)formatter.Deserialize(s);

					aTable.Rows.Add(row);
				}
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		private void ReadPrintOptionsFromStream(Stream s)
		{
			// Reads the print-options section that follows the document section. For time,
			// voltage, temperature and humidity in turn it reads the fit option as an int, the min
			// and max as floats, and two margins as ints, then the two reference-line flags.
			// _printOptions must already exist, so InitComponent has to run first.
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Binder = new DocumentBinder();

			_printOptions.TimeFitParams.FitOption = (FitOption)(int)formatter.Deserialize(s);
			_printOptions.TimeFitParams.Min = (float)formatter.Deserialize(s);
			_printOptions.TimeFitParams.Max = (float)formatter.Deserialize(s);
			_printOptions.TimeFitParams.LowMargin = (int)formatter.Deserialize(s);
			_printOptions.TimeFitParams.HighMargin = (int)formatter.Deserialize(s);

			_printOptions.VoltageFitParams.FitOption = (FitOption)(int)formatter.Deserialize(s);
			_printOptions.VoltageFitParams.Min = (float)formatter.Deserialize(s);
			_printOptions.VoltageFitParams.Max = (float)formatter.Deserialize(s);
			_printOptions.VoltageFitParams.LowMargin = (int)formatter.Deserialize(s);
			_printOptions.VoltageFitParams.HighMargin = (int)formatter.Deserialize(s);

			_printOptions.TemperatureFitParams.FitOption = (FitOption)(int)formatter.Deserialize(s);
			_printOptions.TemperatureFitParams.Min = (float)formatter.Deserialize(s);
			_printOptions.TemperatureFitParams.Max = (float)formatter.Deserialize(s);
			_printOptions.TemperatureFitParams.LowMargin = (int)formatter.Deserialize(s);
			_printOptions.TemperatureFitParams.HighMargin = (int)formatter.Deserialize(s);

			_printOptions.HumidityFitParams.FitOption = (FitOption)(int)formatter.Deserialize(s);
			_printOptions.HumidityFitParams.Min = (float)formatter.Deserialize(s);
			_printOptions.HumidityFitParams.Max = (float)formatter.Deserialize(s);
			_printOptions.HumidityFitParams.LowMargin = (int)formatter.Deserialize(s);
			_printOptions.HumidityFitParams.HighMargin = (int)formatter.Deserialize(s);

			_printOptions.PrintMinRefLines = (bool)formatter.Deserialize(s);
			_printOptions.PrintMaxRefLines = (bool)formatter.Deserialize(s);
		}

		////////////////////////////////////////////////////////////////////////////////

		private void WriteDocumentToStream(Stream s)
		{
			// Writes the document section. Each Serialize call is a separate record, so adding,
			// removing or reordering a field here breaks loading unless ReadDocumentFromStream
			// changes the same way.
			BinaryFormatter formatter = new BinaryFormatter();

			formatter.Serialize(s, signaturePicture);
			formatter.Serialize(s, versionPicture);

			formatter.Serialize(s, (short)Status);
			formatter.Serialize(s, StartTimeStamp);
			// Unset optional values are written as NaN, and an unset step count as 0. The property
			// setters turn these back into DBNull on load.
			formatter.Serialize(s, IsLeftTrimmed ? TrimLeftOffset : float.NaN);
			formatter.Serialize(s, IsRightTrimmed ? TrimRightOffset : float.NaN);
			formatter.Serialize(s, (short)Type);
			formatter.Serialize(s, HasStepCycles ? StepCycles : (short)0);
			formatter.Serialize(s, HasResetVoltage ? ResetVoltage : float.NaN);
			formatter.Serialize(s, HasCutoffVoltage ? CutoffVoltage : float.NaN);

			formatter.Serialize(s, MaterialDescription);
			formatter.Serialize(s, Technician);
			formatter.Serialize(s, Affiliation);
			formatter.Serialize(s, Address);
			formatter.Serialize(s, City);
			formatter.Serialize(s, State);
			formatter.Serialize(s, ZipCode);
			formatter.Serialize(s, Province);
			formatter.Serialize(s, Country);
			formatter.Serialize(s, AreaInfo);
			formatter.Serialize(s, Remarks);

			int count;
			for (count = 0; count < 20; ++count)
				formatter.Serialize(s, _testHeader.IsNull(26 + count) ? float.NaN : (float)_testHeader[26 + count]);

			formatter.Serialize(s, GetVValue(2));
			formatter.Serialize(s, GetVValue(5));
			formatter.Serialize(s, GetVValue(6));
			formatter.Serialize(s, GetVValue(3));
			formatter.Serialize(s, GetVValue(4));
			formatter.Serialize(s, GetVValue(13));
			formatter.Serialize(s, GetVValue(14));
			formatter.Serialize(s, GetVValue(11));
			formatter.Serialize(s, GetVValue(12));
			formatter.Serialize(s, GetVValue(9));
			formatter.Serialize(s, GetVValue(10));
			formatter.Serialize(s, GetVValue(7));
			formatter.Serialize(s, GetVValue(8));

			formatter.Serialize(s, GetTValue(2));
			formatter.Serialize(s, GetTValue(5));
			formatter.Serialize(s, GetTValue(6));
			formatter.Serialize(s, GetTValue(3));
			formatter.Serialize(s, GetTValue(4));
			formatter.Serialize(s, GetTValue(13));
			formatter.Serialize(s, GetTValue(14));
			formatter.Serialize(s, GetTValue(11));
			formatter.Serialize(s, GetTValue(12));
			formatter.Serialize(s, GetTValue(9));
			formatter.Serialize(s, GetTValue(10));
			formatter.Serialize(s, GetTValue(7));
			formatter.Serialize(s, GetTValue(8));

			formatter.Serialize(s, GetHValue(2));
			formatter.Serialize(s, GetHValue(5));
			formatter.Serialize(s, GetHValue(6));
			formatter.Serialize(s, GetHValue(3));
			formatter.Serialize(s, GetHValue(4));
			formatter.Serialize(s, GetHValue(13));
			formatter.Serialize(s, GetHValue(14));
			formatter.Serialize(s, GetHValue(11));
			formatter.Serialize(s, GetHValue(12));
			formatter.Serialize(s, GetHValue(9));
			formatter.Serialize(s, GetHValue(10));
			formatter.Serialize(s, GetHValue(7));
			formatter.Serialize(s, GetHValue(8));

			// Meter rows are packed into parallel arrays. Writing -1 as the count tells the reader
			// to expect this array layout rather than per-row records.
			DataRowCollection rows = _dataSet.Tables["Meter"].Rows;
			short[] meterIndex = new short[rows.Count];
			Point[] offsetData = new Point[rows.Count];

			count = 0;
			foreach (DataRow row in rows)
			{
				meterIndex[count] = (short)row[1];
				offsetData[count].X = (int)row[2];
				offsetData[count].Y = (int)row[3];
				++count;
			}

			// Oursave = version 1
			formatter.Serialize(s, -1);
			formatter.Serialize(s, meterIndex);
			formatter.Serialize(s, offsetData);

			rows = _dataSet.Tables["AnalysisPoint"].Rows;
			meterIndex = new short[rows.Count];
			offsetData = new Point[rows.Count];
			bool[] isMaximum = new bool[rows.Count];

			count = 0;
			foreach (DataRow row in rows)
			{
				meterIndex[count] = (short)row[1];
				offsetData[count].X = (int)row[2];
				offsetData[count].Y = (int)row[3];
				isMaximum[count] = (bool)row[4];
				++count;
			}

			// Oursave = version 1
			formatter.Serialize(s, -1);
			formatter.Serialize(s, meterIndex);
			formatter.Serialize(s, offsetData);
			formatter.Serialize(s, isMaximum);
		}

		////////////////////////////////////////////////////////////////////////////////

		private void WritePrintOptionsToStream(Stream s)
		{
			// Mirrors ReadPrintOptionsFromStream field for field. The fit option is written as an
			// int, and the reader casts that int back to FitOption.
			BinaryFormatter formatter = new BinaryFormatter();

			formatter.Serialize(s, (int)_printOptions.TimeFitParams.FitOption);
			formatter.Serialize(s, _printOptions.TimeFitParams.Min);
			formatter.Serialize(s, _printOptions.TimeFitParams.Max);
			formatter.Serialize(s, _printOptions.TimeFitParams.LowMargin);
			formatter.Serialize(s, _printOptions.TimeFitParams.HighMargin);

			formatter.Serialize(s, (int)_printOptions.VoltageFitParams.FitOption);
			formatter.Serialize(s, _printOptions.VoltageFitParams.Min);
			formatter.Serialize(s, _printOptions.VoltageFitParams.Max);
			formatter.Serialize(s, _printOptions.VoltageFitParams.LowMargin);
			formatter.Serialize(s, _printOptions.VoltageFitParams.HighMargin);

			formatter.Serialize(s, (int)_printOptions.TemperatureFitParams.FitOption);
			formatter.Serialize(s, _printOptions.TemperatureFitParams.Min);
			formatter.Serialize(s, _printOptions.TemperatureFitParams.Max);
			formatter.Serialize(s, _printOptions.TemperatureFitParams.LowMargin);
			formatter.Serialize(s, _printOptions.TemperatureFitParams.HighMargin);

			formatter.Serialize(s, (int)_printOptions.HumidityFitParams.FitOption);
			formatter.Serialize(s, _printOptions.HumidityFitParams.Min);
			formatter.Serialize(s, _printOptions.HumidityFitParams.Max);
			formatter.Serialize(s, _printOptions.HumidityFitParams.LowMargin);
			formatter.Serialize(s, _printOptions.HumidityFitParams.HighMargin);

			formatter.Serialize(s, _printOptions.PrintMinRefLines);
			formatter.Serialize(s, _printOptions.PrintMaxRefLines);
		}

		////////////////////////////////////////////////////////////////////////////////

		private void form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// While the main form is being closed, this handler never cancels. Otherwise CanClose
			// may veto the close and may first ask whether to save.
			if (!MainForm.Form.BeingClosed)
				e.Cancel = !CanClose();
		}
		#region Commands

		internal bool IsPlaying()
		{
			// True while data is flowing or paused, that is in Preview, Record, Play or Pause.
			// Trim and peak-editing modes do not count.
			return _processingStatus == ProcessingStatus.Preview || _processingStatus == ProcessingStatus.Record ||
				_processingStatus == ProcessingStatus.Play || _processingStatus == ProcessingStatus.Pause;
		}

		////////////////////////////////////////////////////////////////////////////////

		internal bool CanClose()
		{
			// Refuses to close while IsPlaying. For a modified document it asks Yes, No or Cancel:
			// Yes returns whether the main form's save succeeded, No allows the close, and Cancel
			// refuses it.
			if (IsPlaying())
			{
				MainForm.ReportError("Document cannot be closed because data is still being previewed or captured or replayed.");
				return false;
			}

			if (_modified)
			{
				DialogResult result = MessageBox.Show(MainForm.Form, AutoAnalysis.MSG_DO_YOU_WANT_TO_SAVE, AutoAnalysis.MSG_TITLE, 
					MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

				if (result == DialogResult.Yes)
					return MainForm.OnSaveSessionDocument();
				else
					return result == DialogResult.No;
			}

			return true;
		}

		////////////////////////////////////////////////////////////////////////////////

		internal TabPage GetAsTabPage()
		{
			// Moves this control from the form onto the tab page if needed. The two flags keep it
			// on at most one host, and a repeated call only returns the page.
			if (_isOnForm)
			{
				_form.Controls.Remove(this);
				_isOnForm = false;
			}

			if (!_isOnTabPage)
			{
				Dock = DockStyle.Fill;
				_tabPage.Controls.Add(this);
				_isOnTabPage = true;
			}

			return _tabPage;
		}

		////////////////////////////////////////////////////////////////////////////////

		internal Form GetAsForm()
		{
			if (_isOnTabPage)
			{
				_tabPage.Controls.Remove(this);
				_isOnTabPage = false;
			}

			if (!_isOnForm)
			{
				Dock = DockStyle.Fill;
				_form.Controls.Add(this);

				// After the first time on the form, StartPosition becomes Manual, so moving back
				// from a tab page keeps the form's earlier location instead of the default start
				// position.
				if (_wasOnForm)
					_form.StartPosition = FormStartPosition.Manual;

				_isOnForm = true;
				_wasOnForm = true;
			}

			return _form;
		}

		////////////////////////////////////////////////////////////////////////////////

		internal float GetVValue(int index)
		{
			// Reads a voltage meter-header column as a float, or NaN when it is null. SetVValue
			// ignores NaN rather than writing null, so a column cannot be cleared through it.
			if (!_vMeterHeader.IsNull(index))
				return (float)_vMeterHeader[index];
			return float.NaN;
		}

		////////////////////////////////////////////////////////////////////////////////

		internal void SetVValue(int index, float val)
		{
			if (!float.IsNaN(val))
				_vMeterHeader[index] = val;
		}

		////////////////////////////////////////////////////////////////////////////////

		internal float GetTValue(int index)
		{
			// Same pattern as GetVValue, applied to the temperature meter header.
			if (!_tMeterHeader.IsNull(index))
				return (float)_tMeterHeader[index];
			return float.NaN;
		}

		////////////////////////////////////////////////////////////////////////////////

		internal void SetTValue(int index, float val)
		{
			if (!float.IsNaN(val))
				_tMeterHeader[index] = val;
		}

		////////////////////////////////////////////////////////////////////////////////

		internal float GetHValue(int index)
		{
			// Same pattern as GetVValue, applied to the humidity meter header.
			if (!_hMeterHeader.IsNull(index))
				return (float)_hMeterHeader[index];
			return float.NaN;
		}

		////////////////////////////////////////////////////////////////////////////////

		internal void SetHValue(int index, float val)
		{
			if (!float.IsNaN(val))
				_hMeterHeader[index] = val;
		}

		////////////////////////////////////////////////////////////////////////////////

		public void SetViewer(ViewerType viewerType)
		{
			// Any viewer type other than the two known ones clears the holder's view.
			switch (viewerType)
			{
				case ViewerType.StripChartView:
					SetCurrentViewer(_stripChartViewer);
					break;
				case ViewerType.ReportView:
					SetCurrentViewer(_reportViewer);
					break;
				default:
					SetCurrentViewer(null);
					break;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		public void Activate()
		{
			// Restores and activates the form, or selects the tab page. The page's parent is cast
			// to TabControl, so the page must sit in one; with neither host, nothing happens.
			if (_isOnForm)
			{
				_form.WindowState = FormWindowState.Normal;
				_form.Activate();
			}
			else if (_isOnTabPage)
				((TabControl)_tabPage.Parent).SelectedTab = _tabPage;
		}

		////////////////////////////////////////////////////////////////////////////////

		public void Save(string fileName)
		{
			// Calls SavePoints on the chart before anything is written, as both exports do. It
			// then records the target path in header column 10 and writes the three sections in
			// the order the loading constructor reads them.
			_stripChartViewer.SavePoints();

			DataRow testRow = _dataSet.Tables["TestHeader"].Rows[0];
			testRow[10] = fileName;

			FileStream fs = new FileStream(fileName, FileMode.OpenOrCreate);

			WriteDocumentToStream(fs);
			WritePrintOptionsToStream(fs);
			_stripChartViewer.WriteParametersToStream(fs);

			fs.Close();

			// Only a new path updates the titles and refreshes the report. ExternalFileName's
			// setter marks the document modified, so _modified is cleared after it.
			if (_fileName != fileName)
			{
				_fileName = fileName;
				_form.Text = _tabPage.Text = ExternalFileName = Path.GetFileName(fileName);

				RefreshReport();
			}

			_modified = false;
		}

		////////////////////////////////////////////////////////////////////////////////

		public void EditAxisLabels(AxisLocation location, int index, string editorTitle, MeterProperties mProp)
		{
			// The report is refreshed only when the label editor reports a change.
			if (_stripChartViewer.EditAxisLabels(location, index, editorTitle, mProp))
				RefreshReport();
		}

		////////////////////////////////////////////////////////////////////////////////

		public void EditAnalysisLabels(GlobalProperties gProp)
		{
			if (_stripChartViewer.EditAnalysisLabels(gProp))
				RefreshReport();
		}

		////////////////////////////////////////////////////////////////////////////////

		public void UpdateChartAppearance(bool schemeChanged)
		{
			_stripChartViewer.UpdateChartAppearance(this.StripChartViewer.AppearanceSettings, schemeChanged);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void ScaleFactors()
		{
			// Fills the shared dialog with column 2 of each meter header, NaN when null. On OK the
			// values are written back (the setters skip NaN) and DeviceControl then runs on the
			// chart.
			MainForm.ScaleFactorDialog.VoltageMeter = VoltageMeterType.Other;
			MainForm.ScaleFactorDialog.VoltageFactor = GetVValue(2);
			MainForm.ScaleFactorDialog.TemperatureFactor = GetTValue(2);
			MainForm.ScaleFactorDialog.HumidityFactor = GetHValue(2);

			if (MainForm.ScaleFactorDialog.ShowDialog() == DialogResult.OK)
			{
				SetVValue(2, MainForm.ScaleFactorDialog.VoltageFactor);
				SetTValue(2, MainForm.ScaleFactorDialog.TemperatureFactor);
				SetHValue(2, MainForm.ScaleFactorDialog.HumidityFactor);

				_stripChartViewer.DeviceControl();
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		public void IncreaseSpeed()
		{
			_stripChartViewer.IncreaseSpeed();
		}

		////////////////////////////////////////////////////////////////////////////////

		public void DecreaseSpeed()
		{
			_stripChartViewer.DecreaseSpeed();
		}

		////////////////////////////////////////////////////////////////////////////////

		public void IncreaseYFactor(int index)
		{
			_stripChartViewer.IncreaseYFactor(index);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void DecreaseYFactor(int index)
		{
			_stripChartViewer.DecreaseYFactor(index);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void IncreaseYPos(int index)
		{
			_stripChartViewer.IncreaseYPos(index);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void DecreaseYPos(int index)
		{
			_stripChartViewer.DecreaseYPos(index);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void FitMeterCentered(int index, int lowMargin, int highMargin, float range)
		{
			_stripChartViewer.FitMeterCentered(index, lowMargin, highMargin, range);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void FitMeterCentered(int index, int lowMargin, int highMargin)
		{
			// Passes NaN as the range, leaving the chart method to handle the missing range.
			_stripChartViewer.FitMeterCentered(index, lowMargin, highMargin, float.NaN);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void FitMeterCentered(int index)
		{
			// Uses 16 for both margins, the same default as FitMeter(int).
			_stripChartViewer.FitMeterCentered(index, 16, 16, float.NaN);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void FitMeter(int index, int lowMargin, int highMargin)
		{
			_stripChartViewer.FitMeter(index, lowMargin, highMargin);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void FitMeter(int index)
		{
			_stripChartViewer.FitMeter(index, 16, 16);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void FitSpeed()
		{
			_stripChartViewer.FitSpeed();
		}

		////////////////////////////////////////////////////////////////////////////////

		public void ShowVoltage(bool show)
		{
			_stripChartViewer.ShowVoltage(show);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void ShowTemperature(bool show)
		{
			_stripChartViewer.ShowTemperature(show);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void ShowHumidity(bool show)
		{
			_stripChartViewer.ShowHumidity(show);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void ShowVerticalGrid(bool show)
		{
			_stripChartViewer.ShowVerticalGrid(show);
		}

		////////////////////////////////////////////////////////////////////////////////

		public bool IsVerticalGridVisible()
		{
			return _stripChartViewer.IsVerticalGridVisible();
		}

		////////////////////////////////////////////////////////////////////////////////

		public void ShowHorizontalGrid(int index, bool show)
		{
			_stripChartViewer.ShowHorizontalGrid(index, show);
		}

		////////////////////////////////////////////////////////////////////////////////

		public bool IsHorizontalGridVisible(int index)
		{
			return _stripChartViewer.IsHorizontalGridVisible(index);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void StartData()
		{
			// Starts a replay for a finished document or a live capture for an Incomplete one.
			// lock(this) serializes it with RecordData, PauseData and StopData;
			// HandleCaptureComplete also reaches it when it restarts a capture.
			lock (this)
			{
				Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.StartData. Setting recording mode OFF");
				_recording = false;

				Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "** DocumentHolder.StartData. Document status {0}", Status);
				Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.StartData. Processing status {0}", _processingStatus);

				if (Status != DocumentStatus.Incomplete)
				{
					// A replay thread is started only from None. From Pause this branch only
					// resumes, because clearing _pause releases ReplayChart's wait loop.
					if (_processingStatus == ProcessingStatus.None)
					{
						Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.StartData. Replaying.");
						_stripChartViewer.StartData(true);

						_cancel = false;

						ReplayChartHandler work = new ReplayChartHandler(ReplayChart);
						// BeginInvoke runs ReplayChart on a thread-pool thread and passes the
						// handler as state, so ReplayChartComplete can call EndInvoke.
						work.BeginInvoke(new AsyncCallback(ReplayChartComplete), work);
					}

					_pause = false;
					Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "");
					_processingStatus = ProcessingStatus.Play;
					Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.StartData. Processing status set to {0}", _processingStatus);
				}
				else
				{
					// The capture start time comes from the device. DateTime.MinValue means it
					// could not be read: the method then returns with StartTimeStamp cleared (its
					// setter stores DBNull) and the processing state unchanged.
					StartTimeStamp = PortAmbasador.Instance.GetDeviceTime();
					
					if (StartTimeStamp == DateTime.MinValue)
					{
						Tracer.TraceSource.TraceEvent(TraceEventType.Error, 0, "DocumentHolder.StartData. Unable to retrieve device time");
						return;
					}
							
					Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "StartData. Starting capture at {0}", StartTimeStamp.ToString("hh:mm:ss"));
					_stripChartViewer.StartData(false);
					// The logger captures through this object as its ICaptureControl. Processing
					// begins in Preview, and RecordData later switches it to Record.
					MainForm.Logger.StartCapture(this);
					_processingStatus = ProcessingStatus.Preview;
					Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.StartData. Processing status set to {0}", _processingStatus);
				}
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		public void RecordData()
		{
			// Sets _recording, which CaptureMode exposes and which HandleCaptureComplete checks to
			// decide whether the pass produced document data.
			lock (this)
			{
				Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.RecordData. Setting recording mode ON");
				_recording = true;

				_stripChartViewer.RecordData();
				_processingStatus = ProcessingStatus.Record;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		public void PauseData()
		{
			lock (this)
			{
				// Toggles pause. From Pause it returns to Record for an Incomplete document, or to
				// Play otherwise, and resumes the port capture; from any other state it enters
				// Pause and pauses the port.
				if (ProcessingStatus == ProcessingStatus.Pause)
				{
					_processingStatus = (Status == DocumentStatus.Incomplete ? ProcessingStatus.Record : ProcessingStatus.Play);
					_pause = false;
					PortAmbasador.Instance.ResumeCapture();
				}
				else
				{
					_processingStatus = ProcessingStatus.Pause;
					Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.PauseData. Processing status set to {0}", _processingStatus);
					_pause = true;
					PortAmbasador.Instance.PauseCapture();
				}
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		public void StopData()
		{
			lock (this)
			{
				Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.StopData. Stop data request. Status: {0}", this.Status);

				// A live capture is stopped through the logger. A replay is stopped by setting
				// _cancel, which ReplayChart checks before each row.
				if (Status == DocumentStatus.Incomplete)
					MainForm.Logger.StopCapture();
				else
					_cancel = true;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		public void StartTrim(bool trimLeft)
		{
			// Puts the chart into trim mode. TrimAction or UndoTrim later return processing to
			// None.
			_stripChartViewer.StartTrim(trimLeft);

			_processingStatus = trimLeft ? ProcessingStatus.TrimLeft : ProcessingStatus.TrimRight;
		}

		////////////////////////////////////////////////////////////////////////////////

		public void TrimAction(bool cancel, bool trimLeft, float offset)
		{
			// On confirm, stores the offset in header column 3 for a left trim or column 4 for a
			// right trim; a cancel changes neither. Processing returns to None either way.
			if (!cancel)
			{
				_stripChartViewer.TrimAction(trimLeft, offset);

				if (trimLeft)
					TrimLeftOffset = offset;
				else
					TrimRightOffset = offset;
			}

			_processingStatus = ProcessingStatus.None;
			Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.TrimAction. Processing status set to {0}", _processingStatus);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void UndoTrim(bool trimLeft)
		{
			// Setting NaN clears the column to DBNull, so IsLeftTrimmed or IsRightTrimmed becomes
			// false and a later save writes NaN.
			_stripChartViewer.UndoTrim(trimLeft);

			if (trimLeft)
				TrimLeftOffset = float.NaN;
			else
				TrimRightOffset = float.NaN;

			_processingStatus = ProcessingStatus.None;
			Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.UndoTrim. Processing status set to {0}", _processingStatus);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void ChargeAnalysis(ExtremumCollection extrema)
		{
			// Stores the extrema's cycle count as StepCycles (a count of 0 or less becomes DBNull
			// through the setter), sets the type, and marks the document Analyzed.
			_stripChartViewer.InsertAnalysisPoints(extrema);
			StepCycles = (short)extrema.CycleCount;
			Type = DocumentType.VoltageGen;
			Status = DocumentStatus.Analyzed;
		}

		////////////////////////////////////////////////////////////////////////////////

		public void UndoChargeAnalysis()
		{
			// Only Status goes back to Edited. Type and StepCycles keep the values the analysis
			// set.
			_stripChartViewer.RemoveAnalysisPoints();
			Status = DocumentStatus.Edited;
		}

		////////////////////////////////////////////////////////////////////////////////

		public void DecayAnalysis(ExtremumCollection extrema)
		{
			// A NaN reset or cutoff value becomes DBNull, which makes HasResetVoltage or
			// HasCutoffVoltage false.
			_stripChartViewer.InsertAnalysisPoints(extrema);
			ResetVoltage = extrema.ResetValue;
			CutoffVoltage = extrema.CutoffValue;
			Type = DocumentType.Decay;
			Status = DocumentStatus.Analyzed;
		}

		////////////////////////////////////////////////////////////////////////////////

		public void UndoDecayAnalysis()
		{
			_stripChartViewer.RemoveAnalysisPoints();
			Status = DocumentStatus.Edited;
		}

		////////////////////////////////////////////////////////////////////////////////

		public void AddPeak(bool isMaximum)
		{
			// Enters a peak-editing mode, which PeakAction ends.
			_stripChartViewer.AddPeak(isMaximum);
			_processingStatus = isMaximum ? ProcessingStatus.AddMax : ProcessingStatus.AddMin;
			Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.AddPeak. Processing status set to {0}", _processingStatus);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void RemovePeak()
		{
			_stripChartViewer.RemovePeak();
			_processingStatus = ProcessingStatus.Remove;
			Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.RemovePeak. Processing status set to {0}", _processingStatus);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void PeakAction(bool cancel, int index)
		{
			try
			{
				if (!cancel)
					_stripChartViewer.PeakAction(index);
			}
			finally
			{
				// The finally runs even when the chart's action throws. It sets Status from
				// whether any extrema remain and returns processing to None, and the exception
				// still reaches the caller.
				Status = _stripChartViewer.Extrema.Count > 0 ? DocumentStatus.Analyzed : DocumentStatus.Edited;
				_processingStatus = ProcessingStatus.None;
				Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.PeakAction. Processing status set to {0}", _processingStatus);
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		public void Unrelease()
		{
			_stripChartViewer.Unrelease();
			// Goes back to Edited when no analysis type is set, and to Analyzed otherwise.
			Status = Type == DocumentType.None ? DocumentStatus.Edited : DocumentStatus.Analyzed;
			_processingStatus = ProcessingStatus.None;
			Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.Unrelease. Processing status set to {0}", _processingStatus);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void Release()
		{
			_stripChartViewer.Release();
			Status = DocumentStatus.Processed;
			_processingStatus = ProcessingStatus.None;
			Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.Release. Processing status set to {0}", _processingStatus);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void ExportToExcelFile(string fileName)
		{
			_stripChartViewer.SavePoints();
			// Loads WorkReport.rpt from the report folder under the startup directory ("Reports"
			// unless configured otherwise). Crystal Reports binds it to this DataSet and exports
			// it as an Excel file.
			string reportFolder = Config.GetString("ReportFolder", "Reports");

			ReportDocument reportDoc = new ReportDocument();
			reportDoc.Load(Path.Combine(Path.Combine(Application.StartupPath, reportFolder), "WorkReport.rpt"));
			reportDoc.SetDataSource(_dataSet);
			reportDoc.ExportToDisk(ExportFormatType.Excel, fileName);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void ExportToXmlFile(string fileName)
		{
			_stripChartViewer.SavePoints();

			// The target path goes into column 10 first, so it is part of the export, and the data
			// is written without a schema. The XML import constructor reads such a file back into
			// the logger's schema.
			DataRow testRow = _dataSet.Tables["TestHeader"].Rows[0];
			testRow[10] = fileName;			

			_dataSet.WriteXml(fileName, XmlWriteMode.IgnoreSchema);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void DisplayReport(int index)
		{
			_reportViewer.DisplayReport(index);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void ExportReport()
		{
			_reportViewer.ExportReport();
		}

		////////////////////////////////////////////////////////////////////////////////

		public void PrintOptions()
		{
			// The dialog receives this document's options object. Any result other than Cancel
			// copies the dialog's options back and refreshes the report, and Yes also prints.
			MainForm.PrintOptionsDialog.PrintOptions = _printOptions;
			DialogResult result = MainForm.PrintOptionsDialog.ShowDialog();

			if (result != DialogResult.Cancel)
			{
				_printOptions.CopyFrom(MainForm.PrintOptionsDialog.PrintOptions);
				
				RefreshReport();

				if (result == DialogResult.Yes)
					PrintReport();
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		public void PrintReport()
		{
			_reportViewer.PrintReport();
		}

		////////////////////////////////////////////////////////////////////////////////

		public void RefreshReport()
		{
			// Refreshes only while the report viewer is the one on screen.
			if (object.ReferenceEquals(_currentViewer, _reportViewer))
				_reportViewer.RefreshReport();
		}
		#endregion

		////////////////////////////////////////////////////////////////////////////////

		public override string ToString()
		{
			// Returns the file path once the document has been loaded or saved, and the generated
			// title otherwise. The loading constructor never sets _title, so it depends on
			// _fileName being set there.
			if (_fileName != string.Empty)
				return _fileName;	
			return _title;
		}

		#region ICaptureControl Members
		public int CaptureInterval
		{
			get
			{
				return _captureInterval;
			}
			set
			{
				_captureInterval = value;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		public int TimeoutInterval
		{
			get
			{
				// A fixed 5000 that nothing in this class changes.
				return 5000;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		public Control CaptureControl
		{
			get
			{
				return _stripChartViewer; 
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		public CaptureCompleteHandler CaptureComplete
		{
			get
			{
				// Creates one delegate instance on first use and keeps returning it.
				// HandleCaptureComplete marshals itself through the same instance.
				if (_captureComplete == null)
                    _captureComplete = HandleCaptureComplete;
				
				return _captureComplete;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		CaptureMeterHandler ICaptureControl.CaptureMeter
		{
			get
			{
				// Binds the strip chart's CaptureMeter on first use. The chart is created in
				// InitComponent, so this must not be read before construction has finished.
				if (_captureMeter == null)
					_captureMeter = _stripChartViewer.CaptureMeter;

				return _captureMeter;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		public DataSet CaptureDataSet
		{
			get { return _dataSet; }
		}

		////////////////////////////////////////////////////////////////////////////////

		public bool CaptureMode
		{
			get { return _recording; }
		}

		////////////////////////////////////////////////////////////////////////////////

		public bool PauseMode
		{
			get { return _pause; }
		}

		#endregion

		#region Internal Properties

		internal DocumentStatus Status
		{
			get
			{
				// Stored as a short in test-header column 1. The setter always marks the document
				// modified, even when the value does not change.
				return (DocumentStatus)(short)_testHeader[1];
			}

			set
			{
				Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "DocumentHolder.Status. Setting doc holder status to {0}", value);
				_testHeader[1] = (short)value;
				_modified = true;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		internal DocumentType Type
		{
			get { return (DocumentType)(short)_testHeader[5]; }

			set
			{
				_testHeader[5] = (short)value;
				_modified = true;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		internal float TrimLeftOffset
		{
			// The getter casts directly, so reading while the column is DBNull throws
			// InvalidCastException. Check IsLeftTrimmed first; the same holds for the other
			// optional numeric properties.
			get { return (float)_testHeader[3]; }

			set
			{
				if (!float.IsNaN(value))
					_testHeader[3] = value;
				else
					_testHeader[3] = DBNull.Value;
				
				_modified = true;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		internal float TrimRightOffset
		{
			get { return (float)_testHeader[4]; }

			set
			{
				if (!float.IsNaN(value))
					_testHeader[4] = value;
				else
					_testHeader[4] = DBNull.Value;
				
				_modified = true;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		internal Int16 StepCycles
		{
			// Only positive counts are stored; 0 or a negative count clears the column, so
			// HasStepCycles becomes false.
			get { return (Int16)_testHeader[6]; }

			set
			{
				if (value > 0)
					_testHeader[6] = value;
				else
					_testHeader[6] = DBNull.Value;
				
				_modified = true;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		internal float ResetVoltage
		{
			get { return (float)_testHeader[7]; }

			set
			{
				if (!float.IsNaN(value))
					_testHeader[7] = value;
				else
					_testHeader[7] = DBNull.Value;
				
				_modified = true;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		internal float CutoffVoltage
		{
			get { return (float)_testHeader[8]; }

			set
			{
				if (!float.IsNaN(value))
					_testHeader[8] = value;
				else
					_testHeader[8] = DBNull.Value;
				
				_modified = true;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		internal DateTime StartTimeStamp
		{
			get
			{
				if (!_testHeader.IsNull(2))
				{
					// Stored in column 2 as a long count of whole milliseconds since a fixed base
					// date, so a time 90 seconds after the base is stored as 90000. Fractions of a
					// millisecond are cut off, and DateTime.MinValue maps to DBNull in both
					// directions.
					DateTime baseDate = new DateTime(2001, 1, 1, 6, 0, 0, 0);
					return baseDate + TimeSpan.FromMilliseconds((long)_testHeader[2]);
				}

				return DateTime.MinValue;
			}

			set
			{
				if (value == DateTime.MinValue)
					_testHeader[2] = DBNull.Value;
				else
					_testHeader[2] = (long)((value - new DateTime(2001, 1, 1, 6, 0, 0, 0)).TotalMilliseconds);
				
				_modified = true;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		internal string Technician
		{
			// Like every string property below, this maps one test-header column and marks the
			// document modified on set. The getter's cast throws if the column is DBNull.
			get { return (string)_testHeader[11]; }

			set
			{
				_testHeader[11] = value;
				_modified = true;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		internal string Affiliation
		{
			get { return (string)_testHeader[12]; }

			set
			{
				_testHeader[12] = value;
				_modified = true;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		internal string Address
		{
			get { return (string)_testHeader[13]; }

			set
			{
				_testHeader[13] = value;
				_modified = true;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		internal string City
		{
			get { return (string)_testHeader[14]; }

			set
			{
				_testHeader[14] = value;
				_modified = true;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		internal string State
		{
			get { return (string)_testHeader[15]; }

			set
			{
				_testHeader[15] = value;
				_modified = true;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		internal string ZipCode
		{
			get { return (string)_testHeader[16]; }

			set
			{
				_testHeader[16] = value;
				_modified = true;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		internal string Province
		{
			get { return (string)_testHeader[17]; }

			set
			{
				_testHeader[17] = value;
				_modified = true;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		internal string Country
		{
			get { return (string)_testHeader[18]; }

			set
			{
				_testHeader[18] = value;
				_modified = true;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		internal string AreaInfo
		{
			get { return (string)_testHeader[19]; }

			set
			{
				_testHeader[19] = value;
				_modified = true;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		internal string Remarks
		{
			get { return (string)_testHeader[20]; }

			set
			{
				_testHeader[20] = value;
				_modified = true;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		internal string MaterialDescription
		{
			get { return (string)_testHeader[9]; }

			set
			{
				_testHeader[9] = value;
				_modified = true;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		internal string ExternalFileName
		{
			// Column 10 is also written directly by Save and ExportToXmlFile, which bypass this
			// setter and so do not mark the document modified.
			get { return (string)_testHeader[10]; }

			set
			{
				_testHeader[10] = value;
				_modified = true;
			}
		}

		////////////////////////////////////////////////////////////////////////////////

		internal bool IsLeftTrimmed
		{
			// These flags test for DBNull in the same columns the optional setters clear when
			// given NaN or a count of 0.
			get { return !_testHeader.IsNull(3); }
		}

		////////////////////////////////////////////////////////////////////////////////

		internal bool IsRightTrimmed
		{
			get { return !_testHeader.IsNull(4); }
		}

		////////////////////////////////////////////////////////////////////////////////

		internal bool HasStepCycles
		{
			get { return !_testHeader.IsNull(6); }
		}

		////////////////////////////////////////////////////////////////////////////////

		internal bool HasResetVoltage
		{
			get { return !_testHeader.IsNull(7); }
		}

		////////////////////////////////////////////////////////////////////////////////

		internal bool HasCutoffVoltage
		{
			get { return !_testHeader.IsNull(8); }
		}

		#endregion

		#region Public Properties
		////////////////////////////////////////////////////////////////////////////////

		public Control CurrentViewer
		{
			get { return _currentViewer; }
		}

		////////////////////////////////////////////////////////////////////////////////

		public int CurrentReport
		{
			get { return _reportViewer.CurrentReport; }
		}

		////////////////////////////////////////////////////////////////////////////////

		public DataSet DataSet
		{
			get { return _dataSet; }
		}

		////////////////////////////////////////////////////////////////////////////////

		public PrintOptions DocPrintOptions
		{
			get { return _printOptions; }
		}

		////////////////////////////////////////////////////////////////////////////////

		public string FileName
		{
			get { return _fileName; }
		}

		////////////////////////////////////////////////////////////////////////////////

		public bool Modified
		{
			get { return _modified; }
		}

		////////////////////////////////////////////////////////////////////////////////

		public ProcessingStatus ProcessingStatus
		{
			get { return _processingStatus; }
		}

		////////////////////////////////////////////////////////////////////////////////

		public ReportViewer ReportViewer
		{
			get { return _reportViewer; }
		}

		////////////////////////////////////////////////////////////////////////////////

		public StripChartViewer StripChartViewer
		{
			get { return _stripChartViewer; }
		}

		////////////////////////////////////////////////////////////////////////////////

		public ViewerType ViewType
		{
			get
			{
				// Compares exact types, so a subclass of either viewer reports None. It throws
				// NullReferenceException when no viewer is current.
				Type currentType = _currentViewer.GetType();

				if (currentType == typeof(StripChartViewer))
					return ViewerType.StripChartView;
				if (currentType == typeof(ReportViewer))
					return ViewerType.ReportView;

				return ViewerType.None;
			}
		}
		////////////////////////////////////////////////////////////////////////////////

		public bool IstemperatureAxisVisible
		{
			// Temperature counts as visible when either of the first two right axes is shown.
			// Humidity checks only the second left axis.
			get { return _stripChartViewer.RightAxes[0].Visible || _stripChartViewer.RightAxes[1].Visible; }
		}

		////////////////////////////////////////////////////////////////////////////////

		public bool IsHumidityAxisVisible
		{
			get { return _stripChartViewer.LeftAxes[1].Visible; }
		}
		#endregion

		#region Document Binder
		////////////////////////////////////////////////////////////////////////////////
		/// Restricts document deserialization to the types a document file holds.
		////////////////////////////////////////////////////////////////////////////////
		private sealed class DocumentBinder : SerializationBinder
		{
			/// <summary>
			/// BindToType compares only the full type name, ignores the assembly name, and returns
			/// the first match. Any other name throws SerializationException, which fails the load.
			/// </summary>
			private static readonly System.Type[] AllowedTypes =
			{
				typeof(uint), typeof(int), typeof(short), typeof(float), typeof(bool),
				typeof(DateTime), typeof(Point), typeof(Point[])
			};

			public override System.Type BindToType(string assemblyName, string typeName)
			{
				foreach (System.Type allowedType in AllowedTypes)
				{
					if (allowedType.FullName == typeName)
						return allowedType;
				}

				throw new SerializationException("Unexpected type in document file.");
			}
		}
		#endregion

		#region Private Data Members
		/// <summary>
		/// Written as the first two records of every file, and each must match exactly on load.
		/// </summary>
		private uint signaturePicture = 2838306463;
		private uint versionPicture = 0x00010000;

		/// <summary>
		/// Marshalling delegate for AddChartPoint, created on the first cross-thread call.
		/// </summary>
		private Action<int, int, int> _addChartPoint;

		private string _title;
		/// <summary>
		/// Empty until the document is loaded from or saved to a file. ToString and Save compare
		/// against it.
		/// </summary>
		private string _fileName = string.Empty;

		private DataSet _dataSet;
		private bool _modified;
		
		private Control _currentViewer;

		private StripChartViewer _stripChartViewer;
		private ReportViewer _reportViewer;

		/// <summary>
		/// _isOnTabPage and _isOnForm record which host holds this control now. _wasOnForm stays
		/// set after the first placement on the form.
		/// </summary>
		private bool _isOnTabPage;
		private TabPage _tabPage = new TabPage();

		private bool _isOnForm;
		private bool _wasOnForm;
		private Form _form = new Form();

		/// <summary>
		/// _processingStatus tracks the current command mode. _recording and _pause are also
		/// exposed through CaptureMode and PauseMode, and the replay thread reads _cancel and
		/// _pause while the UI thread sets them.
		/// </summary>
		private ProcessingStatus _processingStatus;
		private bool _recording;
		private bool _cancel;
		private bool _pause;

		/// <summary>
		/// Starts at 20 and can be changed through CaptureInterval.
		/// </summary>
		private int _captureInterval = 20;
		private CaptureMeterHandler _captureMeter;
		private CaptureCompleteHandler _captureComplete;

		/// <summary>
		/// Rows of _dataSet cached by DoInternalAssignments. Every header property and every
		/// Get/Set value method reads and writes through them.
		/// </summary>
		private DataRow _testHeader;
		private DataRow _vMeterHeader;
		private DataRow _tMeterHeader;
		private DataRow _hMeterHeader;

		private PrintOptions _printOptions;
		#endregion
	}
}
