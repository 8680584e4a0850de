/*
 * Shows a fixed dialog for choosing a display language and a temperature scale, both held on the
 * RegionalManager singleton. The constructor fills the list from the supported languages,
 * preselects the current one and sets the radio buttons from the current scale. Either radio
 * button writes the scale back as soon as it changes. The language is saved only by
 * AcceptSettings, which also closes the form.
 */
namespace AlveTra.AutoAnalysis
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using global::AlveTra.Polyglot;

	public class InitialRegionalSelector : Form
	{
		public InitialRegionalSelector()
		{
			InitializeComponent();
			// Handlers are wired before the initial selection and radio state are set, so those
			// assignments can already fire SetEnabled and SetTermeratureScale.
			WireControls();

			RegionalManager.Instance.SupportedLanguages.ForEach( ( language ) =>
			{
				_lstLanguages.Items.Add( language );
			} );

			// FindString returns -1 when no item starts with the saved language, which leaves
			// nothing selected and the button disabled.
			_lstLanguages.SelectedIndex = _lstLanguages.FindString(RegionalManager.Instance.SelectedLanguage);

			if( RegionalManager.Instance.TermeratureScale == TermeratureScale.Fahrenheit )
				_optFahrenheit.Checked = true;
			else
				_optCelsius.Checked = true;

			SetEnabled();
		}

		private void WireControls()
		{
			_lstLanguages.SelectedIndexChanged += ( sender, e ) =>
			{
				SetEnabled();
			};

			_lstLanguages.DoubleClick += ( sender, e ) =>
			{
				AcceptSettings();
			};

			_btnOK.Click+= ( sender, e ) =>
			{
				AcceptSettings();
			};

			_optFahrenheit.CheckedChanged += ( sender, e ) =>
			{
				SetTermeratureScale();
			};

			_optCelsius.CheckedChanged += ( sender, e ) =>
			{
				SetTermeratureScale();
			};
		}

		private void SetTermeratureScale()
		{
			if( _optFahrenheit.Checked )
				RegionalManager.Instance.TermeratureScale = TermeratureScale.Fahrenheit;
			else
				RegionalManager.Instance.TermeratureScale = TermeratureScale.Celsius;
		}

		private void SetEnabled()
		{
			_btnOK.Enabled = _lstLanguages.SelectedItems.Count > 0;
		}

		private void AcceptSettings()
		{
			// Needed because a double-click on the list reaches here without passing the button's
			// enabled check.
			if( _lstLanguages.SelectedItems.Count < 1 )
				return;

			string language = _lstLanguages.SelectedItem.ToString();
			// The selected item's display text is passed as the language name.
			RegionalManager.Instance.SetDefaultLanguage( language, false );

			if( _optFahrenheit.Checked )
				RegionalManager.Instance.TermeratureScale = TermeratureScale.Fahrenheit;
			else
				RegionalManager.Instance.TermeratureScale = TermeratureScale.Celsius;

			this.Close();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this._lstLanguages = new System.Windows.Forms.ListBox();
			this._btnOK = new System.Windows.Forms.Button();
			System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
			this._fraTempScale = new System.Windows.Forms.GroupBox();
			this._fraTempScale.SuspendLayout();
			this._optCelsius = new System.Windows.Forms.RadioButton();
			this._optFahrenheit = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			label1.Location = new System.Drawing.Point(17, 9);
			label1.Name = "_lblLanguageT";
			label1.Size = new System.Drawing.Size(210, 15);
			label1.TabIndex = 0;
			label1.Text = "Please select your prefered language";
			// 
			// _lstLanguages
			// 
			this._lstLanguages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._lstLanguages.FormattingEnabled = true;
			this._lstLanguages.Location = new System.Drawing.Point(20, 37);
			this._lstLanguages.Name = "_lstLanguages";
			this._lstLanguages.Size = new System.Drawing.Size(432, 173);
			this._lstLanguages.TabIndex = 1;
			// 
			// _btnOK
			// 
			this._btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._btnOK.AutoEllipsis = true;
			this._btnOK.Location = new System.Drawing.Point(376, 288);
			this._btnOK.Name = "_btnOK";
			this._btnOK.Size = new System.Drawing.Size(75, 23);
			this._btnOK.TabIndex = 2;
			this._btnOK.Text = "Accept";
			this._btnOK.UseVisualStyleBackColor = true;
			// 
			// _fraTempScale
			// 
			this._fraTempScale.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._fraTempScale.Controls.Add(this._optCelsius);
			this._fraTempScale.Controls.Add(this._optFahrenheit);
			this._fraTempScale.Location = new System.Drawing.Point(20, 220);
			this._fraTempScale.Name = "_fraTempScale";
			this._fraTempScale.Size = new System.Drawing.Size(431, 59);
			this._fraTempScale.TabIndex = 3;
			this._fraTempScale.TabStop = false;
			this._fraTempScale.Text = "Prefered Temperature Scale";
			// 
			// _optCelsius
			// 
			this._optCelsius.AutoSize = true;
			this._optCelsius.Location = new System.Drawing.Point(260, 25);
			this._optCelsius.Name = "_optCelsius";
			this._optCelsius.Size = new System.Drawing.Size(58, 17);
			this._optCelsius.TabIndex = 1;
			this._optCelsius.TabStop = true;
			this._optCelsius.Text = "Celsius";
			this._optCelsius.UseVisualStyleBackColor = true;
			// 
			// _optFahrenheit
			// 
			this._optFahrenheit.AutoSize = true;
			this._optFahrenheit.Location = new System.Drawing.Point(113, 25);
			this._optFahrenheit.Name = "_optFahrenheit";
			this._optFahrenheit.Size = new System.Drawing.Size(75, 17);
			this._optFahrenheit.TabIndex = 0;
			this._optFahrenheit.TabStop = true;
			this._optFahrenheit.Text = "Fahrenheit";
			this._optFahrenheit.UseVisualStyleBackColor = true;
			// 
			// InitialRegionalSelector
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(460, 313);
			this.ControlBox = false;
			this.Controls.Add(this._fraTempScale);
			this.Controls.Add(this._btnOK);
			this.Controls.Add(this._lstLanguages);
			this.Controls.Add(label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InitialRegionalSelector";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Regional Settings";
			this.TopMost = true;
			this._fraTempScale.ResumeLayout(false);
			this._fraTempScale.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ListBox _lstLanguages;
		private System.Windows.Forms.Button _btnOK;
		private System.Windows.Forms.GroupBox _fraTempScale;
		private System.Windows.Forms.RadioButton _optFahrenheit;
		private System.Windows.Forms.RadioButton _optCelsius;
	}
}
