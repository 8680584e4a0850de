/*
 * Distinguishes no record, a header record and a detail record.
 */
namespace AlveTra.Port.IO
{
	internal enum ReadMode
	{
		None	= 0,
		Header  ,
		Detail  ,
	}
}
