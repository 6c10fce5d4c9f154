/*
 * Provides a dialog for editing a fixed-point meter value. If the object has formulas in both
 * directions, it also shows a linked secondary value. The constructor copies the old values into
 * read-only boxes and applies format info to the two numeric text boxes. When either formula is
 * missing, it removes the secondary side entirely. Each keystroke in one box parses the number and
 * fills the other box through the matching formula; the shared isTextChanging flag stops the two
 * TextChanged handlers from triggering each other endlessly. Two validity flags, valueChanged and
 * secondaryValueChanged, are set by the handlers and combined in SetButtonState to decide whether
 * OK is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;
using Shared.Business.Connection;
using Shared.Infra;
using Shared.Infra.NCalcWrapper;
using Fenrinor.UI.UserControls;
using Shared.Infra.MeterObjectFormat;

namespace Fenrinor.UI.DataControls.DataEditForms
{
    /// <summary>
    /// Relies on the base form for EnableOKButton, btnOk, btnCancel and MeterObjectValue; OK starts
    /// disabled and is only enabled through SetButtonState.
    /// </summary>
    public class DataEditFixedPointForm : DataEditForm
    {
        /// <summary>
        /// Despite their names, these two flags mean "current text is valid", not just "edited":
        /// they are false whenever parsing, interval checks or format validation fail.
        /// </summary>
        bool valueChanged = false;
        bool secondaryValueChanged = false;
        /// <summary>
        /// Set while one box is being filled by a formula, so that the other box's TextChanged
        /// handler does not run the reverse formula and overwrite the text just typed.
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
        private TextBox txtSecondaryFormat;
        private Label lblSecondaryMask;
        private NumericTextbox txtNewSecondaryValue;
        private TextBox txtOldSecondaryValue;
        private Label lblNewSecondaryValue;
        private Label lblOldSecondaryValue;
        private Label lblPrimToSec;
        private Label lblSecToPrim;
        private TextBox txtPrimToSec;
        private TextBox txtSecToPrim;

        public DataEditFixedPointForm(MeterObjectValue mov)
            : this(mov, true)
        {
        }

        /// <summary>
        /// The initial instance is replaced in the constructor by the as-cast of mov, which yields
        /// null for any other value type; every handler reads this field's members.
        /// </summary>
        private MeterObjectFixedPointValue meterObjectFixedPointValue = new MeterObjectFixedPointValue();
        /// <summary>
        /// Order matters here: the format info must be on the text boxes before the old values are
        /// shown. SetSecondaryValueProperties must run before any edit, because the formula and
        /// validation code read the SecondaryFormatInfo that it parses.
        /// </summary>
        private DataEditFixedPointForm(MeterObjectValue mov, bool valueIsEditable)
        {
            InitializeComponent();
            // Disabled up front so an unedited dialog cannot be confirmed.
            EnableOKButton(false);

            MeterObjectValue = mov;
            meterObjectFixedPointValue = mov as MeterObjectFixedPointValue;

            txtFormat.Text = txtNewValue.TextForUI;
            this.SetPrimaryValueProperties(valueIsEditable);

            tbOldVal.Text = mov.ToString(UTEnums.ToStringParam.UI);
            txtOldSecondaryValue.Text = mov.SecondaryValue;

            // The formula text rows are only shown when logging is enabled, but they are still
            // filled and still drive SetButtonState.
            bool visibility = CustomSettings.LoggingEnabled();          
            txtPrimToSec.Visible = visibility;
            lblPrimToSec.Visible = visibility;
            lblSecToPrim.Visible = visibility;
            txtSecToPrim.Visible = visibility;

            // Both formulas are needed for the two-way link; if either is missing, txtPrimToSec
            // stays empty and SetButtonState ignores the secondary flag.
            if (string.IsNullOrEmpty(mov.FormulaPrimToSec) || string.IsNullOrEmpty(mov.FormulaSecToPrim))
            {                
                this.Controls.Remove(groupBox2);
                this.Controls.Remove(txtPrimToSec);
                this.Controls.Remove(lblPrimToSec);
                this.Controls.Remove(lblSecToPrim);
                this.Controls.Remove(txtSecToPrim);

                // With the designer sizes this shrinks the form by 257 + 4 = 261 pixels, so the
                // buttons are nudged 5 pixels left to stay inside it.
                this.Width -= groupBox2.Width;
                this.Width -= 4;
                btnCancel.Location = new System.Drawing.Point(btnCancel.Location.X - 5, btnCancel.Location.Y);
                btnOk.Location = new System.Drawing.Point(btnOk.Location.X - 5, btnOk.Location.Y);
            }
            else
            {
                txtPrimToSec.Text = mov.FormulaPrimToSec;
                txtSecToPrim.Text = mov.FormulaSecToPrim;
                txtSecondaryFormat.Text = mov.SecondaryFormat;
                this.SetSecondaryValueProperties(valueIsEditable);
            }

            this.translate(this, EventArgs.Empty);
            // Unsubscribed in Dispose; without that the singleton would keep the closed form
            // alive.
            LocalizationManager.Instance.LanguageChanged += new EventHandler(translate);
        }

        public void SetFocusOnSecondaryValue()
        {
            txtNewSecondaryValue.Select();
        }

        /// <summary>
        /// Replaces the $prim$ placeholder with the invariant-culture number, so "1.5" turns
        /// "$prim$*10" into "1.5*10". The evaluated result is then rounded according to the
        /// secondary format's leading letter and written to the secondary box.
        /// </summary>
        private void EvaluatePrimToSec(MeterObjectValue mov, string primVal)
        {
            string formula = string.Empty;
            if (!string.IsNullOrEmpty(mov.FilledInFormulaPrimToSec))
            {
                formula = mov.FilledInFormulaPrimToSec.Replace("$prim$", primVal);

                try
                {
                    string result = string.Empty;

                    string evaluationRes = ExpressionEvaluator.Evaluate(formula).ToString();

                    // For an "I" format, "12,5" becomes "12.5", and decimal rounding to even gives
                    // 12; a format starting with neither letter leaves result empty, which is then
                    // validated as-is.
                    if (mov.SecondaryFormat.StartsWith("I"))
                    {
                        // Commas are turned into dots and parsed with en-GB, where the dot is the
                        // decimal separator, so either separator from the evaluator is accepted.
                        result = ((int)Math.Round(decimal.Parse(evaluationRes.ToString().Replace(",", "."), new CultureInfo("en-GB")))).ToString();
                    }
                    else if (mov.SecondaryFormat.StartsWith("F"))
                    {
                        // This first rounding uses the parsed SecondaryFormatInfo;
                        // RoundToCorrectDecimals then re-parses the format string and rounds
                        // again.
                        double res = Math.Round(double.Parse(evaluationRes.ToString().Replace(",", "."), new CultureInfo("en-GB")), mov.SecondaryFormatInfo.FixedPointOffset);

                        if (double.IsInfinity(res))
                        {
                            throw new Exception("infinity is an incorrect result");
                        }
                        res = this.RoundToCorrectDecimals(this.meterObjectFixedPointValue.SecondaryFormat, res);
                        result = res.ToString();
                    }

                    secondaryValueChanged = FormatInfoValidator.ValidateValue(result, this.meterObjectFixedPointValue.SecondaryFormat, this.meterObjectFixedPointValue.SecondaryFormatInfo);

                    txtNewSecondaryValue.Text = result;
                    txtNewSecondaryValue.BackColor = System.Drawing.Color.White;
                    txtNewValue.BackColor = System.Drawing.Color.White;
                }
                catch
                {
                    txtNewSecondaryValue.BackColor = System.Drawing.Color.Red;
                    txtNewSecondaryValue.Text = string.Format("Unable to evaluate expression {0}", formula);
                    txtSecondaryFormat.Text = string.Empty;
                }
            }
        }                         
        
        private void SetPrimaryValueProperties(bool valueIsEditable)
        {
            txtNewValue.Enabled = valueIsEditable;
            if (valueIsEditable)
            {                
                // Applied before txtFormat is refreshed so the displayed mask matches the object's
                // format.
                txtNewValue.FormatInfo = this.meterObjectFixedPointValue.FormatInfo;               
                txtNewValue.TextChanged += new EventHandler(txtNewValue_TextChanged);
                txtFormat.Text = txtNewValue.TextForUI;
                txtNewValue.Select();                
            }
        }

        private void SetSecondaryValueProperties(bool newValueIsEditable)
        {
            txtNewSecondaryValue.Visible = true;

            txtNewSecondaryValue.Enabled = newValueIsEditable;

            // Stored back on the shared object because EvaluatePrimToSec and both validators read
            // SecondaryFormatInfo from it.
            this.meterObjectFixedPointValue.SecondaryFormatInfo = FormatInfoParser.ParseValue(this.meterObjectFixedPointValue.SecondaryFormat);
            txtNewSecondaryValue.FormatInfo = this.meterObjectFixedPointValue.SecondaryFormatInfo;

            txtSecondaryFormat.Text = txtNewSecondaryValue.TextForUI;
        }

        private void translate(object sender, EventArgs e)
        {
            UIHelperFuncs.SetControlText(this, TextDataEditForm.ResourceManager);
        }

        private void txtNewValue_TextChanged(object sender, EventArgs e)
        {
            // Clearing the secondary box triggers its own handler, which finds this box already
            // empty and stops, so the clearing does not bounce back.
            if (string.IsNullOrEmpty(txtNewValue.Text))
            {
                if (!string.IsNullOrEmpty(txtNewSecondaryValue.Text))
                {
                    // txtNewValue thinks this is null, so make the other textbox null as well
                    txtNewSecondaryValue.Text = string.Empty;
                }

                txtNewValue.BackColor = System.Drawing.Color.White;
            }

            txtFormat.Text = txtNewValue.TextForUI;

            try
            {
                // Empty or non-numeric text throws here and lands in the catch, so valueChanged
                // becomes false.
                double newValue = double.Parse(txtNewValue.Text.Replace(",", "."), new CultureInfo("en-GB"));
                if (!isTextChanging)
                {
                    isTextChanging = true;
                    this.EvaluatePrimToSec(this.meterObjectFixedPointValue, newValue.ToString(CultureInfo.InvariantCulture));
                    isTextChanging = false;
                }
                // The value must lie in one of the object's intervals and also pass the format
                // check for OK to become available.
                valueChanged = this.IsValueInInterval(newValue);
                valueChanged &= FormatInfoValidator.ValidateValue(txtNewValue.Text, this.meterObjectFixedPointValue.Format, this.meterObjectFixedPointValue.FormatInfo);
            }
            catch
            {
                valueChanged = false;
            }

            SetButtonState();
        }

        /// <summary>
        /// Bounds are inclusive and the first matching interval wins. With intervals [0,10] and
        /// [20,30], 15 gives false and 25 gives true; a null or empty list accepts any value.
        /// </summary>
        private bool IsValueInInterval(double value)
        {
            bool isValueInInterval = false;
            if (this.meterObjectFixedPointValue.Intervals != null && this.meterObjectFixedPointValue.Intervals.Count > 0)
            {
                foreach (MeterObjectIntervalContainer item in this.meterObjectFixedPointValue.Intervals)
                {
                    if (value >= item.MinValue && value <= item.MaxValue)
                    {
                        isValueInInterval = true;
                        break;
                    }
                }
            }
            else
            {
                isValueInInterval = true;
            }

            return isValueInInterval;
        }

        /// <summary>
        /// Strips commas and dots and checks that the remaining digits fit a long, so "12.50" is
        /// tested as 1250.
        /// </summary>
        private bool ValueValid()
        {
            long i;
            return long.TryParse(txtNewValue.TextForFenrinor.Replace(",", null).Replace(".", null), out i);
        }

        void SetButtonState()
        {
            // txtPrimToSec only holds text when both formulas exist, so its emptiness stands for
            // "no secondary side".
            bool secondaryFormulaEmpty = string.IsNullOrEmpty(txtPrimToSec.Text);

            if (valueChanged && (secondaryFormulaEmpty||secondaryValueChanged))
                EnableOKButton(true);
            else
                EnableOKButton(false);
        }

        /// <summary>
        /// Only the primary text is written to the object; the secondary value reaches it only
        /// through the primary that its formula produced.
        /// </summary>
        protected override void btnOk_Click(object sender, EventArgs e)
        {
            meterObjectFixedPointValue.SetValueFromUI(txtNewValue.TextForFenrinor);
            base.btnOk_Click(sender, e);
        }

        /// <summary>
        /// Mirrors txtNewValue_TextChanged, but it checks no intervals: a secondary value that
        /// parses and passes its format check counts as valid.
        /// </summary>
        private void txtNewSecondaryValue_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtNewSecondaryValue.Text))
            {
                if (!string.IsNullOrEmpty(txtNewValue.Text))
                {
                    // secondary value textbox thinks this is null, so make the other textbox null as well
                    txtNewValue.Text = string.Empty;
                }

                txtNewSecondaryValue.BackColor = System.Drawing.Color.White;
            }

            txtSecondaryFormat.Text = txtNewSecondaryValue.TextForUI;

            try
            {
                double newSecondaryValue = double.Parse(txtNewSecondaryValue.Text.Replace(",", "."), new CultureInfo("en-GB"));
                if (!isTextChanging)
                {
                    isTextChanging = true;
                    this.EvaluateSecToPrim(meterObjectFixedPointValue, newSecondaryValue.ToString(CultureInfo.InvariantCulture));
                    isTextChanging = false;
                }
                secondaryValueChanged = true;
                secondaryValueChanged &= FormatInfoValidator.ValidateValue(txtNewSecondaryValue.Text, this.meterObjectFixedPointValue.SecondaryFormat, this.meterObjectFixedPointValue.SecondaryFormatInfo);
            }
            catch
            {
                secondaryValueChanged = false;
            }

            SetButtonState();
        }

        /// <summary>
        /// Replaces the $sec$ placeholder and, unlike the forward direction, always rounds to the
        /// primary format's fixed-point offset, whatever kind of format it is.
        /// </summary>
        private void EvaluateSecToPrim(MeterObjectValue mov, string secVal)
        {
            string formula = string.Empty;
            if (!string.IsNullOrEmpty(mov.FilledInFormulaSecToPrim))
            {
                formula = mov.FilledInFormulaSecToPrim.Replace("$sec$", secVal);

                try
                {
                    string result = string.Empty;

                    double evaluationRes = double.Parse(ExpressionEvaluator.Evaluate(formula).ToString().ToString().Replace(",", "."), new CultureInfo("en-GB"));
                    if (double.IsInfinity(evaluationRes))
                    {
                        throw new Exception("infinity is an incorrect result");
                    }
                    // Rounding happens before validation and display, so a result like 3.14159
                    // with two decimals is shown and checked as 3.14.
                    evaluationRes = this.RoundToCorrectDecimals(this.meterObjectFixedPointValue.Format, evaluationRes);

                    // Set before the text is assigned because assigning the text re-enters the
                    // primary handler, which recalculates valueChanged itself.
                    valueChanged = Shared.Infra.MeterObjectFormat.FormatInfoValidator.ValidateValue(evaluationRes.ToString(), this.meterObjectFixedPointValue.Format, this.meterObjectFixedPointValue.FormatInfo);

                    txtNewValue.Text = evaluationRes.ToString();
                    txtNewValue.BackColor = System.Drawing.Color.White;
                    txtNewSecondaryValue.BackColor = System.Drawing.Color.White;
                }
                catch
                {
                    txtNewValue.BackColor = System.Drawing.Color.Red;
                    txtNewValue.Text = string.Format("Unable to evaluate expression {0}", formula);
                    txtFormat.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Uses the fixed-point offset from the parsed format, so an offset of 2 gives
        /// Math.Round(x, 2). If the format cannot be parsed, the value comes back unrounded rather
        /// than raising an error.
        /// </summary>
        private double RoundToCorrectDecimals(string formatString, double resultDouble)
        {
            try
            {
                FormatInfo formatinfo = FormatInfoParser.ParseFixedPoint(formatString);

                return Math.Round(resultDouble, formatinfo.FixedPointOffset);
            }
            catch
            {
                return resultDouble;
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Besides freeing designer components, detaches translate from LanguageChanged; removal
        /// with a fresh delegate works because delegates compare by target and method.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                LocalizationManager.Instance.LanguageChanged -= new EventHandler(translate);
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Lays out the old, new and mask rows twice, primary on the left and secondary on the
        /// right, adds the formula rows above them, and wires both TextChanged handlers.
        /// </summary>
        private void InitializeComponent()
        {
            Shared.Infra.FormatInfo valFormatInfo = new Shared.Infra.FormatInfo();
            Shared.Infra.FormatInfo valFormatInfo1 = new Shared.Infra.FormatInfo();
            this.tbOldVal = new System.Windows.Forms.TextBox();
            this.lblOldValue = new System.Windows.Forms.Label();
            this.lblNewValue = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtFormat = new System.Windows.Forms.TextBox();
            this.lblMask = new System.Windows.Forms.Label();
            this.txtNewValue = new Fenrinor.UI.DataControls.DataEditForms.NumericTextbox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txtSecondaryFormat = new System.Windows.Forms.TextBox();
            this.lblSecondaryMask = new System.Windows.Forms.Label();
            this.txtNewSecondaryValue = new Fenrinor.UI.DataControls.DataEditForms.NumericTextbox();
            this.txtOldSecondaryValue = new System.Windows.Forms.TextBox();
            this.lblNewSecondaryValue = new System.Windows.Forms.Label();
            this.lblOldSecondaryValue = new System.Windows.Forms.Label();
            this.lblPrimToSec = new System.Windows.Forms.Label();
            this.lblSecToPrim = new System.Windows.Forms.Label();
            this.txtPrimToSec = new System.Windows.Forms.TextBox();
            this.txtSecToPrim = new System.Windows.Forms.TextBox();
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
            // tbOldVal
            // 
            this.tbOldVal.Location = new System.Drawing.Point(9, 32);
            this.tbOldVal.Name = "tbOldVal";
            this.tbOldVal.ReadOnly = true;
            this.tbOldVal.Size = new System.Drawing.Size(242, 20);
            this.tbOldVal.TabIndex = 13;
            // 
            // lblOldValue
            // 
            this.lblOldValue.AutoSize = true;
            this.lblOldValue.Location = new System.Drawing.Point(6, 16);
            this.lblOldValue.Name = "lblOldValue";
            this.lblOldValue.Size = new System.Drawing.Size(60, 13);
            this.lblOldValue.TabIndex = 14;
            this.lblOldValue.Text = "lblOldValue";
            // 
            // lblNewValue
            // 
            this.lblNewValue.AutoSize = true;
            this.lblNewValue.Location = new System.Drawing.Point(6, 63);
            this.lblNewValue.Name = "lblNewValue";
            this.lblNewValue.Size = new System.Drawing.Size(66, 13);
            this.lblNewValue.TabIndex = 15;
            this.lblNewValue.Text = "lblNewValue";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtFormat);
            this.groupBox1.Controls.Add(this.lblMask);
            this.groupBox1.Controls.Add(this.txtNewValue);
            this.groupBox1.Controls.Add(this.tbOldVal);
            this.groupBox1.Controls.Add(this.lblNewValue);
            this.groupBox1.Controls.Add(this.lblOldValue);
            this.groupBox1.Location = new System.Drawing.Point(12, 117);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(257, 153);
            this.groupBox1.TabIndex = 16;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "groupBox1";
            // 
            // txtFormat
            // 
            this.txtFormat.Location = new System.Drawing.Point(9, 126);
            this.txtFormat.Name = "txtFormat";
            this.txtFormat.ReadOnly = true;
            this.txtFormat.Size = new System.Drawing.Size(242, 20);
            this.txtFormat.TabIndex = 18;
            // 
            // lblMask
            // 
            this.lblMask.AutoSize = true;
            this.lblMask.Location = new System.Drawing.Point(6, 110);
            this.lblMask.Name = "lblMask";
            this.lblMask.Size = new System.Drawing.Size(43, 13);
            this.lblMask.TabIndex = 17;
            this.lblMask.Text = "lblMask";
            // 
            // txtNewValue
            // 
            valFormatInfo.FixedPointOffset = 0;
            valFormatInfo.IsValid = true;
            valFormatInfo.IsVariableLength = false;
            valFormatInfo.Length = 0;
            this.txtNewValue.FormatInfo = valFormatInfo;
            this.txtNewValue.Location = new System.Drawing.Point(9, 79);
            this.txtNewValue.Name = "txtNewValue";
            this.txtNewValue.Size = new System.Drawing.Size(242, 20);
            this.txtNewValue.TabIndex = 0;
            this.txtNewValue.TextChanged += new System.EventHandler(this.txtNewValue_TextChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txtSecondaryFormat);
            this.groupBox2.Controls.Add(this.lblSecondaryMask);
            this.groupBox2.Controls.Add(this.txtNewSecondaryValue);
            this.groupBox2.Controls.Add(this.txtOldSecondaryValue);
            this.groupBox2.Controls.Add(this.lblNewSecondaryValue);
            this.groupBox2.Controls.Add(this.lblOldSecondaryValue);
            this.groupBox2.Location = new System.Drawing.Point(275, 117);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(257, 153);
            this.groupBox2.TabIndex = 19;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "groupBox2";
            // 
            // txtSecondaryFormat
            // 
            this.txtSecondaryFormat.Location = new System.Drawing.Point(9, 126);
            this.txtSecondaryFormat.Name = "txtSecondaryFormat";
            this.txtSecondaryFormat.ReadOnly = true;
            this.txtSecondaryFormat.Size = new System.Drawing.Size(242, 20);
            this.txtSecondaryFormat.TabIndex = 18;
            // 
            // lblSecondaryMask
            // 
            this.lblSecondaryMask.AutoSize = true;
            this.lblSecondaryMask.Location = new System.Drawing.Point(6, 110);
            this.lblSecondaryMask.Name = "lblSecondaryMask";
            this.lblSecondaryMask.Size = new System.Drawing.Size(94, 13);
            this.lblSecondaryMask.TabIndex = 17;
            this.lblSecondaryMask.Text = "lblSecondaryMask";
            // 
            // txtNewSecondaryValue
            // 
            valFormatInfo1.FixedPointOffset = 0;
            valFormatInfo1.IsValid = true;
            valFormatInfo1.IsVariableLength = false;
            valFormatInfo1.Length = 0;
            this.txtNewSecondaryValue.FormatInfo = valFormatInfo1;
            this.txtNewSecondaryValue.Location = new System.Drawing.Point(9, 79);
            this.txtNewSecondaryValue.Name = "txtNewSecondaryValue";
            this.txtNewSecondaryValue.Size = new System.Drawing.Size(242, 20);
            this.txtNewSecondaryValue.TabIndex = 0;
            this.txtNewSecondaryValue.TextChanged += new System.EventHandler(this.txtNewSecondaryValue_TextChanged);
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
            this.lblNewSecondaryValue.Size = new System.Drawing.Size(117, 13);
            this.lblNewSecondaryValue.TabIndex = 15;
            this.lblNewSecondaryValue.Text = "lblNewSecondaryValue";
            // 
            // lblOldSecondaryValue
            // 
            this.lblOldSecondaryValue.AutoSize = true;
            this.lblOldSecondaryValue.Location = new System.Drawing.Point(6, 16);
            this.lblOldSecondaryValue.Name = "lblOldSecondaryValue";
            this.lblOldSecondaryValue.Size = new System.Drawing.Size(111, 13);
            this.lblOldSecondaryValue.TabIndex = 14;
            this.lblOldSecondaryValue.Text = "lblOldSecondaryValue";
            // 
            // lblPrimToSec
            // 
            this.lblPrimToSec.AutoSize = true;
            this.lblPrimToSec.Location = new System.Drawing.Point(284, 13);
            this.lblPrimToSec.Name = "lblPrimToSec";
            this.lblPrimToSec.Size = new System.Drawing.Size(59, 13);
            this.lblPrimToSec.TabIndex = 20;
            this.lblPrimToSec.Text = "PrimToSec";
            // 
            // lblSecToPrim
            // 
            this.lblSecToPrim.AutoSize = true;
            this.lblSecToPrim.Location = new System.Drawing.Point(284, 39);
            this.lblSecToPrim.Name = "lblSecToPrim";
            this.lblSecToPrim.Size = new System.Drawing.Size(59, 13);
            this.lblSecToPrim.TabIndex = 21;
            this.lblSecToPrim.Text = "SecToPrim";
            // 
            // txtPrimToSec
            // 
            this.txtPrimToSec.Location = new System.Drawing.Point(361, 10);
            this.txtPrimToSec.Name = "txtPrimToSec";
            this.txtPrimToSec.ReadOnly = true;
            this.txtPrimToSec.Size = new System.Drawing.Size(171, 20);
            this.txtPrimToSec.TabIndex = 19;
            // 
            // txtSecToPrim
            // 
            this.txtSecToPrim.Location = new System.Drawing.Point(361, 39);
            this.txtSecToPrim.Name = "txtSecToPrim";
            this.txtSecToPrim.ReadOnly = true;
            this.txtSecToPrim.Size = new System.Drawing.Size(171, 20);
            this.txtSecToPrim.TabIndex = 22;
            // 
            // DataEditFixedPointForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(545, 311);
            this.Controls.Add(this.txtSecToPrim);
            this.Controls.Add(this.txtPrimToSec);
            this.Controls.Add(this.lblSecToPrim);
            this.Controls.Add(this.lblPrimToSec);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "DataEditFixedPointForm";
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.Controls.SetChildIndex(this.groupBox2, 0);
            this.Controls.SetChildIndex(this.lblPrimToSec, 0);
            this.Controls.SetChildIndex(this.lblSecToPrim, 0);
            this.Controls.SetChildIndex(this.txtPrimToSec, 0);
            this.Controls.SetChildIndex(this.txtSecToPrim, 0);
            this.Controls.SetChildIndex(this.btnOk, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
