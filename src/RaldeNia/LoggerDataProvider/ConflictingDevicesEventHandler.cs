/*
 * Sender-and-arguments event signature carrying ConflictingDevicesEventArgs.
 */
namespace RaldeNia.LoggerDataProvider
{
	public delegate void ConflictingDevicesEventHandler(object sender,ConflictingDevicesEventArgs e);
}
