/*
 * Holds the header that all edit dialogs share: setting MeterObjectValue fills the caption, the
 * name and code labels, and the read-only description from that value. Derived dialogs keep OK
 * disabled through EnableOKButton until the input is valid, and they override btnOk_Click to store
 * the value before closing.
 */
using System;
using System.Windows.Forms;
using Shared.Business.Connection;

namespace Fenrinor.UI.DataControls.DataEditForms
{
    /// <summary>
    /// Base of the edit dialogs: a header with the value's name, code and description above the
    /// edit area (which the dialogs place at y = 117), and OK/Cancel at the bottom right. Shown on
    /// its own for a type without a dialog; OK then changes nothing.
    /// </summary>
    public class DataEditForm : Form
    {
        protected Button btnOk;
        protected Button btnCancel;
        private Label lblName;
        private Label lblCode;
        private TextBox txtDescription;
        private MeterObjectValue meterObjectValue;

        public DataEditForm()
        {
            InitializeComponent();
        }

        public MeterObjectValue MeterObjectValue
        {
            get { return meterObjectValue; }
            set
            {
                meterObjectValue = value;
                Text = value.Name;
                lblName.Text = value.Name;
                lblCode.Text = value.Code;
                txtDescription.Text = value.Description;
            }
        }

        protected void EnableOKButton(bool enable)
        {
            btnOk.Enabled = enable;
        }

        /// <summary>
        /// The dialogs write the new value into the MeterObjectValue before calling this.
        /// </summary>
        protected virtual void btnOk_Click(object sender, EventArgs e)
        {
            // Cancel needs no handler because its DialogResult and CancelButton close the form; OK
            // sets the result here so ShowDialog returns OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// OK and Cancel are anchored bottom-right, so dialogs that widen the form keep them at its
        /// right edge.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblName = new System.Windows.Forms.Label();
            this.lblCode = new System.Windows.Forms.Label();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOk.Location = new System.Drawing.Point(194, 276);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 100;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(113, 276);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 101;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont, System.Drawing.FontStyle.Bold);
            this.lblName.Location = new System.Drawing.Point(12, 9);
            this.lblName.Name = "lblName";
            // 
            // lblCode
            // 
            this.lblCode.AutoSize = true;
            this.lblCode.Location = new System.Drawing.Point(12, 29);
            this.lblCode.Name = "lblCode";
            // 
            // txtDescription
            // 
            this.txtDescription.BorderStyle = BorderStyle.None;
            this.txtDescription.Location = new System.Drawing.Point(12, 49);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.ReadOnly = true;
            this.txtDescription.Size = new System.Drawing.Size(257, 60);
            this.txtDescription.TabStop = false;
            // 
            // DataEditForm
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(281, 311);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblCode);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataEditForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
