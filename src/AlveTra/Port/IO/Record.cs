/*
 * Base class for fixed-length records. It gathers bytes over one or more AddData calls and runs
 * the subclass parser exactly when the last missing byte arrives.
 */
namespace AlveTra.Port.IO
{
	using System;
	using System.Collections.Generic;

	using AlveTra.Common;

	public abstract class Record
	{
		protected List<byte> _data = new List<byte>();

		public Record()
		{
		}

		/// <summary>
		/// Takes at most MissingByteCount bytes from the start of the array and returns how many it
		/// took. The caller must pass any remaining bytes on to the next record. For example, with
		/// 12 bytes missing, a 20-byte array yields 12 and leaves 8. Null or empty input, or a full
		/// record, takes nothing and returns MissingByteCount.
		/// </summary>
		public int AddData(byte[] bytes)
		{
			if (bytes == null || MissingByteCount == 0 || bytes.Length == 0)
			{
				return MissingByteCount;
			}

			int lastDataByteIndex = Math.Min(MissingByteCount, bytes.Length);
			
			for (int byteIndex = 0; byteIndex < lastDataByteIndex; byteIndex++)
			{
				_data.Add(bytes[byteIndex]);
			}

			if (IsComplete)
			{
				ParseData();
			}

			return lastDataByteIndex;
		}

		public int MissingByteCount
		{
			get
			{
				return Length - _data.Count;
			}
		}

		public bool IsComplete
		{
			get
			{
				return MissingByteCount == 0;
			}
		}

		public abstract int Length { get; }

		protected abstract void ParseData();

		protected short GetInt16(int idx)
		{
			// Copies the whole buffer on every call.
			return Parser.GetInt16(_data.ToArray(), idx);
		}

		protected ushort GetInt16Unsigned(int idx)
		{
			return Parser.GetInt16Unsigned(_data.ToArray(), idx);
		}

		protected int GetInt32(int idx)
		{
			return Parser.GetInt32(_data.ToArray(), idx);
		}
	}
}
