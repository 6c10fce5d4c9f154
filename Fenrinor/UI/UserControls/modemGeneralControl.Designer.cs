namespace Fenrinor.UI.UserControls
{
    partial class modemGeneralControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Shared.Infra.LocalizationManager.Instance.LanguageChanged -= Translate;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            lblPhoneNumber = new System.Windows.Forms.Label();
            lblParity = new System.Windows.Forms.Label();
            lblDataBits = new System.Windows.Forms.Label();
            lblStopBits = new System.Windows.Forms.Label();
            txtPhoneNumber = new System.Windows.Forms.TextBox();
            ddlParity = new System.Windows.Forms.ComboBox();
            ddlStopBits = new System.Windows.Forms.ComboBox();
            ddlDataBits = new System.Windows.Forms.ComboBox();
            SuspendLayout();
            // 
            // lblPhoneNumber
            // 
            lblPhoneNumber.AutoSize = true;
            lblPhoneNumber.Location = new System.Drawing.Point(12, 11);
            lblPhoneNumber.Name = "lblPhoneNumber";
            lblPhoneNumber.Size = new System.Drawing.Size(75, 13);
            lblPhoneNumber.TabIndex = 0;
            lblPhoneNumber.Text = "PhoneNumber";
            // 
            // lblParity
            // 
            lblParity.AutoSize = true;
            lblParity.Location = new System.Drawing.Point(12, 51);
            lblParity.Name = "lblParity";
            lblParity.Size = new System.Drawing.Size(33, 13);
            lblParity.TabIndex = 1;
            lblParity.Text = "Parity";
            // 
            // lblDataBits
            // 
            lblDataBits.AutoSize = true;
            lblDataBits.Location = new System.Drawing.Point(12, 94);
            lblDataBits.Name = "lblDataBits";
            lblDataBits.Size = new System.Drawing.Size(47, 13);
            lblDataBits.TabIndex = 2;
            lblDataBits.Text = "DataBits";
            // 
            // lblStopBits
            // 
            lblStopBits.AutoSize = true;
            lblStopBits.Location = new System.Drawing.Point(12, 139);
            lblStopBits.Name = "lblStopBits";
            lblStopBits.Size = new System.Drawing.Size(46, 13);
            lblStopBits.TabIndex = 3;
            lblStopBits.Text = "StopBits";
            // 
            // txtPhoneNumber
            // 
            txtPhoneNumber.Location = new System.Drawing.Point(109, 8);
            txtPhoneNumber.Name = "txtPhoneNumber";
            txtPhoneNumber.Size = new System.Drawing.Size(121, 20);
            txtPhoneNumber.TabIndex = 4;
            txtPhoneNumber.Validated += txtPhoneNumber_Validated;
            // 
            // ddlParity
            // 
            ddlParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            ddlParity.FormattingEnabled = true;
            ddlParity.Items.AddRange(new object[] { "None", "Odd", "Even", "Mark", "Space" });
            ddlParity.Location = new System.Drawing.Point(109, 48);
            ddlParity.Name = "ddlParity";
            ddlParity.Size = new System.Drawing.Size(121, 21);
            ddlParity.TabIndex = 5;
            ddlParity.Validated += ddlParity_Validated;
            // 
            // ddlStopBits
            // 
            ddlStopBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            ddlStopBits.FormattingEnabled = true;
            ddlStopBits.Items.AddRange(new object[] { "None", "One", "Two", "OnePointFive" });
            ddlStopBits.Location = new System.Drawing.Point(109, 136);
            ddlStopBits.Name = "ddlStopBits";
            ddlStopBits.Size = new System.Drawing.Size(121, 21);
            ddlStopBits.TabIndex = 7;
            ddlStopBits.Validated += ddlStopBits_Validated;
            // 
            // ddlDataBits
            // 
            ddlDataBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            ddlDataBits.FormattingEnabled = true;
            ddlDataBits.Items.AddRange(new object[] { "7", "8" });
            ddlDataBits.Location = new System.Drawing.Point(109, 91);
            ddlDataBits.MaxDropDownItems = 2;
            ddlDataBits.Name = "ddlDataBits";
            ddlDataBits.Size = new System.Drawing.Size(121, 21);
            ddlDataBits.TabIndex = 6;
            ddlDataBits.Validated += ddlDataBits_Validated;
            // 
            // modemGeneralControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Transparent;
            Controls.Add(ddlDataBits);
            Controls.Add(ddlStopBits);
            Controls.Add(ddlParity);
            Controls.Add(txtPhoneNumber);
            Controls.Add(lblStopBits);
            Controls.Add(lblDataBits);
            Controls.Add(lblParity);
            Controls.Add(lblPhoneNumber);
            Name = "modemGeneralControl";
            Size = new System.Drawing.Size(243, 172);
            Load += modemGeneralControl_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblPhoneNumber;
        private System.Windows.Forms.Label lblParity;
        private System.Windows.Forms.Label lblDataBits;
        private System.Windows.Forms.Label lblStopBits;
        private System.Windows.Forms.TextBox txtPhoneNumber;
        private System.Windows.Forms.ComboBox ddlParity;
        private System.Windows.Forms.ComboBox ddlStopBits;
        private System.Windows.Forms.ComboBox ddlDataBits;
    }
}
