/*
 * Holds one logger test as a Windows Forms control: a data set whose TestHeader row, three
 * MeterHeader rows (voltmeter, thermosensor A, hygrosensor A) and Meter and AnalysisPoint tables
 * back the document properties, plus a strip chart viewer and a report viewer that display it.
 * Each constructor builds the data set in its own way (new, binary file, XML, imported arrays or
 * an offloaded data set), then binds the row references and builds the viewers. Live capture runs
 * through MainForm.Logger, which calls back through ICaptureControl. Replay of a finished test
 * runs on a worker thread and ends on the UI thread through Invoke. Save and the file constructor
 * write and read one ordered binary stream: document, print options, then chart parameters.
 */
#region Using Directives

using System;
using System.IO;
using System.Data;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using RaldeNia.Config;
using RaldeNia.Win32;
using RaldeNia.Windows.Forms;
using RaldeNia.DataLogger;
using RaldeNia.LoggerDataProvider;
using RaldeNia.DataLogger.Functions;
using RaldeNia.DataLogger.Properties;

#endregion

#region Class Definitions

#region DocumentHolder Class Definition

namespace RaldeNia.DataLogger.Document
{
    /// <summary>
    /// User control that owns the test data and its two viewers, and that MainForm.Logger drives
    /// during live capture through the ICaptureControl interface.
    /// </summary>
    public class DocumentHolder : UserControl, RaldeNia.LoggerDataProvider.ICaptureControl
    {
        #region Public Instance Properties

		/// <summary>
		/// Fixed value handed to the capture side through ICaptureControl; nothing in this class
		/// reads it.
		/// </summary>
		public int CaptureInterval
		{
			get
			{
				return 20;
			}
		}

		/// <summary>
		/// Fixed value handed to the capture side through ICaptureControl, like CaptureInterval.
		/// </summary>
		public int TimeoutInterval
		{
			get
			{
				return 5000;
			}
		}

		/// <summary>
		/// The capture side gets the strip chart viewer, not this holder, as its control.
		/// </summary>
		public Control CaptureControl
		{
			get
			{
				return _stripChartViewer;
			}
		}

		/// <summary>
		/// Created on first use and then cached, so the logger and the Invoke in
		/// HandleCaptureComplete share one delegate instance.
		/// </summary>
		public CaptureCompleteHandler CaptureComplete
		{
			get
			{
				if(_captureComplete == null)
				{
					_captureComplete = new CaptureCompleteHandler(this.HandleCaptureComplete);
				}

				return _captureComplete;
			}
		}

		/// <summary>
		/// Explicit interface member: the delegate is bound on first use to the strip chart
		/// viewer's CaptureMeter, so capture readings go straight to the chart and bypass this
		/// class.
		/// </summary>
		CaptureMeterHandler RaldeNia.LoggerDataProvider.ICaptureControl.CaptureMeter
		{
			get
			{
				if(_captureMeter == null)
				{
					_captureMeter = new CaptureMeterHandler(_stripChartViewer.CaptureMeter);
				}

				return _captureMeter;
			}
		}

		/// <summary>
		/// Same data set as DataSet; the logger fills its Meter table during capture.
		/// </summary>
		public DataSet CaptureDataSet
		{
			get
			{
				return _dataSet;
			}
		}

		/// <summary>
		/// True only between RecordData and the completion callback; StartData always clears it, so
		/// a capture begins as a preview.
		/// </summary>
		public bool CaptureMode
		{
			get
			{
				return _recording;
			}
		}

		/// <summary>
		/// Set and cleared by PauseData; ReplayChart polls it and clears it when a pause ends.
		/// </summary>
		public bool PauseMode
		{
			get
			{
				return _pause;
			}
		}

		/// <summary>
		/// Stored as a short in TestHeader column 1; the setter also marks the document modified,
		/// as do all the header setters below.
		/// </summary>
		internal DocumentStatus Status
		{
			get
			{
				return (DocumentStatus)(short)_testHeader[1];
			}
			set
			{
				_testHeader[1] = (short)value;
				_modified = true;
			}
		}

		/// <summary>
		/// Stored as a short in TestHeader column 5.
		/// </summary>
		internal DocumentType Type
		{
			get
			{
				return (DocumentType)(short)_testHeader[5];
			}
			set
			{
				_testHeader[5] = (short)value;
				_modified = true;
			}
		}

		/// <summary>
		/// NaN is stored as DBNull, which IsLeftTrimmed reports; the getter casts straight to
		/// float, so callers check IsLeftTrimmed before reading it.
		/// </summary>
		internal float TrimLeftOffset
		{
			get
			{
				return (float)_testHeader[3];
			}
			set
			{
				if(!float.IsNaN(value))
				{
					_testHeader[3] = value;
				}
				else
				{
					_testHeader[3] = DBNull.Value;
				}
				
				_modified = true;
			}
		}

		/// <summary>
		/// Mirror of TrimLeftOffset in column 4; check IsRightTrimmed before reading.
		/// </summary>
		internal float TrimRightOffset
		{
			get
			{
				return (float)_testHeader[4];
			}
			set
			{
				if(!float.IsNaN(value))
				{
					_testHeader[4] = value;
				}
				else
				{
					_testHeader[4] = DBNull.Value;
				}
				
				_modified = true;
			}
		}

		/// <summary>
		/// Zero or a negative count is stored as DBNull, so HasStepCycles is false;
		/// WriteDocumentToStream writes 0 for that case, which reading turns back into DBNull.
		/// </summary>
		internal short StepCycles
		{
			get
			{
				return (short)_testHeader[6];
			}
			set
			{
				if(value > 0)
				{
					_testHeader[6] = value;
				}
				else
				{
					_testHeader[6] = DBNull.Value;
				}

				_modified = true;
			}
		}

		/// <summary>
		/// NaN maps to DBNull in column 7; check HasResetVoltage before reading.
		/// </summary>
		internal float ResetVoltage
		{
			get
			{
				return (float)_testHeader[7];
			}
			set
			{
				if(!float.IsNaN(value))
				{
					_testHeader[7] = value;
				}
				else
				{
					_testHeader[7] = DBNull.Value;
				}
				
				_modified = true;
			}
		}

		/// <summary>
		/// NaN maps to DBNull in column 8; check HasCutoffVoltage before reading.
		/// </summary>
		internal float CutoffVoltage
		{
			get
			{
				return (float)_testHeader[8];
			}
			set
			{
				if(!float.IsNaN(value))
				{
					_testHeader[8] = value;
				}
				else
				{
					_testHeader[8] = DBNull.Value;
				}
				
				_modified = true;
			}
		}

		/// <summary>
		/// Column 2 holds milliseconds since 2001-01-01 06:00 UTC, and DateTime.MinValue stands for
		/// a null column in both directions.
		/// </summary>
		internal DateTime StartTimeStamp
		{
			get
			{
				if(_testHeader.IsNull(2))
				{
					return DateTime.MinValue;
				}
				
				// The epoch has an unspecified Kind, which ToLocalTime treats as UTC. For example,
				// 3,600,000 ms gives 07:00 UTC on that day, then converted to local time.
				return (new DateTime(2001, 1, 1, 6, 0, 0, 0) + 
					TimeSpan.FromMilliseconds((long)(_testHeader[2]))).ToLocalTime();
			}
			
			set
			{
				if(value != DateTime.MinValue)
				{
					// Converted to UTC first so the stored offset does not depend on the local
					// time zone; a Utc value passes through unchanged.
					value = value.ToUniversalTime();

					_testHeader[2] = (long)(value - 
						new DateTime(2001, 1, 1, 6, 0, 0, 0)).TotalMilliseconds;
				}
				else
				{
					_testHeader[2] = DBNull.Value;
				}
				
				_modified = true;
			}
		}

		/// <summary>
		/// Plain string columns 9 to 20 follow; a DBNull column would make the string cast throw,
		/// so they are expected to hold strings, as ReadDocumentFromStream writes them.
		/// </summary>
		internal string Technician
		{
			get
			{
				return (string)_testHeader[11];
			}
			set
			{
				_testHeader[11] = value;
				_modified = true;
			}
		}

		internal string Affiliation
		{
			get
			{
				return (string)_testHeader[12];
			}
			set
			{
				_testHeader[12] = value;
				_modified = true;
			}
		}

		internal string Address
		{
			get
			{
				return (string)_testHeader[13];
			}
			set
			{
				_testHeader[13] = value;
				_modified = true;
			}
		}

		internal string City
		{
			get
			{
				return (string)_testHeader[14];
			}
			set
			{
				_testHeader[14] = value;
				_modified = true;
			}
		}

		internal string State
		{
			get
			{
				return (string)_testHeader[15];
			}
			set
			{
				_testHeader[15] = value;
				_modified = true;
			}
		}

		internal string ZipCode
		{
			get
			{
				return (string)_testHeader[16];
			}
			set
			{
				_testHeader[16] = value;
				_modified = true;
			}
		}

		internal string Province
		{
			get
			{
				return (string)_testHeader[17];
			}
			set
			{
				_testHeader[17] = value;
				_modified = true;
			}
		}

		internal string Country
		{
			get
			{
				return (string)_testHeader[18];
			}
			set
			{
				_testHeader[18] = value;
				_modified = true;
			}
		}

		internal string AreaInfo
		{
			get
			{
				return (string)_testHeader[19];
			}
			set
			{
				_testHeader[19] = value;
				_modified = true;
			}
		}

		internal string Remarks
		{
			get
			{
				return (string)_testHeader[20];
			}
			set
			{
				_testHeader[20] = value;
				_modified = true;
			}
		}

		internal string MaterialDescription
		{
			get
			{
				return (string)_testHeader[9];
			}
			set
			{
				_testHeader[9] = value;
				_modified = true;
			}
		}

		/// <summary>
		/// Column 10 is not part of the binary stream; the constructors and Save set it from the
		/// file name.
		/// </summary>
		internal string ExternalFileName
		{
			get
			{
				return (string)_testHeader[10];
			}
			set
			{
				_testHeader[10] = value;
				_modified = true;
			}
		}

		/// <summary>
		/// The Is and Has properties only test the column for DBNull, which the NaN, zero and
		/// MinValue rules in the setters produce.
		/// </summary>
		internal bool IsLeftTrimmed
		{
			get
			{
				return !_testHeader.IsNull(3);
			}
		}
		
		internal bool IsRightTrimmed
		{
			get
			{
				return !_testHeader.IsNull(4);
			}
		}

		internal bool HasStepCycles
		{
			get
			{
				return !_testHeader.IsNull(6);
			}
		}

		internal bool HasResetVoltage
		{
			get
			{
				return !_testHeader.IsNull(7);
			}
		}

		internal bool HasCutoffVoltage
		{
			get
			{
				return !_testHeader.IsNull(8);
			}
		}

		public Control CurrentViewer
		{
			get
			{
				return _currentViewer;
			}
		}

		public int CurrentReport
		{
			get
			{
				return _reportViewer.CurrentReport;
			}
		}

		public DataSet DataSet
		{
			get
			{
				return _dataSet;
			}
		}

		public PrintOptions DocPrintOptions
		{
			get
			{
				return _printOptions;
			}
		}

		public string FileName
		{
			get
			{
				return _fileName;
			}
		}
		
		public bool Modified
		{
			get
			{
				return _modified;
			}
		}

		public ProcessingStatus ProcessingStatus
		{
			get
			{
				return _processingStatus;
			}
		}

		public ReportViewer ReportViewer
		{
			get
			{
				return _reportViewer;
			}
		}

		public StripChartViewer StripChartViewer
		{
			get
			{
				return _stripChartViewer;
			}
		}
		
		/// <summary>
		/// Uses an exact type comparison, so a type derived from either viewer would map to None.
		/// </summary>
		public ViewerType ViewType
		{
			get
			{
				Type curViewerType = _currentViewer.GetType();

				if(curViewerType == typeof(StripChartViewer))
				{
					return ViewerType.StripChartView;
				}
				else if(curViewerType == typeof(ReportViewer))
				{
					return ViewerType.ReportView;
				}

				return ViewerType.None;
			}
		}

		/// <summary>
		/// Either of the first two right axes being visible counts as the temperature axis being
		/// visible.
		/// </summary>
		public bool IstemperatureAxisVisible
		{
			get
			{
				return _stripChartViewer.RightAxes[0].Visible || 
					_stripChartViewer.RightAxes[1].Visible;
			}
		}

		/// <summary>
		/// Only the second left axis is checked.
		/// </summary>
		public bool IsHumidityAxisVisible
		{
			get
			{
				return _stripChartViewer.LeftAxes[1].Visible;
			}
		}

		#endregion

		#region Public Instance Constructors

		/// <summary>
		/// The counter is incremented before formatting, so a counter at 0 gives "untitled-1" and
		/// leaves 1 for the next document; a new document starts as modified.
		/// </summary>
		public DocumentHolder(ref int newDocumentNumber)
		{
			// CreateDataSet must run before DoInternalAssignments, which binds the header rows the
			// properties use.
			_dataSet = CreateDataSet();
			DoInternalAssignments();
			InitComponent(true);

			this._form.Text = this._tabPage.Text = _title = 
				string.Format("untitled-{0}", ++newDocumentNumber);
		
			_modified = true;
		}

		/// <summary>
		/// Opens a saved binary document; the reads must follow the order Save writes.
		/// </summary>
		public DocumentHolder(string fileName)
		{
			_dataSet = CreateDataSet();
			DoInternalAssignments();

			using(Stream s = new FileStream(fileName, FileMode.Open))
			{
				ReadDocumentFromStream(s);
				// InitComponent sits between the two reads because the document read sets Status,
				// which picks the capture flag, and InitComponent creates _printOptions and the
				// strip chart viewer that the next two reads fill.
				InitComponent(this.Status == DocumentStatus.Incomplete);
				ReadPrintOptionsFromStream(s);
				_stripChartViewer.ReadParametersFromStream(s);
			}

            // Setting the header properties during the read marked the document modified, so the
            // flag is reset here after the title and name are set.
            this._form.Text = this._tabPage.Text = ExternalFileName = Path.GetFileName(fileName);
			_fileName = fileName;
			_modified = false;
		}
		
		/// <summary>
		/// Imports an XML file written by ExportToXmlFile; the result has no file name, so ToString
		/// shows the imported title and saving needs a new name.
		/// </summary>
		public DocumentHolder(string fileName, ref int importedDocumentNumber)
		{
			_dataSet = GetSortedDataSet(fileName);
			DoInternalAssignments();
			InitComponent(this.Status == DocumentStatus.Incomplete);
	
			this._form.Text = this._tabPage.Text = _title = 
				string.Format("imported-{0}", ++importedDocumentNumber);

			_fileName = ExternalFileName = string.Empty;
			_modified = true;
		}

		/// <summary>
		/// Builds voltage rows from parallel arrays, then sets the temperature and humidity meter
		/// header values at indexes 3, 4 and 5 to one tenth of the imported figure, e.g. 235
		/// becomes 23.5.
		/// </summary>
		public DocumentHolder(DocumentImportData importData, ref int importedDocumentNumber)
		{
			_dataSet = GetSortedDataSet(importData);
			DoInternalAssignments();
			InitComponent(false);

			float temp = 0.1F * importData.Temperature;
			SetTValue(5, temp);
			SetTValue(3, temp);
			SetTValue(4, temp);
			
			float hum = 0.1F * importData.Humidity;
			SetHValue(5, hum);
			SetHValue(3, hum);
			SetHValue(4, hum);
			
			// These setters run after InitComponent because they write through the header rows
			// bound by DoInternalAssignments.
			Type = importData.TestType;
			StartTimeStamp = importData.TestDateTime;
			Status = DocumentStatus.Edited;
	
			this._form.Text = this._tabPage.Text = _title =
				string.Format("imported-{0}", ++importedDocumentNumber);

			_fileName = ExternalFileName = string.Empty;
			_modified = true;
		}

		/// <summary>
		/// Copies and sorts a data set handed over by the caller; _fileName keeps its empty initial
		/// value, so the title is used for display.
		/// </summary>
		public DocumentHolder(DataSet dataSet, ref int offloadedDocumentNumber)
		{
			_dataSet = GetSortedDataSet(dataSet);
			DoInternalAssignments();
			InitComponent(false);

			this._form.Text = this._tabPage.Text = _title =
				string.Format("offloaded-{0}", ++offloadedDocumentNumber);

			_modified = true;
		}

		#endregion

		#region Public Instance Methods

		/// <summary>
		/// Any value other than the two viewers removes the current viewer and leaves none.
		/// </summary>
		public void SetViewer(ViewerType viewerType)
		{
			switch(viewerType)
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

		/// <summary>
		/// Brings the document forward in whichever host it currently sits in; with no host nothing
		/// happens.
		/// </summary>
		public void Activate()
		{
			if(_isOnForm)
			{
				_form.WindowState = FormWindowState.Normal;
				_form.Activate();
			}
			else if(_isOnTabPage)
			{
				// The tab page's parent is cast to a TabControl, so this branch expects the page
				// to be hosted in one.
				TabControl tabControl = (TabControl)_tabPage.Parent;
				tabControl.SelectedTab = _tabPage;
			}
		}

		/// <summary>
		/// Writes the document, print options and chart parameters in the order the file
		/// constructor reads them back.
		/// </summary>
		public void Save(string fileName)
		{
			// Runs before anything is written, so the write sees the tables in the state
			// SavePoints leaves them.
			_stripChartViewer.SavePoints();

			DataRow testRecord = _dataSet.Tables["TestHeader"].Rows[0];
			// The full path goes into column 10 here; it is replaced by the bare name below only
			// when the file name changes.
			testRecord[10] = fileName;

			using(Stream s = new FileStream(fileName, FileMode.OpenOrCreate))
			{
				WriteDocumentToStream(s);
				WritePrintOptionsToStream(s);
				_stripChartViewer.WriteParametersToStream(s);
			}

			// Title, name and report are updated only when saving under a different name.
			if(_fileName != fileName)
			{
				_fileName = fileName;
                _form.Text = _tabPage.Text = ExternalFileName = Path.GetFileName(fileName);
				RefreshReport();
			}
			
			_modified = false;
		}

		/// <summary>
		/// The report is refreshed only when the editor reports a change.
		/// </summary>
		public void EditAxisLabels(AxisLocation location, int index, string editorTitle, MeterProperties mProp)
		{
			if(_stripChartViewer.EditAxisLabels(location, index, editorTitle, mProp))
			{
				RefreshReport();
			}
		}

		public void EditAnalysisLabels(GlobalProperties gProp)
		{
			if(_stripChartViewer.EditAnalysisLabels(gProp))
			{
				RefreshReport();
			}
		}
		
		public void UpdateChartAppearance(bool schemeChanged)
		{
			_stripChartViewer.UpdateChartAppearance(MainForm.PropertyObjects, schemeChanged);
		}

		/// <summary>
		/// Loads the current factors (index 2 of each meter header row) into the shared dialog; NaN
		/// is passed when a factor is null.
		/// </summary>
		public void ScaleFactors()
		{
			MainForm.ScaleFactorDialog.VoltageMeter = VoltageMeterType.Other;
			MainForm.ScaleFactorDialog.VoltageFactor = GetVValue(2);
			MainForm.ScaleFactorDialog.TemperatureFactor = GetTValue(2);
			MainForm.ScaleFactorDialog.HumidityFactor = GetHValue(2);

			if(MainForm.ScaleFactorDialog.ShowDialog() == DialogResult.OK)
			{
				// SetVValue and the others skip NaN, so a factor the dialog returns as NaN leaves
				// the stored value as it was.
				SetVValue(2, MainForm.ScaleFactorDialog.VoltageFactor);
				SetTValue(2, MainForm.ScaleFactorDialog.TemperatureFactor);
				SetHValue(2, MainForm.ScaleFactorDialog.HumidityFactor);

				_stripChartViewer.DeviceControl();
			}
		}

		public void IncreaseSpeed()
		{
			_stripChartViewer.IncreaseSpeed();
		}

		public void DecreaseSpeed()
		{
			_stripChartViewer.DecreaseSpeed();
		}

		public void IncreaseYFactor(int index)
		{
			_stripChartViewer.IncreaseYFactor(index);
		}

		public void DecreaseYFactor(int index)
		{
			_stripChartViewer.DecreaseYFactor(index);
		}

		public void IncreaseYPos(int index)
		{
			_stripChartViewer.IncreaseYPos(index);
		}

		public void DecreaseYPos(int index)
		{
			_stripChartViewer.DecreaseYPos(index);
		}

		public void FitMeterCentered(int index, int lowMargin, int highMargin, float range)
		{
			_stripChartViewer.FitMeterCentered(index, lowMargin, highMargin, range);
		}

		/// <summary>
		/// The overloads without a range pass NaN, and the shortest ones use margins of 16.
		/// </summary>
		public void FitMeterCentered(int index, int lowMargin, int highMargin)
		{
			_stripChartViewer.FitMeterCentered(index, lowMargin, highMargin, float.NaN);
		}

		public void FitMeterCentered(int index)
		{
			_stripChartViewer.FitMeterCentered(index, 16, 16, float.NaN);
		}

		public void FitMeter(int index, int lowMargin, int highMargin)
		{
			_stripChartViewer.FitMeter(index, lowMargin, highMargin);
		}

		public void FitMeter(int index)
		{
			_stripChartViewer.FitMeter(index, 16, 16);
		}

		public void FitSpeed()
		{
			_stripChartViewer.FitSpeed();
		}

		public void ShowVoltage(bool show)
		{
			_stripChartViewer.ShowVoltage(show);
		}

		public void ShowTemperature(bool show)
		{
			_stripChartViewer.ShowTemperature(show);
		}

		public void ShowHumidity(bool show)
		{
			_stripChartViewer.ShowHumidity(show);
		}

		public void ShowVerticalGrid(bool show)
		{
			_stripChartViewer.ShowVerticalGrid(show);
		}

		public bool IsVerticalGridVisible()
		{
			return _stripChartViewer.IsVerticalGridVisible();
		}

		public void ShowHorizontalGrid(int index, bool show)
		{
			_stripChartViewer.ShowHorizontalGrid(index, show);
		}

		public bool IsHorizontalGridVisible(int index)
		{
			return _stripChartViewer.IsHorizontalGridVisible(index);
		}
		
		/// <summary>
		/// Locked so that the processing state changes together with the completion callbacks and
		/// the other commands; a finished document replays, an incomplete one starts a live
		/// preview.
		/// </summary>
		public void StartData()
		{
			lock(this)
			{
				_recording = false;

				if(Status != DocumentStatus.Incomplete)
				{
					// Replay starts a new worker only when idle; when called while paused it just
					// clears the pause below, and the running loop carries on.
					if(_processingStatus == ProcessingStatus.None)
					{
						_stripChartViewer.StartData(true);
						_cancel = false;
						
						ReplayChartHandler rHandler;
						rHandler = new ReplayChartHandler(this.ReplayChart);
						// BeginInvoke runs ReplayChart on a thread pool thread; the delegate
						// travels as the async state so ReplayChartComplete can call EndInvoke on
						// it.
						rHandler.BeginInvoke(new AsyncCallback(this.ReplayChartComplete), rHandler);
					}

					_pause = false;
					_processingStatus = ProcessingStatus.Play;
				}
				else
				{
					_stripChartViewer.StartData(false);
					// This holder is passed as the ICaptureControl, so the logger gets the chart
					// control, the delegates and the data set from the properties above.
					MainForm.Logger.StartCapture(this);
					_processingStatus = ProcessingStatus.Preview;
				}
			}
		}
		
		/// <summary>
		/// Only switches an ongoing preview to recording; the rows are kept when
		/// HandleCaptureComplete sees _recording still set.
		/// </summary>
		public void RecordData()
		{
			lock(this)
			{
				_recording = true;
				_stripChartViewer.RecordData();
				_processingStatus = ProcessingStatus.Record;
			}
		}

		/// <summary>
		/// Toggles: from Pause it goes back to Preview for a live test or Play for a replay; from
		/// any other state it pauses.
		/// </summary>
		public void PauseData()
		{
			lock(this)
			{
				if(ProcessingStatus == ProcessingStatus.Pause)
				{
					_processingStatus = Status == DocumentStatus.Incomplete ? 
						ProcessingStatus.Preview : ProcessingStatus.Play;

					_pause = false;
				}
				else
				{
					_processingStatus = ProcessingStatus.Pause;
					_pause = true;
				}
			}
		}
		
		/// <summary>
		/// A live capture is stopped through the logger, which ends in HandleCaptureComplete; a
		/// replay is stopped by the flag that ReplayChart polls.
		/// </summary>
		public void StopData()
		{
			lock(this)
			{
				if(Status == DocumentStatus.Incomplete)
				{
					MainForm.Logger.StopCapture();
				}
				else
				{
					_cancel = true;
				}
			}
		}

		/// <summary>
		/// The status records which side is being trimmed until TrimAction or a cancel ends it.
		/// </summary>
		public void StartTrim(bool trimLeft)
		{
			_stripChartViewer.StartTrim(trimLeft);
			_processingStatus = trimLeft ? ProcessingStatus.TrimLeft : ProcessingStatus.TrimRight;
		}

		/// <summary>
		/// On cancel only the processing status is reset; otherwise the offset is applied to the
		/// chart and stored in the header.
		/// </summary>
		public void TrimAction(bool cancel, bool trimLeft, float offset)
		{
			if(!cancel)
			{
				_stripChartViewer.TrimAction(trimLeft, offset);

				if(trimLeft)
				{
					TrimLeftOffset = offset;
				}
				else
				{
					TrimRightOffset = offset;
				}
			}

			_processingStatus = ProcessingStatus.None;
		}

		/// <summary>
		/// NaN clears the stored offset to DBNull, so IsLeftTrimmed or IsRightTrimmed becomes
		/// false.
		/// </summary>
		public void UndoTrim(bool trimLeft)
		{
			_stripChartViewer.UndoTrim(trimLeft);

			if(trimLeft)
			{
				TrimLeftOffset = float.NaN;
			}
			else
			{
				TrimRightOffset = float.NaN;
			}

			_processingStatus = ProcessingStatus.None;
		}
		
		/// <summary>
		/// The cycle count is cast to short; a count of zero leaves StepCycles null through its
		/// setter.
		/// </summary>
		public void ChargeAnalysis(ExtremumCollection extrema)
		{
			_stripChartViewer.InsertAnalysisPoints(extrema);
			StepCycles = (short)extrema.CycleCount;
			Type = DocumentType.VoltageGen;
			Status = DocumentStatus.Analyzed;
		}
		
		/// <summary>
		/// Status goes back to Edited while Type and StepCycles keep their values, which Unrelease
		/// later relies on.
		/// </summary>
		public void UndoChargeAnalysis()
		{
			_stripChartViewer.RemoveAnalysisPoints();
			Status = DocumentStatus.Edited;
		}
		
		public void DecayAnalysis(ExtremumCollection extrema)
		{
			_stripChartViewer.InsertAnalysisPoints(extrema);
			ResetVoltage = extrema.ResetValue;
			CutoffVoltage = extrema.CutoffValue;
			Type = DocumentType.Decay;
			Status = DocumentStatus.Analyzed;
		}
		
		public void UndoDecayAnalysis()
		{
			_stripChartViewer.RemoveAnalysisPoints();
			Status = DocumentStatus.Edited;
		}

		public void AddPeak(bool isMaximum)
		{
			_stripChartViewer.AddPeak(isMaximum);
			_processingStatus = isMaximum ? ProcessingStatus.AddMax : ProcessingStatus.AddMin;
		}

		public void RemovePeak()
		{
			_stripChartViewer.RemovePeak();
			_processingStatus = ProcessingStatus.Remove;
		}

		/// <summary>
		/// The finally block recomputes the status from the remaining extrema even if the chart
		/// action throws, so the status always leaves the peak-edit state.
		/// </summary>
		public void PeakAction(bool cancel, int index)
		{
			try
			{
				if(!cancel)
				{
					_stripChartViewer.PeakAction(index);
				}
			}
			finally
			{
				// For example, removing the last peak leaves zero extrema and the document becomes
				// Edited again.
				Status = _stripChartViewer.Extrema.Count > 0 ? 
					DocumentStatus.Analyzed : DocumentStatus.Edited;
				
				_processingStatus = ProcessingStatus.None;
			}
		}

		/// <summary>
		/// Goes back to Analyzed when an analysis set a type, otherwise to Edited.
		/// </summary>
		public void Unrelease()
		{
			_stripChartViewer.Unrelease();
			Status = Type != DocumentType.None ? DocumentStatus.Analyzed : DocumentStatus.Edited;
			_processingStatus = ProcessingStatus.None;
		}

		public void Release()
		{
			_stripChartViewer.Release();
			Status = DocumentStatus.Processed;
			_processingStatus = ProcessingStatus.None;
		}

		/// <summary>
		/// Loads WorkReport.rpt from the folder named by the ReportFolder setting ("Reports" by
		/// default) under the startup folder, binds it to this data set and exports it through
		/// Crystal Reports.
		/// </summary>
		public void ExportToExcelFile(string fileName)
		{
			_stripChartViewer.SavePoints();
			string reportFolder = Config.GetString("ReportFolder", "Reports");
			ReportDocument report = new ReportDocument();
			report.Load(Path.Combine(Path.Combine(Application.StartupPath, reportFolder), "WorkReport.rpt"));
			report.SetDataSource(this._dataSet);
			report.ExportToDisk(ExportFormatType.Excel, fileName);
		}

		/// <summary>
		/// IgnoreSchema writes data only; the XML import constructor reads it back into a schema
		/// filled by the logger.
		/// </summary>
		public void ExportToXmlFile(string fileName)
		{
			_stripChartViewer.SavePoints();

			DataRow testRecord = _dataSet.Tables["TestHeader"].Rows[0];
			testRecord[10] = fileName;
			_dataSet.WriteXml(fileName, XmlWriteMode.IgnoreSchema);
		}

		public void DisplayReport(int index)
		{
			_reportViewer.DisplayReport(index);
		}

		public void ExportReport()
		{
			_reportViewer.ExportReport();
		}

		/// <summary>
		/// Any result other than Cancel keeps the edited options; Yes also prints straight away.
		/// </summary>
		public void PrintOptions()
		{
			MainForm.PrintOptionsDialog.PrintOptions = _printOptions;
			DialogResult result = MainForm.PrintOptionsDialog.ShowDialog();
			
			if(result != DialogResult.Cancel)
			{
				_printOptions.CopyFrom(MainForm.PrintOptionsDialog.PrintOptions);
				RefreshReport();

				if(result == DialogResult.Yes)
				{
					PrintReport();
				}
			}
		}

		public void PrintReport()
		{
			_reportViewer.PrintReport();
		}

		/// <summary>
		/// Only the visible report viewer is refreshed; a hidden one is left alone.
		/// </summary>
		public void RefreshReport()
		{
			if(_currentViewer == _reportViewer)
			{
				_reportViewer.RefreshReport();
			}
		}

		/// <summary>
		/// Unsaved documents show their generated title, saved ones their full path.
		/// </summary>
		public override string ToString()
		{
			return _fileName == string.Empty ? _title : this._fileName;
		}

		#endregion

		#region Internal Instance Properties

		/// <summary>
		/// These four states mean data is flowing or paused mid-stream, which blocks closing.
		/// </summary>
		internal bool IsPlaying()
		{
			return _processingStatus == ProcessingStatus.Preview || 
				_processingStatus == ProcessingStatus.Record || 
				_processingStatus == ProcessingStatus.Play || 
				_processingStatus == ProcessingStatus.Pause;
		}

		#endregion

		#region Internal Instance Methods
		/// <summary>
		/// Returns the outcome of the save for Yes, true for No and false for Cancel; a running
		/// preview, capture or replay blocks closing before any prompt.
		/// </summary>
		internal bool CanClose()
		{
			if(IsPlaying())
			{
				MainForm.ReportError("Document cannot be closed because data is still being previewed or captured or replayed.");
				return false;
			}
			else if(_modified)
			{
				DialogResult result = MessageBox.Show(MainForm.Form, "Document has beeen modified. " + 
					"Do you want to save it?", Application.ProductName,
					MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

				return result == DialogResult.Yes ? MainForm.OnSaveSessionDocument() : 
					result == DialogResult.No;
			}

			return true;
		}
		
		/// <summary>
		/// The control sits in one host at a time, so it is taken off the form before being put on
		/// the tab page; the flags stop it being added twice.
		/// </summary>
		internal TabPage GetAsTabPage()
		{
			if(_isOnForm)
			{
				_form.Controls.Remove(this);
				_isOnForm = false;
			}

			if(!_isOnTabPage)
			{
				this.Dock = DockStyle.Fill;
				_tabPage.Controls.Add(this);
				_isOnTabPage = true;
			}

			return _tabPage;
		}

		/// <summary>
		/// After the first showing the start position is set to Manual, so Windows Forms keeps the
		/// form's existing Location instead of choosing a new one.
		/// </summary>
		internal Form GetAsForm()
		{
			if(_isOnTabPage)
			{
				_tabPage.Controls.Remove(this);
				_isOnTabPage = false;
			}

			if(!_isOnForm)
			{
				this.Dock = DockStyle.Fill;
				_form.Controls.Add(this);

				if(_wasOnForm)
				{
					_form.StartPosition = FormStartPosition.Manual;
				}

				_isOnForm = true;
				_wasOnForm = true;
			}
			
			return _form;
		}

		/// <summary>
		/// NaN stands for a null column; SetVValue ignores NaN, so a value can be set through these
		/// methods but never cleared.
		/// </summary>
		internal float GetVValue(int index)
		{
			if(!_vMeterHeader.IsNull(index))
			{
				return (float)_vMeterHeader[index];
			}

			return float.NaN;
		}

		internal void SetVValue(int index, float val)
		{
			if(!float.IsNaN(val))
			{
				_vMeterHeader[index] = val;
			}
		}

		/// <summary>
		/// Same NaN convention as GetVValue, for the thermosensor row.
		/// </summary>
		internal float GetTValue(int index)
		{
			if(!_tMeterHeader.IsNull(index))
			{
				return (float)_tMeterHeader[index];
			}

			return float.NaN;
		}

		internal void SetTValue(int index, float val)
		{
			if(!float.IsNaN(val))
			{
				_tMeterHeader[index] = val;
			}
		}

		/// <summary>
		/// Same NaN convention as GetVValue, for the hygrosensor row.
		/// </summary>
		internal float GetHValue(int index)
		{
			if(!_hMeterHeader.IsNull(index))
			{
				return (float)_hMeterHeader[index];
			}

			return float.NaN;
		}

		internal void SetHValue(int index, float val)
		{
			if(!float.IsNaN(val))
			{
				_hMeterHeader[index] = val;
			}
		}

		#endregion

		#region Private Instance Fields

		/// <summary>
		/// Generated display name for documents without a file, used by ToString.
		/// </summary>
		private string _title;
		/// <summary>
		/// Empty until the document is loaded from or saved to a binary file.
		/// </summary>
		private string _fileName = string.Empty;
		private DataSet _dataSet;
		private TabPage _tabPage = new TabPage();
		private Form _form = new Form();
		private bool _modified;
		/// <summary>
		/// Whichever viewer is now docked in this control, or null after SetViewer with no viewer.
		/// </summary>
		private Control _currentViewer;
		private StripChartViewer _stripChartViewer;
		private ReportViewer _reportViewer;
		private bool _isOnTabPage;  
		private bool _isOnForm;
		/// <summary>
		/// Set once the control has been hosted on a form, so later showings keep the form's
		/// position.
		/// </summary>
		private bool _wasOnForm;  
		
		private bool _recording;
		/// <summary>
		/// Written by StopData and StartData, polled by the replay worker thread.
		/// </summary>
		private bool _cancel;
		private bool _pause;
		private ProcessingStatus _processingStatus = ProcessingStatus.None;
		private CaptureMeterHandler _captureMeter;
		private CaptureCompleteHandler _captureComplete;

		/// <summary>
		/// Row references into _dataSet bound by DoInternalAssignments; the properties read and
		/// write through them.
		/// </summary>
		private DataRow _testHeader;
		private DataRow _vMeterHeader;
		private DataRow _tMeterHeader;
		private DataRow _hMeterHeader;

		private PrintOptions _printOptions;

		#endregion

		#region Private Instance Methods
		/// <summary>
		/// The logger supplies the schema and adds the test rows; DoInternalAssignments expects a
		/// TestHeader row and MeterHeader rows for the three sensor types.
		/// </summary>
		private DataSet CreateDataSet()
		{
			DataSet dataSet = new DataSet();
			MainForm.Logger.FillSchema(dataSet, SchemaType.Mapped);
			MainForm.Logger.AddTest(dataSet);

			return dataSet;
		}
		
		private void DoInternalAssignments()
		{
			DataTable testHeader = _dataSet.Tables["TestHeader"];
			DataTable meterHeader = _dataSet.Tables["MeterHeader"];
			
			_testHeader = testHeader.Rows[0];

			// Select(...)[0] needs a matching row; without one it throws IndexOutOfRangeException
			// and construction fails.
			const string selectSensorType = "MeterType = {0}";

			_vMeterHeader = meterHeader.Select(string.Format(selectSensorType, (short)SensorType.Voltmeter))[0];	
			_tMeterHeader = meterHeader.Select(string.Format(selectSensorType, (short)SensorType.ThermosensorA))[0];	
			_hMeterHeader = meterHeader.Select(string.Format(selectSensorType, (short)SensorType.HygrosensorA))[0];	
		}

		/// <summary>
		/// Reads data only into a schema from the logger, so the XML must use that schema's table
		/// and column names.
		/// </summary>
		private DataSet GetSortedDataSet(string fileName)
		{
			DataSet tempData = new DataSet();
			MainForm.Logger.FillSchema(tempData, SchemaType.Mapped);
			tempData.ReadXml(fileName, XmlReadMode.IgnoreSchema);

			return GetSortedDataSet(tempData);
		}

		/// <summary>
		/// TimeData and VoltageData are parallel; VoltageData must be at least as long as TimeData,
		/// and every row gets the voltmeter sensor type and the new test's id.
		/// </summary>
		private DataSet GetSortedDataSet(DocumentImportData importData)
		{
			DataSet tempData = CreateDataSet();
			
			DataTable testTable = tempData.Tables["TestHeader"];
			int testId = (int)testTable.Rows[0][0];

			DataTable meterTable = tempData.Tables["Meter"];
			for(int i = 0, end = importData.TimeData.Length; i < end; i++)
			{
				DataRow newRow = meterTable.NewRow();
				newRow[0] = testId;
				newRow[1] = (short)SensorType.Voltmeter;
				newRow[2] = importData.TimeData[i];
				newRow[3] = importData.VoltageData[i];
				meterTable.Rows.Add(newRow);
			}
				
			return GetSortedDataSet(tempData);
		}

		/// <summary>
		/// Copies the data into a fresh schema with positional ItemArray values, keeping only the
		/// first TestHeader row and ordering Meter and AnalysisPoint rows by TimeOffset.
		/// </summary>
		private DataSet GetSortedDataSet(DataSet dataSet)
		{
			DataTable testHeader = dataSet.Tables["TestHeader"];
			DataTable meterHeader = dataSet.Tables["MeterHeader"];
			DataTable meter = dataSet.Tables["Meter"];
			DataTable analysisPoint = dataSet.Tables["AnalysisPoint"];

			DataSet sortedDataSet = new DataSet();
			MainForm.Logger.FillSchema(sortedDataSet, SchemaType.Mapped);

			DataTable sortedTestHeader = sortedDataSet.Tables["TestHeader"];
			DataTable sortedMeterHeader = sortedDataSet.Tables["MeterHeader"];
			DataTable sortedMeter = sortedDataSet.Tables["Meter"];
			DataTable sortedAnalysisPoint = sortedDataSet.Tables["AnalysisPoint"];

			sortedTestHeader.Rows.Add(testHeader.Rows[0].ItemArray);
			
			foreach(DataRow row in meterHeader.Rows)
			{
				sortedMeterHeader.Rows.Add(row.ItemArray);
			}

			// An empty filter selects every current row, and CurrentRows leaves out deleted ones.
			// For example, offsets 500, 0, 250 are copied as 0, 250, 500, which ReplayChart relies
			// on.
			DataRow[] sortedMeterRows = meter.Select(string.Empty, "TimeOffset", DataViewRowState.CurrentRows);
			
			foreach(DataRow row in sortedMeterRows)
			{
				sortedMeter.Rows.Add(row.ItemArray);
			}

			DataRow[] sortedAnalysisPointRows = analysisPoint.Select(string.Empty, "TimeOffset", DataViewRowState.CurrentRows);
			
			foreach(DataRow row in sortedAnalysisPointRows)
			{
				sortedAnalysisPoint.Rows.Add(row.ItemArray);
			}

			return sortedDataSet;
		}
		
		/// <summary>
		/// The strip chart viewer is built before the report viewer, which takes it as an argument;
		/// captureFlag is true for a new or incomplete test.
		/// </summary>
		private void InitComponent(bool captureFlag)
		{
			this.Name = "ViewerHolder";
			_form.Closing += new CancelEventHandler(form_Closing);
			((Panel)_tabPage).BorderStyle = BorderStyle.Fixed3D;

			_stripChartViewer = new StripChartViewer(this, captureFlag);
			_stripChartViewer.ContextMenu = MainForm.ChartContextMenu;
			
			_reportViewer = new ReportViewer(this, _dataSet, _stripChartViewer);

			// Default scaling for printouts; a file constructor overwrites these through
			// ReadPrintOptionsFromStream.
			FitParams defaultTimeParams = new FitParams(FitOption.Range, 0F, 100F, 16, 16);
			FitParams defaultVoltageParams = new FitParams(FitOption.Maximum, -300F, 100F, 16, 16);
			FitParams defaultTemperatureParams = new FitParams(FitOption.Fixed, 40F, 80F, 0, 16);
			FitParams defaultHumidityParams = new FitParams(FitOption.Fixed, 25F, 70F, 0, 16);
			
			_printOptions = new PrintOptions(defaultTimeParams, defaultVoltageParams, 
				defaultTemperatureParams, defaultHumidityParams, false, false,
				Config.GetBool("UsePrintAppearanceScheme", true),
				Config.GetInteger("PrintAppearanceScheme", NumberStyles.Integer, -1));

			SetCurrentViewer(_stripChartViewer);
		}

		/// <summary>
		/// Logger callback; when called off the UI thread it re-invokes itself through the cached
		/// CaptureComplete delegate.
		/// </summary>
		private void HandleCaptureComplete(Exception ex, bool invokeAgain)
		{
			if(!this.InvokeRequired)
			{
				// Recorded rows end the capture and mark the test Edited, which also stops the
				// restart branch below; a recording with no rows leaves the status Incomplete.
				if(_recording)
				{
					DataTable meter = _dataSet.Tables["Meter"];
					if(meter.Rows.Count > 0)
					{
						_stripChartViewer.StopData();
						Status = DocumentStatus.Edited;
					}

					_recording = false;
				}

				if(ex != null)
				{
					MainForm.ReportError(ex);
					_processingStatus = ProcessingStatus.None;
					MainForm.OnSetDocument();
				}
				else if(Status == DocumentStatus.Incomplete && invokeAgain)
				{
					try
					{
						StartData();
					}
					catch(Exception e)
					{
						MainForm.ReportError(e);
						_processingStatus = ProcessingStatus.None;
						MainForm.OnSetDocument();
					}
				}
				else
				{
					_processingStatus = ProcessingStatus.None;
					MainForm.OnSetDocument();
				}
			}
			else
			{
				Invoke(CaptureComplete, new object[]{ex, invokeAgain});
			}
		}
		
		/// <summary>
		/// Runs on the worker thread and returns how many Meter rows it drew before stopping, so
		/// the completion can add the rest at once.
		/// </summary>
		private delegate int ReplayChartHandler();
		private int ReplayChart()
		{
			StripChartViewer scv = _stripChartViewer;
			DataRowCollection meter = _dataSet.Tables["Meter"].Rows;
			int lastSpan = 0;
			int rowCount = meter.Count;
			int i;
			bool paused = false;
			
			// Stops at the end of the rows or as soon as StopData sets _cancel.
			for(i = 0; i < rowCount && !_cancel; )
			{
				DataRow meterRow = meter[i++];

				// The meter type minus one picks the chart, so type 1 draws on chart 0.
				int sensorIndex = ((short)(meterRow[1])) - 1;
				int timeOffset = (int)(meterRow[2]);
				int value = (int)(meterRow[3]);
				
				scv.Charts[sensorIndex].Add(new Point(timeOffset, value));
				
				// Only chart 0 rows pace the replay: it sleeps the gap between successive time
				// offsets, e.g. offsets 0, 250 and 600 give sleeps of 0, 250 and 350 ms; the gaps
				// must not be negative.
				if(sensorIndex == 0)
				{
					Thread.Sleep(timeOffset - lastSpan);
					lastSpan = timeOffset;
				}
				
				// While paused it polls every 100 ms and leaves early on cancel, then clears the
				// pause itself.
				if(!paused && _pause)
				{
					while(_pause)
					{
						if(_cancel)
						{
							break;
						}

						Thread.Sleep(100);
					}

					paused = false;
					_pause = false;
				}
			}

			// On cancel this is where the loop stopped; after a full run it equals the row count.
			return i;
		}
		
		/// <summary>
		/// Completion callback on the worker side; EndInvoke retrieves the count and rethrows any
		/// exception the replay raised.
		/// </summary>
		private void ReplayChartComplete(IAsyncResult ar)
		{
			int index = ((ReplayChartHandler)ar.AsyncState).EndInvoke(ar);
			ReplayChartCompleteSafe(index);
		}
		
		private delegate void ReplayCompleteSafeHandler(int index);
		/// <summary>
		/// On the UI thread it adds the rows the replay did not reach, e.g. rows 300 to 999 of 1000
		/// after a cancel, then the analysis points, all inside one BeginUpdate and EndUpdate pair.
		/// </summary>
		private void ReplayChartCompleteSafe(int index)
		{
			if(!this.InvokeRequired)
			{
				StripChartViewer scv = _stripChartViewer;
				DataRowCollection meter = _dataSet.Tables["Meter"].Rows;
				DataRowCollection analysisPoint = _dataSet.Tables["AnalysisPoint"].Rows;

				scv.BeginUpdate();
				// Auto-scrolling stays off while the bulk points are added and comes back on
				// before EndUpdate.
				scv.HAutoScroll = false;
				
				for(int i = index; i < meter.Count; i++)
				{
					DataRow meterRow = meter[i];

					int sensorIndex = ((short)(meterRow[1])) - 1;
					int timeOffset = (int)(meterRow[2]);
					int value = (int)(meterRow[3]);

					scv.Charts[sensorIndex].Add(new Point(timeOffset, value));
				}
				
				for(int i = 0; i < analysisPoint.Count; i++)
				{
					DataRow analysisPointRow = analysisPoint[i];
			    
					bool isMaximum = (bool)(analysisPointRow[4]);
					int timeOffset = (int)(analysisPointRow[2]);
					int value = (int)(analysisPointRow[3]);

					// Maxima go to chart 3 and minima to chart 4, after the three sensor charts.
					if(isMaximum)
					{
						scv.Charts[3].Add(new Point(timeOffset, value));
					}
					else
					{
						scv.Charts[4].Add(new Point(timeOffset, value));
					}
				}
							
				scv.AutoScrollBars = true;
				scv.HAutoScroll = true;
				scv.EndUpdate();

				_processingStatus = ProcessingStatus.None;
				MainForm.OnSetDocument();
			}
			else
			{
				Invoke(new ReplayCompleteSafeHandler(ReplayChartCompleteSafe), new object[]{index});
			}
		}
		
		/// <summary>
		/// Does nothing if the viewer is already current; otherwise the old one is removed and the
		/// new one docked to fill.
		/// </summary>
		private void SetCurrentViewer(Control viewer)
		{
			if(_currentViewer != viewer)
			{
				if(_currentViewer != null)
				{
					Controls.Remove(_currentViewer);
				}

				_currentViewer = viewer;

				if(viewer != null)	
				{
					this.Controls.Add(viewer);
					viewer.Dock = DockStyle.Fill;
				}
			}
		}

		/// <summary>
		/// Reads the fields in exactly the order WriteDocumentToStream writes them; the binder
		/// limits which types can be read back.
		/// </summary>
		private void ReadDocumentFromStream(Stream s)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Binder = new DocumentSerializationBinder();

			// The first two values must match the signature and version fields exactly, or the
			// load stops with an ApplicationException.
			uint doc = (uint)formatter.Deserialize(s);
			
			if(doc != signaturePicture)
			{
				throw new ApplicationException("Not a AlveTra document file.");
			}

			uint frm = (uint)formatter.Deserialize(s);

			if(frm != versionPicture)
			{
				throw new ApplicationException("Document version not supported.");
			}
            // These setters also mark the document modified; the file constructor clears that flag
            // once loading ends.
            Status = (DocumentStatus)(short)formatter.Deserialize(s);
            StartTimeStamp = (DateTime)formatter.Deserialize(s);
            TrimLeftOffset = (float)formatter.Deserialize(s);
            TrimRightOffset = (float)formatter.Deserialize(s);
            Type = (DocumentType)(short)formatter.Deserialize(s);
            StepCycles = (short)formatter.Deserialize(s);
            ResetVoltage = (float)formatter.Deserialize(s);
            CutoffVoltage = (float)formatter.Deserialize(s);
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

			// Twenty more TestHeader values follow in columns 26 to 45, with NaN standing for
			// DBNull as in the writer.
			for(int i = 0; i < 20; i++)
			{
                float val = (float)formatter.Deserialize(s);

				if(float.IsNaN(val))
				{
					_testHeader[26 + i] = DBNull.Value;
				}
				else
				{
					_testHeader[26 + i] = val;
				}
			}

			// The meter header indexes are read in the order 2, 5, 6, 3, 4, 13, 14, 11, 12, 9, 10,
			// 7, 8, matching the writer; NaN values leave a column as created.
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

			int testId = (int)_testHeader[0];

			DataTable meter = _dataSet.Tables["Meter"];
			int meterCount = (int)formatter.Deserialize(s);

			// A negative count selects the array layout the writer always uses (parallel type and
			// point arrays); a count of 0 or more means per-row values, e.g. a count of 3 reads
			// nine values.
			if(meterCount < 0)
			{
                short[] meterTypeArray = (short[])formatter.Deserialize(s);
                Point[] meterPointArray = (Point[])formatter.Deserialize(s);

				for(int i = 0, end = meterPointArray.Length; i < end; i++)
				{
					DataRow newRow = meter.NewRow();
					
					newRow[0] = testId;
					newRow[1] = meterTypeArray[i];
					newRow[2] = meterPointArray[i].X;
					newRow[3] = meterPointArray[i].Y;

					meter.Rows.Add(newRow);
				}
			}
			else
			{
				for(int i = 0; i < meterCount; i++)
				{
					DataRow newRow = meter.NewRow();

                    newRow[0] = testId;
                    newRow[1] = (short)formatter.Deserialize(s);
                    newRow[2] = (int)formatter.Deserialize(s);
                    newRow[3] = (int)formatter.Deserialize(s);

					meter.Rows.Add(newRow);
				}
			}


			DataTable analysisPoint = _dataSet.Tables["AnalysisPoint"];	
			meterCount = (int)formatter.Deserialize(s);

			// The same two layouts for analysis points, with an extra maximum flag array or
			// per-row bool.
			if(meterCount < 0)
			{
                short[] typeArray = (short[])formatter.Deserialize(s);
                Point[] pointArray = (Point[])formatter.Deserialize(s);
                bool[] isMaxArray = (bool[])formatter.Deserialize(s);
				
				for(int i = 0, end = typeArray.Length; i < end; i++)
				{
					DataRow newRow = analysisPoint.NewRow();
					
					newRow[0] = testId;
					newRow[1] = typeArray[i];
					newRow[2] = pointArray[i].X;
					newRow[3] = pointArray[i].Y;
					newRow[4] = isMaxArray[i];

					analysisPoint.Rows.Add(newRow);
				}
			}
			else
			{	
				for(int i = 0; i < meterCount; i++)
				{
					DataRow newRow = analysisPoint.NewRow();

                    newRow[0] = testId;
                    newRow[1] = (short)formatter.Deserialize(s);
                    newRow[2] = (int)formatter.Deserialize(s);
                    newRow[3] = (int)formatter.Deserialize(s);
                    newRow[4] = (bool)formatter.Deserialize(s);

					analysisPoint.Rows.Add(newRow);
				}
			}
		}

		/// <summary>
		/// A new formatter on the same stream continues where the document read stopped; the order
		/// matches WritePrintOptionsToStream.
		/// </summary>
		private void ReadPrintOptionsFromStream(Stream s)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Binder = new DocumentSerializationBinder();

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

		/// <summary>
		/// The signature and version come first; absent header values are written as NaN, or 0 for
		/// StepCycles, which the reader turns back into DBNull.
		/// </summary>
		private void WriteDocumentToStream(Stream s)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			
			formatter.Serialize(s, signaturePicture);
			formatter.Serialize(s, versionPicture);
			
			formatter.Serialize(s, (short)Status);
			formatter.Serialize(s, StartTimeStamp);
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

			// Columns 26 to 45, with DBNull written as NaN.
			for(int i = 0; i < 20; i++)
			{
				formatter.Serialize(s, _testHeader.IsNull(26 + i) ?
				                       float.NaN : (float)_testHeader[26 + i]);
			}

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

			DataRowCollection meterRows = _dataSet.Tables["Meter"].Rows;
			
			short[] meterTypeArray = new short[meterRows.Count];
			Point[] meterPointArray = new Point[meterRows.Count];

			int index = 0;

			foreach(DataRow row in meterRows)
			{
				meterTypeArray[index] = (short)row[1];
				meterPointArray[index].X = (int)row[2];
				meterPointArray[index].Y = (int)row[3];

				index++;
			}
			
			// The -1 count tells the reader to expect the array layout instead of per-row values.
			formatter.Serialize(s, -1);
			formatter.Serialize(s, meterTypeArray);
			formatter.Serialize(s, meterPointArray);

			DataRowCollection analysisPointRows = _dataSet.Tables["AnalysisPoint"].Rows;

			short[] typeArray = new short[analysisPointRows.Count];
			Point[] pointArray = new Point[analysisPointRows.Count];
			bool[] isMaxArray = new bool[analysisPointRows.Count];

			index = 0;

			foreach(DataRow row in analysisPointRows)
			{
				typeArray[index] = (short)row[1];
				pointArray[index].X = (int)row[2];
				pointArray[index].Y = (int)row[3];
				isMaxArray[index] = (bool)row[4];

				index++;
			}
			
			formatter.Serialize(s, -1);
			formatter.Serialize(s, typeArray);
			formatter.Serialize(s, pointArray);
			formatter.Serialize(s, isMaxArray);	
		}

		/// <summary>
		/// Four fit parameter sets of five values each, then the two reference line flags, in the
		/// order ReadPrintOptionsFromStream expects.
		/// </summary>
		private void WritePrintOptionsToStream(Stream s)
		{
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

		#endregion

		#region Event Handlers
		/// <summary>
		/// While the main form is closing, this per-document check is skipped; otherwise closing is
		/// cancelled whenever CanClose refuses.
		/// </summary>
		private void form_Closing(object sender, CancelEventArgs e)
		{
			if(!MainForm.Form.BeingClosed)
			{
				e.Cancel = !CanClose();
			}
		}

		#endregion

		#region Private Instance Fields
		/// <summary>
		/// Values written at the head of every saved file and required to match on load.
		/// </summary>
		private uint signaturePicture = 0xA92D1E9F;
		private uint versionPicture = 0x00010000;

		#endregion

		#region Nested Types

		/// <summary>
		/// Lets the formatter bind only the primitive, string, DateTime, Point and array types the
		/// document format uses.
		/// </summary>
		private sealed class DocumentSerializationBinder : SerializationBinder
		{
			private static readonly Type[] allowedTypes = new Type[]
			{
				typeof(uint), typeof(short), typeof(int), typeof(float), typeof(bool),
				typeof(string), typeof(DateTime), typeof(Point),
				typeof(short[]), typeof(Point[]), typeof(bool[])
			};

			/// <summary>
			/// Matches on the full type name alone and ignores the assembly name; any other type
			/// throws SerializationException, which aborts the load.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				foreach(Type allowedType in allowedTypes)
				{
					if(allowedType.FullName == typeName)
					{
						return allowedType;
					}
				}

				throw new SerializationException("Unexpected type in document file.");
			}
		}

		#endregion

	}
}

#endregion

#endregion
