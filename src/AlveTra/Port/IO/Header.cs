/*
 * Parses a twelve-byte header holding a BCD start date and time, a sample rate and a 32-bit size.
 * The start time is also kept as milliseconds since a fixed reference instant.
 */
namespace AlveTra.Port.IO
{
	using System;

	using AlveTra.Common;

	public class Header : Record, ICloneable
	{
		/// <summary>
		/// Reference point for Timestamp. A start of 2001-01-01 06:00:01 gives 1000 ms.
		/// </summary>
		public static readonly DateTime _startOfCentury = new DateTime(2001, 1, 1, 6, 0, 0, 0);

		public Header()
		{
		}

		public const int BufferLength = 12;

		public override int Length
		{
			get
			{
				return BufferLength;
			}
		}

		public override string ToString()
		{
			return string.Format("Read start: {0}. Samples per sec: {1}. Interval: {2} ms",
				_readStart.ToString("MM/dd/yyyy hh:mm:ss.fff"),
				_readsPerSec,
				ReadsInterval);
		}

		public DateTime ReadStart
		{
			get
			{
				return _readStart;
			}
		}

		public int ReadsPerSecond
		{
			get
			{
				return _readsPerSec;
			}
		}

		public int ReadsInterval
		{
			get
			{
				// Uses integer division, so 4 reads per second gives 250 and 3 gives 333. A zero
				// rate throws DivideByZeroException.
				return 1000 / _readsPerSec;
			}
		}

		public long Timestamp
		{
			get
			{
				return _timeStamp;
			}
		}

		public long Size
		{
			get
			{
				return _size;
			}
		}

		protected override void ParseData()
		{
			// Byte 7 holds the rate as a plain binary value, not BCD.
			_readsPerSec = _data[7];

			BuidReadStart();
			
			_size = GetInt32(8);
		}

		private void BuidReadStart()
		{
			// Each byte is one BCD field. Byte 0 holds the two-digit year and byte 1 is not read.
			// The DateTime constructor throws if any decoded field is out of range.
			int year	 = Parser.BCD2Number(_data[0]) + 2000;
			int month	 = Parser.BCD2Number(_data[2]);
			int day		 = Parser.BCD2Number(_data[3]);
			int hour	 = Parser.BCD2Number(_data[4]);
			int minute	 = Parser.BCD2Number(_data[5]);
			int second	 = Parser.BCD2Number(_data[6]);

			_readStart = new DateTime(year, month, day, hour, minute, second);
			_timeStamp = (long)(_readStart - _startOfCentury).TotalMilliseconds;
		}

		public object Clone()
		{
			Header header = new Header();
			// Assigns the same list reference, so the clone and the original share one byte
			// buffer.
			header._data = _data;
			header._readsPerSec = _readsPerSec;
			header._readStart = _readStart;
			header._timeStamp = _timeStamp;
			header._size = _size;

			return header;
		}

		private long	_timeStamp;
		private int		_readsPerSec;
		private int		_size;
		private DateTime _readStart = DateTime.MinValue;
	}
}
