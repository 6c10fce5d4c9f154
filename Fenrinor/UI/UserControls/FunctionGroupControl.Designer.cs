namespace Fenrinor.UI.UserControls
{
    partial class FunctionGroupControl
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Telerik.WinControls.ThemeSource themeSource1 = new Telerik.WinControls.ThemeSource();
            this.functionTree = new Telerik.WinControls.UI.RadPanelBar();
            this.radThemeManager1 = new Telerik.WinControls.RadThemeManager();
            ((System.ComponentModel.ISupportInitialize)(this.functionTree)).BeginInit();
            this.SuspendLayout();
            // 
            // functionTree
            // 
            this.functionTree.BackColor = System.Drawing.Color.Transparent;
            this.functionTree.Caption = "Default Caption";
            this.functionTree.CaptionHeight = 0;
            this.functionTree.CaptionTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.functionTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.functionTree.Location = new System.Drawing.Point(0, 0);
            this.functionTree.Margin = new System.Windows.Forms.Padding(4);
            this.functionTree.Name = "functionTree";
            this.functionTree.Size = new System.Drawing.Size(261, 415);
            this.functionTree.TabIndex = 0;
            this.functionTree.Text = "radPanelBar1";
            this.functionTree.ThemeName = "Office2007Silver";
            // 
            // radThemeManager1
            // 
            themeSource1.StorageType = Telerik.WinControls.ThemeStorageType.Resource;
            themeSource1.ThemeLocation = "Fenrinor.UI.Resources.FunctionGroupButtonStylesheet.xml";
            this.radThemeManager1.LoadedThemes.AddRange(new Telerik.WinControls.ThemeSource[] {
            themeSource1});
            // 
            // FunctionGroupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.functionTree);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "FunctionGroupControl";
            this.Size = new System.Drawing.Size(261, 415);
            ((System.ComponentModel.ISupportInitialize)(this.functionTree)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Telerik.WinControls.UI.RadPanelBar functionTree;
        private Telerik.WinControls.RadThemeManager radThemeManager1;
    }
}
