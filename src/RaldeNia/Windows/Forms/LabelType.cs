/*
 * Label kinds; Normal and General alias None and Custom, and the names from Inherited on continue
 * numbering after Custom.
 */
namespace RaldeNia.Windows.Forms
{
	public enum LabelType
	{
		None,
		Minimum,
		Maximum,
		Average,
		Custom,
		Normal = None,
		General = Custom,
		Inherited,
		Special,
		Static,
		Tracking,
		Current,
		HardwareCallout,
		Number,
		Time,
		Value,
		H_Regular,
		H_HighPoint,
		H_LowPoint,
		H_RefLineRef
	}
}
