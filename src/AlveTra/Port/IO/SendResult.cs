/*
 * Two status byte values: 0 is named CMD_OK and 0xFF is named CMD_ERROR.
 */
namespace AlveTra.Port.IO
{
	public static class SendResult
	{
		public static readonly byte CMD_OK = 0;
		public static readonly byte CMD_ERROR = 0xFF;
	}
}
