using System.Runtime.InteropServices;

namespace AlveTra.Common
{
	/// <summary>
	/// Pack=2 keeps the layout at 12 bytes: an 8-byte timestamp then two 2-byte fields, no trailing
	/// padding.
	/// </summary>
	[StructLayout(LayoutKind.Sequential,Pack=2)]
	public struct LoggerDataRecord
	{
		public long timeStamp;
		public short meterType;
		public short meterValue;
	}

	/// <summary>The meter a LoggerDataRecord's value comes from.</summary>
	public enum MeterType
	{
		VOLTS = 1,
		TEMPERATURE = 2,
		HUMIDITY = 3
	}
}
