namespace Fenrinor.UI.UserControls
{
    partial class ParsingMeterFunctionTreeMessage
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
            lblParsing = new System.Windows.Forms.Label();
            progressBar1 = new System.Windows.Forms.ProgressBar();
            SuspendLayout();
            // 
            // lblParsing
            // 
            lblParsing.AutoSize = true;
            lblParsing.ForeColor = System.Drawing.Color.Gainsboro;
            lblParsing.Location = new System.Drawing.Point(8, 8);
            lblParsing.Name = "lblParsing";
            lblParsing.Size = new System.Drawing.Size(42, 13);
            lblParsing.TabIndex = 0;
            lblParsing.Text = "Parsing";
            // 
            // progressBar1
            // 
            progressBar1.Location = new System.Drawing.Point(9, 28);
            progressBar1.MarqueeAnimationSpeed = 50;
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new System.Drawing.Size(354, 23);
            progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            progressBar1.TabIndex = 1;
            // 
            // ParsingMeterFunctionTreeMessage
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Transparent;
            BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            Controls.Add(progressBar1);
            Controls.Add(lblParsing);
            Name = "ParsingMeterFunctionTreeMessage";
            Size = new System.Drawing.Size(376, 68);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblParsing;
        private System.Windows.Forms.ProgressBar progressBar1;
    }
}
