/*
 * Names the side of the chart an axis sits on, or none.
 */
namespace RaldeNia.Windows.Forms
{
	public enum AxisLocation
	{
		None,
		Left,
		Top,
		Right,
		Bottom
	}
}
