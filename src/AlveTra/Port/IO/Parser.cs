/*
 * Converts between byte arrays and 16-bit integers, 32-bit integers or doubles by copying raw
 * bytes through pointers, so the byte order is the host's native order. It also packs and unpacks
 * two-digit decimal values as BCD bytes. The methods hold no state.
 */
using AlveTra.Port.IO;

namespace AlveTra.Port.IO
{
    static class Parser
    {
        /// <summary>
        /// Copies data[idx] and data[idx + 1] into the value's memory in order, so idx + 1 must lie
        /// within the array. On a little-endian host, bytes 0x34, 0x12 give 0x1234.
        /// </summary>
        public static unsafe short GetInt16(byte[] data, int idx)
        {
            short num = 0;
            byte* numPtr = (byte*)&num;
            numPtr[0] = data[idx];
            numPtr++;
            numPtr[0] = data[idx + 1];
            return num;
        }

        public static unsafe ushort GetInt16Unsigned(byte[] data, int idx)
        {
            ushort num = 0;
            byte* numPtr = (byte*)&num;

            numPtr[0] = data[idx];
            numPtr++;
            numPtr[0] = data[idx + 1];

            return num;
        }       

        /// <summary>
        /// Same as GetInt16, but reads four bytes starting at idx.
        /// </summary>
        public static unsafe int GetInt32(byte[] data, int idx)
        {
            int num = 0;
            byte* numPtr = (byte*)&num;

            numPtr[0] = data[idx];
            numPtr++;
            numPtr[0] = data[idx + 1];
            numPtr++;
            numPtr[0] = data[idx + 2];
            numPtr++;
            numPtr[0] = data[idx + 3];

            return num;
        }

        /// <summary>
        /// Returns the value's bytes in memory order, which is the inverse of GetInt16.
        /// </summary>
        public static unsafe byte[] NumToBytes(short num)
        {
            byte[] dataBytes = new byte[2];

            byte* numPtr = (byte*)&num;            
            for (int i = 0; i < dataBytes.Length; i++)
            {
                dataBytes[i] = numPtr[i];
            }
            return dataBytes;
        }

        public static unsafe byte[] NumToBytes(ushort num)
        {
            byte[] dataBytes = new byte[2];

            byte* numPtr = (byte*)&num; 
            for (int i = 0; i < dataBytes.Length; i++)
            {
                dataBytes[i] = numPtr[i];
            }
            return dataBytes;
        }

        /// <summary>
        /// Returns the double's eight bytes in host memory order.
        /// </summary>
        public static unsafe byte[] NumToBytes(double num)
        {
            byte[] dataBytes = new byte[8];

            byte* numPtr = (byte*)&num;
            for (int i = 0; i < dataBytes.Length; i++)
            {
                dataBytes[i] = numPtr[i];
            }

            return dataBytes;
        }

        /// <summary>
        /// Puts the tens digit in the high nibble and the units digit in the low nibble. For
        /// example, 42 gives (4 &lt;&lt; 4) | 2 = 0x42.
        /// </summary>
        public static byte Number2BCD(byte num)
        {
            int dec = (num / 10);

            int yuShu = (num % 10);

            return (byte)((dec << 4) | yuShu);
        }

        /// <summary>
        /// Inverse of Number2BCD. For example, 0x42 gives 4 * 10 + 2 = 42.
        /// </summary>
        public static byte BCD2Number(byte bsd)
        {
            int left = (bsd & 0xF0) >> 4;
            int right = (bsd & 0x0F);
            return (byte)(10 * left + right);
        }

    }
}
