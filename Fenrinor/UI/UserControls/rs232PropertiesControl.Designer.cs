namespace Fenrinor.UI.UserControls
{
    partial class rs232PropertiesControl
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label lblPort;
        private System.IO.Ports.SerialPort serialPort1;
        private System.Windows.Forms.ComboBox ddlPort;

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

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            lblPort = new System.Windows.Forms.Label();
            serialPort1 = new System.IO.Ports.SerialPort(components);
            ddlPort = new System.Windows.Forms.ComboBox();
            SuspendLayout();
            // 
            // lblPort
            // 
            lblPort.AutoSize = true;
            lblPort.Location = new System.Drawing.Point(14, 11);
            lblPort.Name = "lblPort";
            lblPort.Size = new System.Drawing.Size(26, 13);
            lblPort.TabIndex = 0;
            lblPort.Text = "Port";
            // 
            // ddlPort
            // 
            ddlPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            ddlPort.FormattingEnabled = true;
            ddlPort.Location = new System.Drawing.Point(85, 8);
            ddlPort.Name = "ddlPort";
            ddlPort.Size = new System.Drawing.Size(100, 21);
            ddlPort.TabIndex = 10;
            ddlPort.Validated += ddlPort_Validated;
            // 
            // rs232PropertiesControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(ddlPort);
            Controls.Add(lblPort);
            Name = "rs232PropertiesControl";
            Size = new System.Drawing.Size(198, 194);
            Load += rs232PropertiesControl_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
