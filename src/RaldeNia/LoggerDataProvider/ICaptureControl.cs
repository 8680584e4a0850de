/*
 * Read-only contract exposing a Windows Forms control, meter and completion callbacks, a DataSet,
 * two mode flags and two integer intervals.
 */
using System.Windows.Forms;
using System.Data;

namespace RaldeNia.LoggerDataProvider
{
	public interface ICaptureControl
    {
        Control CaptureControl { get; }
		CaptureMeterHandler CaptureMeter { get; }
		CaptureCompleteHandler CaptureComplete { get; }
		System.Data.DataSet CaptureDataSet { get; }
		bool CaptureMode { get; }
		bool PauseMode { get; }
		int CaptureInterval { get; }
		int TimeoutInterval { get; }
	}
}
