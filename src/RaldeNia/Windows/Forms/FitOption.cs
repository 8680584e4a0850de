/*
 * Four distinct fit values; each name after Range aliases MinMax or Range and compares equal to
 * it.
 */
using System;

namespace RaldeNia.Windows.Forms
{
	public enum FitOption
	{
		None,
		MinMax,
		Trimmed,
		Range,
		Automatic = MinMax,
		KeepLow = MinMax,
		KeepBoth = Range,
		Custom = Range,
		ToFit = MinMax,
		ViewCustom = Range,
		ViewSpan = MinMax,
		FitBest = MinMax
	}
}
