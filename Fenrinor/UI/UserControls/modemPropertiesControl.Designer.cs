namespace Fenrinor.UI.UserControls
{
    partial class modemPropertiesControl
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
            this.modemTabControl = new System.Windows.Forms.TabControl();
            this.tbGeneralSettings = new System.Windows.Forms.TabPage();
            this.tbModemCommands = new System.Windows.Forms.TabPage();
            this.modemTabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // modemTabControl
            // 
            this.modemTabControl.Controls.Add(this.tbGeneralSettings);
            this.modemTabControl.Controls.Add(this.tbModemCommands);
            this.modemTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.modemTabControl.Location = new System.Drawing.Point(0, 0);
            this.modemTabControl.Name = "modemTabControl";
            this.modemTabControl.SelectedIndex = 0;
            this.modemTabControl.Size = new System.Drawing.Size(348, 316);
            this.modemTabControl.TabIndex = 0;
            // 
            // tbGeneralSettings
            // 
            this.tbGeneralSettings.Location = new System.Drawing.Point(4, 22);
            this.tbGeneralSettings.Name = "tbGeneralSettings";
            this.tbGeneralSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tbGeneralSettings.Size = new System.Drawing.Size(340, 290);
            this.tbGeneralSettings.TabIndex = 0;
            this.tbGeneralSettings.Text = "General";
            // 
            // tbModemCommands
            // 
            this.tbModemCommands.Location = new System.Drawing.Point(4, 22);
            this.tbModemCommands.Name = "tbModemCommands";
            this.tbModemCommands.Padding = new System.Windows.Forms.Padding(3);
            this.tbModemCommands.Size = new System.Drawing.Size(340, 290);
            this.tbModemCommands.TabIndex = 1;
            this.tbModemCommands.Text = "Commands";
            this.tbModemCommands.UseVisualStyleBackColor = true;
            // 
            // modemPropertiesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.modemTabControl);
            this.Name = "modemPropertiesControl";
            this.Size = new System.Drawing.Size(348, 316);
            this.modemTabControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl modemTabControl;
        private System.Windows.Forms.TabPage tbGeneralSettings;
        private System.Windows.Forms.TabPage tbModemCommands;
    }
}
