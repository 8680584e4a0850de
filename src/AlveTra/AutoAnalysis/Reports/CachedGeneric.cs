using System;
using System.Drawing;
using System.ComponentModel;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;
using CrystalDecisions.Shared;
using CrystalDecisions.Windows.Forms;

namespace AlveTra.AutoAnalysis.Reports {
[ToolboxBitmap(typeof(CrystalDecisions.Shared.ExportOptions), "report.bmp")]
public class CachedGeneric : Component, CrystalDecisions.ReportSource.ICachedReport
{
	public CachedGeneric()
	{
	}
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public virtual bool IsCacheable
	{
		get
		{
			return true;
		}
		// this is to avoid error messages while generating the solution
		// the code will be recopied or replaced after a recompilation anyway!
		set {}
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public virtual bool ShareDBLogonInfo
	{
		get
		{
			// Each cached report keeps its own database logon information.
			return false;
		}
		// this is to avoid error messages while generating the solution
		// the code will be recopied or replaced after a recompilation anyway!		
		set {}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public virtual TimeSpan CacheTimeOut
	{
		get
		{
			return CachedReportConstants.DEFAULT_TIMEOUT;
		}
		// this is to avoid error messages while generating the solution
		// the code will be recopied or replaced after a recompilation anyway!		
		set {}
	}

	/// <summary>
	/// Builds a fresh Generic and hands on this component's Site so the report joins the same
	/// design container.
	/// </summary>
	public virtual ReportDocument CreateReport()
	
	{
		Generic rpt = new Generic();
		rpt.Site = this.Site;
		return rpt;
	
	}

	/// <summary>
	/// A null key leaves the engine to use its default cache key.
	/// </summary>
	public virtual string GetCustomizedCacheKey(RequestContext request)
	{
		string key = null;
		return key;
	}
}

}
