/*
 * Shows an error text in a read-only, scrollable box under a caption. Its OK button is both accept
 * and cancel button, so Enter and Escape close the window too.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Fenrinor.UI
{
    /// <summary>
    /// Shows an error text in a window of its own; the caption defaults to "Error".
    /// </summary>
    public class UTErrorWindow : Form
    {
        private TextBox txtError;
        private Button btnOk;

        public UTErrorWindow(string text)
            : this(text, TextMainForm.Error)
        {
        }

        public UTErrorWindow(string text, string caption)
        {
            InitializeComponent();
            Text = caption;
            txtError.Text = text;
        }

        private void InitializeComponent()
        {
            this.txtError = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtError
            // 
            this.txtError.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.txtError.Location = new System.Drawing.Point(12, 12);
            this.txtError.Multiline = true;
            this.txtError.Name = "txtError";
            this.txtError.ReadOnly = true;
            this.txtError.ScrollBars = ScrollBars.Vertical;
            this.txtError.Size = new System.Drawing.Size(360, 100);
            this.txtError.TabIndex = 1;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(297, 121);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "OK";
            this.btnOk.Click += (sender, e) => Close();
            // 
            // UTErrorWindow
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnOk;
            this.ClientSize = new System.Drawing.Size(384, 156);
            this.Controls.Add(this.txtError);
            this.Controls.Add(this.btnOk);
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.Name = "UTErrorWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
