using System.Windows.Forms;

namespace AlveTra.AutoAnalysis.Document
{
    partial class CurrentMeasures
    {
        System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private Label lblTemperatureC;
        private Label lblHumidity;
        private Label lblTemperatureF;
        private Label lblVoltage;
        private Label lblVoltageLabel;
        private Label lblTemperatureLabel;
        private Label lblHumidityLabel;

        private void InitializeComponent()
        {
            lblTemperatureC = new Label();
            lblHumidity = new Label();
            lblTemperatureF = new Label();
            lblVoltage = new Label();
            lblVoltageLabel = new Label();
            lblTemperatureLabel = new Label();
            lblHumidityLabel = new Label();
            SuspendLayout();
            // 
            // lblTemperatureC
            // 
            lblTemperatureC.Anchor = AnchorStyles.Right;
            lblTemperatureC.BackColor = System.Drawing.SystemColors.Window;
            lblTemperatureC.BorderStyle = BorderStyle.Fixed3D;
            lblTemperatureC.FlatStyle = FlatStyle.Standard;
            lblTemperatureC.Location = new System.Drawing.Point(125, 26);
            lblTemperatureC.Name = "lblTemperatureC";
            lblTemperatureC.Size = new System.Drawing.Size(40, 16);
            lblTemperatureC.TabIndex = 13;
            lblTemperatureC.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblHumidity
            // 
            lblHumidity.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            lblHumidity.BackColor = System.Drawing.SystemColors.Window;
            lblHumidity.BorderStyle = BorderStyle.Fixed3D;
            lblHumidity.FlatStyle = FlatStyle.Standard;
            lblHumidity.Location = new System.Drawing.Point(78, 46);
            lblHumidity.Name = "lblHumidity";
            lblHumidity.Size = new System.Drawing.Size(85, 16);
            lblHumidity.TabIndex = 12;
            lblHumidity.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblTemperatureF
            // 
            lblTemperatureF.BackColor = System.Drawing.SystemColors.Window;
            lblTemperatureF.BorderStyle = BorderStyle.Fixed3D;
            lblTemperatureF.FlatStyle = FlatStyle.Standard;
            lblTemperatureF.Location = new System.Drawing.Point(78, 26);
            lblTemperatureF.Name = "lblTemperatureF";
            lblTemperatureF.Size = new System.Drawing.Size(40, 16);
            lblTemperatureF.TabIndex = 10;
            lblTemperatureF.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblVoltage
            // 
            lblVoltage.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            lblVoltage.BackColor = System.Drawing.SystemColors.Window;
            lblVoltage.BorderStyle = BorderStyle.Fixed3D;
            lblVoltage.FlatStyle = FlatStyle.Standard;
            lblVoltage.Location = new System.Drawing.Point(78, 6);
            lblVoltage.Name = "lblVoltage";
            lblVoltage.Size = new System.Drawing.Size(85, 16);
            lblVoltage.TabIndex = 8;
            lblVoltage.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblVoltageLabel
            // 
            lblVoltageLabel.FlatStyle = FlatStyle.Standard;
            lblVoltageLabel.Location = new System.Drawing.Point(1, 6);
            lblVoltageLabel.Name = "lblVoltageLabel";
            lblVoltageLabel.Size = new System.Drawing.Size(96, 16);
            lblVoltageLabel.TabIndex = 7;
            lblVoltageLabel.Text = "Voltage [V]";
            // 
            // lblTemperatureLabel
            // 
            lblTemperatureLabel.FlatStyle = FlatStyle.Standard;
            lblTemperatureLabel.Location = new System.Drawing.Point(1, 26);
            lblTemperatureLabel.Name = "lblTemperatureLabel";
            lblTemperatureLabel.Size = new System.Drawing.Size(72, 16);
            lblTemperatureLabel.TabIndex = 9;
            lblTemperatureLabel.Text = "Temperature";
            // 
            // lblHumidityLabel
            // 
            lblHumidityLabel.FlatStyle = FlatStyle.Standard;
            lblHumidityLabel.Location = new System.Drawing.Point(1, 46);
            lblHumidityLabel.Name = "lblHumidityLabel";
            lblHumidityLabel.Size = new System.Drawing.Size(96, 16);
            lblHumidityLabel.TabIndex = 11;
            lblHumidityLabel.Text = "Humidity";
            // 
            // CurrentMeasures
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(lblTemperatureC);
            Controls.Add(lblHumidity);
            Controls.Add(lblTemperatureF);
            Controls.Add(lblVoltage);
            Controls.Add(lblVoltageLabel);
            Controls.Add(lblTemperatureLabel);
            Controls.Add(lblHumidityLabel);
            Name = "CurrentMeasures";
            Size = new System.Drawing.Size(166, 69);
            ResumeLayout(false);
        }

        #endregion

    }
}
