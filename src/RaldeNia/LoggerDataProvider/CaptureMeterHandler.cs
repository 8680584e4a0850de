/*
 * Callback taking a LoggerDataRecord array by reference and returning bool.
 */
namespace RaldeNia.LoggerDataProvider
{
	public delegate bool CaptureMeterHandler(ref LoggerDataRecord[] data);
}
