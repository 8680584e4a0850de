/*
 * Holds a driver key and a device path, set by an internal constructor so only this assembly
 * creates instances.
 */
using System.Windows.Forms;

namespace RaldeNia.LoggerDataProvider
{
	public class LoggerDescriptor
	{
		private string _driverKey;
		private string _devicePath;

		internal LoggerDescriptor(string driverKey, string devicePath)
		{
			_driverKey=driverKey;
			_devicePath=devicePath;
		}
		public string DriverKey
		{
			get { return _driverKey; }
		}
		public string DevicePath
		{
			get { return _devicePath; }
		}
	}
}
