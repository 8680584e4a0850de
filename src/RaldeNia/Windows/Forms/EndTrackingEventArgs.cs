using System;
using System.Drawing;
using System.Windows.Forms;

namespace RaldeNia.Windows.Forms
{	
	/// <summary>
	/// Delegate used by the ChartControl.EndTracking Event.
	/// </summary>
	public delegate void EndTrackingEventHandler(object sender, EndTrackingEventArgs e);

	#region EndTrackingEventArgs Class
	/// <summary>
	/// Arguments class used by the ChartControl.EndTracking event.
	/// </summary>
	public class EndTrackingEventArgs: EventArgs
	{
		private bool	_cancelled;
		private Point	_trackingPoint;
		
		#region Constructors

		/// <summary>
		/// Construct an instance of the EndTrackingEventArgs class.
		/// </summary>
		public EndTrackingEventArgs(bool cancelled, Point trackingPoint)
		{
			_cancelled = cancelled;
			_trackingPoint = trackingPoint;
		}

		#endregion
		#region Public Properties

		/// <summary>
		/// Get a value indicating that the event was the result of a cancellation.
		/// </summary>
		public bool Cancelled
		{
			get
			{
				return _cancelled;
			}
		}

		/// <summary>
		/// Get the tracking point, a window relative point.
		/// </summary>
		public Point TrackingPoint
		{
			get
			{
				return _trackingPoint;
			}
		}

		#endregion
	}
	#endregion
}
