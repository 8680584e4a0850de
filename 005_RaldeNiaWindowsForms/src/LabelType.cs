namespace RaldeNia.Windows.Forms
{
	/// <summary>
	/// Kind of special label on an axis.
	/// </summary>
	public enum LabelType
	{
		None,
		Minimum,
		Maximum,
		Average,
		Custom,
		Normal = None
	}
}
