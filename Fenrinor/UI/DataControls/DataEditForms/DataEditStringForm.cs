/*
 * Checks a new text value for a meter value and stores it on OK. Input goes either into a text box
 * limited to the format's length or, for a value with an enumeration, through a list whose choice
 * is copied into that box. Each change of the text box reruns ValueValid and switches OK on or
 * off, and OK writes the text box's content.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Shared.Business.Connection;
using Shared.Infra;
using Fenrinor.UI.UserControls;

namespace Fenrinor.UI.DataControls.DataEditForms
{
    /// <summary>
    /// Edits a text value. With showText false (passwords) the typed characters are hidden. A text
    /// longer than the value's format allows is refused. A value with an enumeration has no parsed
    /// format: its texts in the current language are offered in a list instead, and SetValue
    /// writes the key of the text chosen.
    /// </summary>
    public class DataEditStringForm : DataEditForm
    {
        private System.ComponentModel.IContainer components = null;
        private GroupBox grpbxEditValue;
        private Label lblOldValue;
        private TextBox tbOldVal;
        private Label lblNewValue;
        private TextBox txtNewValue;
        private ComboBox cbNewValue;

        public DataEditStringForm(MeterObjectValue mov, bool showText)
        {
            InitializeComponent();
            // OK stays off until the first TextChanged brings a valid text.
            EnableOKButton(false);

            MeterObjectValue = mov;
            tbOldVal.Text = mov.Value;
            txtNewValue.UseSystemPasswordChar = !showText;
            // Blocks typing beyond the format's length; without a valid positive length the box
            // keeps its default limit.
            if (mov.FormatInfo != null && mov.FormatInfo.IsValid && mov.FormatInfo.Length > 0)
                txtNewValue.MaxLength = mov.FormatInfo.Length;
            if (mov.Enumeration != null)
            {
                // The list sits where the text box is and takes its place on screen; a choice is
                // copied into the hidden text box, so validation and OK still read that box.
                cbNewValue.Items.AddRange(mov.Enumeration.Values.ToArray<object>());
                cbNewValue.Visible = true;
                txtNewValue.Visible = false;
            }

            translate(this, EventArgs.Empty);
            LocalizationManager.Instance.LanguageChanged += new EventHandler(translate);
            txtNewValue.Select();
        }

        private void translate(object sender, EventArgs e)
        {
            UIHelperFuncs.SetControlText(this, TextDataEditForm.ResourceManager);
        }

        /// <summary>
        /// A null format accepts any text and an invalid format accepts none; with Length 8, a
        /// 9-character text fails unless an enumeration applies, which instead requires one of its
        /// texts.
        /// </summary>
        private bool ValueValid()
        {
            FormatInfo format = MeterObjectValue.FormatInfo;
            return format == null || (format.IsValid && (MeterObjectValue.Enumeration != null
                ? MeterObjectValue.Enumeration.ContainsValue(txtNewValue.Text) : txtNewValue.Text.Length <= format.Length));
        }

        private void cbNewValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Writing the text raises txtNewValue_TextChanged, which checks the chosen text
            // against the enumeration.
            txtNewValue.Text = (string)cbNewValue.SelectedItem;
        }

        private void txtNewValue_TextChanged(object sender, EventArgs e)
        {
            EnableOKButton(ValueValid());
        }

        protected override void btnOk_Click(object sender, EventArgs e)
        {
            // The text box holds the typed text or the text chosen in the list.
            MeterObjectValue.SetValue(txtNewValue.Text);
            base.btnOk_Click(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the handler added in the constructor, as the new delegate compares equal
                // to it.
                LocalizationManager.Instance.LanguageChanged -= new EventHandler(translate);
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.grpbxEditValue = new System.Windows.Forms.GroupBox();
            this.lblOldValue = new System.Windows.Forms.Label();
            this.tbOldVal = new System.Windows.Forms.TextBox();
            this.lblNewValue = new System.Windows.Forms.Label();
            this.txtNewValue = new System.Windows.Forms.TextBox();
            this.cbNewValue = new System.Windows.Forms.ComboBox();
            this.grpbxEditValue.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpbxEditValue
            // 
            this.grpbxEditValue.Controls.Add(this.lblOldValue);
            this.grpbxEditValue.Controls.Add(this.tbOldVal);
            this.grpbxEditValue.Controls.Add(this.lblNewValue);
            this.grpbxEditValue.Controls.Add(this.txtNewValue);
            this.grpbxEditValue.Controls.Add(this.cbNewValue);
            this.grpbxEditValue.Location = new System.Drawing.Point(12, 117);
            this.grpbxEditValue.Name = "grpbxEditValue";
            this.grpbxEditValue.Size = new System.Drawing.Size(257, 153);
            this.grpbxEditValue.TabIndex = 9;
            this.grpbxEditValue.TabStop = false;
            // 
            // lblOldValue
            // 
            this.lblOldValue.AutoSize = true;
            this.lblOldValue.Location = new System.Drawing.Point(6, 16);
            this.lblOldValue.Name = "lblOldValue";
            // 
            // tbOldVal
            // 
            this.tbOldVal.Location = new System.Drawing.Point(9, 32);
            this.tbOldVal.Name = "tbOldVal";
            this.tbOldVal.ReadOnly = true;
            this.tbOldVal.Size = new System.Drawing.Size(242, 20);
            this.tbOldVal.TabIndex = 13;
            // 
            // lblNewValue
            // 
            this.lblNewValue.AutoSize = true;
            this.lblNewValue.Location = new System.Drawing.Point(6, 63);
            this.lblNewValue.Name = "lblNewValue";
            // 
            // txtNewValue
            // 
            this.txtNewValue.Location = new System.Drawing.Point(9, 79);
            this.txtNewValue.Name = "txtNewValue";
            this.txtNewValue.Size = new System.Drawing.Size(242, 20);
            this.txtNewValue.TabIndex = 0;
            this.txtNewValue.TextChanged += new System.EventHandler(this.txtNewValue_TextChanged);
            // 
            // cbNewValue
            // 
            this.cbNewValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbNewValue.Location = new System.Drawing.Point(9, 79);
            this.cbNewValue.Name = "cbNewValue";
            this.cbNewValue.Size = new System.Drawing.Size(242, 21);
            this.cbNewValue.TabIndex = 1;
            this.cbNewValue.Visible = false;
            this.cbNewValue.SelectedIndexChanged += new System.EventHandler(this.cbNewValue_SelectedIndexChanged);
            // 
            // DataEditStringForm
            // 
            this.ClientSize = new System.Drawing.Size(281, 311);
            this.Controls.Add(this.grpbxEditValue);
            this.Name = "DataEditStringForm";
            this.Controls.SetChildIndex(this.grpbxEditValue, 0);
            this.grpbxEditValue.ResumeLayout(false);
            this.grpbxEditValue.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
