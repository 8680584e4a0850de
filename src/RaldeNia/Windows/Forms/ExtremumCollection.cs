using System;
using System.Collections.Generic;
using System.Collections;

namespace RaldeNia.Windows.Forms
{
	#region Class Extremum

	/// <summary>
	/// Implements an extremum (peak or valley).
	/// </summary>
	public class Extremum : IComparable
	{
		/// <summary>
		/// Initializes a new <see cref="Extremum"/> class.
		/// </summary>
		/// <param name="index">An index in the <see cref="ChartPoints"/>.</param>
		/// <param name="isMaximum">True if this extremum is a peak, False if it is
		/// a negative valley.</param>
		public Extremum(int index, bool isMaximum)
		{
			_index = index;
			_isMaximum = isMaximum;
		}

		#region IComparable Members

		/// <summary>
		/// Compares two <see cref="Extremum"/> instances.
		/// </summary>
		/// <param name="extremum">An object containing an <see cref="Extremum"/> instance.</param>
		/// <returns>An int representing the comparison result.</returns>
		public int CompareTo(object extremum)
		{
			// The comparison casts the argument to Extremum, so comparing with another type
			// throws.
			double x = this._index;
			double y = ((Extremum)extremum).Index;
			return x < y ? -1 : x > y ? 1 : 0;
		}

		#endregion

		/// <summary>
		/// Gets a value indicating its index in an <see cref="ChartPoints"/> instance.
		/// </summary>
		public int Index
		{
			get { return _index; }
		}

		/// <summary>
		/// Gets a value indicating whether this extremum is a maximum or a minimum.
		/// </summary>
		public bool IsMaximum
		{
			get { return _isMaximum; }
		}

		// Internal
		private int _index;
		private bool _isMaximum;
	}

	#endregion

	#region Class ExtremumCollection

	/// <summary>
	/// Implements a collection of <see cref="Extremum"/> instances.
	/// </summary>
	public class ExtremumCollection : CollectionBase
	{
		/// <summary>
		/// Initializes a new <see cref="ExtremumCollection"/> class.
		/// </summary>
		/// <param name="chartPoints">The parent <see cref="ChartPoints"/> collection.</param>
		public ExtremumCollection(ChartPoints chartPoints)
		{
			_chartPoints = chartPoints;
		}

		/// <summary>
		/// Initializes a new <see cref="ExtremumCollection"/> class
		/// for searching for cyclical extremums.
		/// </summary>
		/// <param name="chartPoints">The parent <see cref="ChartPoints"/> collection.</param>
		/// <param name="cycleCount">The number of cycles to search for extremums.</param>
		/// <param name="trim">True to trim superfluous extremums from the first and last cycles generated,
		/// False to keep them.</param>
		/// <param name="analysisPoint">The point in the cycle that is relevant for extremum detection
		/// and that will be returned with the extremum's Index property.</param>
		/// <param name="tolerance">The point in a cycle that is considered to be safe for data
		/// processing.</param>
		/// <param name="peakFactor">A factor used for determining whether two successive peaks
		/// form a global peak due to signal noise.</param>
		public ExtremumCollection(ChartPoints chartPoints,
			int cycleCount, bool trim, float analysisPoint, float tolerance, float peakFactor)
		{
			_chartPoints = chartPoints;
			_cycleCount = cycleCount;
			_trim = trim;
			_analysisPoint = analysisPoint;
			_tolerance = tolerance;
			_peakFactor = peakFactor;
		}

		/// <summary>
		/// Initializes a new <see cref="ExtremumCollection"/> class for searching
		/// for mechanical devices damped oscillations.
		/// </summary>
		/// <param name="chartPoints">The parent <see cref="ChartPoints"/> collection.</param>
		/// <param name="resetValue">A Y value to calculate the reset (normalization) state.</param>
		/// <param name="cutoffValue">A Y value at which the reset condition should terminate.</param>
		public ExtremumCollection(ChartPoints chartPoints, float resetValue, float cutoffValue)
		{
			_chartPoints = chartPoints;
			_resetValue = resetValue;
			_cutoffValue = cutoffValue;
		}

		#region Event handlers
		#endregion

		#region Protected methods

		/// <summary>
		/// Occurs immediately after the <see cref="Extremum"/> instance has been inserted into
		/// the collection.
		/// </summary>
		/// <param name="index">The index for the insert position.</param>
		/// <param name="extremum">The <see cref="Extremum"/> instance inserted.</param>
		protected override void OnInsertComplete(int index, object extremum)
		{
			// The list is re-sorted after every insert. This keeps order by point index, which
			// FindExtremumIndex relies on for its early exit.
			base.OnInsertComplete (index, extremum);
			// Keep the collection sorted
			InnerList.Sort();
		}

		#endregion

		#region Private methods
		#endregion

		#region Internal methods
		#region Overrides
		#endregion
		#endregion

		#region Public methods
		#region Overrides
		#endregion

		/// <summary>
		/// Adds a new <see cref="Extremum"/> instance to the collection.
		/// </summary>
		/// <param name="extremum">An <see cref="Extremum"/> instance.</param>
		public void Add(Extremum extremum)
		{
			if( !_duplicatesAllowed )
			{
				// Duplicates are matched by point index only, so a maximum and a minimum at the
				// same index also collide.
				if( FindExtremumIndex(extremum.Index) >= 0 )
				{
					throw new ArgumentException("Duplicate peaks not allowed.");
				}
			}

			List.Add(extremum);
		}

		/// <summary>
		/// Gets the index of the next peak or valley for an input index.
		/// </summary>
		/// <param name="index">The index to start from.</param>
		/// <param name="isMaximum">True for peaks, False for valleys.</param>
		/// <returns>
		/// An integral number representing the index of the peak, or the unchanged
		/// index if no peak or valley is found.
		/// </returns>
		public int SnapIndexToPeak(int index, bool isMaximum)
		{
			int i = _chartPoints.FindRightPeak(index, isMaximum);

			if( i != index )
			{
				return i;
			}
			else
			{
				i = _chartPoints.FindLeftPeak(index, isMaximum);
				if( i != index )
				{
					return i;
				}
			}

			return index;
		}

		/// <summary>
		/// Returns the index for a peak or a valley.
		/// </summary>
		/// <param name="index">A ChartControl points index.</param>
		/// <returns>
		/// An integral number representing an index, or -1 if
		/// no peak was found.
		/// </returns>
		public int SnapIndexToExtremum(int index)
		{
			// Each snapped point index is mapped to its position in this collection. A peak that
			// is not stored gives -1.
			int pi = FindExtremumIndex(SnapIndexToPeak(index, true));
			int vi = FindExtremumIndex(SnapIndexToPeak(index, false));

			if( pi >= 0 && vi >= 0 )
			{
				int lx, ly;
				ly = _chartPoints[this[vi].Index].X;
				lx =_chartPoints[this[pi].Index].X;
				int m = _chartPoints[index].X;
				
				// The valley wins when both are the same distance in X.
				if( Math.Abs(lx - m) >= Math.Abs(ly - m) )
				{
					return vi;
				}
				else
				{
					return pi;
				}
			}
			else if( pi >= 0 || vi >= 0 )
			{
				return pi < 0 ? vi : pi;
			}
			return -1;
		}

		/// <summary>
		/// Returns the index for the nearest reset value.
		/// </summary>
		/// <returns>An integral number representing an index, or -1 if
		/// no peak was found.</returns>
		public int SnapIndexToResetValue(int index, float resetValue, float cutoffValue, bool isMaximum)
		{
			ChartPoints cp = _chartPoints;
			int Y = cp[index].Y;

			// The sign of Y picks which band is tested, so a negative Y is never treated as lying
			// between positive levels.
			if( (Y >= 0 && (Y >= resetValue || Y <= cutoffValue)) ||
				(Y < 0 && (Y <= -resetValue || Y >= -cutoffValue)) )
			{
				return -1;	// Must be between resetValue and cutoffValue
			}

			if( isMaximum )
			{
				while( cp[index].Y < resetValue )
				{
					if( (Y = cp[index].Y) > resetValue || Y < cutoffValue )
					{
						return -1;
					}

					index--;
					if( index < 0 )
					{
						break;
					}
				}
				return index;
			}
			else
			{
				while( cp[index].Y > -resetValue )
				{
					if( (Y = cp[index].Y) < -resetValue || Y > -cutoffValue )
					{
						return -1;
					}

					index--;
					if( index < 0 )
					{
						break;
					}
				}
				return index;
			}
		}

		/// <summary>
		/// Converts an index into a pair of reset and cutoff indexes.
		/// </summary>
		/// <param name="index">A ChartPoints points index.</param>
		/// <param name="resetValue">A Y value for setting the reset (normalization) state.</param>
		/// <param name="cutoffValue">A Y value for setting the cutoff (terminating) state.</param>
		/// <param name="i1">An index in the collection received by the resulting parameter,
		/// pointing to the first value in the collection that is currently subject to
		/// a reset state. The index is normalized by subtracting the Y and X position from
		/// the point.</param>
		/// <param name="i2">An index in the collection received by the resulting parameter,
		/// pointing to the first value in the collection that is currently subject to
		/// a cutoff state. The index is normalized by subtracting the Y and X position from
		/// the point.</param>
		public void SnapToDecayIndexes(int index,
			float resetValue, float cutoffValue, out int i1, out int i2)
		{
			i1 = -1;
			i2 = -1;

			// The peak side is tried first. The valley side is tried only if no reset point is
			// found for a maximum.
			int p = SnapIndexToResetValue(index, resetValue, cutoffValue, true);
			if( p >= 0 )
			{
				// FindResetCutoffValues rewrites the samples at i1 and i2. The results are
				// converted from point indexes to positions in this collection, giving -1 if those
				// points are not stored.
				_chartPoints.FindResetCutoffValues(p, resetValue, cutoffValue, true, out i1, out i2);
				i1 = FindExtremumIndex(i1);
				i2 = FindExtremumIndex(i2);
				return;
			}

			p = SnapIndexToResetValue(index, resetValue, cutoffValue, false);
			if( p >= 0 )
			{
				_chartPoints.FindResetCutoffValues(p, resetValue, cutoffValue, false, out i1, out i2);
				i1 = FindExtremumIndex(i1);
				i2 = FindExtremumIndex(i2);
			}
		}

		/// <summary>
		/// Gets the index of an ChartPoints instance.
		/// </summary>
		/// <param name="index">An integral index referencing an instance in the
		/// <see cref="ChartPoints"/> collection.</param>
		/// <returns>An integral index referencing an instance in
		/// an <see cref="ExtremumCollection"/> instance.</returns>
		public int FindExtremumIndex(int index)
		{
			// This depends on the sorted order kept by OnInsertComplete: the scan stops at the
			// first stored index larger than the one searched for.
			for( int i = 0; i < this.Count && this[i].Index <= index; i++ )
			{
				if( this[i].Index == index )
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Removes a specific item from this collection.
		/// </summary>
		/// <param name="extremum">An <see cref="Extremum"/> item in this collection.</param>
		public void Remove(Extremum extremum)
		{
			List.Remove(extremum);
		}

		/// <summary>
		/// Returns a string that represents this <see cref="ExtremumCollection"/> instance.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return String.Format("Peaks: {0}", this.Count);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Returns a <see cref="Extremum"/> instance at the specified index.
		/// </summary>
		public Extremum this[int index]
		{
			get { return (Extremum)List[index]; }
		}

		/// <summary>
		/// Gets the cycle count used for determining peaks.
		/// </summary>
		public int CycleCount
		{
			get { return _cycleCount; }
		}

		/// <summary>
		/// Gets the tolerance in a cycle considered to be safe for recognizing
		/// peaks.
		/// </summary>
		public float Tolerance
		{
			get { return _tolerance; }
		}

		/// <summary>
		/// Gets the value used for determining the reset (normalization) state.
		/// </summary>
		public float ResetValue
		{
			get { return _resetValue; }
		}

		/// <summary>
		/// Gets the value used for determining the cutoff (terminating) state.
		/// </summary>
		public float CutoffValue
		{
			get { return _cutoffValue; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether duplicate peaks are allowed.
		/// </summary>
		public bool DuplicatesAllowed
		{
			get { return _duplicatesAllowed; }
			set { _duplicatesAllowed = value; }
		}

		#endregion

		#region Variables

		private ChartPoints _chartPoints;
		private int _cycleCount;
		private bool _trim;
		private float _analysisPoint;
		private float _tolerance;
		private float _peakFactor;
		private float _resetValue;
		private float _cutoffValue;
		private bool _duplicatesAllowed;

		#endregion
	}

	#endregion
}
