/*
 * Exposes a Crystal Reports class for the embedded Generic report, with fixed resource names and
 * typed accessors over its report sections. Every setter discards its value, so these names and
 * the generator flag stay constant.
 */
using System.ComponentModel;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;
using CrystalDecisions.Shared;
using CrystalDecisions.Windows.Forms;

namespace AlveTra.AutoAnalysis.Reports {
public class Generic : ReportClass
{
	public Generic() {
	}
	/// <summary>
	/// Bare file name of the report; assignments are ignored.
	/// </summary>
	public override string ResourceName {
		get {
			return "Generic.rpt" ;
		}
		set {
			// do nothing
		}
	}
	public override bool NewGenerator {
		get {
			return true;
		}
		set {
			// do nothing
		}
	}
	/// <summary>
	/// Namespace-qualified form of ResourceName, built from the class namespace and the same file
	/// name.
	/// </summary>
	public override string FullResourceName 
	{
		get
		{
			return "AlveTra.AutoAnalysis.Reports.Generic.rpt";
		}
		set 
		{
			// do nothing
		}
	}
	/// <summary>
	/// Each section accessor reads ReportDefinition.Sections by position, assuming the report has
	/// at least six sections.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public CrystalDecisions.CrystalReports.Engine.Section Section1 {
		get {
			return this.ReportDefinition.Sections[0];
		}
	}
	
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public CrystalDecisions.CrystalReports.Engine.Section Section2 {
		get {
			return this.ReportDefinition.Sections[1];
		}
	}
	
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public CrystalDecisions.CrystalReports.Engine.Section Section3 {
		get {
			return this.ReportDefinition.Sections[2];
		}
	}
	
	/// <summary>
	/// Names and positions differ from here on: Section6 reads index 3, Section8 index 4 and
	/// Section5 index 5.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public CrystalDecisions.CrystalReports.Engine.Section Section6 {
		get {
			return this.ReportDefinition.Sections[3];
		}
	}
	
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public CrystalDecisions.CrystalReports.Engine.Section Section8 {
		get {
			return this.ReportDefinition.Sections[4];
		}
	}
	
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public CrystalDecisions.CrystalReports.Engine.Section Section5 {
		get {
			return this.ReportDefinition.Sections[5];
		}
	}
	
}

}
