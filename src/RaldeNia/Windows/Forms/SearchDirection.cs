/*
 * Direction of a search: one axis or both.
 */
namespace RaldeNia.Windows.Forms
{
	public enum SearchDirection
	{
		Horizontal,
		Vertical,
		Both
	}
}
