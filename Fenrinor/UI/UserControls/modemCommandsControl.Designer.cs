namespace Fenrinor.UI.UserControls
{
    partial class modemCommandsControl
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
            this.lblModemIni = new System.Windows.Forms.Label();
            this.lblDialIni = new System.Windows.Forms.Label();
            this.lblAnswerReady = new System.Windows.Forms.Label();
            this.lblAnswerError = new System.Windows.Forms.Label();
            this.lblAnswerConnected = new System.Windows.Forms.Label();
            this.lblAnswerBusy = new System.Windows.Forms.Label();
            this.lblAnswerNoCarrier = new System.Windows.Forms.Label();
            this.txtModemIni = new System.Windows.Forms.TextBox();
            this.txtDialIni = new System.Windows.Forms.TextBox();
            this.txtAnswerReady = new System.Windows.Forms.TextBox();
            this.txtAnswerError = new System.Windows.Forms.TextBox();
            this.txtAnswerConnected = new System.Windows.Forms.TextBox();
            this.txtAnswerBusy = new System.Windows.Forms.TextBox();
            this.txtAnswerNoCarrier = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblModemIni
            // 
            this.lblModemIni.AutoSize = true;
            this.lblModemIni.Location = new System.Drawing.Point(11, 5);
            this.lblModemIni.Name = "lblModemIni";
            this.lblModemIni.Size = new System.Drawing.Size(99, 13);
            this.lblModemIni.TabIndex = 0;
            this.lblModemIni.Text = "Modem Initialisation";
            // 
            // lblDialIni
            // 
            this.lblDialIni.AutoSize = true;
            this.lblDialIni.Location = new System.Drawing.Point(11, 31);
            this.lblDialIni.Name = "lblDialIni";
            this.lblDialIni.Size = new System.Drawing.Size(82, 13);
            this.lblDialIni.TabIndex = 1;
            this.lblDialIni.Text = "Dial Initialisation";
            // 
            // lblAnswerReady
            // 
            this.lblAnswerReady.AutoSize = true;
            this.lblAnswerReady.Location = new System.Drawing.Point(11, 57);
            this.lblAnswerReady.Name = "lblAnswerReady";
            this.lblAnswerReady.Size = new System.Drawing.Size(76, 13);
            this.lblAnswerReady.TabIndex = 2;
            this.lblAnswerReady.Text = "Answer Ready";
            // 
            // lblAnswerError
            // 
            this.lblAnswerError.AutoSize = true;
            this.lblAnswerError.Location = new System.Drawing.Point(11, 83);
            this.lblAnswerError.Name = "lblAnswerError";
            this.lblAnswerError.Size = new System.Drawing.Size(67, 13);
            this.lblAnswerError.TabIndex = 3;
            this.lblAnswerError.Text = "Answer Error";
            // 
            // lblAnswerConnected
            // 
            this.lblAnswerConnected.AutoSize = true;
            this.lblAnswerConnected.Location = new System.Drawing.Point(11, 109);
            this.lblAnswerConnected.Name = "lblAnswerConnected";
            this.lblAnswerConnected.Size = new System.Drawing.Size(97, 13);
            this.lblAnswerConnected.TabIndex = 4;
            this.lblAnswerConnected.Text = "Answer Connected";
            // 
            // lblAnswerBusy
            // 
            this.lblAnswerBusy.AutoSize = true;
            this.lblAnswerBusy.Location = new System.Drawing.Point(11, 135);
            this.lblAnswerBusy.Name = "lblAnswerBusy";
            this.lblAnswerBusy.Size = new System.Drawing.Size(68, 13);
            this.lblAnswerBusy.TabIndex = 5;
            this.lblAnswerBusy.Text = "Answer Busy";
            // 
            // lblAnswerNoCarrier
            // 
            this.lblAnswerNoCarrier.AutoSize = true;
            this.lblAnswerNoCarrier.Location = new System.Drawing.Point(11, 161);
            this.lblAnswerNoCarrier.Name = "lblAnswerNoCarrier";
            this.lblAnswerNoCarrier.Size = new System.Drawing.Size(92, 13);
            this.lblAnswerNoCarrier.TabIndex = 6;
            this.lblAnswerNoCarrier.Text = "Answer No Carrier";
            // 
            // txtModemIni
            // 
            this.txtModemIni.Location = new System.Drawing.Point(125, 2);
            this.txtModemIni.Name = "txtModemIni";
            this.txtModemIni.Size = new System.Drawing.Size(100, 20);
            this.txtModemIni.TabIndex = 7;
            this.txtModemIni.Validated += new System.EventHandler(this.txtModemIni_Validated);
            // 
            // txtDialIni
            // 
            this.txtDialIni.Location = new System.Drawing.Point(125, 28);
            this.txtDialIni.Name = "txtDialIni";
            this.txtDialIni.Size = new System.Drawing.Size(100, 20);
            this.txtDialIni.TabIndex = 8;
            this.txtDialIni.Validated += new System.EventHandler(this.txtDialIni_Validated);
            // 
            // txtAnswerReady
            // 
            this.txtAnswerReady.Location = new System.Drawing.Point(125, 54);
            this.txtAnswerReady.Name = "txtAnswerReady";
            this.txtAnswerReady.Size = new System.Drawing.Size(100, 20);
            this.txtAnswerReady.TabIndex = 9;
            this.txtAnswerReady.Validated += new System.EventHandler(this.txtAnswerReady_Validated);
            // 
            // txtAnswerError
            // 
            this.txtAnswerError.Location = new System.Drawing.Point(125, 80);
            this.txtAnswerError.Name = "txtAnswerError";
            this.txtAnswerError.Size = new System.Drawing.Size(100, 20);
            this.txtAnswerError.TabIndex = 10;
            this.txtAnswerError.Validated += new System.EventHandler(this.txtAnswerError_Validated);
            // 
            // txtAnswerConnected
            // 
            this.txtAnswerConnected.Location = new System.Drawing.Point(125, 106);
            this.txtAnswerConnected.Name = "txtAnswerConnected";
            this.txtAnswerConnected.Size = new System.Drawing.Size(100, 20);
            this.txtAnswerConnected.TabIndex = 11;
            this.txtAnswerConnected.Validated += new System.EventHandler(this.txtAnswerConnected_Validated);
            // 
            // txtAnswerBusy
            // 
            this.txtAnswerBusy.Location = new System.Drawing.Point(125, 132);
            this.txtAnswerBusy.Name = "txtAnswerBusy";
            this.txtAnswerBusy.Size = new System.Drawing.Size(100, 20);
            this.txtAnswerBusy.TabIndex = 12;
            this.txtAnswerBusy.Validated += new System.EventHandler(this.txtAnswerBusy_Validated);
            // 
            // txtAnswerNoCarrier
            // 
            this.txtAnswerNoCarrier.Location = new System.Drawing.Point(125, 158);
            this.txtAnswerNoCarrier.Name = "txtAnswerNoCarrier";
            this.txtAnswerNoCarrier.Size = new System.Drawing.Size(100, 20);
            this.txtAnswerNoCarrier.TabIndex = 13;
            this.txtAnswerNoCarrier.Validated += new System.EventHandler(this.txtAnswerNoCarrier_Validated);
            // 
            // modemCommandsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.txtAnswerNoCarrier);
            this.Controls.Add(this.txtAnswerBusy);
            this.Controls.Add(this.txtAnswerConnected);
            this.Controls.Add(this.txtAnswerError);
            this.Controls.Add(this.txtAnswerReady);
            this.Controls.Add(this.txtDialIni);
            this.Controls.Add(this.txtModemIni);
            this.Controls.Add(this.lblAnswerNoCarrier);
            this.Controls.Add(this.lblAnswerBusy);
            this.Controls.Add(this.lblAnswerConnected);
            this.Controls.Add(this.lblAnswerError);
            this.Controls.Add(this.lblAnswerReady);
            this.Controls.Add(this.lblDialIni);
            this.Controls.Add(this.lblModemIni);
            this.Name = "modemCommandsControl";
            this.Size = new System.Drawing.Size(273, 183);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblModemIni;
        private System.Windows.Forms.Label lblDialIni;
        private System.Windows.Forms.Label lblAnswerReady;
        private System.Windows.Forms.Label lblAnswerError;
        private System.Windows.Forms.Label lblAnswerConnected;
        private System.Windows.Forms.Label lblAnswerBusy;
        private System.Windows.Forms.Label lblAnswerNoCarrier;
        private System.Windows.Forms.TextBox txtModemIni;
        private System.Windows.Forms.TextBox txtDialIni;
        private System.Windows.Forms.TextBox txtAnswerReady;
        private System.Windows.Forms.TextBox txtAnswerError;
        private System.Windows.Forms.TextBox txtAnswerConnected;
        private System.Windows.Forms.TextBox txtAnswerBusy;
        private System.Windows.Forms.TextBox txtAnswerNoCarrier;
    }
}
