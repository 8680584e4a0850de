/*
 * Ties the embedded Decay.rpt report file to a typed ReportClass. The resource-name properties fix
 * which embedded report the base class loads, and their setters discard any assigned value. The
 * section properties reach the report definition's sections by position, so what each returns
 * depends on the layout of the loaded .rpt file, not on anything set in this class.
 */
namespace AlveTra.AutoAnalysis.Reports {
    using System.ComponentModel;
    using System.Windows.Forms;
    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.Shared;
    using CrystalDecisions.ReportSource;

    /// <summary>
    /// Summary description for Decay.
    /// </summary>
    public class Decay : ReportClass {
        public Decay() {
        }

        public override string ResourceName
        {
            get
            {
                return "Decay.rpt";
            }
            set
            {
                // Do nothing
            }
        }

        public override bool NewGenerator
        {
            get
            {
                return true;
            }
            set
            {
                // Do nothing
            }
        }

        public override string FullResourceName
        {
            get
            {
                // This string has to match the manifest name of the embedded .rpt, which .NET
                // builds from the default namespace, the folder path and the file name.
                return "AlveTra.AutoAnalysis.Reports.Decay.rpt";
            }
            set
            {
                // Do nothing
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section1 {
            get {
                return this.ReportDefinition.Sections[0];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section2 {
            get {
                return this.ReportDefinition.Sections[1];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section3 {
            get {
                return this.ReportDefinition.Sections[2];
            }
        }

        /// <summary>
        /// Property names do not follow section order: Section6 reads index 3, Section8 index 4 and
        /// Section5 index 5.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section6 {
            get {
                return this.ReportDefinition.Sections[3];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section8 {
            get {
                return this.ReportDefinition.Sections[4];
            }
        }

        /// <summary>
        /// Reading this needs the loaded report definition to hold at least six sections.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section5 {
            get {
                return this.ReportDefinition.Sections[5];
            }
        }
    }
}
