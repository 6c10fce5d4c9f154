using System;
using System.Windows.Forms;
using Shared.Infra;

namespace Fenrinor.UI.DataControls.DataEditForms
{
    /// <summary>
    /// A text box for numbers of a meter format (FormatInfo): digits, a minus sign and ',' or '.'
    /// as decimal separator.
    /// </summary>
    public class NumericTextbox : TextBox
    {
        public FormatInfo FormatInfo { get; set; }

        /// <summary>
        /// The mask of the format for the user, e.g. "####.##" for F6(2) or "#####" for I5.
        /// </summary>
        public string TextForUI
        {
            get
            {
                if (FormatInfo == null || !FormatInfo.IsValid)
                    return string.Empty;

                string mask = new string('#', Math.Max(0, FormatInfo.Length - FormatInfo.FixedPointOffset));
                if (FormatInfo.FixedPointOffset > 0)
                    mask += "." + new string('#', FormatInfo.FixedPointOffset);
                return mask;
            }
        }

        /// <summary>
        /// The value with its decimals padded to the format's FixedPointOffset, so its digits alone
        /// give the value in the meter's units: "12.5" gives "12.50" for F6(2).
        /// </summary>
        public string TextForFenrinor
        {
            get
            {
                string text = Text.Trim().Replace(",", ".");
                int offset = FormatInfo == null ? 0 : FormatInfo.FixedPointOffset;
                int dot = text.IndexOf('.');
                int decimals = dot < 0 ? 0 : text.Length - dot - 1;
                if (dot < 0 && offset > 0)
                    text += ".";
                return text + new string('0', Math.Max(0, offset - decimals));
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Letters and other signs are not typed; control keys (backspace, copy, paste) are.
            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar) && e.KeyChar != '-' && e.KeyChar != ',' && e.KeyChar != '.')
                e.Handled = true;
            base.OnKeyPress(e);
        }
    }
}
