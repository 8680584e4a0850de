/*
 * Shows and edits a session's postal address, state code, zip, province, country and free-form
 * area notes on one wizard page. The constructor builds the controls and then swaps their label
 * text for localized strings. SetupPage copies the document's fields into the controls, and
 * SetupDocument copies them back, so the two must stay in step. The designer code marks this page
 * as the wizard's last page.
 */
namespace AlveTra.AutoAnalysis.SessionWizard {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for GeneralInfoPage.
	/// </summary>
	public class GeneralInfoPage : SessionWizardPage {
		#region Fields (15) 

		private System.Windows.Forms.TextBox txbAreaInfo;
		private System.Windows.Forms.Label lblCity;
		private System.Windows.Forms.TextBox txbCity;
		private System.Windows.Forms.Label lblState;
		/// <summary>
		/// Drop-down list whose first item is blank, so an empty state can still be selected.
		/// </summary>
		private System.Windows.Forms.ComboBox cmbState;
		private System.Windows.Forms.Label lblAddress;
		private System.Windows.Forms.TextBox txbZipCode;
		private System.Windows.Forms.TextBox txbAddress;
		private System.Windows.Forms.Label lblProvince;
		private System.Windows.Forms.TextBox txbProvince;
		private System.Windows.Forms.Label lblZipCode;
		private System.Windows.Forms.Label lblCountry;
		private System.Windows.Forms.TextBox txbCountry;
		private System.Windows.Forms.Label lblArea;
		private System.Windows.Forms.Panel pnlSeparator;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion Fields 

		#region Constructors (1) 

		public GeneralInfoPage() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Must follow InitializeComponent, because the labels it writes are created there and
			// are null before it.
			LoadLanguageResources();
		}

		public override void LoadLanguageResources() {
			// When called off the UI thread, it queues itself onto the control's thread and
			// returns at once, so the labels change later rather than before the call returns.
			if (InvokeRequired) {
				BeginInvoke(new Action(LoadLanguageResources));
				return;
			}
			// Overwrites the designer's fixed label text for the seven labels; the page Title
			// keeps its designer value.
			lblAddress.Text = AutoAnalysis.ADDRESS_CLN;
			lblCity.Text = AutoAnalysis.CITY_CLN;
			lblState.Text = AutoAnalysis.STATE_CLN;
			lblZipCode.Text = AutoAnalysis.ZIP_CODE_CLN;
			lblProvince.Text = AutoAnalysis.PROVINCE_CLN;
			lblCountry.Text = AutoAnalysis.COUNTRY_CLN;
			lblArea.Text = AutoAnalysis.AREA_CLN;
		}

		#endregion Constructors 

		#region Methods (4) 

		// Protected Methods (1) 

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// The components field starts as null and is not assigned in this class, so the null
			// check keeps Dispose from throwing.
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose ( disposing );
		}
		// Private Methods (1) 

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.txbAddress = new System.Windows.Forms.TextBox();
            this.txbAreaInfo = new System.Windows.Forms.TextBox();
            this.lblCity = new System.Windows.Forms.Label();
            this.txbCity = new System.Windows.Forms.TextBox();
            this.lblState = new System.Windows.Forms.Label();
            this.cmbState = new System.Windows.Forms.ComboBox();
            this.txbZipCode = new System.Windows.Forms.TextBox();
            this.lblAddress = new System.Windows.Forms.Label();
            this.lblProvince = new System.Windows.Forms.Label();
            this.txbProvince = new System.Windows.Forms.TextBox();
            this.lblZipCode = new System.Windows.Forms.Label();
            this.lblCountry = new System.Windows.Forms.Label();
            this.txbCountry = new System.Windows.Forms.TextBox();
            this.lblArea = new System.Windows.Forms.Label();
            this.pnlSeparator = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // txbAddress
            // 
            this.txbAddress.AcceptsReturn = true;
            this.txbAddress.Location = new System.Drawing.Point(72, 16);
            this.txbAddress.Multiline = true;
            this.txbAddress.Name = "txbAddress";
            this.txbAddress.Size = new System.Drawing.Size(192, 40);
            this.txbAddress.TabIndex = 1;
            this.txbAddress.Text = "";
            // 
            // txbAreaInfo
            // 
            this.txbAreaInfo.AcceptsReturn = true;
            this.txbAreaInfo.Location = new System.Drawing.Point(72, 152);
            this.txbAreaInfo.Multiline = true;
            this.txbAreaInfo.Name = "txbAreaInfo";
            this.txbAreaInfo.Size = new System.Drawing.Size(192, 36);
            this.txbAreaInfo.TabIndex = 14;
            this.txbAreaInfo.Text = "";
            // 
            // lblCity
            // 
            this.lblCity.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblCity.Location = new System.Drawing.Point(24, 68);
            this.lblCity.Name = "lblCity";
            this.lblCity.Size = new System.Drawing.Size(48, 16);
            this.lblCity.TabIndex = 2;
            this.lblCity.Text = "City:";
            // 
            // txbCity
            // 
            this.txbCity.Location = new System.Drawing.Point(72, 64);
            this.txbCity.Name = "txbCity";
            this.txbCity.Size = new System.Drawing.Size(112, 20);
            this.txbCity.TabIndex = 3;
            this.txbCity.Text = "";
            // 
            // lblState
            // 
            this.lblState.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblState.Location = new System.Drawing.Point(192, 68);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(32, 16);
            this.lblState.TabIndex = 4;
            this.lblState.Text = "State:";
            // 
            // cmbState
            // 
            this.cmbState.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbState.Items.AddRange(new object[] {
            "",
            "AK",
            "AL",
            "AR",
            "AZ",
            "CA",
            "CO",
            "CT",
            "DC",
            "DE",
            "FL",
            "GA",
            "GU",
            "HI",
            "IA",
            "ID",
            "IL",
            "IN",
            "KS",
            "KY",
            "LA",
            "MA",
            "MD",
            "ME",
            "MI",
            "MN",
            "MO",
            "MS",
            "MT",
            "NC",
            "ND",
            "NE",
            "NH",
            "NJ",
            "NM",
            "NV",
            "NY",
            "OH",
            "OK",
            "OR",
            "PA",
            "PR",
            "RI",
            "SC",
            "SD",
            "TN",
            "TX",
            "UT",
            "VA",
            "VI",
            "VT",
            "WA",
            "WI",
            "WV",
            "WY"});
            this.cmbState.Location = new System.Drawing.Point(224, 64);
            this.cmbState.Name = "cmbState";
            this.cmbState.Size = new System.Drawing.Size(40, 21);
            this.cmbState.TabIndex = 5;
            // 
            // txbZipCode
            // 
            this.txbZipCode.Location = new System.Drawing.Point(312, 64);
            this.txbZipCode.Name = "txbZipCode";
            this.txbZipCode.Size = new System.Drawing.Size(72, 20);
            this.txbZipCode.TabIndex = 7;
            this.txbZipCode.Text = "";
            this.txbZipCode.WordWrap = false;
            // 
            // lblAddress
            // 
            this.lblAddress.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblAddress.Location = new System.Drawing.Point(24, 16);
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Size = new System.Drawing.Size(48, 16);
            this.lblAddress.TabIndex = 0;
            this.lblAddress.Text = "Address:";
            // 
            // lblProvince
            // 
            this.lblProvince.Location = new System.Drawing.Point(16, 100);
            this.lblProvince.Name = "lblProvince";
            this.lblProvince.Size = new System.Drawing.Size(56, 16);
            this.lblProvince.TabIndex = 8;
            this.lblProvince.Text = "Province:";
            // 
            // txbProvince
            // 
            this.txbProvince.Location = new System.Drawing.Point(72, 96);
            this.txbProvince.Name = "txbProvince";
            this.txbProvince.Size = new System.Drawing.Size(96, 20);
            this.txbProvince.TabIndex = 9;
            this.txbProvince.Text = "";
            // 
            // lblZipCode
            // 
            this.lblZipCode.Location = new System.Drawing.Point(280, 68);
            this.lblZipCode.Name = "lblZipCode";
            this.lblZipCode.Size = new System.Drawing.Size(32, 16);
            this.lblZipCode.TabIndex = 6;
            this.lblZipCode.Text = "Zip:";
            // 
            // lblCountry
            // 
            this.lblCountry.Location = new System.Drawing.Point(176, 100);
            this.lblCountry.Name = "lblCountry";
            this.lblCountry.Size = new System.Drawing.Size(48, 16);
            this.lblCountry.TabIndex = 10;
            this.lblCountry.Text = "Country:";
            // 
            // txbCountry
            // 
            this.txbCountry.Location = new System.Drawing.Point(224, 96);
            this.txbCountry.Name = "txbCountry";
            this.txbCountry.TabIndex = 11;
            this.txbCountry.Text = "";
            // 
            // lblArea
            // 
            this.lblArea.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblArea.Location = new System.Drawing.Point(24, 152);
            this.lblArea.Name = "lblArea";
            this.lblArea.Size = new System.Drawing.Size(48, 16);
            this.lblArea.TabIndex = 13;
            this.lblArea.Text = "Area:";
            // 
            // pnlSeparator
            // 
            this.pnlSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlSeparator.Location = new System.Drawing.Point(8, 136);
            this.pnlSeparator.Name = "pnlSeparator";
            this.pnlSeparator.Size = new System.Drawing.Size(440, 4);
            this.pnlSeparator.TabIndex = 12;
            // 
            // GeneralInfoPage
            // 
            this.Controls.Add(this.pnlSeparator);
            this.Controls.Add(this.lblArea);
            this.Controls.Add(this.txbAreaInfo);
            this.Controls.Add(this.txbCity);
            this.Controls.Add(this.lblCity);
            this.Controls.Add(this.lblState);
            this.Controls.Add(this.cmbState);
            this.Controls.Add(this.lblZipCode);
            this.Controls.Add(this.txbZipCode);
            this.Controls.Add(this.lblProvince);
            this.Controls.Add(this.txbProvince);
            this.Controls.Add(this.lblAddress);
            this.Controls.Add(this.txbAddress);
            this.Controls.Add(this.txbCountry);
            this.Controls.Add(this.lblCountry);
            this.IsLastPage = true;
            this.Name = "GeneralInfoPage";
            this.Title = "General Information";
            this.ResumeLayout(false);

		}
		#endregion
		#endregion Methods 

		#region Methods (2) 

		// Public Methods (2) 

		public override void SetupPage(Document.DocumentHolder document) {
			// Fills each control from the session; SetupDocument writes the same fields back, so a
			// field added here needs adding there too.
			txbAddress.Text = document.Address;
			txbCity.Text = document.City;
			// A state not in the list gives index -1 and leaves nothing selected; an empty state
			// matches the blank first item.
			cmbState.SelectedIndex = cmbState.Items.IndexOf( document.State );
			// Zip, province and country are free text with no checks, so any string round-trips as
			// typed.
			txbZipCode.Text = document.ZipCode;
			txbProvince.Text = document.Province;
			txbCountry.Text = document.Country;
			txbAreaInfo.Text = document.AreaInfo;
		}
		public override void SetupDocument(Document.DocumentHolder document) {
			// Address and area boxes are multiline and accept Enter, so these values can hold line
			// breaks.
			document.Address = txbAddress.Text;
			document.City = txbCity.Text;
			// The list is drop-down only, so Text is the selected code or empty; a state code
			// missing from the list on load is saved back as empty.
			document.State = cmbState.Text;
			document.ZipCode = txbZipCode.Text;
			document.Province = txbProvince.Text;
			document.Country = txbCountry.Text;
			document.AreaInfo = txbAreaInfo.Text;
		}

		#endregion Methods 
	}
}
