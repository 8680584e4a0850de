/*
 * Holds the one-byte command codes as static readonly fields rather than constants, so they are
 * read at run time and cannot serve as switch case labels. The codes come in groups whose first
 * values step by ten (0x0A, 0x14, 0x1E and so on), each group giving the get, set or clear forms
 * for one item.
 */
namespace AlveTra.Port.IO
{
	public static class Commands
	{
		public static readonly byte C_INFO = 0x02;
		
		public static readonly byte C_GET_TIME = 0x0A;
		public static readonly byte C_SET_TIME = 0x0B;
		
		public static readonly byte C_GET_H  = 0x14;
		public static readonly byte C_SET_HC = 0x15;
		public static readonly byte C_CLEAR_HC = 0x16;

		public static readonly byte C_GET_T = 0x1E;
		public static readonly byte C_SET_TC = 0x1F;
		public static readonly byte C_CLEAR_TC = 0x20;

		public static readonly byte C_GET_SR = 0x28;
		public static readonly byte C_SET_SR = 0x29;

		public static readonly byte C_START = 0x32;
		public static readonly byte C_STOP  = 0x33;

		public static readonly byte C_GET_V = 0x3c;
		public static readonly byte C_GET_VC = 0x3d;
		public static readonly byte C_SET_VC = 0x3F;

		public static readonly byte C_GET_FN = 0x46;
		public static readonly byte C_GET_FH = 0x47;
		public static readonly byte C_GET_FD = 0x48;
	}
}
