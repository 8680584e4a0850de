// Stand-in for SAP Crystal Reports, written from the program's calls (not the real library).

namespace CrystalDecisions.Shared
{
	/// <summary>
	/// Orientation of a report page.
	/// </summary>
	public enum PaperOrientation
	{
		/// <summary>Taller than wide.</summary>
		Portrait = 1,

		/// <summary>Wider than tall: the page's width and height swap.</summary>
		Landscape = 2,
	}

	/// <summary>
	/// Paper size of a report page.
	/// </summary>
	public enum PaperSize
	{
		/// <summary>Letter where the region does not use metric units, otherwise A4.</summary>
		DefaultPaperSize = 0,
	}

	/// <summary>
	/// Printer tray a report is printed from.
	/// </summary>
	public enum PaperSource
	{
		/// <summary>The printer picks the tray.</summary>
		Auto = 0,
	}

	/// <summary>
	/// Double-sided printing mode.
	/// </summary>
	public enum PrinterDuplex
	{
		/// <summary>The printer's own setting.</summary>
		Default = 0,
	}

	/// <summary>
	/// File format of ReportDocument.ExportToDisk.
	/// </summary>
	public enum ExportFormatType
	{
		/// <summary>Tab-separated text that a spreadsheet opens.</summary>
		Excel = 0,
	}
}
