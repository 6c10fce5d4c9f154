namespace Fenrinor.UI.DataControls
{
    partial class IntervalLoggerControl
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Shared.Infra.LocalizationManager.Instance.LanguageChanged -= this.Translate;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            Telerik.WinControls.ThemeSource themeSource1 = new Telerik.WinControls.ThemeSource();
            this.radThemeManager1 = new Telerik.WinControls.RadThemeManager();
            this.components = new System.ComponentModel.Container();
            this.radGridView1 = new Telerik.WinControls.UI.RadGridView();
            this.lblHelpText = new System.Windows.Forms.Label();
            this.dtpStart = new System.Windows.Forms.DateTimePicker();
            this.dtpEnd = new System.Windows.Forms.DateTimePicker();
            this.nudBlockSize = new System.Windows.Forms.NumericUpDown();
            this.lblStart = new System.Windows.Forms.Label();
            this.btnRead = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lblEnd = new System.Windows.Forms.Label();
            this.lblBlockSize = new System.Windows.Forms.Label();
            this.pnlIntervalSelection = new System.Windows.Forms.Panel();
            this.cbStart = new System.Windows.Forms.CheckBox();
            this.cbEnd = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panelBlockSize = new System.Windows.Forms.Panel();
            this.lblAction = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudBlockSize)).BeginInit();
            this.pnlIntervalSelection.SuspendLayout();
            this.panelBlockSize.SuspendLayout();
            this.SuspendLayout();
            // 
            // radThemeManager1
            // 
            themeSource1.StorageType = Telerik.WinControls.ThemeStorageType.Resource;
            themeSource1.ThemeLocation = "Fenrinor.UI.Resources.RadGridViewStylesheet.xml";
            this.radThemeManager1.LoadedThemes.AddRange(new Telerik.WinControls.ThemeSource[] {
            themeSource1});
            // 
            // radGridView1
            // 
            this.radGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.radGridView1.DataMember = null;
            this.radGridView1.DataSource = null;
            this.radGridView1.EnableFiltering = false;
            this.radGridView1.Location = new System.Drawing.Point(3, 0);
            this.radGridView1.MasterGridViewTemplate.AllowAutoSizeColumns = false;
            this.radGridView1.MasterGridViewTemplate.AllowColumnChooser = false;
            this.radGridView1.MasterGridViewTemplate.AllowColumnHeaderContextMenu = false;
            this.radGridView1.MasterGridViewTemplate.AllowCellContextMenu = false;
            this.radGridView1.MasterGridViewTemplate.AllowColumnRemove = false;
            this.radGridView1.MasterGridViewTemplate.AllowDeleteRow = false;
            this.radGridView1.MasterGridViewTemplate.AllowDragToGroup = false;
            this.radGridView1.MasterGridViewTemplate.AllowEditRow = false;
            this.radGridView1.MasterGridViewTemplate.AllowNaturalSort = false;
            this.radGridView1.MasterGridViewTemplate.AllowRowSelection = false;
            this.radGridView1.MasterGridViewTemplate.ShowRowHeaderColumn = false;
            this.radGridView1.MasterGridViewTemplate.ColumnAutoWidth = true;
            this.radGridView1.MasterGridViewTemplate.EnableSorting = false;
            this.radGridView1.MasterGridViewTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            this.radGridView1.Name = "radGridView1";
            this.radGridView1.RootElement.AccessibleDescription = "";
            this.radGridView1.ShowGroupPanel = false;
            this.radGridView1.Size = new System.Drawing.Size(574, 310);
            this.radGridView1.SmallImageList = null;
            this.radGridView1.TabIndex = 1;
            this.radGridView1.Text = "radGridView1";
            this.radGridView1.ThemeName = "RadGridViewAldenexAndCylaren";
            this.radGridView1.MasterGridViewTemplate.AllowAddNewRow = false;
            this.radGridView1.MasterGridViewTemplate.AutoExpandGroups = true;
            // 
            // lblHelpText
            // 
            this.lblHelpText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHelpText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHelpText.Location = new System.Drawing.Point(3, 139);
            this.lblHelpText.Name = "lblHelpText";
            this.lblHelpText.Size = new System.Drawing.Size(574, 25);
            this.lblHelpText.TabIndex = 2;
            this.lblHelpText.Text = "lblHelpText";
            this.lblHelpText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dtpStart
            // 
            this.dtpStart.CustomFormat = "yy-MM-dd / HH:mm:ss";
            this.dtpStart.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpStart.Location = new System.Drawing.Point(86, 3);
            this.dtpStart.Name = "dtpStart";
            this.dtpStart.Size = new System.Drawing.Size(124, 20);
            this.dtpStart.TabIndex = 2;
            this.dtpStart.ValueChanged += new System.EventHandler(this.dtpStart_ValueChanged);
            // 
            // dtpEnd
            // 
            this.dtpEnd.CustomFormat = "yy-MM-dd / HH:mm:ss";
            this.dtpEnd.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpEnd.Location = new System.Drawing.Point(316, 3);
            this.dtpEnd.Name = "dtpEnd";
            this.dtpEnd.Size = new System.Drawing.Size(124, 20);
            this.dtpEnd.TabIndex = 3;
            this.dtpEnd.ValueChanged += new System.EventHandler(this.dtpEnd_ValueChanged);
            // 
            // nudBlockSize
            // 
            this.nudBlockSize.Location = new System.Drawing.Point(79, 3);
            this.nudBlockSize.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.nudBlockSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudBlockSize.Name = "nudBlockSize";
            this.nudBlockSize.Size = new System.Drawing.Size(36, 20);
            this.nudBlockSize.TabIndex = 4;
            this.nudBlockSize.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudBlockSize.ValueChanged += new System.EventHandler(this.nudBlockSize_ValueChanged);
            // 
            // lblStart
            // 
            this.lblStart.AutoSize = true;
            this.lblStart.Location = new System.Drawing.Point(16, 7);
            this.lblStart.Name = "lblStart";
            this.lblStart.Size = new System.Drawing.Size(39, 13);
            this.lblStart.TabIndex = 5;
            this.lblStart.Text = "lblStart";
            // 
            // btnRead
            // 
            this.btnRead.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRead.Location = new System.Drawing.Point(3, 353);
            this.btnRead.Name = "btnRead";
            this.btnRead.Size = new System.Drawing.Size(75, 23);
            this.btnRead.TabIndex = 6;
            this.btnRead.Text = "btnRead";
            this.btnRead.UseVisualStyleBackColor = true;
            this.btnRead.Click += new System.EventHandler(this.btnRead_Click);
            // 
            // btnReset
            // 
            this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnReset.Location = new System.Drawing.Point(84, 353);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(75, 23);
            this.btnReset.TabIndex = 7;
            this.btnReset.Text = "btnReset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.Location = new System.Drawing.Point(268, 353);
            this.progressBar1.MarqueeAnimationSpeed = 50;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(294, 23);
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar1.TabIndex = 8;
            // 
            // lblEnd
            // 
            this.lblEnd.AutoSize = true;
            this.lblEnd.Location = new System.Drawing.Point(230, 7);
            this.lblEnd.Name = "lblEnd";
            this.lblEnd.Size = new System.Drawing.Size(80, 13);
            this.lblEnd.TabIndex = 9;
            this.lblEnd.Text = "End date / time";
            // 
            // lblBlockSize
            // 
            this.lblBlockSize.AutoSize = true;
            this.lblBlockSize.Location = new System.Drawing.Point(9, 7);
            this.lblBlockSize.Name = "lblBlockSize";
            this.lblBlockSize.Size = new System.Drawing.Size(55, 13);
            this.lblBlockSize.TabIndex = 10;
            this.lblBlockSize.Text = "Blocksize:";
            // 
            // pnlIntervalSelection
            // 
            this.pnlIntervalSelection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlIntervalSelection.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlIntervalSelection.Controls.Add(this.cbStart);
            this.pnlIntervalSelection.Controls.Add(this.cbEnd);
            this.pnlIntervalSelection.Controls.Add(this.dtpStart);
            this.pnlIntervalSelection.Controls.Add(this.dtpEnd);
            this.pnlIntervalSelection.Controls.Add(this.lblEnd);
            this.pnlIntervalSelection.Controls.Add(this.lblStart);
            this.pnlIntervalSelection.Location = new System.Drawing.Point(3, 319);
            this.pnlIntervalSelection.Name = "pnlIntervalSelection";
            this.pnlIntervalSelection.Size = new System.Drawing.Size(447, 28);
            this.pnlIntervalSelection.TabIndex = 11;
            // 
            // cbStart
            // 
            this.cbStart.AutoSize = true;
            this.cbStart.Location = new System.Drawing.Point(2, 7);
            this.cbStart.Name = "cbStart";
            this.cbStart.Size = new System.Drawing.Size(15, 14);
            this.cbStart.TabIndex = 12;
            this.cbStart.UseVisualStyleBackColor = true;
            this.cbStart.CheckedChanged += new System.EventHandler(this.cbStart_CheckedChanged);
            // 
            // cbEnd
            // 
            this.cbEnd.AutoSize = true;
            this.cbEnd.Location = new System.Drawing.Point(216, 7);
            this.cbEnd.Name = "cbEnd";
            this.cbEnd.Size = new System.Drawing.Size(15, 14);
            this.cbEnd.TabIndex = 11;
            this.cbEnd.UseVisualStyleBackColor = true;
            this.cbEnd.CheckedChanged += new System.EventHandler(this.cbReadAll_CheckedChanged);
            // 
            // panelBlockSize
            // 
            this.panelBlockSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.panelBlockSize.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelBlockSize.Controls.Add(this.lblBlockSize);
            this.panelBlockSize.Controls.Add(this.nudBlockSize);
            this.panelBlockSize.Location = new System.Drawing.Point(456, 319);
            this.panelBlockSize.Name = "panelBlockSize";
            this.panelBlockSize.Size = new System.Drawing.Size(120, 28);
            this.panelBlockSize.TabIndex = 12;
            // 
            // lblAction
            // 
            this.lblAction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblAction.AutoSize = true;
            this.lblAction.Location = new System.Drawing.Point(165, 358);
            this.lblAction.Name = "lblAction";
            this.lblAction.Size = new System.Drawing.Size(40, 13);
            this.lblAction.TabIndex = 13;
            this.lblAction.Text = "Action:";
            // 
            // IntervalLoggerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.lblAction);
            this.Controls.Add(this.panelBlockSize);
            this.Controls.Add(this.lblHelpText);
            this.Controls.Add(this.pnlIntervalSelection);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnRead);
            this.Controls.Add(this.radGridView1);
            this.Name = "IntervalLoggerControl";
            this.Size = new System.Drawing.Size(580, 380);
            this.SizeChanged += new System.EventHandler(this.IntervalLoggerControl_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudBlockSize)).EndInit();
            this.pnlIntervalSelection.ResumeLayout(false);
            this.pnlIntervalSelection.PerformLayout();
            this.panelBlockSize.ResumeLayout(false);
            this.panelBlockSize.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Telerik.WinControls.UI.RadGridView radGridView1;
        private System.Windows.Forms.DateTimePicker dtpStart;
        private System.Windows.Forms.DateTimePicker dtpEnd;
        private System.Windows.Forms.NumericUpDown nudBlockSize;
        private System.Windows.Forms.Label lblStart;
        private System.Windows.Forms.Button btnRead;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label lblEnd;
        private System.Windows.Forms.Label lblBlockSize;
        private System.Windows.Forms.Panel pnlIntervalSelection;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label lblHelpText;
        private System.Windows.Forms.CheckBox cbEnd;
        private System.Windows.Forms.CheckBox cbStart;
        private System.Windows.Forms.Panel panelBlockSize;
        private System.Windows.Forms.Label lblAction;
        private Telerik.WinControls.RadThemeManager radThemeManager1;
    }
}
