/*
 * Three line styles; the other four names alias Solid or Points.
 */
namespace RaldeNia.Windows.Forms
{
	public enum LineStyle
	{
		Solid,
		Bars,
		Points,
		SolidThin = Solid,
		Dash = Solid,
		Dotted = Points,
		Crossed = Points
	}
}
