using System;

namespace RaldeNia.Windows.Forms
{
	/// <summary>
	/// Options for fitting values to a range.
	/// </summary>
	public enum FitOption
	{
		None,
		MinMax,
		Trimmed,
		Range
	}
}
