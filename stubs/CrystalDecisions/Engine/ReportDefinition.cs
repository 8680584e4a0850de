// Stand-in for SAP Crystal Reports, written from the program's calls (not the real library).

using System;
using System.Collections.Generic;

namespace CrystalDecisions.CrystalReports.Engine
{
	/// <summary>
	/// The layout of a report: here only its sections.
	/// </summary>
	public class ReportDefinition
	{
		private readonly Sections _sections = new Sections();

		internal ReportDefinition()
		{
		}

		/// <summary>The report's sections, by position.</summary>
		public Sections Sections
		{
			get { return _sections; }
		}
	}

	/// <summary>
	/// The sections of a report. No layout file is read, so a section exists at every
	/// non-negative position and is created when first asked for.
	/// </summary>
	public class Sections
	{
		private readonly List<Section> _items = new List<Section>();

		internal Sections()
		{
		}

		/// <summary>The section at a position. A negative index throws.</summary>
		public Section this[int index]
		{
			get
			{
				if (index < 0)
					throw new ArgumentOutOfRangeException("index");
				while (_items.Count <= index)
					_items.Add(new Section());
				return _items[index];
			}
		}
	}

	/// <summary>
	/// One band of a report layout.
	/// </summary>
	public class Section
	{
		internal Section()
		{
		}
	}
}
