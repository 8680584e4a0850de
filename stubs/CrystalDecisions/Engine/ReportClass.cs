// Stand-in for SAP Crystal Reports, written from the program's calls (not the real library).

namespace CrystalDecisions.CrystalReports.Engine
{
	/// <summary>
	/// Base of the strongly typed report classes that name an embedded layout. The layout is
	/// not read; its file name only titles the report.
	/// </summary>
	public class ReportClass : ReportDocument
	{
		/// <summary>File name of the embedded layout, for example "Decay.rpt".</summary>
		public virtual string ResourceName { get; set; }

		/// <summary>Whether the report uses the newer generator. Kept only.</summary>
		public virtual bool NewGenerator { get; set; }

		/// <summary>Manifest resource name of the embedded layout.</summary>
		public virtual string FullResourceName { get; set; }

		internal override string DefaultLayoutName
		{
			get { return NameWithoutExtension(ResourceName); }
		}
	}
}
