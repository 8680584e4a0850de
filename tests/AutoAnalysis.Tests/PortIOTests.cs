/*
 * Feeds raw logger bytes to the port protocol classes and checks what they decode: header fields
 * from BCD bytes, detail readings turned into meter records, and the Parser's BCD and
 * little-endian helpers.
 */
using System;
using System.Linq;
using AlveTra.Port.IO;
using Xunit;

namespace AutoAnalysis.Tests
{
	public class PortIOTests
	{
		[Fact]
		public void HeaderParsesBcdClockRateAndSize()
		{
			var header = new Header();
			// The time bytes are BCD, two decimal digits per byte, so 0x30 reads as 30; the value
			// 4 gives 4 reads per second and 100, 0, 0, 0 a size of 100.
			byte[] bytes = { 0x26, 0x00, 0x12, 0x14, 0x01, 0x20, 0x30, 4, 100, 0, 0, 0, 0xAA };

			// Arrives in two pieces; the surplus byte after the twelfth belongs to the next record.
			Assert.Equal(5, header.AddData(bytes.Take(5).ToArray()));
			Assert.False(header.IsComplete);
			// The counts add up to twelve, so this call takes only 7 of its 8 bytes.
			Assert.Equal(7, header.AddData(bytes.Skip(5).ToArray()));

			Assert.True(header.IsComplete);
			Assert.Equal(new DateTime(2026, 12, 14, 1, 20, 30), header.ReadStart);
			Assert.Equal(4, header.ReadsPerSecond);
			// The interval is 1000 ms / 4 reads = 250 ms.
			Assert.Equal(250, header.ReadsInterval);
			Assert.Equal(100, header.Size);
			// Timestamp counts milliseconds from Header._startOfCentury to ReadStart.
			Assert.Equal((long)(header.ReadStart - Header._startOfCentury).TotalMilliseconds, header.Timestamp);
		}

		[Fact]
		public void DetailConvertsVoltageTemperatureAndHumidity()
		{
			var detail = new Detail();
			byte[] volts = BitConverter.GetBytes((ushort)33768);
			byte[] tenthsC = BitConverter.GetBytes((ushort)250);
			byte[] humidity = BitConverter.GetBytes((ushort)456);

			detail.AddData(new[] { volts[0], volts[1], tenthsC[0], tenthsC[1], humidity[0], humidity[1] });

			Assert.Equal(625, detail.Voltage);
			// 250 tenths of a degree Celsius is 25 °C, which is 77 °F, reported as 770.
			Assert.Equal(770, detail.Temperature);
			Assert.Equal(456, detail.Humidity);
			var records = detail.GetLoggerDataRecords();
			// Records come in the order voltage, temperature, humidity, with meter types 1, 2 and
			// 3.
			Assert.Equal(new short[] { 1, 2, 3 }, Array.ConvertAll(records, r => r.meterType));
			Assert.Equal(new short[] { 625, 770, 456 }, Array.ConvertAll(records, r => r.meterValue));
		}

		[Fact]
		public void ParserConvertsBcdAndLittleEndianNumbers()
		{
			Assert.Equal(0x45, Parser.Number2BCD(45));
			Assert.Equal(45, Parser.BCD2Number(0x45));
			Assert.Equal(59, Parser.BCD2Number(Parser.Number2BCD(59)));
			// Reads four bytes from offset 1, lowest first, skipping the leading 9: 4, 3, 2, 1
			// give 0x01020304.
			Assert.Equal(0x01020304, Parser.GetInt32(new byte[] { 9, 4, 3, 2, 1 }, 1));
			Assert.Equal(-2, Parser.GetInt16(Parser.NumToBytes((short)-2), 0));
			Assert.Equal(65000, Parser.GetInt16Unsigned(Parser.NumToBytes((ushort)65000), 0));
		}
	}
}
