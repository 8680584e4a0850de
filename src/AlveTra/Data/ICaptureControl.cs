/*
 * Defines what a capture client gives LoggerDataAdapter for a live run: the control and per-sample
 * handler, a completion callback, the target data set, pause and capture flags, and intervals.
 */
using System;
using System.Data;
using System.Windows.Forms;
using AlveTra.Common;

namespace AlveTra.Data
{
	public delegate void CaptureCompleteHandler(Exception ex, bool invokeAgain);
	public delegate bool CaptureMeterHandler(ref LoggerDataRecord[] data);
	public interface ICaptureControl
	{
		Control CaptureControl {get;}
		CaptureMeterHandler CaptureMeter {get;}
		CaptureCompleteHandler CaptureComplete {get;}
		DataSet CaptureDataSet {get;}
		bool CaptureMode {get;} 
		bool PauseMode {get;} 
		int CaptureInterval {get; set;}
		int TimeoutInterval {get;}
	}
}
