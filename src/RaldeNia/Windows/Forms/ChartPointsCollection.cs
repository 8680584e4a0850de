using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;

namespace RaldeNia.Windows.Forms
{
	#region Class ChartPointsCollection

	/// <summary>
	/// Defines properties and methods to managed a collection of named arrays,
	/// optionally bound to a <see cref="ChartControl"/>.
	/// </summary>
	[Serializable]
	public class ChartPointsCollection : CollectionBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new <see cref="ChartPointsCollection"/> instance.
		/// </summary>
		internal ChartPointsCollection()
		{
		}

		/// <summary>
		/// Initializes a new <see cref="ChartPointsCollection"/> instance.
		/// </summary>
		/// <param name="chart">The parent <see cref="ChartControl"/> instance.</param>
		internal ChartPointsCollection(ChartControl chart)
		{
			_chart = chart;
		}

		#endregion

		#region Event handlers
		#endregion

		#region Protected methods
		#endregion

		#region Private methods

		/// <summary>
		/// Items are removed before disposal, so OnRemoveComplete unbinds each one from the chart
		/// first. Working from the end avoids shifting the list.
		/// </summary>
		internal void Dispose()
		{
			while( Count > 0 )
			{
				ChartPoints cp = this[Count - 1];
				RemoveAt(Count - 1);
				cp.Dispose();
			}
		}

		private void BeginUpdate()
		{
			ChartControl chart = _chart;

			if( chart != null )
			{
				chart.BeginUpdate();
			}
		}

		private void EndUpdate()
		{
			ChartControl chart = _chart;

			if( chart != null )
			{
				chart.EndUpdate();
			}
		}

		#endregion

		#region Internal methods

		#region Overrides
		#endregion

		/// <summary>
		/// Builds new series point by point. Added points reach no chart because cp is not yet in a
		/// collection.
		/// </summary>
		internal void Copy(ChartPointsCollection charts)
		{
			Clear();

			foreach( ChartPoints cpSrc in charts )
			{
				ChartPoints cp = new ChartPoints();

				for( int i = 0, i2 = cpSrc.Count; i < i2; i++ )
				{
					cp.Add(cpSrc[i]);
				}

				// Copy settings
				cp.XCenterPos = cpSrc.XCenterPos;
				cp.XFactor = cpSrc.XFactor;
				cp.XPos = cpSrc.XPos;
				cp.YCenterPos = cpSrc.YCenterPos;
				cp.YFactor = cpSrc.YFactor;
				cp.YPos = cpSrc.YPos;
				cp.LineColor = cpSrc.LineColor;
				cp.LineStyle = cpSrc.LineStyle;
				cp.Visible = cpSrc.Visible;

				Add(cp);
			}
		}

		#endregion

		#region Public methods
		#region Overrides

		/// <summary>
		/// Occurs immediately after a new item has been inserted into this
		/// <see cref="ChartPointsCollection"/> collection.
		/// </summary>
		/// <param name="index">The insert position index.</param>
		/// <param name="chartPoints">A <see cref="ChartPoints"/> instance.</param>
		protected override void OnInsertComplete(int index, object chartPoints)
		{
			base.OnInsertComplete(index, chartPoints);
			ChartControl chart = _chart;
			((ChartPoints)chartPoints).SetChartControl(chart, this);

			if( chart != null )
			{
				chart.AdjustScrollSize((ChartPoints)chartPoints);
				chart.Repaint();
			}
		}

		/// <summary>
		/// Occurs immediately after an item has been removed from this
		/// <see cref="ChartPointsCollection"/> collection.
		/// </summary>
		/// <param name="index">The removal position index.</param>
		/// <param name="chartPoints">A <see cref="ChartPoints"/> instance.</param>
		protected override void OnRemoveComplete(int index, object chartPoints)
		{
			base.OnRemoveComplete(index, chartPoints);
			ChartControl chart = _chart;
			((ChartPoints)chartPoints).SetChartControl(null, null);

			if( chart != null )
			{
				chart.ResetScrollSize();
				chart.Repaint();
			}
		}

		/// <summary>
		/// Occurs immediately before all <see cref="ChartPoints"/> items are removed.
		/// </summary>
		protected override void OnClear()
		{
			// Items are unbound in OnClear while they are still enumerable. After the base clear
			// they are gone and OnRemoveComplete is not raised for them.
			foreach( ChartPoints item in this )
			{
				item.SetChartControl(null, null);
			}
			base.OnClear();
		}

		/// <summary>
		/// Occurs immediately after all <see cref="ChartPoints"/> items are removed.
		/// </summary>
		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			ChartControl chart = _chart;

			if( chart != null )
			{
				chart.ResetScrollSize();
				chart.Repaint();
			}
		}

		#endregion

		/// <summary>
		/// Adds the specified <see cref="ChartPoints"/> instance into the collection.
		/// </summary>
		/// <param name="chartPoints">A <see cref="ChartPoints"/> instance.</param>
		/// <returns>The index of the added instance.</returns>
		public int Add(ChartPoints chartPoints)
		{
			return List.Add(chartPoints);
		}

		/// <summary>
		/// Adds the specified <see cref="ChartPoints"/> collection into the collection.
		/// </summary>
		/// <param name="charts">A <see cref="ChartPoints"/> array.</param>
		public void AddRange(ChartPoints[] charts)
		{
			// List.Add raises the insert hooks for each item, so the chart adjusts scrolling and
			// repaints once per series.
			foreach( ChartPoints cp in charts )
			{
				List.Add(cp);
			}
		}

		/// <summary>
		/// Gets the index in this collection of the specified instance.
		/// </summary>
		/// <param name="chartPoints">A <see cref="ChartPoints"/> instance.</param>
		/// <returns></returns>
		public int IndexOf(ChartPoints chartPoints)
		{
			return List.IndexOf(chartPoints);
		}

		/// <summary>
		/// Removes the specified instance from the collection.
		/// </summary>
		/// <param name="chartPoints">A <see cref="ChartPoints"/> instance.</param>
		public void Remove(ChartPoints chartPoints)
		{
			List.Remove(chartPoints);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets the <see cref="ChartPoints"/> instance located at index.
		/// </summary>
		/// <param name="index">An integral Index.</param>
		/// <returns>A <see cref="ChartPoints"/>.</returns>
		[Browsable(false)]
		public ChartPoints this[int index]
		{
			get { return (ChartPoints)List[index]; }
		}

		/// <summary>
		/// Gets or sets the factor used for conversion of X points to screen magnitudes.
		/// </summary>
		/// <remarks>
		/// ScreenPoint = (Point - _xPos) * _xFactor
		/// </remarks>
		[Category("Data")]
		public float XFactor
		{
			get { return _xFactor; }
			set
			{
				// The collection stores its own factor. Series added later keep their own value
				// and are not updated.
				if( value > 0 && value != _xFactor )
				{
					_xFactor = value;

					// Updates are bracketed so that the repaint each series requests can be
					// batched by the chart.
					BeginUpdate();

					foreach( ChartPoints cp in this )
					{
						cp.XFactor = value;
					}

					EndUpdate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the factor used for conversion of Y points to screen magnitudes.
		/// </summary>
		/// <remarks>
		/// ScreenPoint = (Point - _yPos) * _yFactor
		/// </remarks>
		[Category("Data")]
		public float YFactor
		{
			get { return _yFactor; }
			set
			{
				if( value > 0 && value != _yFactor )
				{
					_yFactor = value;

					BeginUpdate();

					foreach( ChartPoints cp in this )
					{
						cp.YFactor = value;
					}

					EndUpdate();
				}
			}
		}

		#endregion

		#region Variables

		private ChartControl _chart;
		private float _xFactor;
		private float _yFactor;

		#endregion
	}

	#endregion
}
