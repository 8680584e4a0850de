using System;
using System.Threading;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace RaldeNia.LoggerDataProvider
{
    // CaptureMeterHandler handler for capturing meter data while running preview mode               
	public delegate bool CaptureMeterHandler(Control captureControl, LoggerDataRecord[] data);

    public class LoggerDataAdapter : DataAdapter
	{
		public event ConflictingDevicesEventHandler ConflictingDevices;

        private delegate bool ReadLoggerDataHandler(ICaptureControl captureControl);

		// List of constants
		public const short voltageIndex = 1;
		public const short temperatureIndex = 2;
		public const short humidityIndex = 3;
		public const short GenericTest = 0;
		public const short ChargeGenerationTest = 1;
		public const short DecayTest = 2;
		public const short statusIncomplete = 0;
		public const short statusEdited = 1;
		public const short statusAnalyzed = 2;
		public const short statusProcessed = 3;
		public const string dataSetName               = "AlveTraDocument";
		public const string tableTestHeader           = "TestHeader";
		public const string tableMeterHeader          = "MeterHeader";
		public const string tableMeter                = "Meter";
        public const string tableAnalysisPoint = "AnalysisPoint";
		public const int    columnTestId              =  0;
		public const int    columnStatus              =  1;
		public const int    columnStartTimeStamp      =  2;
        public const int    columnTrimLeftOffset = 3;
        public const int    columnTrimRightOffset = 4;
		public const int    columnTestType            =  5;
		public const int    columnStepCycles          =  6;
		public const int    columnResetVoltage        =  7;
		public const int    columnCutoffVoltage       =  8;
		public const int    columnMaterialDescription =  9;
		public const int    columnFileName            = 10;
		public const int    columnTechnician          = 11;
		public const int    columnAffiliation         = 12;
		public const int    columnAddress             = 13;
		public const int    columnCity                = 14;
		public const int    columnState               = 15;
		public const int    columnZipCode             = 16;
		public const int    columnProvince            = 17;
		public const int    columnCountry             = 18;
		public const int    columnAreaInfo            = 19;
		public const int    columnRemarks             = 20;
        public const int columnChartImage1 = 21;
        public const int columnChartImage2 = 22;
        public const int columnChartImage3 = 23;
        public const int columnChartImage4 = 24;
        public const int columnChartImage5 = 25;
		public const int    columnNumber01            = 26;
		public const int    columnNumber02            = 27;
		public const int    columnNumber03            = 28;
		public const int    columnNumber04            = 29;
		public const int    columnNumber05            = 30;
		public const int    columnNumber06            = 31;
		public const int    columnNumber07            = 32;
		public const int    columnNumber08            = 33;
		public const int    columnNumber09            = 34;
		public const int    columnNumber10            = 35;
		public const int    columnNumber11            = 36;
		public const int    columnNumber12            = 37;
		public const int    columnNumber13            = 38;
		public const int    columnNumber14            = 39;
		public const int    columnNumber15            = 40;
		public const int    columnNumber16            = 41;
		public const int    columnNumber17            = 42;
		public const int    columnNumber18            = 43;
		public const int    columnNumber19            = 44;
		public const int    columnNumber20            = 45;
		public const int    columnMeterType           =  1;
		public const int    columnFactor              =  2;
		public const int    columnMinimum             =  3;
		public const int    columnMaximum             =  4;
		public const int    columnAverage             =  5;
		public const int    columnDeviation           =  6;
		public const int    columnLowMinimum          =  7;
		public const int    columnLowMaximum          =  8;
		public const int    columnLowAverage          =  9;
		public const int    columnLowDeviation        = 10;
		public const int    columnHighMinimum         = 11;
		public const int    columnHighMaximum         = 12;
		public const int    columnHighAverage         = 13;
		public const int    columnHighDeviation       = 14;
		public const int    columnTimeOffset          =  2;
        public const int    columnValue = 3;
        public const int columnIsMaximum = 4;
		public const string columnTestIdStr              = "TestId";
		public const string columnStatusStr              = "Status";
		public const string columnStartTimeStampStr      = "StartTimeStamp";
		public const string columnTrimLeftOffsetStr      = "TrimLeftOffset";
		public const string columnTrimRightOffsetStr     = "TrimRightOffset";
		public const string columnTestTypeStr            = "TestType";
		public const string columnStepCyclesStr          = "StepCycles";
		public const string columnResetVoltageStr        = "ResetVoltage";
		public const string columnCutoffVoltageStr       = "CutoffVoltage";
		public const string columnMaterialDescriptionStr = "MaterialDescription";
		public const string columnFileNameStr            = "FileName";
		public const string columnTechnicianStr          = "Technician";
		public const string columnAffiliationStr         = "Affiliation";
		public const string columnAddressStr             = "Address";
		public const string columnCityStr                = "City";
		public const string columnStateStr               = "State";
		public const string columnZipCodeStr             = "ZipCode";
		public const string columnProvinceStr            = "Province";
		public const string columnCountryStr             = "Country";
		public const string columnAreaInfoStr            = "AreaInfo";
		public const string columnRemarksStr             = "Remarks";
		public const string columnChartImage1Str         = "ChartImage1";
		public const string columnChartImage2Str         = "ChartImage2";
		public const string columnChartImage3Str         = "ChartImage3";
		public const string columnChartImage4Str         = "ChartImage4";
		public const string columnChartImage5Str         = "ChartImage5";
		public const string columnNumber01Str            = "Number01";
		public const string columnNumber02Str            = "Number02";
		public const string columnNumber03Str            = "Number03";
		public const string columnNumber04Str            = "Number04";
		public const string columnNumber05Str            = "Number05";
		public const string columnNumber06Str            = "Number06";
		public const string columnNumber07Str            = "Number07";
		public const string columnNumber08Str            = "Number08";
		public const string columnNumber09Str            = "Number09";
		public const string columnNumber10Str            = "Number10";
		public const string columnNumber11Str            = "Number11";
		public const string columnNumber12Str            = "Number12";
		public const string columnNumber13Str            = "Number13";
		public const string columnNumber14Str            = "Number14";
		public const string columnNumber15Str            = "Number15";
		public const string columnNumber16Str            = "Number16";
		public const string columnNumber17Str            = "Number17";
		public const string columnNumber18Str            = "Number18";
		public const string columnNumber19Str            = "Number19";
		public const string columnNumber20Str            = "Number20";
		public const string columnMeterTypeStr           = "MeterType";
		public const string columnFactorStr              = "Factor";
		public const string columnMinimumStr             = "Minimum";
		public const string columnMaximumStr             = "Maximum";
		public const string columnAverageStr             = "Average";
		public const string columnDeviationStr           = "Deviation";
		public const string columnLowMinimumStr          = "LowMinimum";
		public const string columnLowMaximumStr          = "LowMaximum";
		public const string columnLowAverageStr          = "LowAverage";
		public const string columnLowDeviationStr        = "LowDeviation";
		public const string columnHighMinimumStr         = "HighMinimum";
		public const string columnHighMaximumStr         = "HighMaximum";
		public const string columnHighAverageStr         = "HighAverage";
		public const string columnHighDeviationStr       = "HighDeviation";
		public const string columnTimeOffsetStr          = "TimeOffset";
        public const string columnValueStr = "Value";
        public const string columnIsMaximumStr = "IsMaximum";
		public const string relationTestHeaderMeterHeader = "TestHeader_MeterHeader";
		public const string relationMeterHeaderMeter      = "MeterHeader_Meter";
        public const string relationMeterHeaderAnalysisPoint = "MeterHeader_AnalysisPoint";

		// This holds the device's harware Id. This is provided by the calling client.
		private string _hardwareId;

		// This holds the device's handle.
		private IntPtr _hDevice;

		// This indicates whether this document is in "preview mode." This means
		// that data is continuously captured from a device and displayed in real time.
		private bool _previewMode;

		// holds excecption value while in preview mode.
		private Exception _exception;

		// Logger records buffered by the capture thread
		private LoggerDataRecord[] _loggerData;

        // This is the captureConrol passed to and from the capture thread
        private ICaptureControl _captureControl;

		// device I/O control codes
		private const uint IOCTL_BLOCKIO_SET_OPERATION_MODE   = 0x22000C;
		private const uint IOCTL_BLOCKIO_GET_DEVICE_TIME      = 0x220040;
		private const uint IOCTL_BLOCKIO_SET_DEVICE_TIME      = 0x220044;
		private const uint IOCTL_BLOCKIO_SET_ZERO_VOLTAGE     = 0x220084;
		private const uint IOCTL_BLOCKIO_RESET_ZERO_VOLTAGE   = 0x220088;
		private const uint IOCTL_BLOCKIO_SET_TEMPERATURE_OFFSET  = 0x2200C4;
		private const uint IOCTL_BLOCKIO_RESET_TEMPERATURE_OFFSET  = 0x2200C8;
		private const uint IOCTL_BLOCKIO_SET_HUMIDITY_OFFSET     = 0x220104;
		private const uint IOCTL_BLOCKIO_RESET_HUMIDITY_OFFSET   = 0x220108;
		private const uint IOCTL_BLOCKIO_GET_SAMPLING_RATE    = 0x220200;
		private const uint IOCTL_BLOCKIO_SET_SAMPLING_RATE    = 0x220204;
		private const int BULK_MODE = 0;
		private const int driverBufferSize = 32;
		/// <summary>
		/// Twice the driver block size, so a read can still fit while earlier records are waiting
		/// to be moved.
		/// </summary>
		private const int bufferSize = 2 * driverBufferSize;

		// constructor
		// initialize private members
		public LoggerDataAdapter()
			: base()
		{
			// -1 means no device handle is open.
			_hDevice = (IntPtr)(-1);
			_hardwareId = "USB\\Vid_04e6&Pid_0100&Rev_0100";
			_loggerData = new LoggerDataRecord[bufferSize];
		}

		// helper method for generating test header schema
		private DataTable GetTestHeaderTable(DataSet dataSet)
		{
			DataTable table;
			if (!dataSet.Tables.Contains(tableTestHeader))
			{
				table = new DataTable(tableTestHeader);
				// TestId is auto-incremented, and AddTest relies on this to assign ids.
				DataColumn idColumn                   = table.Columns.Add(columnTestIdStr, typeof(System.Int32));
				idColumn.AutoIncrement                = true;
				idColumn.Unique                       = true;
				DataColumn statusColumn               = table.Columns.Add(columnStatusStr, typeof(System.Int16));
				statusColumn.AllowDBNull              = false;
				statusColumn.DefaultValue             = statusIncomplete;
				table.Columns.Add(columnStartTimeStampStr, typeof(System.Int64));
				table.Columns.Add(columnTrimLeftOffsetStr, typeof(System.Single));
				table.Columns.Add(columnTrimRightOffsetStr, typeof(System.Single));
				DataColumn testTypeColumn             = table.Columns.Add(columnTestTypeStr, typeof(System.Int16));
				testTypeColumn.AllowDBNull            = false;
				testTypeColumn.DefaultValue           = (short)0;
				table.Columns.Add(columnStepCyclesStr, typeof(System.Int16));
				table.Columns.Add(columnResetVoltageStr, typeof(System.Single));
				table.Columns.Add(columnCutoffVoltageStr, typeof(System.Single));
				DataColumn materialDescriptionColumn  = table.Columns.Add(columnMaterialDescriptionStr, typeof(System.String));
				materialDescriptionColumn.AllowDBNull = false;
				materialDescriptionColumn.DefaultValue= string.Empty;
				table.Columns.Add(columnFileNameStr, typeof(System.String));
				DataColumn technicianColumn           = table.Columns.Add(columnTechnicianStr, typeof(System.String));
				technicianColumn.AllowDBNull          = false;
				technicianColumn.DefaultValue         = string.Empty;
				DataColumn affiliationColumn          = table.Columns.Add(columnAffiliationStr, typeof(System.String));
				affiliationColumn.AllowDBNull         = false;
				affiliationColumn.DefaultValue        = string.Empty;
				DataColumn addressColumn              = table.Columns.Add(columnAddressStr, typeof(System.String));
				addressColumn.AllowDBNull             = false;
				addressColumn.DefaultValue            = string.Empty;
				DataColumn cityColumn                 = table.Columns.Add(columnCityStr, typeof(System.String));
				cityColumn.AllowDBNull                = false;
				cityColumn.DefaultValue               = string.Empty;
				DataColumn stateColumn                = table.Columns.Add(columnStateStr, typeof(System.String));
				stateColumn.AllowDBNull               = false;
				stateColumn.DefaultValue              = string.Empty;
				DataColumn zipColumn                  = table.Columns.Add(columnZipCodeStr, typeof(System.String));
				zipColumn.AllowDBNull                 = false;
				zipColumn.DefaultValue                = string.Empty;
				DataColumn provinceColumn             = table.Columns.Add(columnProvinceStr, typeof(System.String));
				provinceColumn.AllowDBNull            = false;
				provinceColumn.DefaultValue           = string.Empty;
				DataColumn countryColumn              = table.Columns.Add(columnCountryStr, typeof(System.String));
				countryColumn.AllowDBNull             = false;
				countryColumn.DefaultValue            = string.Empty;
				DataColumn areaInfoColumn             = table.Columns.Add(columnAreaInfoStr, typeof(System.String));
				areaInfoColumn.AllowDBNull            = false;
				areaInfoColumn.DefaultValue           = string.Empty;
				DataColumn remarksColumn              = table.Columns.Add(columnRemarksStr, typeof(System.String));
				remarksColumn.AllowDBNull             = false;
				remarksColumn.DefaultValue            = string.Empty;
				table.Columns.Add(columnChartImage1Str, typeof(System.Byte[]));
				table.Columns.Add(columnChartImage2Str, typeof(System.Byte[]));
				table.Columns.Add(columnChartImage3Str, typeof(System.Byte[]));
				table.Columns.Add(columnChartImage4Str, typeof(System.Byte[]));
				table.Columns.Add(columnChartImage5Str, typeof(System.Byte[]));
				table.Columns.Add(columnNumber01Str, typeof(System.Single));
				table.Columns.Add(columnNumber02Str, typeof(System.Single));
				table.Columns.Add(columnNumber03Str, typeof(System.Single));
				table.Columns.Add(columnNumber04Str, typeof(System.Single));
				table.Columns.Add(columnNumber05Str, typeof(System.Single));
				table.Columns.Add(columnNumber06Str, typeof(System.Single));
				table.Columns.Add(columnNumber07Str, typeof(System.Single));
				table.Columns.Add(columnNumber08Str, typeof(System.Single));
				table.Columns.Add(columnNumber09Str, typeof(System.Single));
				table.Columns.Add(columnNumber10Str, typeof(System.Single));
				table.Columns.Add(columnNumber11Str, typeof(System.Single));
				table.Columns.Add(columnNumber12Str, typeof(System.Single));
				table.Columns.Add(columnNumber13Str, typeof(System.Single));
				table.Columns.Add(columnNumber14Str, typeof(System.Single));
				table.Columns.Add(columnNumber15Str, typeof(System.Single));
				table.Columns.Add(columnNumber16Str, typeof(System.Single));
				table.Columns.Add(columnNumber17Str, typeof(System.Single));
				table.Columns.Add(columnNumber18Str, typeof(System.Single));
				table.Columns.Add(columnNumber19Str, typeof(System.Single));
				table.Columns.Add(columnNumber20Str, typeof(System.Single));
                // The primary key index is 0, which is the TestId column.
                table.PrimaryKey = new DataColumn[] { table.Columns[columnTestId] };
				dataSet.Tables.Add(table);
			}
			else
			{
				table = dataSet.Tables[tableTestHeader];
				table.Rows.Clear();
			}
			return table;
		}

		// helper method for generating meter header schema
		private DataTable GetMeterHeaderTable(DataSet dataSet)
		{
			DataTable table;
			if (!dataSet.Tables.Contains(tableMeterHeader))
			{
				table = new DataTable(tableMeterHeader);
				table.Columns.Add(columnTestIdStr, typeof(System.Int32));
				table.Columns.Add(columnMeterTypeStr, typeof(System.Int16));
				DataColumn factorColumn = table.Columns.Add(columnFactorStr, typeof(System.Single));
				factorColumn.AllowDBNull = false;
				factorColumn.DefaultValue = 1.0f;
				table.Columns.Add(columnMinimumStr, typeof(System.Single));
				table.Columns.Add(columnMaximumStr, typeof(System.Single));
				table.Columns.Add(columnAverageStr, typeof(System.Single));
				table.Columns.Add(columnDeviationStr, typeof(System.Single));
				table.Columns.Add(columnLowMinimumStr, typeof(System.Single));
				table.Columns.Add(columnLowMaximumStr, typeof(System.Single));
				table.Columns.Add(columnLowAverageStr, typeof(System.Single));
				table.Columns.Add(columnLowDeviationStr, typeof(System.Single));
				table.Columns.Add(columnHighMinimumStr, typeof(System.Single));
				table.Columns.Add(columnHighMaximumStr, typeof(System.Single));
				table.Columns.Add(columnHighAverageStr, typeof(System.Single));
				table.Columns.Add(columnHighDeviationStr, typeof(System.Single));
				// Each test has one header per meter type.
				table.PrimaryKey = new DataColumn[] { table.Columns[columnTestId], table.Columns[columnMeterType] };
				dataSet.Tables.Add(table);
			}
			else
			{
				table = dataSet.Tables[tableMeterHeader];
				table.Rows.Clear();
			}
			return table;
		}

		// helper method for generating meter schema
		private DataTable GetMeterTable(DataSet dataSet)
		{
			DataTable table;
			if (!dataSet.Tables.Contains(tableMeter))
			{
				table = new DataTable(tableMeter);
				table.Columns.Add(columnTestIdStr, typeof(System.Int32));
				table.Columns.Add(columnMeterTypeStr, typeof(System.Int16));
				table.Columns.Add(columnTimeOffsetStr, typeof(System.Int32));
				table.Columns.Add(columnValueStr, typeof(System.Int32));
				// Readings are unique per test, meter and time offset, so a duplicate offset is
				// rejected when the row is added.
				table.PrimaryKey = new DataColumn[] { table.Columns[columnTestId], table.Columns[columnMeterType], table.Columns[columnTimeOffset] };
				dataSet.Tables.Add(table);
			}
			else
			{
				table = dataSet.Tables[tableMeter];
				table.Rows.Clear();
			}
			return table;
		}

        // helper method for generating analysis point schema
        private DataTable GetAnalysisPointTable(DataSet dataSet)
        {
            DataTable table;
            if (!dataSet.Tables.Contains(tableAnalysisPoint))
            {
                table = new DataTable(tableAnalysisPoint);
                table.Columns.Add(columnTestIdStr, typeof(System.Int32));
                table.Columns.Add(columnMeterTypeStr, typeof(System.Int16));
                table.Columns.Add(columnTimeOffsetStr, typeof(System.Int32));
                table.Columns.Add(columnValueStr, typeof(System.Int32));
                table.Columns.Add(columnIsMaximumStr, typeof(System.Boolean));
                table.PrimaryKey = new DataColumn[] { table.Columns[columnTestId], table.Columns[columnMeterType], table.Columns[columnTimeOffset] };
                dataSet.Tables.Add(table);
            }
            else
            {
                table = dataSet.Tables[tableAnalysisPoint];
                table.Rows.Clear();
            }
            return table;
        }

		//
		//  helper method for adding meter headers
		//
		private void AddMeterHeaders(DataSet ds, int testId)
		{
			// add voltage header
			DataTable headerTable     = ds.Tables[tableMeterHeader];
			DataRow newVoltageHeader = headerTable.NewRow();
			newVoltageHeader[columnTestId]    = testId;
			newVoltageHeader[columnMeterType] = voltageIndex;
			headerTable.Rows.Add(newVoltageHeader);

			// add temperature header
			headerTable                      = ds.Tables[tableMeterHeader];
			DataRow newTemperatureHeader = headerTable.NewRow();
			newTemperatureHeader[columnTestId]    = testId;
			newTemperatureHeader[columnMeterType] = temperatureIndex;
			headerTable.Rows.Add(newTemperatureHeader);

			// add humidity header
			headerTable                   = ds.Tables[tableMeterHeader];
			DataRow newHumidityHeader = headerTable.NewRow();
			newHumidityHeader[columnTestId]    = testId;
			newHumidityHeader[columnMeterType] = humidityIndex;
			headerTable.Rows.Add(newHumidityHeader);
		}

		//
		// helper method for getting device properties
		//
		private string GetDeviceProperty(IntPtr hDevInfo, Win32.SP_DEVINFO_DATA deviceInfo, Win32.DeviceRegistryProperty property)
		{
			Win32.DeviceProperty retVal = new Win32.DeviceProperty();

			uint tempsize;
			int size = Marshal.SizeOf(retVal);
			IntPtr tmp = Marshal.AllocHGlobal(size);
			try
			{
				// The property is marshalled into a fixed-size DeviceProperty structure. The
				// required size that is returned is not checked.
				Win32.SetupDiGetDeviceRegistryProperty(hDevInfo, deviceInfo, property, out tempsize, tmp, size, out size);
				Marshal.PtrToStructure(tmp, retVal);
			}
			finally
			{
				Marshal.FreeHGlobal(tmp);
			}

			return retVal.property;
		}

		// id = USB\Vid_04e6&Pid_0100&Rev_0100
		// id = USB\Vid_04e6&Pid_0100&MI_02&Rev_0100
		// id = USB\VID_04E6&PID_0100&REV_0100
		private string FindLoggerDevice()
		{
			LoggerDescriptorCollection loggerCollection = null;

			string description = null;
			string devicePath  = null;

			// Get a handle to all present USB device interfaces.
			Guid guid = new Guid(Win32.GUID_DEVINTERFACE_USB_DEVICE);
			IntPtr hDevInfo = Win32.SetupDiGetClassDevs(ref guid, null, IntPtr.Zero, Win32.ClassDevsFlags.DIGCF_PRESENT | Win32.ClassDevsFlags.DIGCF_DEVICEINTERFACE);
			try
			{
				// Setup loop enumerator to request device information
					Win32.SP_DEVINFO_DATA deviceInfoData = null;
				Win32.SP_DEVICE_INTERFACE_DATA interfaceInfoData = new Win32.SP_DEVICE_INTERFACE_DATA();
				interfaceInfoData.cbSize = Marshal.SizeOf(interfaceInfoData);
				// Iterate through all possible devices
				for (int deviceIndex = 0; Win32.SetupDiEnumDeviceInterfaces(hDevInfo, deviceInfoData, ref guid, deviceIndex, interfaceInfoData); deviceIndex++)
				{
					Win32.SP_DEVINFO_DATA deviceInfo = new Win32.SP_DEVINFO_DATA();
					deviceInfo.cbSize = Marshal.SizeOf(deviceInfo);
					Win32.SetupDiEnumDeviceInfo(hDevInfo, deviceIndex, deviceInfo);

					// find the size of the buffer we'll need
					Win32.SP_DEVICE_INTERFACE_DETAIL_DATA interfaceDetailData = new Win32.SP_DEVICE_INTERFACE_DETAIL_DATA();
					int size = Marshal.SizeOf(interfaceDetailData);
					IntPtr ptrInfo = Marshal.AllocHGlobal(size);

					// cbSize must be the size of the fixed part of the structure as SetupAPI
					// expects it (4 + 1 for a 32-bit process), not the size of the whole managed
					// structure.
					interfaceDetailData.cbSize = Marshal.SizeOf(interfaceDetailData.cbSize) + 1;
					Marshal.StructureToPtr(interfaceDetailData, ptrInfo, true);
					try
					{
						// now get the details with another call
						Win32.SetupDiGetDeviceInterfaceDetail(hDevInfo, interfaceInfoData, ptrInfo, size, out size, deviceInfoData);
						Marshal.PtrToStructure(ptrInfo, interfaceDetailData);
					}
					finally
					{
						Marshal.FreeHGlobal(ptrInfo);
					}
                    string id = GetDeviceProperty(hDevInfo, deviceInfo, Win32.DeviceRegistryProperty.SPDRP_HARDWAREID);
                    // Hardware ids are compared case-insensitively, because the same device can
                    // report its id in different case.
                    if (_hardwareId.ToUpper() == id.ToUpper())
                    {
                        string nextDescription = GetDeviceProperty(hDevInfo, deviceInfo, Win32.DeviceRegistryProperty.SPDRP_DRIVER);
                        string nextDevicePath = interfaceDetailData.devicePath;
                        // The first match is only remembered. A second match starts the conflict
                        // list, and the first device is back-filled into it, so every candidate
                        // appears in order.
                        if (description != null && devicePath != null)
                        {
                            if (loggerCollection == null)
                            {
                                loggerCollection = new LoggerDescriptorCollection();
                                loggerCollection.Add(new LoggerDescriptor(description, devicePath));
                            }
                            loggerCollection.Add(new LoggerDescriptor(nextDescription, nextDevicePath));
                        }
                        else
                        {
                            description = nextDescription;
                            devicePath = nextDevicePath;
                        }
                    }
				}
				if (loggerCollection != null)
				{
					ConflictingDevicesEventArgs e = new ConflictingDevicesEventArgs(loggerCollection);
					OnConflictingDevices(e);

					// The handler chooses a device through e.Index. An index out of range,
					// including one the handler left unset, counts as a conflict that cannot be
					// resolved.
					int index = (int)e.Index;
					if ((index >= 0) && (index < loggerCollection.Count))
					{
						return loggerCollection[index].DevicePath;
					}
					else
					{
						throw new System.ApplicationException("More than one data logger device connected.");
					}
				}
				else if (devicePath == null || devicePath == string.Empty)
				{
					throw new System.ApplicationException("No data logger device connected");
				}
				else
				{
					return devicePath;
				}
			}
			finally
			{
				// The device info list is always destroyed, including when this method throws or
				// returns a path.
				Win32.SetupDiDestroyDeviceInfoList(hDevInfo);
			}
		}

		private IntPtr OpenDevice(bool bulkMode)
		{
			// The device is opened with exclusive access, so a second handle, such as a control
			// call during capture, fails while this one is open.
			IntPtr handle = Win32.CreateFile(
				FindLoggerDevice(),
				Win32.DesiredAccess.GENERIC_WRITE | Win32.DesiredAccess.GENERIC_READ,
				Win32.ShareMode.None,
				IntPtr.Zero,
				Win32.CreationDisposition.OPEN_EXISTING,
				Win32.FlagsAndAttributes.FILE_ATTRIBUTE_NORMAL, 
				IntPtr.Zero
				);
			if (handle == (IntPtr)(-1))
			{
				throw new ApplicationException("Data logger device could not be opened.");
			}

			if (bulkMode)
			{
				int size = Marshal.SizeOf(typeof(int));
				IntPtr pData = Marshal.AllocHGlobal(size);
				try
				{
					// Bulk mode switches the driver so that ReadFile returns the stored flash
					// image instead of live records.
					Marshal.WriteInt32(pData, LoggerDataAdapter.BULK_MODE);
					int bytesWritten;
					Win32.DeviceIoControl(handle, IOCTL_BLOCKIO_SET_OPERATION_MODE, pData, size, IntPtr.Zero, 0, out bytesWritten, IntPtr.Zero);
				}
				finally
				{
					Marshal.FreeHGlobal(pData);
				}
			}
			// The handle is stored in _hDevice, and CloseDevice is what releases it.
			return _hDevice = handle;
		}

		private void CloseDevice()
		{
			// -1 (INVALID_HANDLE_VALUE) marks "no device open". The control helpers open a
			// temporary handle only when this value is set.
			if (_hDevice != (IntPtr)(-1))
			{
				Win32.CloseHandle(_hDevice);
				_hDevice = (IntPtr)(-1);
			}
		}

		//
		// Method used by capture thread to control streaming/preview mode.
		//
		private bool ReadLoggerData(ICaptureControl captureControl)
		{
			// This indicates whether the caller has stoped the capture thread.
			bool stopCapture = false;

			System.IntPtr pBuffer = IntPtr.Zero;
			IntPtr          hDevice = _hDevice;
			Control         _captureControl    = captureControl.CaptureControl;
			CaptureMeterHandler _captureMeterHandler = captureControl.CaptureMeter;

			DataSet ds = captureControl.CaptureDataSet;

			int captureInterval = captureControl.CaptureInterval;
			// The value starts one tick before captureInterval has elapsed, so the first display
			// check passes right away.
			int meterTriggerTime = Win32.GetTickCount() - captureInterval - 1;

			try
			{
				// time bases for the captured records
				long minTime = long.MinValue;
				long lastTime = long.MinValue;
				long diffTime = long.MinValue;
				long offsetTime = 0;

                // The array has one slot per meter, indexed by meter type minus 1. The same array
                // instance is passed to the handler on every call through args.
                LoggerDataRecord[] _meterData = new LoggerDataRecord[LoggerDataAdapter.voltageIndex + LoggerDataAdapter.humidityIndex];
                object[] args = new object[] { _meterData };

                // allocate buffer for bulk transfer
                int logRecordSize = Marshal.SizeOf(typeof(LoggerDataRecord));
                // The read buffer holds exactly driverBufferSize records, which is as many as the
                // driver returns per ReadFile.
                int logBufferSize = driverBufferSize * logRecordSize;
                pBuffer = Marshal.AllocHGlobal(logBufferSize);

				// This method allocates a static buffer for calls to ReadFile.
				// The IOCTL is a bulk I/0 operation.
				// driverBufferSize is a compile time constant matching the driver.
				// It indicates how many data records are copied to this local buffer.
				// _loggerData can hold twice driverBufferSize data blocks.
				int localBufferCount = driverBufferSize;

				LoggerDataRecord[] buffer = _loggerData;

				// Offsets inside one record are 0 for the Int64 time, 8 for the Int16 meter type,
				// and 10 for the Int16 value.
				int offsetSize = Marshal.SizeOf(typeof(Int64));
				int streamTypeOffset = offsetSize + Marshal.SizeOf(typeof(Int16));
				int bufferIndex = 0, bytesRead = 0;

				// controls exit from while loop. Exit occurs when our timepout interval has passed.
				// this indicates to the calling client that there was an error.
				int timeoutOccurance = 0;
				int timeoutInterval = captureControl.TimeoutInterval;

				// set standard timeouts for wait and read operations
				int baseTime = Win32.GetTickCount();
				while (_previewMode && !stopCapture)
				{
					// first takes care of any paused capture operation.

					// set up for reference bias for 'and then' results data processing
					lastTime = long.MinValue;
                    
					// if paused, move data into document 
					while (captureControl.PauseMode && _previewMode)
					{
						// While paused, reads keep draining the driver and nothing is stored. Only
						// voltage records are used to measure how long the pause lasted.
						Win32.ReadFile(hDevice, pBuffer, logBufferSize, out bytesRead, IntPtr.Zero);
						if (bytesRead != 0 && Marshal.ReadInt16(pBuffer, offsetSize) == LoggerDataAdapter.voltageIndex)
						{
							if (lastTime == long.MinValue)
							{
								lastTime = Marshal.ReadInt64(pBuffer);
							}
							diffTime = Marshal.ReadInt64(pBuffer);
							offsetTime += diffTime - lastTime;
							lastTime = diffTime;
							// baseTime is refreshed on each paused voltage record, so a long pause
							// does not trip the timeout when capture resumes.
							baseTime = Win32.GetTickCount();
						}
					}
					
					// exit loop if preview mode has been turned off
					if (!_previewMode)
						break;

					// set up capture operation
					bool captureMode = captureControl.CaptureMode;
					Win32.ReadFile(hDevice, pBuffer, logBufferSize, out bytesRead, IntPtr.Zero);

					// timeout if you are waiting too long for device to respond
					if (Win32.GetTickCount() - baseTime > timeoutInterval)
					{
                        // This may happen if the user disconnects the device while in preview mode
						throw new ApplicationException("Device not responding. Timeout reached.");
					}

                    // Get the data from the handle and move it into the document
                    // bytes read tells you that a meter has responded
					if (bytesRead != 0)
					{
						baseTime = Win32.GetTickCount();
						IntPtr ptr = pBuffer;
						// Copies whole records only, and stops once bufferIndex reaches bufferSize
						// (twice driverBufferSize). A read that leaves a partial record drops its
						// tail. If capture mode keeps bufferIndex below localBufferCount, records
						// beyond the buffer are discarded rather than overwriting it.
						while (bytesRead >= logRecordSize && bufferIndex < bufferSize)
						{
							// get timestamp, strip off base value added by driver
							buffer[bufferIndex].timeStamp = Marshal.ReadInt64(ptr) - offsetTime;

							// Each record is read as Int64 time, then Int16 meter type at offset
							// 8, then Int16 value at offset 10 (streamTypeOffset).
							buffer[bufferIndex].meterType  = Marshal.ReadInt16(ptr, offsetSize);
							buffer[bufferIndex].meterValue = Marshal.ReadInt16(ptr, streamTypeOffset);
							bytesRead -= logRecordSize;
							// The pointer is cast to int, so the arithmetic assumes a 32-bit
							// process.
							ptr =  (IntPtr)((int)ptr + logRecordSize); // skip ahead to next record
                            bufferIndex++;
						}

						// set minTime
						if (minTime == long.MinValue)
						{
							// minTime is the timestamp of the last record in the first nonempty
							// read. Display timestamps are shown relative to it.
							minTime = buffer[bufferIndex - 1].timeStamp;
						}

						// calls user function to display meter data in application window.
						// A low meter trigger time can freeze up the user interface.
						// The capture thread will block while trying to update the UI
						// before reading the next set of data from the driver.
						// This is a bad situation. The preferred configuration is to
						// set your trigger time high enough to allow the meters to be 
						// read faster than the user interface op.
						if (_captureMeterHandler != null)
						{
							// The meter type's low byte is mapped to a zero-based slot: voltage 1
							// goes to slot 0 and humidity 3 goes to slot 2. _meterData is sized
							// voltageIndex + humidityIndex, which is 4, so it covers all three
							// meters.
							int index = (buffer[bufferIndex - 1].meterType & 0xff) - 1;

							_meterData[index] = buffer[bufferIndex - 1];
							int time = Win32.GetTickCount();

							// do not allow user interface to freeze up capture thread
							// give user interface a chance to catch up to data capture rate
							_meterData[index].timeStamp = _meterData[index].timeStamp - minTime;
							// The handler is called at most once every captureInterval
							// milliseconds. meterTriggerTime starts captureInterval + 1 ms in the
							// past, so the first record always triggers a call.
							if (time - captureInterval > meterTriggerTime)
							{
								// We have to cast results to type bool. Casting
								// "Delegate" to "Object" and back to "Delegate" returns error.
								stopCapture = !(bool)_captureControl.Invoke(_captureMeterHandler, new object[] { _captureControl, _meterData });
								meterTriggerTime = time;
							}
						}

						// check operation mode; if streaming data to datasets, we
						// move the data into the datasets right away. if not streaming
						// we wait until we have buffered 'driverBufferSize' datalogger samples
						// and then move the samples to the datasets
						if (!captureMode)
						{
							// When capture mode is off, records are only shown, not kept. The
							// buffer restarts at 0 on every read.
							bufferIndex = 0;
						}
						else if (bufferIndex >= localBufferCount)
						{
							MoveBufferData(ds, bufferIndex);
							bufferIndex = 0;
						}
					}
				}
				if (bufferIndex > 0)
				{
					MoveBufferData(ds, bufferIndex);
				}
			}
			// All other errors (application or system) occur
			// in the capture thread. Errors are noted and attached to the 
			// document so they can be detected by the main user interface thread.
			catch (Exception exception)
			{
				// Exceptions are stored for ReadLoggerDataComplete rather than thrown, because
				// nothing on the capture thread could catch them.
				this._exception = exception;
			}
			finally
			{
				// free asynchronous read data buffer
				Marshal.FreeHGlobal(pBuffer);

				// The device is always closed when capture ends, including on error, so the handle
				// opened by StartCapture is released here.
				CloseDevice();
			}

			return stopCapture;
		}

		//
		// ReadLoggerComplete : worker helper method used in conjunction with 
		//    BeginInvoke/EndInvoke to expose exceptions that occur
		//    on the capture thread.
		// dispatch invokes after cleanup code (releasing device)
		//
		private void ReadLoggerDataComplete(IAsyncResult ar)
		{
			// EndInvoke returns the capture result. AsyncState carries the delegate that
			// StartCapture passed in.
			bool stopCapture = ((ReadLoggerDataHandler)ar.AsyncState).EndInvoke(ar);
			ICaptureControl captureControl = _captureControl;
			Exception exception = _exception;
			// Shared state is copied to locals and cleared before the callback runs, so
			// CaptureComplete may start a new capture right away.
			_exception = null;
			_previewMode = false;
			_captureControl = null;
			if (captureControl.CaptureComplete != null)
			{
				captureControl.CaptureComplete(exception, stopCapture);
			}
		}

		//
		// Bulk log transfer and compression routines
		// This block reads a chunck of flash memory from a 
		// data logger and is used for fast data aquisition.
		//
		private int ReadBulkLoggerData(DataSet dataSet)
		{
			// running total of points added
			int points = 0;

			FillSchema(dataSet, SchemaType.Source);
			DataTable ds        = dataSet.Tables[tableMeter];

			// allocate static (non moving) buffer to contain data from device
			IntPtr pBuffer = IntPtr.Zero;
			try
			{
				IntPtr hDevice = OpenDevice(true);

				// some heurestics allow us to reduce the number of copy operations needed
				// give the following estimates factored by the device sampling rate:
				//									
				// 24 Hours          8MB  (500 seconds) 
				//  2 Days          32MB
				//  4 Days          64MB
				//  8 Days          96MB
				// 15 Days         128MB
				// 30 Days         192MB
				// 60 Days         256MB
				// 90 Days         384MB
				// 240Days         512MB => size of flash ram (probably needs change)
				//
				// Generically you need to go from the max flash address backwards to
				// the last valid record ~ 4 flash bytes per ms buffer byte read 
				// buffersize must be at least Flash_Start Address ( 2 Mbytes) in lenth

				// arbitrarily I am using a 4M buffer size. 
				// This should make sure we get most the flash from a single read.
				// garbage will occur outside the area of meaningful data.
				// year 2006 - 2126 should suffice here.
				const int buffLength = 4 * 1024 * 1024;
				pBuffer = Marshal.AllocHGlobal(buffLength);
				int bytesRead = 0;
				// A single read is expected to return the whole flash image, up to 4 MB.
				Win32.ReadFile(hDevice, pBuffer, buffLength, out bytesRead, IntPtr.Zero);

				// point to end of buffer
				IntPtr endData = (IntPtr)((int)pBuffer + bytesRead);

				// loop through available records
				while (bytesRead > 0)
				{
					// get the length of the chunk in bytes
					// positxions
					//     ptr[0] to ptr[3] =  unsigned long length of data chunk
					//	   ptr[4] to ptr[5] =  0x00FD unsigned identifier for this chunk
					//	   ptr[6] to ptr[7]   - reserved
					//	   ptr[8] to ptr[15 ] integer64 time at start of buffer
					//	   plus cnt * (integer32 time, unsigned short type, unsigned short data
					// access is from the end of the chuch back to the front because data is written backwards
					// back up prt the length of the header
					if (bytesRead < 8)
					{
						throw new ApplicationException("Device data corrupted");
					}
					endData = (IntPtr)((int)endData - 8);
					if (Marshal.ReadInt16(endData, 4) != 0x00FD)
					{
						throw new ApplicationException("Device data corrupted");
					}
					int chunkLen = Marshal.ReadInt32(endData);
					if (chunkLen < 8 || chunkLen > bytesRead - 8)
					{
						throw new ApplicationException("Device data corrupted");
					}

					// how much data is left?
					// the header length and the length of the chunk length itself
					bytesRead = bytesRead - chunkLen - 8;

					// access another 'chunk'  of data
					// get the start of this data
					endData = (IntPtr)((int)endData - chunkLen);
					IntPtr chunkStart = endData;
					// get the start time in Int64 and increment the pointer by sizeof(Int64)
					long startTime = Marshal.ReadInt64(endData);

					// we have the size of the buffer
					// get the start time and add the test will add meters to this as needed
					endData = (IntPtr)((int)endData + 8);

					// add the earliest test in the dataset
					int testId = AddTest(dataSet, startTime);

					// Four is added per chunk on top of one per sample, so the returned total is
					// more than the number of rows added.
					points = points + 4; /* set offset to last smaple */

					// Records are 8 bytes each: Int32 time offset, Int16 meter type, Int16 value.
					// For a chunk length of 8 + 8n, the count (chunkLen - 1) / 8 gives n.
					for (int i = 0, j = (chunkLen - 1) / 8; i < j; i++)
					{
						try
						{
							// A row that fails, for example on a duplicate key, is skipped. The
							// pointer still moves forward in the finally block, so the later
							// records stay aligned.
							DataRow row = ds.NewRow();
							// do some massaging to the types being read
							row[columnTestId] = testId;
							row[columnTimeOffset] = Marshal.ReadInt32(endData);
							row[columnMeterType] = Marshal.ReadInt16(endData, 4);
							row[columnValue] = Marshal.ReadInt16(endData, 6);
							ds.Rows.Add(row);
							points++;

						}
						catch (Exception)
						{
						}
						finally
						{
							// move to the next data item during this bulk transfer
							endData = (IntPtr)((int)endData + 8);
						}
					}

					// set up search for begining of next chunk
					endData = chunkStart;
				}

				return points;
			}
			finally
			{
				// FreeHGlobal accepts IntPtr.Zero, so this cleanup also works when OpenDevice
				// threw before the buffer was allocated.
				Marshal.FreeHGlobal(pBuffer);
				CloseDevice();
			}
		}

		//
		// Helpter method for moving data from device buffers after reading 
		// from a device when streaming class members are true. 
		// This moves the data from _loggerData to the DataSet.
		// Method is called by the worker capture thread.
		//
		private void MoveBufferData(DataSet dataSet, int count)
		{
			LoggerDataRecord[] data = _loggerData;

			int testId = 0;
			long timeBase = 0;

			// get all tables
			DataTable dtTest   = dataSet.Tables[tableTestHeader];
			DataTable dtMeter  = dataSet.Tables[tableMeter];

			// test header
			DataRow testHeader = dtTest.Rows[0];
			testId             = (int)testHeader[columnTestId];
			if (testHeader.IsNull(columnStartTimeStamp))
			{
				// The first streamed record fixes the test's start time, so every offset is
				// relative to it. For example, timestamps 1200 and 1450 become offsets 0 and 250.
				testHeader[columnStartTimeStamp] = timeBase = data[0].timeStamp; // take first time stamp relative to zero
			}
			else
			{
				timeBase = (long)testHeader[columnStartTimeStamp];
			}

			// move buffers into the meter table
			for (int i = 0; i < count; i++)
			{
				long timeStamp = data[i].timeStamp;
				DataRow row       = dtMeter.NewRow();
				row[columnTestId]    = (int)testId;
				// Offsets are cast to int, so they wrap after about 24.8 days of milliseconds.
				row[columnTimeOffset]= (int)(timeStamp - timeBase);
				row[columnMeterType] = data[i].meterType;
				row[columnValue]  = (int)data[i].meterValue;
				dtMeter.Rows.Add(row);
			}
		}

		//
		// helper method for executing control codes with no input or output arguments
		//
		private void SendControlCode(uint ioctl_code)
		{
			int size;

			// if driver is opened handle the operation
			if (_hDevice == (IntPtr)(-1))
			{
				try
				{
					OpenDevice(false);
					Win32.DeviceIoControl(_hDevice, ioctl_code, IntPtr.Zero, 0, IntPtr.Zero, 0, out size, IntPtr.Zero);
				}
				finally
				{
					CloseDevice();
				}
			}
			else
			{
				Win32.DeviceIoControl(_hDevice, ioctl_code, IntPtr.Zero, 0, IntPtr.Zero, 0, out size, IntPtr.Zero);
			}
		}

		//
		// helper method for setting control code with one input argument
		//
		private void WriteControlCode(uint ioctl_code, long data)
		{
			IntPtr pData = IntPtr.Zero;
			// Every write sends a single Int64, even when the caller passes an int.
			int size = 8;
			int temp;
			try
			{
				pData = Marshal.AllocHGlobal(size);
				Marshal.WriteInt64(pData, data);

				if (_hDevice == (IntPtr)(-1))
				{
					try
					{
						OpenDevice(false);
						Win32.DeviceIoControl(_hDevice, ioctl_code, pData, size, IntPtr.Zero, 0, out temp, IntPtr.Zero);
					}
					finally
					{
						CloseDevice();
					}
				}
				else
				{
					Win32.DeviceIoControl(_hDevice, ioctl_code, pData, size, IntPtr.Zero, 0, out temp, IntPtr.Zero);
				}
			}
			finally
			{
				Marshal.FreeHGlobal(pData);
			}
		}

		//
		// helper method for executing control codes with one output argument
		//
		private long ReadControlCode(uint ioctl_code)
		{
			IntPtr pData = IntPtr.Zero;
			int size = 8;
			try
			{
				pData = Marshal.AllocHGlobal(size);
				int temp;

				// if driver is opened handle the operation
				if (_hDevice == (IntPtr)(-1))
				{
					try
					{
						OpenDevice(false);
						Win32.DeviceIoControl(_hDevice, ioctl_code, IntPtr.Zero, 0, pData, size, out temp, IntPtr.Zero);
						// The value is read before the finally block closes the device. The buffer
						// is freed after the read.
						return Marshal.ReadInt64(pData);
					}
					finally
					{
						CloseDevice();
					}
				}
				else
				{
					Win32.DeviceIoControl(_hDevice, ioctl_code, IntPtr.Zero, 0, pData, size, out temp, IntPtr.Zero);
					return Marshal.ReadInt64(pData);
				}
			}
			finally
			{
				Marshal.FreeHGlobal(pData);
			}
		}

		//
		// OnConflictingDevices : Publish event for clients to handle in the event of multiple devices being present.
		//
		protected virtual void OnConflictingDevices(ConflictingDevicesEventArgs e)
		{
			if (ConflictingDevices != null)
			{
				ConflictingDevices(this, e);
			}
		}

		//
		// Fill : Override for Fill method declared by DataAdapter
		//
		public override int Fill(DataSet dataSet)
		{
			if (dataSet != null)
			{
				return ReadBulkLoggerData(dataSet);
			}
			return 0;
		}

		//
		// FillSchema : Override for FillSchema method declared by DataAdapter
		//
		public override DataTable[] FillSchema(DataSet dataSet, SchemaType schemaType)
		{
			if (dataSet != null)
			{
				// set the name of the dataset
				dataSet.DataSetName = dataSetName;
				// There are four dataset tables in each dataset
				var tables = new DataTable[4];
                // Tables are created before the relations that refer to them. If a table already
                // exists, its rows are cleared, which empties the whole document.
                tables[3] = GetAnalysisPointTable(dataSet);
				tables[2] = GetMeterTable(dataSet);
				tables[1] = GetMeterHeaderTable(dataSet);
				tables[0] = GetTestHeaderTable(dataSet);

				// The relation is created only once per DataSet, because adding a duplicate name
				// would throw.
				if (!dataSet.Relations.Contains(relationTestHeaderMeterHeader))
				{
					dataSet.Relations.Add(
						relationTestHeaderMeterHeader,
						tables[0].Columns[columnTestId],
						tables[1].Columns[columnTestId],
						true  // Set default
						);
				}

				if (!dataSet.Relations.Contains(relationMeterHeaderMeter))
				{
					dataSet.Relations.Add(
						relationMeterHeaderMeter,
						new DataColumn[] { tables[1].Columns[columnTestId], tables[1].Columns[columnMeterType] },
						new DataColumn[] { tables[2].Columns[columnTestId], tables[2].Columns[columnMeterType] },
						true  // Set default
						);
				}

                if (!dataSet.Relations.Contains(relationMeterHeaderAnalysisPoint))
                {
                    dataSet.Relations.Add(
                        relationMeterHeaderAnalysisPoint,
                        new DataColumn[] { tables[1].Columns[columnTestId], tables[1].Columns[columnMeterType] },
                        new DataColumn[] { tables[3].Columns[columnTestId], tables[3].Columns[columnMeterType] },
                        true  // Set default
                        );
                }

				return tables;
			}
			return null;
		}

		//
		// GetFillParameters : Override for GetFillParameters method declared by DataAdapter
		//
		public override IDataParameter[] GetFillParameters()
		{
			return null;
		}

        /// <summary>
        /// Adds a new test set to the given dataset
        /// </summary>
        /// <param name="ds">The dataset to add the test to</param>
        /// <param name="timeStamp">The set's timestamp</param>
        /// <returns>The id of the new test</returns>
        public int AddTest(DataSet ds, long timeStamp)
        {
            DataTable testTable = ds.Tables[tableTestHeader];
            DataRow newTestRecord = testTable.NewRow();
            // Tests read from flash are marked as edited, with the chunk start as their time base.
            newTestRecord[columnStatus] = statusEdited;
            newTestRecord[columnStartTimeStamp] = timeStamp;
            testTable.Rows.Add(newTestRecord);
            // The id comes from the auto-increment TestId column after the row is added.
            int id = (int)newTestRecord[columnTestId];
            AddMeterHeaders(ds, id);
            return id;
        }

        /// <summary>
        /// Adds a new test set to the given dataset
        /// </summary>
        /// <param name="ds">The dataset to add the test to</param>
        /// <returns>The id of the new test</returns>
        public int AddTest(DataSet ds)
        {
            DataTable testTable = ds.Tables[tableTestHeader];
            DataRow newTestRecord = testTable.NewRow();
            // This overload leaves the start timestamp null, so the first streamed record sets it
            // in MoveBufferData.
            testTable.Rows.Add(newTestRecord);
            int id = (int)newTestRecord[columnTestId];
            AddMeterHeaders(ds, id);
            return id;
        }

		// 
		// Public methods exposed by this class.
		// Setters and getters for device properties. 
		//

        /// <summary>
        /// Start streaming data from a device
        /// </summary>
        /// <param name="captureControl">An interface that mediates communication between this dataadapter and the user program</param>
		public void StartCapture(ICaptureControl captureControl)
		{
			// _previewMode is per instance, so this only prevents a second capture on the same
			// adapter.
			if (_previewMode || _captureControl != null)
			{
				throw new ApplicationException("Only one document at a time can be run in preview mode!");
			}

			// The device is opened before the flag is set, so a failed open leaves the adapter
			// idle. The capture thread closes this handle when it finishes.
			OpenDevice(false);

			// clear exception and preview mode flags
			_previewMode = true;
			_exception = null;
			_captureControl = captureControl;

			// Start capture thread
			ReadLoggerDataHandler readLoggerDataHandler = new ReadLoggerDataHandler(ReadLoggerData);
			// The read runs on a thread-pool thread. The delegate is passed as state so that the
			// completion callback can call EndInvoke.
			readLoggerDataHandler.BeginInvoke(captureControl, new AsyncCallback(ReadLoggerDataComplete), readLoggerDataHandler);
		}

        /// <summary>
        /// Stops streaming 
        /// </summary>
		public void StopCapture()
		{
			// Only the flag is cleared here. The capture thread notices it on its next loop, and
			// the device is closed and CaptureComplete is called from that thread.
			_previewMode = false;
		}

        /// <summary>
        /// Set "zero" level reference for battery test
        /// </summary>
		public void SetZeroVoltage()
		{
			SendControlCode(IOCTL_BLOCKIO_SET_ZERO_VOLTAGE);
		}

        public void ResetZeroVoltage()
		{
			SendControlCode(IOCTL_BLOCKIO_RESET_ZERO_VOLTAGE);
		}

		public void SetTemperatureOffset(int offset)
		{
			WriteControlCode(IOCTL_BLOCKIO_SET_TEMPERATURE_OFFSET, offset);
		}

		public void ResetTemperatureOffset()
		{
			SendControlCode(IOCTL_BLOCKIO_RESET_TEMPERATURE_OFFSET);
		}

		public void SetHumidityOffset(int offset)
		{
			WriteControlCode(IOCTL_BLOCKIO_SET_HUMIDITY_OFFSET, offset);
		}

		public void ResetHumidityOffset()
		{
			SendControlCode(IOCTL_BLOCKIO_RESET_HUMIDITY_OFFSET);
		}

		public void SetSamplingRate(int rate)
		{
			WriteControlCode(IOCTL_BLOCKIO_SET_SAMPLING_RATE, rate);
		}

		public long GetSamplingRate()
		{
			return ReadControlCode(IOCTL_BLOCKIO_GET_SAMPLING_RATE);
		}

		public long GetDeviceTime()
		{
			return ReadControlCode(IOCTL_BLOCKIO_GET_DEVICE_TIME);
		}

		public void SetDeviceTime(long msCount)
		{
			WriteControlCode(IOCTL_BLOCKIO_SET_DEVICE_TIME, msCount);
		}

		//
		// Exception : Property for accessing internal exception,
		//				useful in preview mode to check for exceptions in the capture thread
		//
		[Browsable(false)]
		public Exception Exception
		{
			get { return _exception; }
		}

		//
		// HardwareId : Property for getting and setting harware Id of device
		//
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string HardwareId
		{
			get { return _hardwareId; }
			set { _hardwareId = value; }
		}
	}
}
