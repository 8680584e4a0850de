using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RaldeNia.Windows.Forms
{
	#region Class VScroller

	/// <summary>
	/// Provides an embeddable vertical scrollbar for <see cref="ChartControl"/> instances.
	/// </summary>
	[ToolboxItem(false)]
	public class VScroller : VScrollBar
	{
		#region Constructors

		internal VScroller(ChartControl chart)
		{
			_chart = chart;
		}

		#endregion

		#region Event handlers
		#endregion

		#region Protected methods

		/// <summary>
		/// Occurs when the content has been scrolled.
		/// </summary>
		/// <param name="se">A <see cref="ScrollEventArgs"/> that contains the scroll data.</param>
		protected override void OnScroll(ScrollEventArgs se)
		{
			base.OnScroll (se);

			// Inverted, consider cartesian coords
			Point currPos = _chart.ScrollPosition;
			// For example, dragging the bar to 120 sets the chart's Y scroll to -120.
			_chart.ScrollPosition = new Point(currPos.X, -se.NewValue);
		}

		#endregion

		#region Private methods
		#endregion

		#region Internal methods
		#endregion

		#region Public methods
		#endregion

		#region Public properties
		#endregion

		#region Variables

		private ChartControl _chart;

		#endregion
	}

	#endregion
}
