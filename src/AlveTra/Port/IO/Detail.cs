/*
 * Parses a six-byte detail record into three readings and turns them into logger records that all
 * carry one time offset. Record feeds the bytes in and calls ParseData once the buffer is full.
 */
namespace AlveTra.Port.IO
{
	using System;
	using System.Text;
	using System.Diagnostics;
	using AlveTra.Common;

	public class Detail : Record
	{
		public const int BufferLength = 6;
		/// <summary>
		/// Shared by every Detail instance and incremented once per parsed record, so record
		/// numbers follow parse order across all instances.
		/// </summary>
		public static int RecordSeqNumber;

		public Detail()
		{
		}

		public override string ToString()
		{
			return string.Format("Rec #: {0}. TS: {1}. V: {2}. T: {3}. H: {4}",
				_recNum,
				_timestamp.ToString("MM/dd/yyyy hh:mm:ss.fff"),
				_voltage,
				_temperature,
				_humidity);
		}

		/// <summary>
		/// Returns three records, one per meter type, all stamped with the same TimeOffset.
		/// </summary>
		public LoggerDataRecord[] GetLoggerDataRecords()
		{
			var records = new[]
				{
					new LoggerDataRecord { 
						timeStamp = TimeOffset, 
						meterType = (int)MeterType.VOLTS, 
						meterValue = this.Voltage }
						, 
					new LoggerDataRecord { 
						timeStamp = TimeOffset, 
						meterType = (int) MeterType.TEMPERATURE, 
						meterValue = Temperature }
						, 
					new LoggerDataRecord { 
						timeStamp = TimeOffset, 
						meterType = (int) MeterType.HUMIDITY, 
						meterValue = Humidity }
							, 
				};
			
			return records;
		}

		public override int Length
		{
			get
			{
				return BufferLength;
			}
		}

		public int RecordNumber
		{
			get
			{
				return _recNum;
			}
		}

		public short Voltage
		{
			get
			{
				return _voltage;
			}
		}

		public short Temperature
		{
			get
			{
				return _temperature;
			}
		}

		public short Humidity
		{
			get
			{
				return _humidity;
			}
		}

		public DateTime Timestamp
		{
			get
			{
				return _timestamp;
			}
			internal set
			{
				_timestamp = value;
			}
		}

		public long TimeOffset
		{
			get
			{
				return _timeOffset;
			}
			// The setter is internal, so the offset is assigned from inside this assembly rather
			// than parsed from the bytes.
			internal set
			{
				_timeOffset = value;
			}
		}


		protected override void ParseData()
		{
			DumpDetail();
			_recNum = RecordSeqNumber++;

			// For example, a raw value of 32768 gives 20480.622592 - 20480.6 = 0.022592, which
			// rounds to 0.
			_voltage	 = (short)	Math.Round(GetInt16Unsigned(0) * 0.625019 - 20480.6);
			// Dividing by 10.0 keeps the tenth; raw 250 gives 25.0.
			double tempC = (double)(GetInt16Unsigned(2) / 10.0);
			// Stored in tenths of a degree, so 25.0 becomes (45 + 32) * 10 = 770.
			_temperature = (short ) ((9 * tempC / 5 + 32 ) * 10) ; // Need tenth Fahrenheit
			_humidity	 = (short)	GetInt16Unsigned(4);
		}

		private void DumpDetail()
		{
			// Tracing is off unless the shared flag is set, so parsing costs nothing extra by
			// default.
			if (!PortAmbasador.Instance.DumpDetails)
			{
				return;
			}

			int byteCounter = 0;
			StringBuilder bytes = new StringBuilder();

			foreach (byte b in _data)
			{
				// Each byte is written in hex, right-aligned in a field eight characters wide.
				bytes.Append(string.Format("{0,8:X}", b));

				byteCounter++; 
			}

			PortAmbasador.Instance.Trace.TraceEvent(TraceEventType.Information, 0, "\t{0}", bytes.ToString());
		}

		private short	_voltage;
		private short	_temperature;
		private short	_humidity;
		/// <summary>
		/// Stays at int.MinValue until ParseData runs.
		/// </summary>
		private int		_recNum = int.MinValue;
		private long	_timeOffset;
		private DateTime _timestamp = DateTime.MinValue;
	}
}
