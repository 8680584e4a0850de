// Stand-in for SAP Crystal Reports, written from the program's calls (not the real library).

using System;
using System.Globalization;

using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
	/// <summary>
	/// Page setup of a report. Sizes are in twips (1440 per inch).
	/// </summary>
	public class PrintOptions
	{
		/// <summary>Margin on each side of the page: half an inch.</summary>
		internal const int Margin = 720;

		private const int LetterWidth = 12240;	// 8.5 in
		private const int LetterHeight = 15840;	// 11 in
		private const int A4Width = 11906;		// 210 mm
		private const int A4Height = 16838;		// 297 mm

		private readonly bool _metricRegion;

		internal PrintOptions()
		{
			PaperOrientation = PaperOrientation.Portrait;
			PaperSize = PaperSize.DefaultPaperSize;
			PaperSource = PaperSource.Auto;
			PrinterDuplex = PrinterDuplex.Default;

			try
			{
				_metricRegion = RegionInfo.CurrentRegion.IsMetric;
			}
			catch (Exception)
			{
				_metricRegion = false;
			}
		}

		/// <summary>When true, the report keeps its own page size whatever the printer's paper.</summary>
		public bool DissociatePageSizeAndPrinterPaperSize { get; set; }

		/// <summary>Page orientation. Landscape swaps the page's width and height.</summary>
		public PaperOrientation PaperOrientation { get; set; }

		/// <summary>Paper size.</summary>
		public PaperSize PaperSize { get; set; }

		/// <summary>Printer tray.</summary>
		public PaperSource PaperSource { get; set; }

		/// <summary>Double-sided printing mode.</summary>
		public PrinterDuplex PrinterDuplex { get; set; }

		/// <summary>Width of the page inside the margins, in twips, for the orientation.</summary>
		public int PageContentWidth
		{
			get { return PageWidth - 2 * Margin; }
		}

		/// <summary>Height of the page inside the margins, in twips, for the orientation.</summary>
		public int PageContentHeight
		{
			get { return PageHeight - 2 * Margin; }
		}

		/// <summary>Whether the page is wider than tall.</summary>
		internal bool IsLandscape
		{
			get { return PaperOrientation == PaperOrientation.Landscape; }
		}

		/// <summary>Full page width in twips, for the orientation.</summary>
		internal int PageWidth
		{
			get { return IsLandscape ? PaperLength : PaperWidth; }
		}

		/// <summary>Full page height in twips, for the orientation.</summary>
		internal int PageHeight
		{
			get { return IsLandscape ? PaperWidth : PaperLength; }
		}

		/// <summary>Short side of the paper in twips.</summary>
		private int PaperWidth
		{
			get { return _metricRegion ? A4Width : LetterWidth; }
		}

		/// <summary>Long side of the paper in twips.</summary>
		private int PaperLength
		{
			get { return _metricRegion ? A4Height : LetterHeight; }
		}
	}
}
