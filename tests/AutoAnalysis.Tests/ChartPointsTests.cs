/*
 * Checks the series analysis of ChartPoints: alternating local extrema on a sampled cosine,
 * decay-point crossings written back into the samples, a deviation unaffected by YPos, and how
 * ExtremumCollection orders and refuses entries.
 */
using System;
using System.Drawing;
using RaldeNia.Windows.Forms;
using Xunit;

namespace AutoAnalysis.Tests
{
	public class ChartPointsTests
	{
		private static ChartPoints Series(params Point[] points)
		{
			var series = new ChartPoints();
			foreach (Point point in points)
			{
				series.Add(point);
			}
			return series;
		}

		[Fact]
		public void LocalExtremaAlternateOnceEveryHalfCycle()
		{
			// Four cycles of a cosine over X 0..1000 starting in a valley: peaks at 125, 375...
			var points = new Point[201];
			for (int i = 0; i < points.Length; i++)
			{
				int x = i * 5;
				// With period 250 the valleys inside the range sit at 250, 500 and 750; the
				// valleys at X 0 and 1000 are end points and are not reported, so 7 extrema
				// remain, a peak first.
				points[i] = new Point(x, (int)Math.Round(-1000 * Math.Cos(2 * Math.PI * x / 250)));
			}
			ChartPoints series = Series(points);

			ExtremumCollection extrema = series.FindLocalExtrema(float.NaN, float.NaN, 4, 0.5F, 0.1F, 2F);

			Assert.Equal(7, extrema.Count);
			for (int i = 0; i < extrema.Count; i++)
			{
				Assert.Equal(125 * (i + 1), series[extrema[i].Index].X);
				Assert.Equal(i % 2 == 0, extrema[i].IsMaximum);
			}
			// A zero in the third argument, or 0.95 instead of 0.5 in the fourth, is refused.
			Assert.Throws<ArgumentException>(() => series.FindLocalExtrema(float.NaN, float.NaN, 0, 0.5F, 0.1F, 2F));
			Assert.Throws<ArgumentException>(() => series.FindLocalExtrema(float.NaN, float.NaN, 4, 0.95F, 0.1F, 2F));
		}

		[Fact]
		public void DecayPointsPairResetAndCutoffCrossingsOfBothSigns()
		{
			int[] ys = { 1000, 900, 700, 500, 300, 100, 0, 0, -1000, -900, -700, -500, -300, -100, 0 };
			var points = new Point[ys.Length];
			for (int i = 0; i < ys.Length; i++)
			{
				points[i] = new Point(i * 10, ys[i]);
			}
			ChartPoints series = Series(points);

			// Level 800 is crossed between 900 at X 10 and 700 at X 20, giving X 15 in sample 1.
			// Level 200 falls between X 40 and 50, giving X 45 in sample 4. The mirrored negative
			// run yields samples 9 and 12, which are not maxima.
			ExtremumCollection extrema = series.FindDecayPoints(float.NaN, float.NaN, 800, 200);

			Assert.Equal(4, extrema.Count);
			Assert.Equal(new[] { 1, 4, 9, 12 }, new[] { extrema[0].Index, extrema[1].Index, extrema[2].Index, extrema[3].Index });
			Assert.True(extrema[0].IsMaximum);
			Assert.False(extrema[2].IsMaximum);
			// The crossings are interpolated onto the stored samples.
			Assert.Equal(new Point(15, 800), series[1]);
			Assert.Equal(new Point(45, 200), series[4]);
			Assert.Equal(-800, series[9].Y);
			// With 5 as the second bound nothing is found and null is returned; swapping the two
			// levels throws.
			Assert.Null(series.FindDecayPoints(float.NaN, 5, 800, 200));
			Assert.Throws<ArgumentException>(() => series.FindDecayPoints(float.NaN, float.NaN, 200, 800));
		}

		[Fact]
		public void DeviationIsTheSameWhereverTheSeriesIsPlaced()
		{
			ChartPoints series = Series(new Point(0, 10), new Point(1, 20), new Point(2, 30));
			series.YPos = 5;
			float average;

			// Values 10, 20 and 30 lie 10, 0 and 10 from their mean, so 200 over n − 1 = 2 gives
			// 10; the average is the mean 20 less YPos 5.
			Assert.Equal(10F, series.CalculateDeviation(float.NaN, float.NaN, out average));
			Assert.Equal(15F, average);
		}

		[Fact]
		public void ExtremumCollectionKeepsOrderAndRefusesDuplicates()
		{
			var extrema = new ExtremumCollection(Series(new Point(0, 0), new Point(1, 5), new Point(2, 0)));
			// Index 9 lies past the three samples but is still accepted. Entries are sorted by
			// index, so 3, added later, comes first. A second 9 is refused whatever its IsMaximum.
			extrema.Add(new Extremum(9, true));
			extrema.Add(new Extremum(3, false));

			Assert.Equal(3, extrema[0].Index);
			Assert.Equal(1, extrema.FindExtremumIndex(9));
			Assert.Equal(-1, extrema.FindExtremumIndex(4));
			Assert.Throws<ArgumentException>(() => extrema.Add(new Extremum(9, false)));

			extrema.DuplicatesAllowed = true;
			extrema.Add(new Extremum(9, false));
			Assert.Equal(3, extrema.Count);
		}
	}
}
