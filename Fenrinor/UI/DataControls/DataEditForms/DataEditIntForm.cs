/*
 * Checks a new integer typed for a meter value and, when the value has both conversion formulas,
 * keeps a secondary box in step with it. Each change of the primary box parses it, checks the
 * intervals and the format, and enables OK accordingly; when it is valid, the converted value is
 * written into the secondary box. A change of the secondary box converts back and writes the
 * primary box, which then runs the same check. The isTextChanging flag stops the two handlers from
 * feeding each other, and OK stores the primary box's text.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Shared.Business.Connection;
using Shared.Infra;
using Shared.Infra.MeterObjectFormat;
using Shared.Infra.NCalcWrapper;
using Fenrinor.UI.UserControls;

namespace Fenrinor.UI.DataControls.DataEditForms
{
    /// <summary>
    /// Edits an integer value: the new value must fit the format and lie in one of the value's
    /// intervals. When the value has both conversion formulas, a secondary value can be entered
    /// instead; it is converted to the primary value through the secondary-to-primary formula.
    /// </summary>
    public class DataEditIntForm : DataEditForm
    {
        /// <summary>
        /// Result of the last primary check; it decides whether the secondary box is updated.
        /// </summary>
        bool valueValid = false;
        /// <summary>
        /// True while one handler writes the other box, so that box's TextChanged does not convert
        /// back.
        /// </summary>
        bool isTextChanging = false;

        private System.ComponentModel.IContainer components = null;
        private TextBox tbOldVal;
        private Label lblOldValue;
        private Label lblNewValue;
        private GroupBox groupBox1;
        private Label lblMask;
        private NumericTextbox txtNewValue;
        private TextBox txtFormat;
        private GroupBox groupBox2;
        private Label lblOldSecondaryValue;
        private TextBox txtOldSecondaryValue;
        private Label lblNewSecondaryValue;
        private NumericTextbox txtNewSecondaryValue;

        public DataEditIntForm(MeterObjectValue mov)
        {
            InitializeComponent();
            // The new value box starts empty, so OK stays off until a TextChanged brings a valid
            // value.
            EnableOKButton(false);

            MeterObjectValue = mov;
            tbOldVal.Text = mov.Value;
            txtNewValue.FormatInfo = mov.FormatInfo;
            txtFormat.Text = txtNewValue.TextForUI;

            // The secondary side is shown only when both formulas exist.
            if (string.IsNullOrEmpty(mov.FormulaPrimToSec) || string.IsNullOrEmpty(mov.FormulaSecToPrim))
            {
                this.Controls.Remove(groupBox2);
                // Shrinks the window by the group's 257 plus the 6 gap, so the 545 client width
                // becomes 282; the bottom-right anchored buttons follow the edge. The later
                // Controls.Contains(groupBox2) checks rely on this removal.
                this.Width -= groupBox2.Width + 6;
            }
            else
            {
                txtOldSecondaryValue.Text = mov.SecondaryValue;
                // The secondary box uses its own format, parsed from SecondaryFormat, not the
                // primary one.
                txtNewSecondaryValue.FormatInfo = FormatInfoParser.ParseValue(mov.SecondaryFormat);
            }

            // Sets the texts once now; the subscription redoes them on each language change and is
            // removed again in Dispose.
            translate(this, EventArgs.Empty);
            LocalizationManager.Instance.LanguageChanged += new EventHandler(translate);
            txtNewValue.Select();
        }

        public void SetFocusOnSecondaryValue()
        {
            txtNewSecondaryValue.Select();
        }

        private void translate(object sender, EventArgs e)
        {
            UIHelperFuncs.SetControlText(this, TextDataEditForm.ResourceManager);
        }

        /// <summary>
        /// With intervals 0–10 and 20–30, the value 25 passes through the second interval and 15
        /// fails both.
        /// </summary>
        private bool IsValueInInterval(int value)
        {
            // With no intervals every value is allowed; bounds are inclusive.
            if (MeterObjectValue.Intervals == null || MeterObjectValue.Intervals.Count == 0)
                return true;

            foreach (MeterObjectIntervalContainer item in MeterObjectValue.Intervals)
            {
                if (value >= item.MinValue && value <= item.MaxValue)
                    return true;
            }
            return false;
        }

        private void txtNewValue_TextChanged(object sender, EventArgs e)
        {
            int value;
            // The checks short-circuit, so intervals and format are checked only for text that
            // parses as an int.
            valueValid = int.TryParse(txtNewValue.Text, out value)
                && IsValueInInterval(value)
                && FormatInfoValidator.ValidateValue(txtNewValue.Text, MeterObjectValue.Format, MeterObjectValue.FormatInfo);

            // Writing the secondary box raises its TextChanged; the flag keeps it from converting
            // back into this box.
            if (valueValid && !isTextChanging && Controls.Contains(groupBox2))
            {
                isTextChanging = true;
                // With a formula of "$prim$ * 2" and "21" typed, the expression "21 * 2" is
                // evaluated and "42" goes into the secondary box.
                txtNewSecondaryValue.Text = Evaluate(MeterObjectValue.FilledInFormulaPrimToSec, "$prim$", txtNewValue.Text);
                isTextChanging = false;
            }

            // This also runs when the secondary handler writes the primary box, so a converted
            // value enables or disables OK in the same way.
            EnableOKButton(valueValid);
        }

        private void txtNewSecondaryValue_TextChanged(object sender, EventArgs e)
        {
            if (isTextChanging)
                return;

            double secondary;
            // A comma is read as a decimal point; text that does not parse, such as a lone "-",
            // leaves the primary box as it is.
            if (!double.TryParse(txtNewSecondaryValue.Text.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out secondary))
                return;

            isTextChanging = true;
            // The invariant culture gives the formula a '.' decimal point whatever the UI culture.
            string primary = Evaluate(MeterObjectValue.FilledInFormulaSecToPrim, "$sec$", secondary.ToString(CultureInfo.InvariantCulture));
            // Math.Round rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4; a result that
            // does not parse, such as the error text, is written as it stands.
            double primaryValue;
            // The primary value is an integer, so the converted value is rounded.
            txtNewValue.Text = double.TryParse(primary, NumberStyles.Float, CultureInfo.InvariantCulture, out primaryValue)
                ? ((int)Math.Round(primaryValue)).ToString()
                : primary;
            isTextChanging = false;
        }

        /// <summary>
        /// Evaluates the formula with the value in place of the placeholder; a formula that does not
        /// evaluate gives its error text, which then fails the primary validation.
        /// </summary>
        private static string Evaluate(string formula, string placeholder, string value)
        {
            // A null formula becomes an empty expression, which then goes into the catch below if
            // it does not evaluate.
            string expression = (formula ?? string.Empty).Replace(placeholder, value);
            try
            {
                return Convert.ToString(ExpressionEvaluator.Evaluate(expression), CultureInfo.InvariantCulture);
            }
            catch
            {
                // Any exception from evaluation ends here; the text never parses as an int, so OK
                // is disabled.
                return string.Format("Unable to evaluate expression {0}", expression);
            }
        }

        protected override void btnOk_Click(object sender, EventArgs e)
        {
            // Even after a secondary entry, the primary box holds the converted and rounded value,
            // so that is what is stored.
            MeterObjectValue.SetValue(txtNewValue.Text);
            base.btnOk_Click(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A new delegate for the same method and instance compares equal, so this removes
                // the one added in the constructor.
                LocalizationManager.Instance.LanguageChanged -= new EventHandler(translate);
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Moves the inherited OK and Cancel to the right of the wider two-group layout, with
        /// groupBox2 at x 275 beside groupBox1.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbOldVal = new System.Windows.Forms.TextBox();
            this.lblOldValue = new System.Windows.Forms.Label();
            this.lblNewValue = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtFormat = new System.Windows.Forms.TextBox();
            this.lblMask = new System.Windows.Forms.Label();
            this.txtNewValue = new Fenrinor.UI.DataControls.DataEditForms.NumericTextbox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lblOldSecondaryValue = new System.Windows.Forms.Label();
            this.txtOldSecondaryValue = new System.Windows.Forms.TextBox();
            this.lblNewSecondaryValue = new System.Windows.Forms.Label();
            this.txtNewSecondaryValue = new Fenrinor.UI.DataControls.DataEditForms.NumericTextbox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(458, 276);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(377, 276);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblOldValue);
            this.groupBox1.Controls.Add(this.tbOldVal);
            this.groupBox1.Controls.Add(this.lblNewValue);
            this.groupBox1.Controls.Add(this.txtNewValue);
            this.groupBox1.Controls.Add(this.lblMask);
            this.groupBox1.Controls.Add(this.txtFormat);
            this.groupBox1.Location = new System.Drawing.Point(12, 117);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(257, 153);
            this.groupBox1.TabIndex = 16;
            this.groupBox1.TabStop = false;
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
            // lblMask
            // 
            this.lblMask.AutoSize = true;
            this.lblMask.Location = new System.Drawing.Point(6, 110);
            this.lblMask.Name = "lblMask";
            // 
            // txtFormat
            // 
            this.txtFormat.Location = new System.Drawing.Point(9, 126);
            this.txtFormat.Name = "txtFormat";
            this.txtFormat.ReadOnly = true;
            this.txtFormat.Size = new System.Drawing.Size(242, 20);
            this.txtFormat.TabIndex = 18;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lblOldSecondaryValue);
            this.groupBox2.Controls.Add(this.txtOldSecondaryValue);
            this.groupBox2.Controls.Add(this.lblNewSecondaryValue);
            this.groupBox2.Controls.Add(this.txtNewSecondaryValue);
            this.groupBox2.Location = new System.Drawing.Point(275, 117);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(257, 153);
            this.groupBox2.TabIndex = 19;
            this.groupBox2.TabStop = false;
            // 
            // lblOldSecondaryValue
            // 
            this.lblOldSecondaryValue.AutoSize = true;
            this.lblOldSecondaryValue.Location = new System.Drawing.Point(6, 16);
            this.lblOldSecondaryValue.Name = "lblOldSecondaryValue";
            // 
            // txtOldSecondaryValue
            // 
            this.txtOldSecondaryValue.Location = new System.Drawing.Point(9, 32);
            this.txtOldSecondaryValue.Name = "txtOldSecondaryValue";
            this.txtOldSecondaryValue.ReadOnly = true;
            this.txtOldSecondaryValue.Size = new System.Drawing.Size(242, 20);
            this.txtOldSecondaryValue.TabIndex = 13;
            // 
            // lblNewSecondaryValue
            // 
            this.lblNewSecondaryValue.AutoSize = true;
            this.lblNewSecondaryValue.Location = new System.Drawing.Point(6, 63);
            this.lblNewSecondaryValue.Name = "lblNewSecondaryValue";
            // 
            // txtNewSecondaryValue
            // 
            this.txtNewSecondaryValue.Location = new System.Drawing.Point(9, 79);
            this.txtNewSecondaryValue.Name = "txtNewSecondaryValue";
            this.txtNewSecondaryValue.Size = new System.Drawing.Size(242, 20);
            this.txtNewSecondaryValue.TabIndex = 0;
            this.txtNewSecondaryValue.TextChanged += new System.EventHandler(this.txtNewSecondaryValue_TextChanged);
            // 
            // DataEditIntForm
            // 
            this.ClientSize = new System.Drawing.Size(545, 311);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "DataEditIntForm";
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.Controls.SetChildIndex(this.groupBox2, 0);
            this.Controls.SetChildIndex(this.btnOk, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
