/*
 * Supplies Crystal Reports with a cacheable source for the Decay report. CreateReport builds a new
 * Decay document on each call and hands it this component's Site. The cache settings are fixed:
 * the getters return constants and every setter discards its value. GetCustomizedCacheKey always
 * returns null.
 */
namespace AlveTra.AutoAnalysis.Reports {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.Shared;
    using CrystalDecisions.ReportSource;

    [ToolboxBitmapAttribute(typeof(CrystalDecisions.Shared.ExportOptions), "report.bmp")]
    public class CachedDecay : Component, CrystalDecisions.ReportSource.ICachedReport {
        public CachedDecay() {
        }

        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsCacheable {
            get {
                return true;
            }
            // Assignments are ignored, so IsCacheable stays true whatever a caller or the designer
            // sets.
            set {
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public virtual bool ShareDBLogonInfo {
            get {
                return false;
            }
            set {
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public virtual TimeSpan CacheTimeOut {
            get {
                return CachedReportConstants.DEFAULT_TIMEOUT;
            }
            set {
            }
        }

        public virtual ReportDocument CreateReport() {
            ReportDocument cachedReport = new Decay();
            // Site is null unless this component has been placed in a container; otherwise the new
            // report shares that same site.
            cachedReport.Site = this.Site;
            return cachedReport;
        }

        public virtual string GetCustomizedCacheKey(RequestContext request) {
            string key = null;
            return key;
        }
    }
}
