/*
 * Wraps the embedded Crystal Reports definition ChargeGenerationAnalysisAbs.rpt and exposes it to
 * a report cache. ChargeGenerationAnalysisAbs derives from ReportClass, returns fixed resource
 * names for the embedded report file, and offers typed getters for its fifteen sections by
 * position. CachedChargeGenerationAnalysisAbs implements ICachedReport: it reports fixed caching
 * settings and builds a new report instance on each CreateReport call. Every settable property in
 * both classes discards assigned values, so what they return never changes.
 */
using AlveTra.AutoAnalysis.Document;
using CrystalDecisions.ReportSource;
using CrystalDecisions.Shared;
using System;
using System.ComponentModel;

namespace AlveTra.AutoAnalysis.Reports
{
    /// <summary>
    /// Summary description for ChargeGenerationAnalysisAbs.
    /// </summary>
    public class ChargeGenerationAnalysisAbs : CrystalDecisions.CrystalReports.Engine.ReportClass
    {
        /// <summary>
        /// Does no setup of its own.
        /// </summary>
        public ChargeGenerationAnalysisAbs()
        {
        }

        /// <summary>
        /// Short file name of the embedded report, paired with FullResourceName below. The empty
        /// setter means an assignment cannot point the class at another report.
        /// </summary>
        public override string ResourceName
        {
            get
            {
                return "ChargeGenerationAnalysisAbs.rpt";
            }
            set
            {
                // do nothing
            }
        }

        /// <summary>
        /// Fixed at true, and assignments are discarded.
        /// </summary>
        public override bool NewGenerator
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

        /// <summary>
        /// Namespace-qualified manifest resource name, which has to match the embedded .rpt's
        /// resource path in the assembly. Renaming the namespace or the file without updating this
        /// string leaves the name pointing at a resource that no longer exists.
        /// </summary>
        public override string FullResourceName
        {
            get
            {
                return @"AlveTra.AutoAnalysis.Reports.ChargeGenerationAnalysisAbs.rpt";
            }
            set { }
        }    

        /// <summary>
        /// The two attributes keep these section properties out of the designer's property grid and
        /// out of generated designer code. This getter returns the first section in the report
        /// definition.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CrystalDecisions.CrystalReports.Engine.Section Section1
        {
            get
            {
                return this.ReportDefinition.Sections[0];
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CrystalDecisions.CrystalReports.Engine.Section Section2
        {
            get
            {
                return this.ReportDefinition.Sections[1];
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CrystalDecisions.CrystalReports.Engine.Section Section3
        {
            get
            {
                return this.ReportDefinition.Sections[2];
            }
        }
        
        /// <summary>
        /// The property numbers do not follow the index: Section7 reads Sections[3], Section9 reads
        /// Sections[4], and Section4 reads Sections[13]. Each getter is purely positional, so
        /// adding, removing or reordering sections in the .rpt changes which section each property
        /// returns.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CrystalDecisions.CrystalReports.Engine.Section Section7
        {
            get
            {
                return this.ReportDefinition.Sections[3];
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CrystalDecisions.CrystalReports.Engine.Section Section9
        {
            get
            {
                return this.ReportDefinition.Sections[4];
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CrystalDecisions.CrystalReports.Engine.Section Section12
        {
            get
            {
                return this.ReportDefinition.Sections[5];
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CrystalDecisions.CrystalReports.Engine.Section Section14
        {
            get
            {
                return this.ReportDefinition.Sections[6];
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CrystalDecisions.CrystalReports.Engine.Section Section15
        {
            get
            {
                return this.ReportDefinition.Sections[7];
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CrystalDecisions.CrystalReports.Engine.Section Section10
        {
            get
            {
                return this.ReportDefinition.Sections[8];
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CrystalDecisions.CrystalReports.Engine.Section Section8
        {
            get
            {
                return this.ReportDefinition.Sections[9];
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CrystalDecisions.CrystalReports.Engine.Section Section11
        {
            get
            {
                return this.ReportDefinition.Sections[10];
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CrystalDecisions.CrystalReports.Engine.Section Section13
        {
            get
            {
                return this.ReportDefinition.Sections[11];
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CrystalDecisions.CrystalReports.Engine.Section Section16
        {
            get
            {
                return this.ReportDefinition.Sections[12];
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CrystalDecisions.CrystalReports.Engine.Section Section4
        {
            get
            {
                return this.ReportDefinition.Sections[13];
            }
        }
        
        
        /// <summary>
        /// Last positional getter, reading index 14, the fifteenth section.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CrystalDecisions.CrystalReports.Engine.Section Section5
        {
            get
            {
                return this.ReportDefinition.Sections[14];
            }
        }
        
     
    }
    
    /// <summary>
    /// The toolbox icon is loaded from the resource "report.bmp" in the assembly that defines
    /// ExportOptions.
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(ExportOptions), "report.bmp")]
    public class CachedChargeGenerationAnalysisAbs : System.ComponentModel.Component, ICachedReport
    {
        public CachedChargeGenerationAnalysisAbs()
        {
        }

        /// <summary>
        /// Always tells the cache this report may be cached. Assignments are discarded.
        /// </summary>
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
        
        /// <summary>
        /// Fixed at false, and assignments are discarded.
        /// </summary>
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
            }
        }
        
        /// <summary>
        /// Always returns the shared CachedReportConstants.DEFAULT_TIMEOUT, so this report cannot
        /// be given its own timeout here.
        /// </summary>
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
         
        /// <summary>
        /// Creates a new report on every call, so callers never share one instance through this
        /// method. Copying Site places the report under the same designer or container site as this
        /// component.
        /// </summary>
        public virtual CrystalDecisions.CrystalReports.Engine.ReportDocument CreateReport()
        {
            ChargeGenerationAnalysisAbs rpt = new ChargeGenerationAnalysisAbs();
            rpt.Site = this.Site;
            return rpt;
        }

        /// <summary>
        /// Returns null for every request, so no request-specific cache key is supplied. How null
        /// is interpreted is up to the caching code that calls this.
        /// </summary>
        public virtual string GetCustomizedCacheKey(RequestContext request)
        {
            string key = null;
            return key;
        }
    }
}
