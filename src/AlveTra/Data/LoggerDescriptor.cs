/*
 * Describes one logger by driver key and device path, exposing only the path, and keeps such
 * descriptors in a typed list that only this assembly can add to.
 */
using System.Collections;

namespace AlveTra.Data
{
	public class LoggerDescriptor
	{
		string			_driverKey;
		string			_devicePath;

		internal LoggerDescriptor(string driverKey, string devicePath)
		{
			_driverKey = driverKey;
			_devicePath = devicePath;
		}

		public string DevicePath
		{
			get	{return _devicePath;}
		}
	}

	public class LoggerDescriptorCollection : CollectionBase
	{
		internal int Add(LoggerDescriptor logger)
		{
			return List.Add(logger);
		}

		public LoggerDescriptor this[int index]
		{
			get	{return (LoggerDescriptor)List[index];}
		}
	}
}
