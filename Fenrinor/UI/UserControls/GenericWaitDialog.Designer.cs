using System.Drawing;
using System.Windows.Forms;

namespace Fenrinor.UI.UserControls
{
    public partial class GenericWaitDialog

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

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDetectingMeter = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lblDetectingMeter
            // 
            this.lblDetectingMeter.AutoSize = true;
            this.lblDetectingMeter.ForeColor = System.Drawing.Color.Gainsboro;
            this.lblDetectingMeter.Location = new System.Drawing.Point(8, 8);
            this.lblDetectingMeter.Name = "lblDetectingMeter";
            this.lblDetectingMeter.Size = new System.Drawing.Size(86, 13);
            this.lblDetectingMeter.TabIndex = 0;
            this.lblDetectingMeter.Text = "Detecting Meter.";
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(9, 28);
            this.progressBar.MarqueeAnimationSpeed = 50;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(354, 23);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar.TabIndex = 1;
            // 
            // DetectingMeterMessage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.lblDetectingMeter);
            this.Name = "DetectingMeterMessage";
            this.Size = new System.Drawing.Size(376, 68);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblDetectingMeter;
        private System.Windows.Forms.ProgressBar progressBar;
    }
}
