/*
 * Supplies three Crystal Reports cached report sources, one per report document type, all built
 * the same way. A report cache queries the fixed caching settings and calls CreateReport to get a
 * fresh report carrying this component's Site. The property setters discard what is assigned, so
 * the settings cannot change at run time, and no custom cache key is produced.
 */
using RaldeNia.DataLogger;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RaldeNia.DataLogger.Reports
{  
	/// <summary>
	/// Cached report source for VoltageGenerationAnalysis.
	/// </summary>
	[ToolboxBitmap(typeof(CrystalDecisions.Shared.ExportOptions),"report.bmp")]
    public class CachedVoltageGenerationAnalysis : System.ComponentModel.Component, CrystalDecisions.ReportSource.ICachedReport
	{
		public CachedVoltageGenerationAnalysis()
		{
		}
		
		#region ICachedReport Members

		/// <summary>
		/// Always true; the empty setter ignores any assigned value, so caching cannot be switched
		/// off.
		/// </summary>
		public virtual bool IsCacheable
		{
			get	{return true;}
			set {}
		}

		/// <summary>
		/// Always false, so database logon details are not shared; setting it has no effect.
		/// </summary>
		public virtual bool ShareDBLogonInfo
		{
			get {return false;}
			set {}
		}

		public virtual TimeSpan CacheTimeOut
		{
			// Uses the library's default timeout constant, whatever a caller assigns.
			get { return CrystalDecisions.ReportSource.CachedReportConstants.DEFAULT_TIMEOUT;}
			set {}
		}

		public virtual CrystalDecisions.CrystalReports.Engine.ReportDocument CreateReport()
		{
            // A new document is built on every call, so no report instance is shared between
            // calls.
            VoltageGenerationAnalysis rpt = new VoltageGenerationAnalysis();
			// Passes this component's Site on to the report; Site is null when the component is
			// not sited.
			rpt.Site = this.Site;
			return rpt;
		}

		public virtual string GetCustomizedCacheKey(CrystalDecisions.Shared.RequestContext request)
		{
			// Returns null, so no customized key is supplied for this report.
			string key = null;
			return key;
		}

		#endregion
	}
}
namespace RaldeNia.DataLogger.Reports
{
    /// <summary>
    /// Cached report source for VoltageGenerationAnalysisAbs.
    /// </summary>
    [ToolboxBitmap(typeof(CrystalDecisions.Shared.ExportOptions), "report.bmp")]
    public class CachedVoltageGenerationAnalysisAbs : System.ComponentModel.Component, CrystalDecisions.ReportSource.ICachedReport
    {
        public CachedVoltageGenerationAnalysisAbs()
		{
		}
		
		#region ICachedReport Members

		public virtual bool IsCacheable
		{
			get	{return true;}
			set {}
		}

		public virtual bool ShareDBLogonInfo
		{
			get {return false;}
			set {}
		}

		public virtual TimeSpan CacheTimeOut
		{
			get { return CrystalDecisions.ReportSource.CachedReportConstants.DEFAULT_TIMEOUT;}
			set {}
		}

		public virtual CrystalDecisions.CrystalReports.Engine.ReportDocument CreateReport()
		{
            // Same pattern as above, producing a separate VoltageGenerationAnalysisAbs per call.
            VoltageGenerationAnalysisAbs rpt = new VoltageGenerationAnalysisAbs();
			rpt.Site = this.Site;
			return rpt;
		}

		public virtual string GetCustomizedCacheKey(CrystalDecisions.Shared.RequestContext request)
		{
			string key = null;
			return key;
		}

		#endregion
	}
}
namespace RaldeNia.DataLogger.Reports
{
	/// <summary>
	/// Cached report source for WorkReport.
	/// </summary>
	[ToolboxBitmap(typeof(CrystalDecisions.Shared.ExportOptions),"report.bmp")]
    public class CachedWorkReport : System.ComponentModel.Component, CrystalDecisions.ReportSource.ICachedReport
	{
		public CachedWorkReport()
		{
		}
		
		#region ICachedReport Members

		public virtual bool IsCacheable
		{
			get	{return true;}
			set {}
		}

		public virtual bool ShareDBLogonInfo
		{
			get {return false;}
			set {}
		}

		public virtual TimeSpan CacheTimeOut
		{
			get { return CrystalDecisions.ReportSource.CachedReportConstants.DEFAULT_TIMEOUT;}
			set {}
		}

		public virtual CrystalDecisions.CrystalReports.Engine.ReportDocument CreateReport()
		{
            // Each call creates its own WorkReport, sited like the other two sources.
            WorkReport rpt = new WorkReport();
			rpt.Site = this.Site;
			return rpt;
		}

		public virtual string GetCustomizedCacheKey(CrystalDecisions.Shared.RequestContext request)
		{
			string key = null;
			return key;
		}

		#endregion
	}
}
