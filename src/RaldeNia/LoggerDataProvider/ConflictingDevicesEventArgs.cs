/*
 * Event arguments carrying a LoggerDescriptorCollection, which is fixed at construction, and a
 * settable Index that handlers may assign.
 */
namespace RaldeNia.LoggerDataProvider
{
	public class ConflictingDevicesEventArgs : System.EventArgs
	{
		private LoggerDescriptorCollection _loggers;
		/// <summary>
		/// Stays -1 unless a handler assigns Index.
		/// </summary>
		private int _index=-1;

		internal ConflictingDevicesEventArgs(LoggerDescriptorCollection loggers)
		{
			_loggers=loggers;
		}
		public LoggerDescriptorCollection DataLoggers
		{
			get { return _loggers; }
		}
		public int Index
		{
			get { return _index; }
			set { _index=value; }
		}
	}
}
