// Stand-in for SAP Crystal Reports, written from the program's calls (not the real library).

namespace CrystalDecisions.Shared
{
	/// <summary>
	/// Export settings. The program names this type only in ToolboxBitmap attributes.
	/// </summary>
	public class ExportOptions
	{
	}
}
