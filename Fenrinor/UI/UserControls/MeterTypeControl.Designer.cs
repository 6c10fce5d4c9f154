namespace Fenrinor.UI.UserControls
{
    partial class MeterTypeControl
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
                Shared.Infra.LocalizationManager.Instance.LanguageChanged -= translate;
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
            lblHeader = new System.Windows.Forms.Label();
            lblMessage = new System.Windows.Forms.Label();
            cmbMeterTypes = new System.Windows.Forms.ComboBox();
            btnSelect = new System.Windows.Forms.Button();
            panel1 = new System.Windows.Forms.Panel();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // lblHeader
            // 
            lblHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
            lblHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblHeader.ForeColor = System.Drawing.Color.Gainsboro;
            lblHeader.Location = new System.Drawing.Point(0, 0);
            lblHeader.Name = "lblHeader";
            lblHeader.Size = new System.Drawing.Size(275, 23);
            lblHeader.TabIndex = 0;
            lblHeader.Text = "Header";
            lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMessage
            // 
            lblMessage.ForeColor = System.Drawing.Color.Gainsboro;
            lblMessage.Location = new System.Drawing.Point(3, 32);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new System.Drawing.Size(236, 47);
            lblMessage.TabIndex = 1;
            lblMessage.Text = "Message";
            // 
            // cmbMeterTypes
            // 
            cmbMeterTypes.FormattingEnabled = true;
            cmbMeterTypes.Location = new System.Drawing.Point(93, 89);
            cmbMeterTypes.Name = "cmbMeterTypes";
            cmbMeterTypes.Size = new System.Drawing.Size(145, 21);
            cmbMeterTypes.TabIndex = 2;
            // 
            // btnSelect
            // 
            btnSelect.Location = new System.Drawing.Point(93, 133);
            btnSelect.Name = "btnSelect";
            btnSelect.Size = new System.Drawing.Size(145, 23);
            btnSelect.TabIndex = 3;
            btnSelect.Text = "Select";
            btnSelect.UseVisualStyleBackColor = true;
            btnSelect.Click += btnSelect_Click;
            // 
            // panel1
            // 
            panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panel1.Controls.Add(cmbMeterTypes);
            panel1.Controls.Add(lblMessage);
            panel1.Controls.Add(btnSelect);
            panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(275, 171);
            panel1.TabIndex = 4;
            // 
            // MeterTypeControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Transparent;
            BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            Controls.Add(lblHeader);
            Controls.Add(panel1);
            Name = "MeterTypeControl";
            Size = new System.Drawing.Size(275, 171);
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label lblHeader;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.ComboBox cmbMeterTypes;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.Panel panel1;
    }
}
