namespace RaldeNia.Windows.Forms
{
	/// <summary>
	/// Ways a series is drawn.
	/// </summary>
	public enum LineStyle
	{
		Solid,
		Bars,
		Points
	}
}
