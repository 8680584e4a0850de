using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace RaldeNia.Windows.Forms
{
	#region Class ChartPoints

	/// <summary>
	/// Defines properties and methods to manage an array of points, optionally
	/// bound to a <see cref="ChartControl"/>.
	/// </summary>
	[ToolboxItem(false), DesignTimeVisible(false)]
	[Serializable]
	public class ChartPoints : Component
	{
		#region Constructors

		/// <summary>
		/// Initializes a new <see cref="ChartPoints"/> instance.
		/// </summary>
		public ChartPoints()
		{
			// Points are stored in raw data units; XPos/YPos and the factors are applied only when
			// values are read out or converted to screen coordinates.
			_axes = new ReferencedAxisCollection();
			_points = new Point[capacity];
			_count = 0;
			_lineColor = Color.Green;
			_lineStyle = LineStyle.Solid;
			_xPos = 0;
			_yPos = 0;
			_xFactor = 1F;
			_yFactor = 1F;
			_xCenterPos = 0;
			_yCenterPos = 0;
			_visible = true;
			// The bounds start inverted so the first added point sets all four of them.
			InitBounds();
		}

		#endregion

		#region Event handlers
		#endregion

		#region Protected methods
		#endregion

		#region Private methods

		/// <summary>
		/// Bounds only grow here. Reset is the only place that shrinks them, by calling InitBounds
		/// again.
		/// </summary>
		private void AdjustBounds(Point pt)
		{
			if( pt.X < _xMin )
			{
				_xMin = pt.X;
			}
			if( pt.X > _xMax )
			{
				_xMax = pt.X;
			}
			if( pt.Y < _yMin )
			{
				_yMin = pt.Y;
			}
			if( pt.Y > _yMax )
			{
				_yMax = pt.Y;
			}
		}

		/// <summary>
		/// Does nothing while the series is not bound to a chart, so points can be loaded before
		/// the series is added to a collection.
		/// </summary>
		private void AdjustScrollSize()
		{
			ChartControl chart = _chart;

			if( chart != null )
			{
				chart.AdjustScrollSize(this);
			}
		}

		/// <summary>
		/// Looks forward from fromIndex for a strict local minimum and a strict local maximum, each
		/// one lower or higher than both of its neighbours. The search stops once X passes point +
		/// 2*margin from the start point. A candidate only counts if its X is at least point -
		/// 2*margin. Returns null when neither candidate qualifies.
		/// </summary>
		private Extremum FindExtremum(int fromIndex,
			float point, float margin, float peakFactor)
		{
			// Search for the global extremums in a certain area
			// around fromIndex point.
			Point p = _points[fromIndex];	// current extremum
			int min = p.Y;
			int max = p.Y;
			int mini = -1;
			int maxi = -1;

			// For example, with p.X = 100, point = 50 and margin = 5, candidates must lie between
			// X = 140 and X = 160.
			int globalMin = p.X + (int)(point - 2F * margin);
			int localMin = p.X + (int)(point + 2F * margin);

			for( int i = fromIndex + 1, i2 = _count - 1; i < i2; i++ )
			{
				Point h = _points[i - 1];
				Point p1 = _points[i];
				Point h1 = _points[i + 1];

				if( p1.X > localMin )
				{
					break;
				}

				// A strictly greater neighbour test means a flat top of two equal samples is never
				// taken as a maximum.
				if( p1.Y > max && p1.Y > h.Y && p1.Y > h1.Y )
				{
					max = p1.Y;
					maxi = i;
				}

				if( p1.Y < min && p1.Y < h.Y && p1.Y < h1.Y )
				{
					min = p1.Y;
					mini = i;
				}
			}

			// These are distances of the two candidates from the start value. They feed the ratio
			// tests below, so a candidate equal to p.Y gives a zero divisor.
			float minDist = Math.Abs(min - p.Y);
			float maxDist = Math.Abs(max - p.Y);

			if( mini >= 0 )
			{
				if( mini != fromIndex && _points[mini].X >= globalMin
					&& min < p.Y )
				{
					if( maxi >= 0)
					{
						// Decide if we have found a global extremum.
						if( (maxDist / minDist) <= peakFactor || maxi > mini )
						{
							return new Extremum(mini, false);
						}
					}
					else
					{
						return new Extremum(mini, false);
					}
				}
			}

			if( maxi >= 0 )
			{
				if( maxi != fromIndex && _points[maxi].X >= globalMin
					&& max > p.Y )
				{
					if( mini >= 0 )
					{
						// Decide if we have found a global extremum.
						if( (minDist / maxDist) <= peakFactor || mini > maxi )
						{
							return new Extremum(maxi, true);
						}
					}
					else
					{
						return new Extremum(maxi, true);
					}
				}
			}
		
			return null;
		}

		/// <summary>
		/// Returns the first index at or after fromIndex whose Y reaches +resetValue (isMaximum =
		/// true) or -resetValue (isMaximum = false), or -1 if none. The positive test runs first,
		/// so a point that meets both is treated as a maximum.
		/// </summary>
		private int FindStartPoint(
			int fromIndex, float resetValue, out bool isMaximum)
		{
			for(int i = fromIndex, i1 = _count; i < i1; i++)
			{
				Point p = _points[i];

				if( p.Y >= resetValue )
				{
					isMaximum = true;
					return i;
				}
				else if( p.Y <= -resetValue )
				{
					isMaximum = false;
					return i;
				}
			}
			isMaximum = false;
			return -1;
		}

		/// <summary>
		/// Replaces one sample with the point where the segment from index to index+1 crosses Y =
		/// cutoff. The nearer endpoint is overwritten, and index is moved to it. This changes the
		/// stored data in place, and the bounds are not recomputed.
		/// </summary>
		private void Interpolate(
			ref int index, int cutoff, bool fallingEdge)
		{
			Point p1 = _points[index];
			Point p2 = _points[index + 1];
			float param = 1F;
			int x = 0;
			int y = 0;

			if( fallingEdge )
			{
				// param is the fraction of the segment measured back from p2. For example, with
				// p1.Y = 100, p2.Y = 60 and cutoff = 80, param = 0.5, so p1 is kept at index and
				// overwritten.
				param = (cutoff - p2.Y) / (float)(p1.Y - p2.Y);
				x = p2.X - (int)Math.Round(param * (p2.X - p1.X), 0);
				y = p2.Y + (int)Math.Round(param * (p1.Y - p2.Y), 0);
				// A crossing closer to p2 is written onto p2 instead, which makes index point at
				// the sample that now sits on the crossing.
				if( param < 0.5F )
				{
					index++;
				}
				_points[index] = new Point(x, y);
			}
			else
			{
				param = (cutoff - p1.Y) / (float)(p2.Y - p1.Y);
				x = p1.X + (int)Math.Round(param * (p2.X - p1.X), 0);
				y = p1.Y + (int)Math.Round(param * (p2.Y - p1.Y), 0);
				if( param > 0.5F )
				{
					index++;
				}
				_points[index] = new Point(x, y);
			}
		}

		/// <summary>
		/// Inverted sentinels: while the series is empty, XMin and the other bound properties
		/// return these extremes, shifted by the position.
		/// </summary>
		private void InitBounds()
		{
			_xMin = Int32.MaxValue;
			_xMax = Int32.MinValue;
			_yMin = Int32.MaxValue;
			_yMax = Int32.MinValue;
		}

		private void Repaint()
		{
			ChartControl chart = _chart;

			if( chart != null )
			{
				chart.Repaint();
			}
		}

		private void ResetScrollParams()
		{
			ChartControl chart = _chart;

			if( chart != null )
			{
				chart.ResetScrollSize();
				chart.ResetScrollPosition();
			}
		}

		#endregion

		#region Internal methods
		#region Overrides
		#endregion

		internal ReferencedAxisCollection Axes
		{
			get { return _axes; }
		}

		/// <summary>
		/// Called by ChartPointsCollection when the series is inserted or removed. Both values are
		/// null while the series is unbound.
		/// </summary>
		internal void SetChartControl(ChartControl chart, ChartPointsCollection charts)
		{
			_chart = chart;
			_charts = charts;
		}

		/// <summary>
		/// Walks right while Y keeps rising (or falling, for a valley) and returns the last index
		/// of that run. Returns fromIndex when the next point already turns, and stops at Count -
		/// 1.
		/// </summary>
		internal int FindRightPeak(int fromIndex, bool isMaximum)
		{
			int i = fromIndex;

			for( ; i < Count - 1; i++ )
			{
				if( isMaximum )
				{
					if( _points[i + 1].Y > _points[i].Y )
					{
						continue;
					}
				}
				else
				{
					if( _points[i + 1].Y < _points[i].Y )
					{
						continue;
					}
				}
				break;
			}
			return i;
		}

		/// <summary>
		/// This is the mirror of FindRightPeak and walks left down to index 0.
		/// </summary>
		internal int FindLeftPeak(int fromIndex, bool isMaximum)
		{
			int i = fromIndex;

			for( ; i > 0; i-- )
			{
				if( isMaximum )
				{
					if( _points[i - 1].Y > _points[i].Y )
					{
						continue;
					}
				}
				else
				{
					if( _points[i - 1].Y < _points[i].Y )
					{
						continue;
					}
				}
				break;
			}
			return i;
		}

		#endregion

		#region Public methods
		#region Overrides
		#endregion

		/// <summary>
		/// Adds a new point to this instance.
		/// </summary>
		/// <param name="pt">A <see cref="Point"/> that represents the location.</param>
		public void Add(Point pt)
		{
			int i;

			// The post-increment reserves slot i before any growth, so _count already includes the
			// new point when AdjustScrollSize and DrawLine run.
			if( (i = _count++) >= _points.Length )
			{
				// The array grows by a fixed 512 slots, not by doubling. Appending far past the
				// initial capacity therefore copies the whole array every 512 points.
				Point[] tmp = new Point[_points.Length + 512];
				Array.Copy(_points, tmp, _points.Length);
				_points = tmp;
			}
			_points[i] = pt;
			AdjustBounds(pt);
			AdjustScrollSize();
			// Implement line drawing for performance reasons
			if( _chart != null && i > 0 )
			{
				_chart.DrawLine(this, i);
			}
		}

		/// <summary>
		/// Returns the weighted average (mean value) of all points in a range.
		/// </summary>
		/// <param name="fromValue">An X value representing the start of the range (inclusive).
		/// Use NaN for the first (default value).</param>
		/// <param name="toValue">An X value representing the end of the range (inclusive).
		/// Use NaN for the last (default value).</param>
		/// <returns>A floating point value between <see cref="_yMin"/> and
		/// <see cref="_yMax"/>, or NaN if no single point was found.</returns>
		public float CalculateWeightedAverage(float fromValue, float toValue)
		{
			if( _count > 0 )
			{
				float p1X, p2X;

				if( Single.IsNaN(fromValue) )
				{
					fromValue = _points[0].X;
				}
				if( Single.IsNaN(toValue) )
				{
					toValue = _points[_count - 1].X;
				}

				float fp = float.NaN;
				float lp = float.NaN;
				float sum = 0F;
				
				// Each sample's Y is weighted by the X gap to the next sample, so this is a
				// step-function integral divided by the covered width. A segment only counts if
				// both of its ends lie inside the range.
				for( int i = 0, i2 = _count - 1; i < i2; i++ )
				{
					p1X = _points[i].X;
					p2X = _points[i + 1].X;

					if( p1X >= fromValue && p2X <= toValue )
					{
						sum += _points[i].Y * (p2X - p1X);
						if( float.IsNaN(fp) )
						{
							fp = p1X;
						}
						lp = p2X;
					}
				}

				// If no segment fits, fp and lp stay NaN and the result is NaN. Equal X values at
				// fp and lp divide by zero.
				return sum / (lp - fp) - _yPos;
			}
			return float.NaN;
		}

		/// <summary>
		/// Returns the standard deviation for all points in a range.
		/// </summary>
		/// <param name="fromValue">An X value representing the start of the range (inclusive).
		/// Use NaN for the first (default value).</param>
		/// <param name="toValue">An X value representing the end of the range (inclusive).
		/// Use NaN for the last (default value).</param>
		/// <param name="average">A variable to receive the average value of the range. Can be NaN
		/// if no point was found.</param>
		/// <returns>A floating point value representing the higher peak between <see cref="_yMin"/>
		/// and <see cref="_yMax"/>, or NaN if no single point was found.</returns>
		public float CalculateDeviation(float fromValue, float toValue, out float average)
		{
			average = float.NaN;

			if( _count > 0 )
			{
				if( Single.IsNaN(fromValue) )
				{
					fromValue = _points[0].X;
				}
				if( Single.IsNaN(toValue) )
				{
					toValue = _points[_count - 1].X;
				}

				float sum = 0F;
				int numPoints = 0;

				// This is a two-pass computation: first the mean, then the sum of squared
				// differences from that mean.
				for( int i = 0, i2 = _count; i < i2; i++ )
				{
					int x = _points[i].X;

					if( x >= fromValue && x <= toValue )
					{
						sum += _points[i].Y;
						numPoints++;
					}
				}
				
				if( numPoints > 0 )
				{
					average = sum / numPoints;
					sum = 0F;

					for( int i = 0, i2 = _count; i < i2; i++ )
					{
						int x = _points[i].X;

						if( x >= fromValue && x <= toValue )
						{
							float d = _points[i].Y - average;
							sum += d * d;
						}
					}
					average -= _yPos;
					// The divisor numPoints - 1 gives the sample deviation. With exactly one point
					// in range it becomes 0/0, which is NaN.
					return (float)Math.Sqrt(sum / (numPoints - 1));
				}
			}
			return float.NaN;
		}

		/// <summary>
		/// Finds the minimum peak between two coordinates.
		/// </summary>
		/// <param name="fromValue">An X value representing the start of the range (inclusive).
		/// Use NaN for the first (default value).</param>
		/// <param name="toValue">An X value representing the end of the range (inclusive).
		/// Use NaN for the last (default value).</param>
		/// <returns>A floating point value between <see cref="_yMin"/> and
		/// <see cref="_yMax"/>, or NaN if no single point was found.</returns>
		public float FindGlobalMinimum(float fromValue, float toValue)
		{
			if( _count > 0 )
			{
				int min = Int32.MaxValue;

				if( Single.IsNaN(fromValue) )
				{
					fromValue = _points[0].X;
				}
				if( Single.IsNaN(toValue) )
				{
					toValue = _points[_count - 1].X;
				}

				for( int i = 0, i2 = _count; i < i2; i++ )
				{
					int x = _points[i].X;

					if( x >= fromValue && x <= toValue )
					{
						if( _points[i].Y < min )
						{
							min = _points[i].Y;
						}
					}
				}

				// If no X falls inside the range, the Int32.MaxValue sentinel is returned, shifted
				// by _yPos, and NaN is not returned.
				return min - _yPos;
			}
			return float.NaN;
		}

		/// <summary>
		/// Finds the maximum peak between two coordinates.
		/// </summary>
		/// <param name="fromValue">An X value representing the start of the range (inclusive).
		/// Use NaN for the first (default value).</param>
		/// <param name="toValue">An X value representing the end of the range (inclusive).
		/// Use NaN for the last (default value).</param>
		/// <returns>A floating point value representing the higher peak between <see cref="_yMin"/>
		/// and <see cref="_yMax"/>, or NaN if no single point was found.</returns>
		public float FindGlobalMaximum(float fromValue, float toValue)
		{
			if( _count > 0 )
			{
				int max = Int32.MinValue;

				if( Single.IsNaN(fromValue) )
				{
					fromValue = _points[0].X;
				}
				if( Single.IsNaN(toValue) )
				{
					toValue = _points[_count - 1].X;
				}

				for( int i = 0, i2 = _count; i < i2; i++ )
				{
					int x = _points[i].X;

					if( x >= fromValue && x <= toValue )
					{
						if( _points[i].Y > max )
						{
							max = _points[i].Y;
						}
					}
				}

				// If no X falls inside the range, the Int32.MinValue sentinel is returned, shifted
				// by _yPos.
				return max - _yPos;
			}
			return float.NaN;
		}

		/// <summary>
		/// Finds the absolute minimum peak between two coordinates.
		/// </summary>
		/// <param name="fromValue">An X value representing the start of the range (inclusive).
		/// Use NaN for the first (default value).</param>
		/// <param name="toValue">An X value representing the end of the range (inclusive).
		/// Use NaN for the last (default value).</param>
		/// <param name="limit">A lower limit for the peak's Y value. Peaks lower than this value
		/// are skipped.</param>
		/// <param name="offs">A variable to receive the X offset for the found peak.</param>
		/// <returns>A floating point value between <see cref="_yMin"/> and
		/// <see cref="_yMax"/>, or NaN if no single point was found.</returns>
		public float FindAbsoluteMinimum(float fromValue, float toValue, float limit, out int offs)
		{
			offs = 0;

			if( _count > 0 )
			{
				int min = Int32.MaxValue;
				int index = -1;

				if( Single.IsNaN(fromValue) )
				{
					fromValue = _points[0].X;
				}
				if( Single.IsNaN(toValue) )
				{
					toValue = _points[_count - 1].X;
				}

				// Magnitudes are compared with Math.Abs, but the signed Y of the winning point is
				// returned. limit is exclusive.
				for( int i = 0, i2 = _count; i < i2; i++ )
				{
					int x = _points[i].X;

					if( x >= fromValue && x <= toValue )
					{
						int abs = Math.Abs(_points[i].Y);
					
						if( abs < min && abs > limit )
						{
							offs = x;
							min = abs;
							index = i;
						}
					}
				}

				if( index >= 0 )
				{
					// offs holds the raw X of the chosen point and is not shifted by _xPos.
					return _points[index].Y - _yPos;
				}
				else
				{
					return float.NaN;
				}
			}
			return float.NaN;
		}

		/// <summary>
		/// Finds the absolute maximum peak between two coordinates.
		/// </summary>
		/// <param name="fromValue">An X value representing the start of the range (inclusive).
		/// Use NaN for the first (default value).</param>
		/// <param name="toValue">An X value representing the end of the range (inclusive).
		/// Use NaN for the last (default value).</param>
		/// <param name="limit">An upper limit for the peak's Y value. Peaks higher than this value
		/// are skipped.</param>
		/// <param name="offs">A variable to receive the X offset for the found peak.</param>
		/// <returns>A floating point value representing the higher peak between <see cref="_yMin"/>
		/// and <see cref="_yMax"/>, or NaN if no single point was found.</returns>
		public float FindAbsoluteMaximum(float fromValue, float toValue, float limit, out int offs)
		{
			offs = 0;

			if( _count > 0 )
			{
				int max = Int32.MinValue;
				int index = -1;

				if( Single.IsNaN(fromValue) )
				{
					fromValue = _points[0].X;
				}
				if( Single.IsNaN(toValue) )
				{
					toValue = _points[_count - 1].X;
				}

				for( int i = 0, i2 = _count; i < i2; i++ )
				{
					int x = _points[i].X;

					if( x >= fromValue && x <= toValue )
					{
						int abs = Math.Abs(_points[i].Y);
					
						// limit is an exclusive upper bound on |Y|. The first point reaching the
						// largest magnitude wins ties.
						if( abs > max && abs < limit )
						{
							offs = x;
							max = abs;
							index = i;
						}
					}
				}

				if( index >= 0 )
				{
					return _points[index].Y - _yPos;
				}
				else
				{
					return float.NaN;
				}
			}
			return float.NaN;
		}

		/// <summary>
		/// Finds the local extremas following a cyclical pattern.
		/// </summary>
		/// <param name="fromValue">An X value representing the start of the range (inclusive).
		/// Use NaN for the first (default value).</param>
		/// <param name="toValue">An X value representing the end of the range (inclusive).
		/// Use NaN for the last (default value).</param>
		/// <param name="cycleCount">The number of cycles to search for extremums.</param>
		/// <param name="peakPoint">The point in the cycle that is relevant for extremum detection.
		/// See remarks for more information.</param>
		/// <param name="tolerance">The point in a cycle that is considered to be safe for data
		/// processing. See remarks for more information.</param>
		/// <param name="peakFactor">A factor used for determining whether two successive peaks
		/// form a global peak due to signal noise. See remarks for more information.</param>
		/// <returns>A <see cref="ExtremumCollection"/> containing the identified extremums.</returns>
		/// <remarks>
		/// This method provides a solution to the detection of global extremums formed by
		/// unstable data. Below is an explanation for the parameters:
		/// <list type="definition">
		/// <term>Cycle</term>
		/// <description>The portion of <see cref="_points"/> between two local extremums.</description>
		/// </list>
		/// <list type="definition">
		/// <term>peakPoint</term>
		/// <description>The percentage of the cycle that is relevant for measurement purposes. For example,
		/// a value of 0.25 would result in calculations that are taken at exactly 25% of a cycle's time.
		/// This parameter must be comprised between 0.0F and 1.0F.</description>
		/// </list>
		/// <list type="definition">
		/// <term>tolerance</term>
		/// <description>The amount of time left and right of the analysis point that is also relevant
		/// for measurement purposes. This parameter is particulary useful when data is very unstable.
		/// This parameter must be comprised between 0.0F and 1.0F.</description>
		/// </list>
		/// <list type="definition">
		/// <term>peakFactor</term>
		/// <description>This parameter is used for decreasing the number of potentially erroneous peaks
		/// that are placed in-between a peak and a valley in unstable signals.
		/// For example, in a group of 3 extremums, a local mininum is detected between a global maximum
		/// and a local maximum. Although the local mininum might exist, an eventual local maximum in
		/// proximity of the global maximum might deceive the algorithm and make it recognize it as the
		/// global peak, instead of the local mininum. The <b>peakFactor</b> defines the relative area
		/// in which to search for extremums and a ratio that defines the condition for declaring a peak
		/// as "global" or "local".
		/// In the example given earlier, a peak factor of 2.0 would mean to search the extremums in an
		/// area twice the size of the cycle tolerance, and then calculate the distance between the found
		/// local peaks and the local mininum. If the distance between the local maximum and the local
		/// mininum is 2 times larger than the distance between the global maximum and the local minimum,
		/// the algorithm will consider the local maximum, otherwise it will progress in the search for
		/// another global extremum.
		/// The peak factor ranges between 1.0F and 10.0F.</description>
		/// </list>
		/// </remarks>
		public ExtremumCollection FindLocalExtrema(float fromValue, float toValue, int cycleCount,
			float peakPoint, float tolerance, float peakFactor)
		{
			// Unlike the other range methods, this one reads _points[0] before checking _count, so
			// the series must not be empty.
			if( cycleCount <= 0 )
			{
				throw new ArgumentException("Invalid parameter", "cycleCount");
			}
			if( tolerance < 0.0F || tolerance > 1.0F )
			{
				throw new ArgumentException("Invalid parameter", "tolerance");
			}
			if( peakPoint - tolerance < 0.0F || peakPoint + tolerance > 1.0F )
			{
				throw new ArgumentException("Invalid parameter", "peakLocFactor");
			}

			if( Single.IsNaN(fromValue) )
			{
				fromValue = _points[0].X;
			}
			if( Single.IsNaN(toValue) )
			{
				toValue = _points[_count - 1].X;
			}
			float totalWidth = toValue - fromValue;

			if( totalWidth > 0 )
			{
				ExtremumCollection extrema =
					new ExtremumCollection(this, cycleCount, true,
						peakPoint, tolerance, peakFactor);

				// Widths for one cycle. For example, totalWidth = 1000, cycleCount = 4 and
				// peakPoint = 0.2 give anlPoint = 50, nonAnlPoint = 200 and toler = 5 (with
				// tolerance 0.02).
				float anlPoint = peakPoint * totalWidth / cycleCount;
				float nonAnlPoint = (1.0F - peakPoint) * totalWidth / cycleCount;
				float toler = tolerance * totalWidth / cycleCount;

				int last = _count;
				// Skip unneeded points
				int i = 0;
				// The index check comes after the array read, so the scan relies on some point
				// reaching fromValue before the end.
				while( _points[i].X < fromValue && i < last )
				{
					i++;
				}

				int prev = 0;
				// point starts at nonAnlPoint so that the first toggle in the loop condition
				// switches it to anlPoint.
				float point = nonAnlPoint;
				// After the first cycle, the analysis point will shift one cycle.
				// For example, if the analysis point is at 20% of a cycle, the
				// first cycle will be measured at 20%, all subsequent cycles
				// will be measured at 100% - 20% = 80%.
				bool prevIsMax = false;
				bool atFirst = true;
				if( i < last )
				{
					// Change the analysis point, then for each expected extremum...
					while( totalWidth > (point = (point == nonAnlPoint ? anlPoint : nonAnlPoint)) )
					{
						prev = _points[i].X;	// keep track of the last point's location

						// ...find the closest extremum.
						Extremum extremum = FindExtremum(i, point, toler, atFirst ? peakFactor : 0.0F);
						if( extremum == null )
						{
							return null;
						}

						// Examine whether the peaks are found in the correct order.
						if( !atFirst )
						{
							// Extrema must alternate between maximum and minimum. Two of the same
							// kind abort the whole search with null.
							if( prevIsMax == extremum.IsMaximum )
							{
								return null;
							}
						}

						prevIsMax = extremum.IsMaximum;
						i = extremum.Index;
						// Extrema past toValue are still followed to keep the alternation, but
						// they are not collected.
						if( _points[i].X <= toValue )
						{
							extrema.Add(extremum);
						}

						// The remaining width shrinks by the X actually advanced, so the loop ends
						// when no further step fits.
						totalWidth -= _points[i].X - prev;

						atFirst = false;
					}
					return extrema;
				}
			}
			return null;
		}

		/// <summary>
		/// Finds the index of the first item between two reset values, indicating a full
		/// falling edge of the Y value of the curve.
		/// </summary>
		/// <param name="fromIndex">The index in the collection from where to start the search.</param>
		/// <param name="resetValue">A Y value for setting the reset (normalization) state.</param>
		/// <param name="cutoffValue">A Y value for setting the cutoff (terminating) state.</param>
		/// <param name="isMaximum">True if the falling edge starts from a maximum, False if it
		/// starts from a negative valley.</param>
		/// <param name="i1">An index in the collection received by the resulting parameter,
		/// pointing to the first value in the collection that is currently subject to
		/// a reset state. The index is normalized by subtracting the Y and X position from
		/// the point.</param>
		/// <param name="i2">An index in the collection received by the resulting parameter,
		/// pointing to the first value in the collection that is currently subject to
		/// a cutoff state. The index is normalized by subtracting the Y and X position from
		/// the point.</param>
		/// <returns>An int representing the end of the cutoff state</returns>
		public int FindResetCutoffValues(int fromIndex, float resetValue,
			float cutoffValue, bool isMaximum, out int i1, out int i2)
		{
			// Scans from fromIndex for a run at or beyond the reset level followed by the first
			// point past the cutoff level. For a valley both levels are negated. i1 becomes the
			// last reset sample and i2 the sample before the cutoff crossing. Both are then moved
			// onto interpolated crossings. Returns the index of the first point past cutoff, or
			// -1.
			i1 = -1;
			i2 = -1;
			bool haveReset = false;

			for( int i = fromIndex, i2cnt = _count; i < i2cnt; i++ )
			{
				Point p = _points[i];

				if( isMaximum )
				{
					if( haveReset && p.Y <= cutoffValue )
					{
						// Both Interpolate calls write into _points. Later searches see the
						// crossing points, not the original samples.
						i2 = i - 1;
						Interpolate(ref i1, (int)Math.Round(resetValue, 0), true);
						Interpolate(ref i2, (int)Math.Round(cutoffValue, 0), true);
						return i;
					}
					else if( p.Y >= resetValue )
					{
						i1 = i;
						haveReset = true;
					}
				}
				else
				{
					if( haveReset && p.Y >= -cutoffValue )
					{
						i2 = i - 1;
						Interpolate(ref i1, -(int)Math.Round(resetValue, 0), false);
						Interpolate(ref i2, -(int)Math.Round(cutoffValue, 0), false);
						return i;
					}
					else if( p.Y <= -resetValue )
					{
						i1 = i;
						haveReset = true;
					}
				}
			}

			return -1;
		}

		/// <summary>
		/// Finds the peaks of all damped oscillations between two values.
		/// </summary>
		/// <remarks>
		/// See <a href="http://en.wikipedia.org/wiki/Harmonic_oscillator">Harmonic Oscillator article on Wikipedia</a>
		/// for a nice explanation of what a damped oscillation means.
		/// </remarks>
		/// <param name="fromValue">An X value representing the start of the range (inclusive).
		/// Use NaN for the first (default value).</param>
		/// <param name="toValue">An X value representing the end of the range (inclusive).
		/// Use NaN for the last (default value).</param>
		/// <param name="resetValue">A value to determine the minimum amplitude a signal should
		/// have to be recognized as falling edge value. A consecutive decay curve should
		/// fall below this value.</param>
		/// <param name="cutoffValue">The end of the decay curve. This value must be lesser
		/// than <paramref name="resetValue"/>.</param>
		public ExtremumCollection FindDecayPoints(float fromValue, float toValue, float resetValue, float cutoffValue)
		{
			// Both thresholds are magnitudes. Valleys are matched against their negated values.
			if( resetValue < 0 )
			{
				throw new ArgumentException("Invalid parameter", "resetValue");
			}
			if( cutoffValue < 0 )
			{
				throw new ArgumentException("Invalid parameter", "cutoffValue");
			}
			if( resetValue <= cutoffValue )
			{
				throw new ArgumentException("Invalid parameter", "resetValue");
			}

			ExtremumCollection extrema = null;

			if( Single.IsNaN(fromValue) )
			{
				fromValue = _points[0].X;
			}
			if( Single.IsNaN(toValue) )
			{
				toValue = _points[_count - 1].X;
			}

			int count = _count;

			// Skip unneeded points
			int i = 0;

			// The index check comes after the array read, so a fromValue beyond the last X is not
			// guarded here.
			while( _points[i].X < fromValue && i < count )
			{
				i++;
			}

			bool isMaximum = false;

			// Push all different extremums into the extrema array.
			while( i < count )
			{
				// Find any extremum...

				// Get the next threshold with the given tolerance
				if( (i = FindStartPoint(i, resetValue, out isMaximum)) < 0 )
				{
					break;
				}

				int i1 = -1;
				int i2 = -1;

				// Each pass resumes at the first point past the previous cutoff, so decay edges
				// never overlap.
				if( (i = FindResetCutoffValues(i, resetValue, cutoffValue, isMaximum, out i1, out i2)) < 0 )
				{
					break;
				}

				// Detect picks outside range and ignore them
				if( i1 >= 0 && i2 >= 0 )
				{
					// Processing stops at the first edge that ends past toValue, not just skipping
					// that edge.
					if( _points[i1].X > toValue || _points[i2].X > toValue )
					{
						break;
					}

					if( extrema == null )
					{
						// The collection is created lazily, so the result is null when no complete
						// edge is found.
						extrema = new ExtremumCollection(this, resetValue, cutoffValue);
					}
					extrema.Add(new Extremum(i1, isMaximum));
					extrema.Add(new Extremum(i2, isMaximum));
				}
			}
			return extrema;
		}

		/// <summary>
		/// Returns the index of a point on screen.
		/// </summary>
		/// <param name="pt">Location of a point relative to the client rectangle.</param>
		/// <param name="direction">Horizontal, vertical or both</param>
		/// <param name="pixelTolerance">Maximum pixel tolerance.</param>
		/// <returns>The index number, or -1 if not found.</returns>
		public int IndexFromPoint(Point pt, SearchDirection direction, int pixelTolerance)
		{
			ChartControl chart = _chart;
			Rectangle cdRect = chart.ChartDisplayRect;
			// Converts the client point into the same data-relative space that ScreenPoint
			// returns. Y is mirrored because chart Y grows upward. This requires a bound chart.
			int xScroll = cdRect.Left + chart.ScrollPosition.X;
			int yScroll = cdRect.Top + chart.ScrollPosition.Y;
			int xc = _xCenterPos;
			int yc = _yCenterPos;
			int px = xc - xScroll + pt.X;
			int py = yc + yScroll - pt.Y;
			int idx = -1;
			double val = Double.MaxValue;
			double dist = default(double);

			for( int i = 0, i2 = _count; i < i2; i++ )
			{
				Point spt = ScreenPoint(i);

				switch( direction )
				{
				case SearchDirection.Horizontal:
					dist = Math.Abs(spt.X - px);
					break;
				case SearchDirection.Vertical:
					dist = Math.Abs(spt.Y - py);
					break;
				case SearchDirection.Both:
					// Integer products are used here, so very large pixel distances can overflow
					// int before the square root.
					dist = Math.Sqrt((spt.X - px) * (spt.X - px) + (spt.Y - py) * (spt.Y - py));
					break;
				}

				if( dist < val )
				{
					// A negative pixelTolerance disables the limit. Ties keep the lower index.
					if( pixelTolerance < 0 || (pixelTolerance >= 0 && dist <= pixelTolerance) )
					{
						val = dist;
						idx = i;
					}
				}
			}

			return idx;
		}

		/// <summary>
		/// Convert internal floating point data to an on-screen floating point.
		/// </summary>
		/// <param name="index">Index of this point.</param>
		/// <returns>A floating point representing the converted coordinates.</returns>
		public PointF ScreenPointF(int index)
		{
			Point src = _points[index];
			// Factor applies to position
			return new PointF((_xFactor * (src.X - _xPos)),
				(_yFactor * (src.Y - _yPos)));
		}

		/// <summary>
		/// Convert internal floating point data to an on-screen integral point.
		/// </summary>
		/// <param name="index">Index of this point.</param>
		/// <returns>An integral point representing the converted coordinates.</returns>
		public Point ScreenPoint(int index)
		{
			PointF fpt = ScreenPointF(index);
			// The cast truncates toward zero, so negative coordinates round the other way compared
			// with positive ones.
			return new Point((int)fpt.X, (int)fpt.Y);
		}

		/// <summary>
		/// Clears all data and resets the newly obtained virgin properties.
		/// </summary>
		public void Reset()
		{
			// This only rewinds the count. The array keeps its grown size and old contents, and
			// bounds and scrolling reset only when points existed.
			if( _count != 0 )
			{
				_count = 0;
				InitBounds();
				ResetScrollParams();
			}
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets a <see cref="ChartPointsCollection"/> that containts this item.
		/// </summary>
		[Browsable(false)]
		public ChartPointsCollection Charts
		{
			get { return _charts; }
		}

		/// <summary>
		/// Gets the minimum X bound of this instance.
		/// </summary>
		[Browsable(false)]
		public int XMin
		{
			get { return _xMin - _xPos; }
		}

		/// <summary>
		/// Gets the maximum X bound of this instance.
		/// </summary>
		[Browsable(false)]
		public int XMax
		{
			get { return _xMax - _xPos; }
		}

		/// <summary>
		/// Gets the minimum Y bound of this instance.
		/// </summary>
		[Browsable(false)]
		public int YMin
		{
			get { return _yMin - _yPos; }
		}

		/// <summary>
		/// Gets the maximum Y bound of this instance.
		/// </summary>
		[Browsable(false)]
		public int YMax
		{
			get { return _yMax - _yPos; }
		}

		/// <summary>
		/// Gets the minimum X bound of this instance.
		/// </summary>
		[Browsable(false)]
		public float ScreenXMin
		{
			get { return (_xMin - _xPos) * _xFactor; }
		}

		/// <summary>
		/// Gets the maximum X bound of this instance.
		/// </summary>
		[Browsable(false)]
		public float ScreenXMax
		{
			get { return (_xMax - _xPos) * _xFactor; }
		}

		/// <summary>
		/// Gets the minimum Y bound of this instance.
		/// </summary>
		[Browsable(false)]
		public float ScreenYMin
		{
			get { return (_yMin - _yPos) * _yFactor; }
		}

		/// <summary>
		/// Gets the maximum Y bound of this instance.
		/// </summary>
		[Browsable(false)]
		public float ScreenYMax
		{
			get { return (_yMax - _yPos) * _yFactor; }
		}

		/// <summary>
		/// Gets the number of points stored in this instance.
		/// </summary>
		[Browsable(false)]
		public int Count
		{
			get { return _count; }
		}

		/// <summary>
		/// Gets or sets the color used for drawing lines through all points of this
		/// <see cref="ChartPoints"/> instance.
		/// </summary>
		[Category("Appearance")]
		public Color LineColor
		{
			get { return _lineColor; }
			set { _lineColor = value; Repaint(); }
		}

		/// <summary>
		/// Gets or sets the style for line drawing.
		/// </summary>
		[Category("Appearance")]
		public LineStyle LineStyle
		{
			get { return _lineStyle; }
			set { if( _lineStyle != value ) { _lineStyle = value; Repaint(); } }
		}

		/// <summary>
		/// Gets or sets the factor used for conversion of X points to screen magnitudes.
		/// </summary>
		/// <remarks>
		/// ScreenPoint = (Point - _xPos) * _xFactor
		/// </remarks>
		[Category("Data")]
		[DefaultValue(1F)]
		public float XFactor
		{
			get { return _xFactor; }
			set
			{
				// Zero and negative factors are silently ignored. Setting an equal value skips the
				// scroll reset and repaint.
				if( value > 0 && value != _xFactor )
				{
					_xFactor = value;
					ResetScrollParams();
					Repaint();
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
		[DefaultValue(1F)]
		public float YFactor
		{
			get { return _yFactor; }
			set
			{
				if( value > 0 && value != _yFactor )
				{
					_yFactor = value;
					ResetScrollParams();
					Repaint();
				}
			}
		}

		/// <summary>
		/// Gets or sets the horizontal position for the cached points.
		/// </summary>
		/// <remarks>This property is useful when reloading cached
		/// data that is not stored with the actual charting window
		/// position.</remarks>
		[Category("Data"), DefaultValue(0)]
		public int XPos
		{
			get { return _xPos; }
			// Unlike the factor setters, this resets scrolling and repaints even when the value
			// does not change.
			set { _xPos = value; ResetScrollParams(); Repaint(); }
		}

		/// <summary>
		/// Gets or sets the vertical position for the cached points.
		/// </summary>
		/// <remarks>This property is useful when reloading cached
		/// data that is not stored with the actual charting window
		/// position.</remarks>
		[Category("Data"), DefaultValue(0)]
		public int YPos
		{
			get { return _yPos; }
			set { _yPos = value; ResetScrollParams(); Repaint(); }
		}

		/// <summary>
		/// Gets or sets the horizontal center position in screen points.
		/// </summary>
		[Category("Data"), DefaultValue(0)]
		public int XCenterPos
		{
			get { return _xCenterPos; }
			set
			{
				if( _xCenterPos != value )
				{
					_xCenterPos = value;
					ResetScrollParams();
					Repaint();
				}
			}
		}

		/// <summary>
		/// Gets or sets the vertical center position in screen points.
		/// </summary>
		[Category("Data"), DefaultValue(0)]
		public int YCenterPos
		{
			get { return _yCenterPos; }
			set
			{
				if( _yCenterPos != value )
				{
					_yCenterPos = value;
					ResetScrollParams();
					Repaint();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the trace visibility.
		/// </summary>
		[DefaultValue(true)]
		public bool Visible
		{
			get { return _visible; }
			set { if( _visible != value ) { _visible = value; Repaint(); } }
		}

		/// <summary>
		/// Gets the point located at index.
		/// </summary>
		/// <param name="index">An integral Index.</param>
		/// <returns>A <see cref="Point"/>.</returns>
		public Point this[int index]
		{
			get { return _points[index]; }
		}

		#endregion

		#region Variables

		/// <summary>
		/// The initial number of points allocated.
		/// </summary>
		public const int capacity = 49152;

		private ChartControl _chart;
		private ChartPointsCollection _charts;
		private ReferencedAxisCollection _axes;

		private Point[] _points;
		private int _count;
		private Color _lineColor;
		private LineStyle _lineStyle;
		private int _xMin;
		private int _xMax;
		private int _yMin;
		private int _yMax;
		private int _xPos;
		private int _yPos;
		private float _xFactor;
		private float _yFactor;
		private int _xCenterPos;
		private int _yCenterPos;
		private bool _visible;

		#endregion

		#region ReferencedAxisCollection class

		/// <summary>
		/// Provides a collection for storing axes that use this instance as range base.
		/// </summary>
		public class ReferencedAxisCollection : CollectionBase
		{
			/// <summary>
			/// Adds the specified <see cref="Axis"/> in the collection.
			/// </summary>
			/// <param name="axis">An <see cref="Axis"/> instance.</param>
			/// <returns></returns>
			public int Add(Axis axis)
			{
				return List.Add(axis);
			}

			/// <summary>
			/// Removes the specified <see cref="Axis"/> from the collection.
			/// </summary>
			/// <param name="axis">An <see cref="Axis"/> instance.</param>
			public void Remove(Axis axis)
			{
				List.Remove(axis);
			}
		}

		#endregion
	}

	#endregion
}
