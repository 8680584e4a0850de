/*
 * Caching wrapper for the GenericSummary report. It reports to the caching host that the report
 * may be cached, that database logon info is not shared, and that the default timeout applies. All
 * three setters ignore the assigned values, so these settings cannot be changed. Each CreateReport
 * call builds a new GenericSummary instance.
 */
using System;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using System.Drawing;
using CrystalDecisions.ReportSource;
using System.ComponentModel;

namespace AlveTra.AutoAnalysis.Reports
{
    [ToolboxBitmapAttribute(typeof(ExportOptions), "report.bmp")]
    public class CachedGenericSummary : Component, ICachedReport
    {
        public CachedGenericSummary()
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
            set
            {
                // do nothing
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual bool ShareDBLogonInfo
        {
            get
            {
                return false;
            }
            set
            {
                // do nothing
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TimeSpan CacheTimeOut
        {
            get
            {
                return CachedReportConstants.DEFAULT_TIMEOUT;
            }
            set
            {
                // do nothing
            }
        }

        public virtual ReportDocument CreateReport()
        {
            GenericSummary rpt = new GenericSummary();
            // Hands this component's site to the new report so it is hosted in the same container
            // as this wrapper.
            rpt.Site = this.Site;
            return rpt;
        }

        /// <summary>
        /// Returns null for every request, so no request-specific cache key is supplied.
        /// </summary>
        public virtual string GetCustomizedCacheKey(RequestContext request)
        {
            string key = null;
            return key;
        }
    }
}
