/*
 * A cache-aware Crystal Reports component that produces ChargeGenerationAnalysis report documents
 * on request. Its cache settings are fixed: reports are always cacheable, database logon is not
 * shared, and the timeout is the shared default constant. Setters exist only to satisfy the
 * property shape and discard whatever is assigned.
 */
namespace AlveTra.AutoAnalysis.Reports
{
    using System;
    using System.ComponentModel;

    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.ReportSource;
    using CrystalDecisions.Shared;
    using System.Drawing;

    
    [ToolboxBitmap(typeof(ExportOptions), "report.bmp")]
    public class CachedChargeGenerationAnalysis : Component, ICachedReport
    {    
        public CachedChargeGenerationAnalysis()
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
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ShareDBLogonInfo
        {
            get
            {
                return false;
            }
            set 
            {
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual TimeSpan CacheTimeOut
        {
            get
            {
                return CachedReportConstants.DEFAULT_TIMEOUT;
            }
            set 
            {
            }
        }

        public virtual ReportDocument CreateReport()
        {
            // Each call builds a new report instance and passes on this component's Site, so the
            // report sits in the same design-time container.
            ReportDocument document = new ChargeGenerationAnalysis();
            document.Site = this.Site;
            return document;
        }
        
        public virtual string GetCustomizedCacheKey(RequestContext request)
        {
            // Null is returned for every request, whatever its contents.
            string key = null;
            return key;
        }
    }
}
