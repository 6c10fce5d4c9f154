using System;
using Fenrinor.ConnectionFramework;
using Fenrinor.Infra.UTEnums;
using System.Windows.Forms;

namespace Fenrinor.Business.Connection
{
    /// <summary>
    /// String value whose human-readable form masks every character, while the raw value is still
    /// returned for writing.
    /// </summary>
    public class MeterObjectPasswordValue : MeterObjectStringValue
    {
        private TextBox myTextBox = new TextBox();
        /// <summary>
        /// Constructor 
        /// </summary>
        public MeterObjectPasswordValue() : base()
        {
        }

        /// <summary>
        /// Constructor with datamessage
        /// </summary>
        /// <param name="message">UtDatamessage containing 1 dataset</param>
        public MeterObjectPasswordValue(UtDatamessage message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor with value to show in human readable format
        /// </summary>
        /// <param name="value">The password value</param>
        public MeterObjectPasswordValue(String value)
            : base(value)
        {
        }

        /// <summary>
        /// Tostring that overrules the base class to always show a dot character per position to indicate a password
        /// </summary>
        /// <param name="param">What kind of string are we looking for val, unit or desc</param>
        /// <returns>The string representation of the meter object value</returns>
        public override string ToString(ToStringParam param)
        {
            string result = "";
            switch (param)
            {
                case ToStringParam.val:
                    // The raw value is returned unmasked because this form is the one sent to the
                    // meter and compared on validation.
                    result = value.ToString();
                    break;
                case ToStringParam.unit:
                    result = base.ToString(ToStringParam.unit);
                    break;
                case ToStringParam.humanReadableNoUnit:
                    // One dot per character, so the display shows the length but not the content,
                    // e.g. "abc" becomes three dots.
                    result = new System.String('●', value.Length);
                    break;
                default:
                    throw new ArgumentException("Format parameter not supported by the business layer");
            }
            return result;
        }

        /// <summary>
        /// Clone this object, preferable to making a complete copy without using deserialization
        /// </summary>
        /// <returns>Return a copy of this object</returns>
        public override Object Clone()
        {
            // The default constructor is used so the copy stays a password value and keeps masking
            // its text.
            MeterObjectPasswordValue result = new MeterObjectPasswordValue();
            this.SetClone(result);
            return result;
        }
    }
}
