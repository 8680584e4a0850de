/*
 * Turns a data logger reached through PortAmbasador into an ADO.NET data set of four related
 * tables: test headers, per-test meter headers, meter readings and analysis points. FillSchema
 * builds or clears those tables and links them with relations that create constraints. Fill uses
 * FillSchema and then copies each file stored on the device into one test. StartCapture reads the
 * device header asynchronously, then runs ReadLoggerData on a thread-pool thread. That loop polls
 * samples, passes each group of three to the control's handler and, in capture mode, moves them
 * into the first test in batches. ReadLoggerDataComplete ends the run and resets the shared fields
 * _previewMode, _captureControl and _exception, which StartCapture's guard checks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AlveTra.Common;
using AlveTra.Port;
using AlveTra.Port.IO;
using DevInfoDataHandle=System.IntPtr;

namespace AlveTra.Data
{
	/// <summary>
	/// Holds the one TraceSource the adapter logs through. As with any TraceSource, its listeners
	/// and level come from the application configuration under the name "LoggerDataProvider".
	/// </summary>
	internal static class Tracer
	{
		static TraceSource _traceSource;
		
		static Tracer()
		{
			_traceSource = new TraceSource("LoggerDataProvider");
		}
	
		public static TraceSource TraceSource
		{
			get {return _traceSource;}
		}
	}

	public class LoggerDataAdapter : DataAdapter
	{
		/// <summary>
		/// Values for the TestType column; new test headers default to GenericTest.
		/// </summary>
		public const short GenericTest = 0;
		public const short ChargeGenerationTest = 1;
		public const short DecayTest = 2;
		/// <summary>
		/// Values for the Status column. AddTest(ds) leaves a new test at the default
		/// statusIncomplete, while AddTest(ds, timeStamp), used for tests read from the device,
		/// sets statusEdited.
		/// </summary>
		public const short statusIncomplete = 0;
		public const short statusEdited = 1;
		public const short statusAnalyzed = 2;
		public const short statusProcessed = 3;

		// tables
		public const string dataSetName = "AlveTraDocument";
		/// <summary>
		/// Names used both to create the tables and to find them again; Fill and the capture path
		/// reach every table only through these names.
		/// </summary>
		public const string tableTestHeader = "TestHeader";
		public const string tableMeterHeader = "MeterHeader";
		public const string tableMeter = "Meter";
		public const string tableAnalysisPoint = "AnalysisPoint";

		/// <summary>
		/// Positions of the TestHeader columns. Each must equal the position at which
		/// GetTestHeaderTable adds that column, since rows are indexed by these numbers, so adding
		/// or reordering a column there means renumbering here.
		/// </summary>
		public const int columnTestId = 0;
		public const int columnStatus = 1;
		public const int columnStartTimeStamp = 2;
		public const int columnTrimLeftOffset = 3;
		public const int columnTrimRightOffset = 4;
		public const int columnTestType = 5;
		public const int columnStepCycles = 6;
		public const int columnResetVoltage = 7;
		public const int columnCutoffVoltage = 8;
		public const int columnMaterialDescription = 9;
		public const int columnFileName = 10;
		public const int columnTechnician = 11;
		public const int columnAffiliation = 12;
		public const int columnAddress = 13;
		public const int columnCity = 14;
		public const int columnState = 15;
		public const int columnZipCode = 16;
		public const int columnProvince = 17;
		public const int columnCountry = 18;
		public const int columnAreaInfo = 19;
		public const int columnRemarks = 20;
		public const int columnChartImage1 = 21;
		public const int columnChartImage2 = 22;
		public const int columnChartImage3 = 23;
		public const int columnChartImage4 = 24;
		public const int columnChartImage5 = 25;
		public const int columnNumber01 = 26;
		public const int columnNumber02 = 27;
		public const int columnNumber03 = 28;
		public const int columnNumber04 = 29;
		public const int columnNumber05 = 30;
		public const int columnNumber06 = 31;
		public const int columnNumber07 = 32;
		public const int columnNumber08 = 33;
		public const int columnNumber09 = 34;
		public const int columnNumber10 = 35;
		public const int columnNumber11 = 36;
		public const int columnNumber12 = 37;
		public const int columnNumber13 = 38;
		public const int columnNumber14 = 39;
		public const int columnNumber15 = 40;
		public const int columnNumber16 = 41;
		public const int columnNumber17 = 42;
		public const int columnNumber18 = 43;
		public const int columnNumber19 = 44;
		public const int columnNumber20 = 45;

		/// <summary>
		/// Positions in MeterHeader, Meter and AnalysisPoint, which all start with TestId at 0 and
		/// MeterType at 1, so columnTestId serves those tables too. These values overlap the
		/// TestHeader positions, so a constant only means something for its own table.
		/// </summary>
		public const int columnMeterType = 1;
		public const int columnFactor = 2;
		public const int columnMinimum = 3;
		public const int columnMaximum = 4;
		public const int columnAverage = 5;
		public const int columnDeviation = 6;
		public const int columnLowMinimum = 7;
		public const int columnLowMaximum = 8;
		public const int columnLowAverage = 9;
		public const int columnLowDeviation = 10;
		public const int columnHighMinimum = 11;
		public const int columnHighMaximum = 12;
		public const int columnHighAverage = 13;
		public const int columnHighDeviation = 14;

		/// <summary>
		/// Positions in Meter and AnalysisPoint; in MeterHeader the same positions hold Factor and
		/// Minimum.
		/// </summary>
		public const int columnTimeOffset = 2;
		public const int columnValue = 3;

		/// <summary>
		/// Used only in AnalysisPoint.
		/// </summary>
		public const int columnIsMaximum = 4;

		// colum names
		public const string columnTestIdStr = "TestId";
		public const string columnStatusStr = "Status";
		public const string columnStartTimeStampStr = "StartTimeStamp";
		public const string columnTrimLeftOffsetStr = "TrimLeftOffset";
		public const string columnTrimRightOffsetStr = "TrimRightOffset";
		public const string columnTestTypeStr = "TestType";
		public const string columnStepCyclesStr = "StepCycles";
		public const string columnResetVoltageStr = "ResetVoltage";
		public const string columnCutoffVoltageStr = "CutoffVoltage";
		public const string columnMaterialDescriptionStr = "MaterialDescription";
		public const string columnFileNameStr = "FileName";
		public const string columnTechnicianStr = "Technician";
		public const string columnAffiliationStr = "Affiliation";
		public const string columnAddressStr = "Address";
		public const string columnCityStr = "City";
		public const string columnStateStr = "State";
		public const string columnZipCodeStr = "ZipCode";
		public const string columnProvinceStr = "Province";
		public const string columnCountryStr = "Country";
		public const string columnAreaInfoStr = "AreaInfo";
		public const string columnRemarksStr = "Remarks";
		public const string columnChartImage1Str = "ChartImage1";
		public const string columnChartImage2Str = "ChartImage2";
		public const string columnChartImage3Str = "ChartImage3";
		public const string columnChartImage4Str = "ChartImage4";
		public const string columnChartImage5Str = "ChartImage5";
		public const string columnNumber01Str = "Number01";
		public const string columnNumber02Str = "Number02";
		public const string columnNumber03Str = "Number03";
		public const string columnNumber04Str = "Number04";
		public const string columnNumber05Str = "Number05";
		public const string columnNumber06Str = "Number06";
		public const string columnNumber07Str = "Number07";
		public const string columnNumber08Str = "Number08";
		public const string columnNumber09Str = "Number09";
		public const string columnNumber10Str = "Number10";
		public const string columnNumber11Str = "Number11";
		public const string columnNumber12Str = "Number12";
		public const string columnNumber13Str = "Number13";
		public const string columnNumber14Str = "Number14";
		public const string columnNumber15Str = "Number15";
		public const string columnNumber16Str = "Number16";
		public const string columnNumber17Str = "Number17";
		public const string columnNumber18Str = "Number18";
		public const string columnNumber19Str = "Number19";
		public const string columnNumber20Str = "Number20";

		public const string columnMeterTypeStr = "MeterType";
		public const string columnFactorStr = "Factor";
		public const string columnMinimumStr = "Minimum";
		public const string columnMaximumStr = "Maximum";
		public const string columnAverageStr = "Average";
		public const string columnDeviationStr = "Deviation";
		public const string columnLowMinimumStr = "LowMinimum";
		public const string columnLowMaximumStr = "LowMaximum";
		public const string columnLowAverageStr = "LowAverage";
		public const string columnLowDeviationStr = "LowDeviation";
		public const string columnHighMinimumStr = "HighMinimum";
		public const string columnHighMaximumStr = "HighMaximum";
		public const string columnHighAverageStr = "HighAverage";
		public const string columnHighDeviationStr = "HighDeviation";

		public const string columnTimeOffsetStr = "TimeOffset";
		public const string columnValueStr = "Value";

		public const string columnIsMaximumStr = "IsMaximum";

		/// <summary>
		/// FillSchema checks for each of these names before adding the relation, so calling it
		/// again on the same data set adds no duplicates.
		/// </summary>
		public const string relationTestHeaderMeterHeader = "TestHeader_MeterHeader";
		public const string relationMeterHeaderMeter = "MeterHeader_Meter";
		public const string relationMeterHeaderAnalysisPoint = "MeterHeader_AnalysisPoint";

		private string _hardwareId = @"USB\Vid_04e6&Pid_0100&Rev_0100";

		/// <summary>
		/// The constructor sizes _loggerData from bufferSize, twice this value, which gives 64
		/// records.
		/// </summary>
		private const int driverBufferSize = 32;
		private const int bufferSize = 2 * driverBufferSize;
		/// <summary>
		/// Set to true when a live run starts and to false by StopCapture or when the run ends. The
		/// reading loop checks it on every pass, so clearing it from another thread ends the loop.
		/// </summary>
		private bool			_previewMode;
		/// <summary>
		/// Holds an exception caught inside the reading loop until ReadLoggerDataComplete passes it
		/// to CaptureComplete.
		/// </summary>
		private Exception		_exception;
		/// <summary>
		/// Control of the current run. It is set from the header callback until
		/// ReadLoggerDataComplete clears it, and StartCapture refuses to start while it is set.
		/// </summary>
		private ICaptureControl	_captureControl;
		private LoggerDataRecord[]	_loggerData;
		/// <summary>
		/// Reference time for live TimeOffset values, set by MoveBufferData from the first record
		/// written into an empty Meter table.
		/// </summary>
		private long			_firstTimeStamp;

		public LoggerDataAdapter() : base()
		{
			_loggerData = new LoggerDataRecord[bufferSize];
			// The port's DataStopped event ends a live run through OnDataStopped, the same way a
			// call to StopCapture does.
			PortAmbasador.Instance.DataStopped +=OnDataStopped;
		}

		/// <summary>
		/// Matches ReadLoggerData so it can be started with BeginInvoke and finished with EndInvoke
		/// in ReadLoggerDataComplete.
		/// </summary>
		private delegate bool ReadLoggerDataHandler(ICaptureControl captureControl);

		#region IDataAdapter overrides

		/// <summary>
		/// Returns the number of files found on the device. It returns 0 for a null data set or
		/// when reading fails, and the tables are cleared before reading.
		/// </summary>
		public override int Fill(DataSet dataSet)
		{
			if (dataSet != null)
			{
				return ReadBulkLoggerData(dataSet);
			}
			
			return 0;
		}
		
		/// <summary>
		/// Creates essential tables
		/// </summary>
		/// <param name="dataSet"></param>
		/// <param name="schemaType"></param>
		/// <returns></returns>
		public override DataTable[] FillSchema(DataSet dataSet, SchemaType schemaType)
		{
			if (dataSet != null)
			{
				//--------- tables ----
				dataSet.DataSetName = dataSetName;
				// Child tables are fetched first: AnalysisPoint and Meter, then MeterHeader, then
				// TestHeader. On a data set that already has them, each helper clears its rows.
				// ADO.NET refuses to clear a parent table while constrained child rows remain, so
				// this order matters. schemaType is not consulted.
				DataTable[] schemas = new DataTable[4];
				schemas[3] = GetAnalysisPointTable(dataSet);
				schemas[2] = GetMeterTable(dataSet);
				schemas[1] = GetMeterHeaderTable(dataSet);
				schemas[0] = GetTestHeaderTable(dataSet);

				// The final true creates constraints: a unique constraint on the parent columns
				// and a foreign key on the child. Every MeterHeader row therefore needs an
				// existing TestHeader TestId.
				if (!dataSet.Relations.Contains(relationTestHeaderMeterHeader))
					dataSet.Relations.Add(relationTestHeaderMeterHeader,
						schemas[0].Columns[0], schemas[1].Columns[0], true);

				// Meter and AnalysisPoint rows hang off a MeterHeader by the pair (TestId,
				// MeterType). A reading whose meter type has no header row for its test is
				// rejected, which is why AddTest creates header rows for types 1, 2 and 3 first.
				if (!dataSet.Relations.Contains(relationMeterHeaderMeter))
					dataSet.Relations.Add(relationMeterHeaderMeter,
						new DataColumn[]{schemas[1].Columns[0], schemas[1].Columns[1]},
						new DataColumn[]{schemas[2].Columns[0], schemas[2].Columns[1]}, true);

				if (!dataSet.Relations.Contains(relationMeterHeaderAnalysisPoint))
					dataSet.Relations.Add(relationMeterHeaderAnalysisPoint,
						new DataColumn[]{schemas[1].Columns[0], schemas[1].Columns[1]},
						new DataColumn[]{schemas[3].Columns[0], schemas[3].Columns[1]}, true);

				return schemas;
			}

			return null;
		}
		
		/// <summary>
		/// The adapter takes no fill parameters.
		/// </summary>
		public override IDataParameter[] GetFillParameters()
		{
			return null;
		}

		#endregion
		#region Helper functions to create schema
		/// <summary>
		/// Builds TestHeader on first use. On later calls the existing table keeps its schema and
		/// only its rows are removed.
		/// </summary>
		private DataTable GetTestHeaderTable(DataSet dataSet)
		{
			DataTable schema;

			if (!dataSet.Tables.Contains(tableTestHeader))
			{
				schema = new DataTable(tableTestHeader);
			
				// TestId is generated by the table, so each new row gets the next value, and
				// AddTest reads it back after adding the row.
				DataColumn column = schema.Columns.Add(columnTestIdStr, typeof(int));//0
				column.AutoIncrement = true;
				column.Unique = true;
				column = schema.Columns.Add(columnStatusStr, typeof(short));
				// Status and TestType cannot be null, so their defaults fill them in rows that
				// never set them.
				column.AllowDBNull = false;
				column.DefaultValue = statusIncomplete;

				schema.Columns.Add(columnStartTimeStampStr, typeof(long));
				schema.Columns.Add(columnTrimLeftOffsetStr, typeof(float));
				schema.Columns.Add(columnTrimRightOffsetStr, typeof(float));

				column = schema.Columns.Add(columnTestTypeStr, typeof(short));
				column.AllowDBNull = false;
				column.DefaultValue = GenericTest;

				schema.Columns.Add(columnStepCyclesStr, typeof(short));
				schema.Columns.Add(columnResetVoltageStr, typeof(float));
				schema.Columns.Add(columnCutoffVoltageStr, typeof(float));

				// Text columns reject null and default to an empty string, so a row from NewRow is
				// valid without setting them; FileName is the only text column left nullable.
				column = schema.Columns.Add(columnMaterialDescriptionStr, typeof(string));
				column.AllowDBNull = false;
				column.DefaultValue = string.Empty;
				schema.Columns.Add(columnFileNameStr, typeof(string));
				column = schema.Columns.Add(columnTechnicianStr, typeof(string));
				column.AllowDBNull = false;
				column.DefaultValue = string.Empty;
				column = schema.Columns.Add(columnAffiliationStr, typeof(string));
				column.AllowDBNull = false;
				column.DefaultValue = string.Empty;
				column = schema.Columns.Add(columnAddressStr, typeof(string));
				column.AllowDBNull = false;
				column.DefaultValue = string.Empty;
				column = schema.Columns.Add(columnCityStr, typeof(string));
				column.AllowDBNull = false;
				column.DefaultValue = string.Empty;
				column = schema.Columns.Add(columnStateStr, typeof(string));
				column.AllowDBNull = false;
				column.DefaultValue = string.Empty;
				column = schema.Columns.Add(columnZipCodeStr, typeof(string));
				column.AllowDBNull = false;
				column.DefaultValue = string.Empty;
				column = schema.Columns.Add(columnProvinceStr, typeof(string));
				column.AllowDBNull = false;
				column.DefaultValue = string.Empty;
				column = schema.Columns.Add(columnCountryStr, typeof(string));
				column.AllowDBNull = false;
				column.DefaultValue = string.Empty;
				column = schema.Columns.Add(columnAreaInfoStr, typeof(string));
				column.AllowDBNull = false;
				column.DefaultValue = string.Empty;
				column = schema.Columns.Add(columnRemarksStr, typeof(string));
				column.AllowDBNull = false;
				column.DefaultValue = string.Empty;

				schema.Columns.Add(columnChartImage1Str, typeof(byte[]));
				schema.Columns.Add(columnChartImage2Str, typeof(byte[]));
				schema.Columns.Add(columnChartImage3Str, typeof(byte[]));
				schema.Columns.Add(columnChartImage4Str, typeof(byte[]));
				schema.Columns.Add(columnChartImage5Str, typeof(byte[]));

				schema.Columns.Add(columnNumber01Str, typeof(float));
				schema.Columns.Add(columnNumber02Str, typeof(float));
				schema.Columns.Add(columnNumber03Str, typeof(float));
				schema.Columns.Add(columnNumber04Str, typeof(float));
				schema.Columns.Add(columnNumber05Str, typeof(float));
				schema.Columns.Add(columnNumber06Str, typeof(float));
				schema.Columns.Add(columnNumber07Str, typeof(float));
				schema.Columns.Add(columnNumber08Str, typeof(float));
				schema.Columns.Add(columnNumber09Str, typeof(float));
				schema.Columns.Add(columnNumber10Str, typeof(float));
				schema.Columns.Add(columnNumber11Str, typeof(float));
				schema.Columns.Add(columnNumber12Str, typeof(float));
				schema.Columns.Add(columnNumber13Str, typeof(float));
				schema.Columns.Add(columnNumber14Str, typeof(float));
				schema.Columns.Add(columnNumber15Str, typeof(float));
				schema.Columns.Add(columnNumber16Str, typeof(float));
				schema.Columns.Add(columnNumber17Str, typeof(float));
				schema.Columns.Add(columnNumber18Str, typeof(float));
				schema.Columns.Add(columnNumber19Str, typeof(float));
				schema.Columns.Add(columnNumber20Str, typeof(float));

				schema.PrimaryKey = new DataColumn[]{schema.Columns[0]};

				dataSet.Tables.Add(schema);
			}
			else
			{
				schema = dataSet.Tables[tableTestHeader];
				schema.Rows.Clear();
			}

			return schema;
		}

		/// <summary>
		/// Holds one row per test and meter type. The (TestId, MeterType) key is both the primary
		/// key and the parent side of the Meter and AnalysisPoint relations.
		/// </summary>
		private DataTable GetMeterHeaderTable(DataSet dataSet)
		{
			DataTable schema;
			
			if (!dataSet.Tables.Contains(tableMeterHeader))
			{
				schema = new DataTable(tableMeterHeader);

				schema.Columns.Add(columnTestIdStr, typeof(int));
				schema.Columns.Add(columnMeterTypeStr, typeof(short));

				DataColumn column = schema.Columns.Add(columnFactorStr, typeof(float));
				column.AllowDBNull = false;
				// A new meter header gets a factor of 1 unless one is set.
				column.DefaultValue = (float)1;

				schema.Columns.Add(columnMinimumStr, typeof(float));
				schema.Columns.Add(columnMaximumStr, typeof(float));
				schema.Columns.Add(columnAverageStr, typeof(float));
				schema.Columns.Add(columnDeviationStr, typeof(float));

				schema.Columns.Add(columnLowMinimumStr, typeof(float));
				schema.Columns.Add(columnLowMaximumStr, typeof(float));
				schema.Columns.Add(columnLowAverageStr, typeof(float));
				schema.Columns.Add(columnLowDeviationStr, typeof(float));

				schema.Columns.Add(columnHighMinimumStr, typeof(float));
				schema.Columns.Add(columnHighMaximumStr, typeof(float));
				schema.Columns.Add(columnHighAverageStr, typeof(float));
				schema.Columns.Add(columnHighDeviationStr, typeof(float));

				schema.PrimaryKey = new DataColumn[]{schema.Columns[0], schema.Columns[1]};

				dataSet.Tables.Add(schema);
			}
			else
			{
				schema = dataSet.Tables[tableMeterHeader];
				schema.Rows.Clear();
			}
			
			return schema;
		}
	
		/// <summary>
		/// Readings are keyed by (TestId, MeterType, TimeOffset). Two readings of the same meter at
		/// the same offset in one test cannot both be added: Rows.Add throws a ConstraintException
		/// for the second.
		/// </summary>
		private DataTable GetMeterTable(DataSet dataSet)
		{
			DataTable schema;
			
			if (!dataSet.Tables.Contains(tableMeter))
			{
				schema = new DataTable(tableMeter);
			
				schema.Columns.Add(columnTestIdStr, typeof(int));
				schema.Columns.Add(columnMeterTypeStr, typeof(short));
				schema.Columns.Add(columnTimeOffsetStr, typeof(int));
				schema.Columns.Add(columnValueStr, typeof(int));

				schema.PrimaryKey = new DataColumn[]{schema.Columns[0],
						schema.Columns[1], schema.Columns[2]};

				dataSet.Tables.Add(schema);
			}
			else
			{
				schema = dataSet.Tables[tableMeter];
				schema.Rows.Clear();
			}

			return schema;
		}
		
		/// <summary>
		/// Same key and first four columns as Meter, plus IsMaximum.
		/// </summary>
		private DataTable GetAnalysisPointTable(DataSet dataSet)
		{
			DataTable schema;

			if (!dataSet.Tables.Contains(tableAnalysisPoint))
			{
				schema = new DataTable(tableAnalysisPoint);
			
				schema.Columns.Add(columnTestIdStr, typeof(int));
				schema.Columns.Add(columnMeterTypeStr, typeof(short));
				schema.Columns.Add(columnTimeOffsetStr, typeof(int));
				schema.Columns.Add(columnValueStr, typeof(int));
				schema.Columns.Add(columnIsMaximumStr, typeof(bool));

				schema.PrimaryKey = new DataColumn[]{schema.Columns[0],
						schema.Columns[1], schema.Columns[2]};

				dataSet.Tables.Add(schema);
			}
			else
			{
				schema = dataSet.Tables[tableAnalysisPoint];
				schema.Rows.Clear();
			}

			return schema;
		}
		#endregion

		/// <summary>
		/// Adds a MeterHeader row for each of meter types 1, 2 and 3. Calling it twice for one test
		/// breaks the (TestId, MeterType) primary key. Rows of all three types must exist before
		/// readings of those types can be added.
		/// </summary>
		private void AddMeterHeaders(DataSet ds, int testId)
		{
			DataTable tblHeader = ds.Tables[tableMeterHeader];
			DataRow header = tblHeader.NewRow();
			header[columnTestId] = testId;
			header[columnMeterType] = (short)1;
			tblHeader.Rows.Add(header);

			tblHeader = ds.Tables[tableMeterHeader];
			header = tblHeader.NewRow();
			header[columnTestId] = testId;
			header[columnMeterType] = (short)2;
			tblHeader.Rows.Add(header);

			tblHeader = ds.Tables[tableMeterHeader];
			header = tblHeader.NewRow();
			header[columnTestId] = testId;
			header[columnMeterType] = (short)3;
			tblHeader.Rows.Add(header);
		}

		// low level IO functions
		private string GetDeviceProperty(DevInfoDataHandle hDevInfo,
			RaldeNia.Win32.SP_DEVINFO_DATA deviceInfo, RaldeNia.Win32.DeviceRegistryProperty property)
		{
			RaldeNia.Win32.DeviceProperty devPro = new RaldeNia.Win32.DeviceProperty();
			int nBytes = Marshal.SizeOf(devPro);
			IntPtr ptrDevPro = Marshal.AllocHGlobal(nBytes);
			uint type = 0;

			try
			{
				RaldeNia.Win32.SetupDiGetDeviceRegistryProperty(hDevInfo, deviceInfo,
					property, out type, ptrDevPro, nBytes, out nBytes);
				Marshal.PtrToStructure(ptrDevPro, devPro);
			}
			finally
			{
				Marshal.FreeHGlobal(ptrDevPro);
			}
	
			return devPro.property;
		}

		/// <summary>
		/// Body of a live run on a thread-pool thread. It keeps polling the port until _previewMode
		/// is cleared or the handler returns false. It returns false whenever the run was stopped,
		/// and otherwise the handler's last result.
		/// </summary>
		private bool ReadLoggerData(ICaptureControl captureControl)
		{
			bool invokeAgain = true;
			Control control = captureControl.CaptureControl;
			CaptureMeterHandler invokeDelegate = captureControl.CaptureMeter;
			DataSet dataSet = captureControl.CaptureDataSet;
			int captureInterval = captureControl.CaptureInterval;

			try
			{
				// The handler gets one group of three records at a time through this reused array,
				// which is wrapped once in args.
				LoggerDataRecord[] singleSample = new LoggerDataRecord[3];
				object[] args = new object[1] {singleSample};
				LoggerDataRecord[] sample = _loggerData;
				List<LoggerDataRecord> loggerData = new List<LoggerDataRecord>();
				int length = 0;
			
				while (_previewMode && invokeAgain)
				{
					// While paused, it spins without sleeping or polling the port until the pause
					// ends or the run is stopped.
					while (captureControl.PauseMode && _previewMode)
					{
					}

					if (!_previewMode) break;

					// Read once per pass, so each sample is either stored whole or not at all,
					// even if capture mode changes while the handler runs.
					bool captureMode = captureControl.CaptureMode;
					sample = PortAmbasador.Instance.GetSample();
					// A null sample counts as empty, and the loop just polls again.
					length = sample == null ? 0 : sample.Length;

					if (length > 0)
					{
						if (captureMode)
						{
							// Only capture mode keeps records; in preview they reach the handler
							// and are then dropped.
							loggerData.AddRange(sample);
						}

						if (invokeDelegate != null)
						{
							// Assumes the sample holds whole groups of three. invokeAgain is
							// overwritten on each call, so only the last group's result decides
							// whether the loop goes on. The handler's method is invoked by
							// reflection with the capture control as its target.
							for (int i=0; i<sample.Length; i+=3)
							{
								singleSample[0] = sample[i];
								singleSample[1] = sample[i+1];
								singleSample[2] = sample[i+2];
								invokeAgain = (bool)invokeDelegate.Method.Invoke(control, args);
							}
						}

						if (!captureMode)
						{
							length = 0;
						}
						else if (loggerData.Count >= columnNumber05)
						{
							// Runs once at least columnNumber05 records, that is 30, have built
							// up. For example, with samples of 12 records the flush happens after
							// the third sample, at 36.
							MoveBufferData(dataSet, loggerData);
							loggerData.Clear();
						}
					}
				}

				// Records left below the batch size when the loop ends are still written.
				if (loggerData.Count > 0)
				{
					MoveBufferData(dataSet, loggerData);
					loggerData.Clear();
				}
			}
			catch (Exception ex)
			{
				// Any failure in the port, the handler or the tables ends the run and is kept for
				// ReadLoggerDataComplete instead of being thrown. Records buffered since the last
				// flush are not written.
				_exception = ex;
			}
			
			if (!_previewMode) return false;

			return invokeAgain;
		}

		/// <summary>
		/// Runs when ReadLoggerData returns. Its AsyncState is the delegate that started the run,
		/// which EndInvoke needs.
		/// </summary>
		private void ReadLoggerDataComplete(IAsyncResult ar)
		{
			Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0,
				"Reading data complete");
			bool invokeAgain = ((ReadLoggerDataHandler)ar.AsyncState).EndInvoke(ar);
			// The shared fields are copied and reset before CaptureComplete runs, so
			// StartCapture's guard no longer blocks and the handler can start a new run.
			ICaptureControl captureControl = _captureControl;
			Exception ex = _exception;
			_captureControl = null;
			_exception = null;
			_previewMode = false;
			
			if (captureControl.CaptureComplete != null)
			{
				captureControl.CaptureComplete(ex, invokeAgain);
			}
			
			// The port capture is stopped after the completion handler has run, whatever the
			// outcome.
			PortAmbasador.Instance.StopCapture();
		}

		/// <summary>
		/// Creates or clears the schema, then for each file on the device adds a test with the
		/// file's timestamp and one Meter row per record. A file whose header comes back null is
		/// skipped but still counted in the result.
		/// </summary>
		private int ReadBulkLoggerData(DataSet dataSet)
		{
			FillSchema(dataSet, SchemaType.Source);
			DataTable tblMeter = dataSet.Tables[tableMeter];
			short i = 0;

			try
			{
				int count = PortAmbasador.Instance.GetFileCount();
				Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0,
					"{0} file(s) found on the device", count);

				for (i=0; i<count; i++)
				{
					//--
					Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0,
						"Processing file {0}", i);

					Header dataHeader = PortAmbasador.Instance.GetFileInfo(i);

					if (dataHeader != null)
					{
						Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0,
							"File {0}. Expected size: {1}", i, dataHeader.Size);
						//--

						int testId = AddTest(dataSet, dataHeader.Timestamp);

						// A null record array leaves the test and its meter headers in place with
						// no readings.
						LoggerDataRecord[] records = PortAmbasador.Instance.GetFileData(i, dataHeader.Size);

						if (records != null)
						{
							foreach (LoggerDataRecord record in records)
							{
								DataRow row = tblMeter.NewRow();
		
								row[columnTestId] = testId;
								// Stores the record's raw timeStamp, the time from the test's first
								// reading, as the offset, as the live path does from its first one.
								row[columnTimeOffset] = record.timeStamp;
								row[columnMeterType] = record.meterType;
								row[columnValue]  = record.meterValue;
		
								tblMeter.Rows.Add(row);
							}
						}
					}
				}

				return count;
			}
			catch (Exception ex)
			{

				// On failure the error is traced and 0 is returned, but tests and rows already
				// added for earlier files stay in the data set.
				Tracer.TraceSource.TraceEvent(TraceEventType.Error, 0,
					ex.ToString());
				return 0;
			}
		}

		/// <summary>
		/// Writes buffered live records into Meter under the first TestHeader row, so the data set
		/// must already hold at least one test.
		/// </summary>
		private void MoveBufferData(DataSet dataSet, List<LoggerDataRecord> loggerData)
		{
			int testId = 0;
			DataTable tblTest = dataSet.Tables[tableTestHeader];
			DataTable tblMeter = dataSet.Tables[tableMeter];
			DataRow header;

			header = tblTest.Rows[0];
			testId = (int)header[columnTestId];

			// The first flushed record fixes the start of the offsets, as a stored test's run from
			// its first reading. For example, with a first record at 1000 a record at 1250 gets
			// offset 250. The test header keeps the start time it has.
			if (tblMeter.Rows.Count == 0)
			{
				_firstTimeStamp = loggerData[0].timeStamp;
			}
			// The start time comes from the first flushed record only if the test has none yet.
			if (header.IsNull(columnStartTimeStamp))
			{
				header[columnStartTimeStamp] = loggerData[0].timeStamp;
			}

			long timeStamp;
			DataRow row;
			foreach (LoggerDataRecord record in loggerData) 
			{
				timeStamp = record.timeStamp;

				row = tblMeter.NewRow();

				row[columnTestId] = testId;
				// The difference of two long timestamps is narrowed to int for the offset column.
				row[columnTimeOffset] = (int)(timeStamp - _firstTimeStamp);
				row[columnMeterType] = record.meterType;
				row[columnValue]  = (int)record.meterValue;

				tblMeter.Rows.Add(row);
			}
		}
	
		/// <summary>
		/// Adds a test for data read from the device, with status statusEdited and the given start
		/// time, plus its three meter headers, and returns the generated TestId.
		/// </summary>
		public int AddTest(DataSet ds, long timeStamp)
		{
			DataTable tblTest = ds.Tables[tableTestHeader];
			DataRow header = tblTest.NewRow();
			header[columnStatus] = statusEdited;
			header[columnStartTimeStamp] = timeStamp;
			tblTest.Rows.Add(header);
			int testId = (int)header[columnTestId];

			AddMeterHeaders(ds, testId);

			return (int)header[columnTestId];
		}

		/// <summary>
		/// Adds a test with the default status statusIncomplete and no start time, plus its three
		/// meter headers. If it is the first test, MoveBufferData later sets its start time from
		/// the first live record.
		/// </summary>
		public int AddTest(DataSet ds)
		{
			DataTable tblTest = ds.Tables[tableTestHeader];
			DataRow header = tblTest.NewRow();
			tblTest.Rows.Add(header);
			int testId = (int)header[columnTestId];
			AddMeterHeaders(ds, testId);
			return (int)header[columnTestId];
		}

		/// <summary>
		/// Starts a live run for one capture control. It throws if a run is active and returns
		/// quietly if the port will not start capturing. Otherwise it returns at once while the
		/// device header is read asynchronously, and CaptureComplete reports the end of the run.
		/// </summary>
		public void StartCapture(ICaptureControl captureControl)
		{
			if (_previewMode || _captureControl != null)
				throw new ApplicationException("Only one document at a time can be " +
					"run in preview mode!");

			if (!PortAmbasador.Instance.StartCapture()) return;

			PortAmbasador.Instance.getHeader.BeginInvoke(
				new AsyncCallback((ar)=>{
					Header header = null;
					Exception headerError = null;
					try
					{
						header = PortAmbasador.Instance.getHeader.EndInvoke(ar);
					}
					catch (Exception ex)
					{
						Tracer.TraceSource.TraceEvent(TraceEventType.Error, 0, ex.ToString());
						headerError = ex;
					}
					// A null header stops the port capture started above and reports completion.
					if (header == null)
					{
						PortAmbasador.Instance.StopCapture();
						if (captureControl.CaptureComplete != null)
							captureControl.CaptureComplete(headerError, false);
						return;
					}
					
					// The device's read interval replaces the control's interval before reading
					// starts.
					captureControl.CaptureInterval = header.ReadsInterval;

					_previewMode = true;
					_exception = null;
					_captureControl = captureControl;
					// The delegate is passed as the AsyncState so ReadLoggerDataComplete can call
					// EndInvoke on it.
					ReadLoggerDataHandler d = new ReadLoggerDataHandler(ReadLoggerData);
					d.BeginInvoke(captureControl, new AsyncCallback(ReadLoggerDataComplete), d);
				}), null);
		}

		/// <summary>
		/// Only clears the flag and stops the port. The reading loop sees the flag on its next
		/// check, and ReadLoggerDataComplete then reports completion.
		/// </summary>
		public void StopCapture()
		{
			Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0,
				"LoggerDataAdapter.StopCapture. Stopping data.");
 
			_previewMode = false;
			PortAmbasador.Instance.StopCapture();
		}

		/// <summary>
		/// Returns the port's result unchanged.
		/// </summary>
		public bool SetZeroVoltage()
		{
			return PortAmbasador.Instance.SetZeroVoltage();
		}

		public void ResetZeroVoltage()
		{
		}
		
		public void ResetTemperatureOffset()
		{
			PortAmbasador.Instance.ResetTemperature();
		}

		public void ResetHumidityOffset()
		{
			PortAmbasador.Instance.ResetHumidity();
		}

		/// <summary>
		/// Handles the port's DataStopped event.
		/// </summary>
		private void OnDataStopped()
		{
			Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0,
				"Data stopped event caught");
			StopCapture();
		}
	}
}
