/*
 * Typed Crystal Reports class bound to the embedded GenericSummary.rpt resource. It has fixed
 * resource names and accessors that return the report's sections by position. The section
 * properties index ReportDefinition.Sections at fixed positions, so they stay correct only while
 * the .rpt keeps at least seven sections in the same order.
 */
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;
using System.ComponentModel;


namespace AlveTra.AutoAnalysis.Reports
{
    public class GenericSummary : ReportClass
    {
        public GenericSummary()
        {
        }

        /// <summary>
        /// The setter ignores assignments, so the short resource name stays fixed.
        /// </summary>
        public override string ResourceName
        {
            get
            {
                return "GenericSummary.rpt";
            }
            set
            {
                // do nothing
            }
        }

        /// <summary>
        /// Fixed to true; assignments are ignored.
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
        /// Must equal the manifest name of the embedded .rpt, made of the namespace plus the file
        /// name. If the file or namespace is renamed, this string must change with it.
        /// </summary>
        public override string FullResourceName
        {
            get
            {
                return "AlveTra.AutoAnalysis.Reports.GenericSummary.rpt";
            }
            set
            {
                // do nothing
            }
        }

        /// <summary>
        /// Each section accessor reads ReportDefinition.Sections at a fixed index on every call.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section Section1
        {
            get
            {
                return ReportDefinition.Sections[0];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section Section2
        {
            get
            {
                return ReportDefinition.Sections[1];
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CrystalDecisions.CrystalReports.Engine.Section Section3
        {
            get
            {
                return ReportDefinition.Sections[2];
            }
        }

        /// <summary>
        /// Names do not follow position: Section7 is index 3 and Section6 is index 4, and Section4
        /// and Section5 come after them. Go by the index, not the number in the name.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CrystalDecisions.CrystalReports.Engine.Section Section7
        {
            get
            {
                return ReportDefinition.Sections[3];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section Section6
        {
            get
            {
                return ReportDefinition.Sections[4];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section Section4
        {
            get
            {
                return ReportDefinition.Sections[5];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section Section5
        {
            get
            {
                return ReportDefinition.Sections[6];
            }
        }
    }
}
