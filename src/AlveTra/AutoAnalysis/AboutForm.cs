/*
 * An About dialog that puts localized AutoAnalysis strings over the designer defaults. It shows
 * the product version with a major.minor form of it, and the licensed user and company taken from
 * MainForm. Register builds a query string from three stored values, escaping each one, and opens
 * it with Process.Start; the link label opens its own text. Upgrade sets CheckForUpgrade and
 * closes the form, so the caller reads that property after the dialog returns. Launch errors go to
 * MainForm.ReportError instead of being thrown.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using System.Diagnostics;
namespace AlveTra.AutoAnalysis
{
    #region Class AboutForm
    /// <summary>
    /// This form provides an "About ... Box" functionality.
    /// </summary>
    public class AboutForm : Form
    {
        #region Constructor

        /// <summary>
        /// Default Constructor of this form.
        /// </summary>
        public AboutForm()
        {
            this.InitializeComponent();
            // Must run after InitializeComponent, because it overwrites the designer's default
            // texts; in the reverse order the designer texts would win.
            LoadLanguageResources();
            
            string fullVersion = Application.ProductVersion;
            // Starts false; only OnUpgradeCheckClick sets it true.
            CheckForUpgrade = false;
            lblVersion.Text = fullVersion;
            string[] items = fullVersion.Split('.');
            if( items!=null && items.Length>=2 )
            {
                lblMajorVersion.Text = string.Format( "{0}.{1}", items[0], items[1] );
            }
            else
            {
                lblMajorVersion.Text = string.Empty;
            }

            lblUserName.Text = MainForm.GetUserName();
            lblCompanyName.Text = MainForm.GetCompanyName();
            
            // Focus starts on OK, which is also the AcceptButton, so Enter closes the dialog with
            // DialogResult.OK.
            this.ActiveControl = btnOk;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Load Language Resources for this form..
        /// </summary>
        public void LoadLanguageResources()
        {
            // Called off the UI thread, it queues itself on that thread and returns at once, so
            // the texts are set later and asynchronously.
            if( this.InvokeRequired )
            {
                this.BeginInvoke( new Action( LoadLanguageResources ) );
                return;
            }

            this.Text = AutoAnalysis.ABOUT_TITLE;
            lblAlvetraCorporation.Text = AutoAnalysis.CORP_NAME;
            lblVersionLabel.Text = AutoAnalysis.VERSION_CLN;
            lblAutoanalysisSystem.Text = AutoAnalysis.SOFT_NAME;
            lblTradeMark.Text = AutoAnalysis.TRADEMARK;
            lblCopyright.Text = AutoAnalysis.COPYRIGHT;
            lblWarning.Text = AutoAnalysis.USAGE_RESTRICTION;
            lblLicensedTo.Text = AutoAnalysis.LICENSED_TO_CLN;
            btnUpgrade.Text = AutoAnalysis.CHECK_FOR_UPGRADE;
            btnRegister.Text = AutoAnalysis.REGISTER;
            btnOk.Text = AutoAnalysis.OK;
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) 
        {
            // The designer code never creates components, so it can still be null here.
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( AboutForm ) );
            this.pcbAlvetraLogo = new System.Windows.Forms.PictureBox();
            this.lblAlvetraCorporation = new System.Windows.Forms.Label();
            this.lblAutoanalysisSystem = new System.Windows.Forms.Label();
            this.lblTradeMark = new System.Windows.Forms.Label();
            this.lblMajorVersion = new System.Windows.Forms.Label();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.lblWarning = new System.Windows.Forms.Label();
            this.lblAlvetraName = new System.Windows.Forms.Label();
            this.lblAddress = new System.Windows.Forms.Label();
            this.lblCityState = new System.Windows.Forms.Label();
            this.lklAlvetraLink = new System.Windows.Forms.LinkLabel();
            this.lblLicensedTo = new System.Windows.Forms.Label();
            this.lblUserName = new System.Windows.Forms.Label();
            this.lblCompanyName = new System.Windows.Forms.Label();
            this.pnlSeparator = new System.Windows.Forms.Panel();
            this.btnOk = new System.Windows.Forms.Button();
            this.lblVersionLabel = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.btnRegister = new System.Windows.Forms.Button();
            this.btnUpgrade = new System.Windows.Forms.Button();
            ( (System.ComponentModel.ISupportInitialize)( this.pcbAlvetraLogo ) ).BeginInit();
            this.SuspendLayout();
            // 
            // pcbAlvetraLogo
            // 
            this.pcbAlvetraLogo.Image = ( (Image)( resources.GetObject( "pcbAlvetraLogo.Image" ) ) );
            this.pcbAlvetraLogo.Location = new Point( 33, 26 );
            this.pcbAlvetraLogo.Name = "pcbAlvetraLogo";
            this.pcbAlvetraLogo.Size = new Size( 55, 50 );
            this.pcbAlvetraLogo.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pcbAlvetraLogo.TabIndex = 0;
            this.pcbAlvetraLogo.TabStop = false;
            // 
            // lblAlvetraCorporation
            // 
            this.lblAlvetraCorporation.Location = new Point( 104, 24 );
            this.lblAlvetraCorporation.Name = "lblAlvetraCorporation";
            this.lblAlvetraCorporation.Size = new Size( 112, 16 );
            this.lblAlvetraCorporation.TabIndex = 0;
            this.lblAlvetraCorporation.Text = "Sample Vendor Inc.";
            // 
            // lblAutoanalysisSystem
            // 
            this.lblAutoanalysisSystem.Font = new Font( "Microsoft Sans Serif", 20.25F, FontStyle.Regular, GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.lblAutoanalysisSystem.Location = new Point( 104, 40 );
            this.lblAutoanalysisSystem.Name = "lblAutoanalysisSystem";
            this.lblAutoanalysisSystem.Size = new Size( 272, 32 );
            this.lblAutoanalysisSystem.TabIndex = 3;
            this.lblAutoanalysisSystem.Text = "Autoanalysis System";
            this.lblAutoanalysisSystem.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblTradeMark
            // 
            this.lblTradeMark.Font = new Font( "Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.lblTradeMark.Location = new Point( 360, 40 );
            this.lblTradeMark.Name = "lblTradeMark";
            this.lblTradeMark.Size = new Size( 24, 16 );
            this.lblTradeMark.TabIndex = 4;
            this.lblTradeMark.Text = "TM";
            this.lblTradeMark.TextAlign = ContentAlignment.TopCenter;
            // 
            // lblMajorVersion
            // 
            this.lblMajorVersion.Font = new Font( "Microsoft Sans Serif", 20.25F, FontStyle.Regular, GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.lblMajorVersion.Location = new Point( 384, 40 );
            this.lblMajorVersion.Name = "lblMajorVersion";
            this.lblMajorVersion.Size = new Size( 48, 32 );
            this.lblMajorVersion.TabIndex = 5;
            this.lblMajorVersion.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblCopyright
            // 
            this.lblCopyright.Location = new Point( 56, 96 );
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new Size( 344, 16 );
            this.lblCopyright.TabIndex = 6;
            this.lblCopyright.Text = "Copyright © 2005 Sample Vendor Inc. All rights reserved.";
            // 
            // lblWarning
            // 
            this.lblWarning.Anchor = ( (AnchorStyles)( ( ( ( AnchorStyles.Top | AnchorStyles.Bottom ) 
                        | AnchorStyles.Left ) 
                        | AnchorStyles.Right ) ) );
            this.lblWarning.Location = new Point( 56, 128 );
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new Size( 352, 44 );
            this.lblWarning.TabIndex = 7;
            this.lblWarning.Text = "The Sample Vendor Autoanalysis System     may not be reproduced or copied in whole, o" +
                "r in part for distribution, resale, or otherwise.";
            // 
            // lblAlvetraName
            // 
            this.lblAlvetraName.Anchor = ( (AnchorStyles)( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            this.lblAlvetraName.Location = new Point( 56, 188 );
            this.lblAlvetraName.Name = "lblAlvetraName";
            this.lblAlvetraName.Size = new Size( 120, 16 );
            this.lblAlvetraName.TabIndex = 9;
            this.lblAlvetraName.Text = "Sample Vendor Inc.";
            // 
            // lblAddress
            // 
            this.lblAddress.Anchor = ( (AnchorStyles)( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            this.lblAddress.Location = new Point( 56, 204 );
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Size = new Size( 120, 16 );
            this.lblAddress.TabIndex = 10;
            this.lblAddress.Text = "100 Example Street";
            // 
            // lblCityState
            // 
            this.lblCityState.Anchor = ( (AnchorStyles)( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            this.lblCityState.Location = new Point( 56, 220 );
            this.lblCityState.Name = "lblCityState";
            this.lblCityState.Size = new Size( 120, 16 );
            this.lblCityState.TabIndex = 11;
            this.lblCityState.Text = "Sampletown, ST 00000";
            // 
            // lklAlvetraLink
            // 
            this.lklAlvetraLink.Anchor = ( (AnchorStyles)( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            this.lklAlvetraLink.FlatStyle = FlatStyle.Standard;
            this.lklAlvetraLink.Location = new Point( 56, 236 );
            this.lklAlvetraLink.Name = "lklAlvetraLink";
            this.lklAlvetraLink.Size = new Size( 120, 16 );
            this.lklAlvetraLink.TabIndex = 12;
            this.lklAlvetraLink.TabStop = true;
            this.lklAlvetraLink.Text = "www.vendor.example";
            this.lklAlvetraLink.LinkClicked += new LinkLabelLinkClickedEventHandler( this.lklAlvetraLink_LinkClicked );
            // 
            // lblLicensedTo
            // 
            this.lblLicensedTo.Anchor = ( (AnchorStyles)( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            this.lblLicensedTo.Location = new Point( 256, 188 );
            this.lblLicensedTo.Name = "lblLicensedTo";
            this.lblLicensedTo.Size = new Size( 176, 16 );
            this.lblLicensedTo.TabIndex = 13;
            this.lblLicensedTo.Text = "Product licensed to:";
            // 
            // lblUserName
            // 
            this.lblUserName.Anchor = ( (AnchorStyles)( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            this.lblUserName.Location = new Point( 256, 212 );
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new Size( 176, 16 );
            this.lblUserName.TabIndex = 14;
            // 
            // lblCompanyName
            // 
            this.lblCompanyName.Anchor = ( (AnchorStyles)( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            this.lblCompanyName.Location = new Point( 256, 228 );
            this.lblCompanyName.Name = "lblCompanyName";
            this.lblCompanyName.Size = new Size( 176, 16 );
            this.lblCompanyName.TabIndex = 15;
            // 
            // pnlSeparator
            // 
            this.pnlSeparator.Anchor = ( (AnchorStyles)( ( ( AnchorStyles.Bottom | AnchorStyles.Left ) 
                        | AnchorStyles.Right ) ) );
            this.pnlSeparator.BorderStyle = BorderStyle.Fixed3D;
            this.pnlSeparator.Location = new Point( 8, 276 );
            this.pnlSeparator.Name = "pnlSeparator";
            this.pnlSeparator.Size = new Size( 440, 4 );
            this.pnlSeparator.TabIndex = 16;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ( (AnchorStyles)( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            this.btnOk.AutoEllipsis = true;
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.FlatStyle = FlatStyle.Standard;
            this.btnOk.Location = new Point( 359, 292 );
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size( 85, 23 );
            this.btnOk.TabIndex = 18;
            this.btnOk.Text = "OK";
            // 
            // lblVersionLabel
            // 
            this.lblVersionLabel.Location = new Point( 331, 24 );
            this.lblVersionLabel.Name = "lblVersionLabel";
            this.lblVersionLabel.Size = new Size( 48, 16 );
            this.lblVersionLabel.TabIndex = 1;
            this.lblVersionLabel.Text = "Version:";
            // 
            // lblVersion
            // 
            this.lblVersion.Location = new Point( 383, 24 );
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new Size( 49, 16 );
            this.lblVersion.TabIndex = 2;
            this.lblVersion.TextAlign = ContentAlignment.TopRight;
            // 
            // btnRegister
            // 
            this.btnRegister.Anchor = ( (AnchorStyles)( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            this.btnRegister.AutoEllipsis = true;
            this.btnRegister.FlatStyle = FlatStyle.Standard;
            this.btnRegister.Location = new Point( 268, 292 );
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new Size( 85, 23 );
            this.btnRegister.TabIndex = 17;
            this.btnRegister.Text = "&Register";
            this.btnRegister.Click += new EventHandler( this.btnRegister_Click );
            // 
            // btnUpgrade
            // 
            this.btnUpgrade.Anchor = ( (AnchorStyles)( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            this.btnUpgrade.AutoEllipsis = true;
            this.btnUpgrade.Location = new Point( 8, 292 );
            this.btnUpgrade.Name = "btnUpgrade";
            this.btnUpgrade.Size = new Size( 133, 23 );
            this.btnUpgrade.TabIndex = 19;
            this.btnUpgrade.Text = "Check for Upgrade";
            this.btnUpgrade.UseVisualStyleBackColor = true;
            this.btnUpgrade.Click += new EventHandler( this.OnUpgradeCheckClick );
            // 
            // AboutForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleBaseSize = new Size( 5, 13 );
            this.ClientSize = new Size( 458, 332 );
            this.Controls.Add( this.btnUpgrade );
            this.Controls.Add( this.btnRegister );
            this.Controls.Add( this.lblVersion );
            this.Controls.Add( this.lblVersionLabel );
            this.Controls.Add( this.btnOk );
            this.Controls.Add( this.pnlSeparator );
            this.Controls.Add( this.lblCompanyName );
            this.Controls.Add( this.lblUserName );
            this.Controls.Add( this.lblLicensedTo );
            this.Controls.Add( this.lklAlvetraLink );
            this.Controls.Add( this.lblCityState );
            this.Controls.Add( this.lblAddress );
            this.Controls.Add( this.lblAlvetraName );
            this.Controls.Add( this.lblWarning );
            this.Controls.Add( this.lblCopyright );
            this.Controls.Add( this.lblTradeMark );
            this.Controls.Add( this.lblMajorVersion );
            this.Controls.Add( this.lblAutoanalysisSystem );
            this.Controls.Add( this.lblAlvetraCorporation );
            this.Controls.Add( this.pcbAlvetraLogo );
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "About Sample Vendor Autoanalysis System";
            ( (System.ComponentModel.ISupportInitialize)( this.pcbAlvetraLogo ) ).EndInit();
            this.ResumeLayout( false );
        }
        #endregion

        #region Properties

        /// <summary>
        /// True only after the Upgrade button closed the form; the caller checks it once ShowDialog
        /// returns.
        /// </summary>
        public bool CheckForUpgrade
        {
            get;
            private set;
        }
        #endregion

        #region Constants
        /// <summary>
        /// The three placeholders take the user name, company name and serial number, in that
        /// order, in btnRegister_Click.
        /// </summary>
        public const string registrationUrlLiteral = "http://www.vendor.example/support/product-registration.asp?user={0}&company={1}&serial={2}";
        public const string userNameLiteral = "UserName";
        public const string companyNameLiteral = "CompanyName";
        public const string serialNumberLiteral = "SerialNumber";

        #endregion

        #region Event Handlers

        private void btnRegister_Click( object sender, EventArgs e )
        {
            try
            {
                // Each value is escaped so spaces or '&' cannot split the query; for example "A &
                // B" becomes "A%20%26%20B".
                Process.Start( string.Format( registrationUrlLiteral, EscapeQueryValue( RegistryReader.GetString( userNameLiteral ) ), EscapeQueryValue( RegistryReader.GetString( companyNameLiteral ) ), EscapeQueryValue( RegistryReader.GetString( serialNumberLiteral ) ) ) );
            }
            catch( Exception ex )
            {
                MainForm.ReportError( ex );
            }
        }

        private static string EscapeQueryValue( string value )
        {
            // A null or empty value becomes an empty string, so the parameter is still present but
            // blank.
            return string.IsNullOrEmpty( value ) ? string.Empty : Uri.EscapeDataString( value );
        }

        private void lklAlvetraLink_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            try
            {
                // The displayed link text is also the target, so changing the text changes where
                // it opens.
                Process.Start( lklAlvetraLink.Text );
            }
            catch( Exception ex )
            {
                MainForm.ReportError( ex );
            }
        }

        private void OnUpgradeCheckClick( object sender, EventArgs e )
        {
            // Set before Close so the flag is already true when the caller resumes. A modal form
            // closed this way reports DialogResult.Cancel, so callers must test this property
            // rather than the result.
            CheckForUpgrade = true;
            this.Close();
        }

        #endregion

        #region Non-shared Variables (View Components, etc)
        /// <summary>
        /// Each of these controls is created and placed in InitializeComponent.
        /// </summary>
        private Button btnUpgrade;
        private Label lblAlvetraCorporation;
        private Label lblAutoanalysisSystem;
        private Label lblTradeMark;
        private Label lblMajorVersion;
        private Label lblCopyright;
        private Label lblWarning;
        private Label lblAlvetraName;
        private Label lblAddress;
        private Label lblCityState;
        private LinkLabel lklAlvetraLink;
        private Label lblUserName;
        private Label lblCompanyName;
        private Panel pnlSeparator;
        private Button btnOk;
        private PictureBox pcbAlvetraLogo;
        private Label lblVersionLabel;
        private Label lblVersion;
        private Label lblLicensedTo;
        private Button btnRegister;
        #endregion
    }
    #endregion
}
