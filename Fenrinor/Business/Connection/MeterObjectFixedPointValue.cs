/*
 * Holds a meter value as a signed 64-bit integer plus a count of decimal digits, and converts
 * between that form, the meter's text format and the text shown to the user. Meter text arrives
 * through Parse, is checked by ValidateFormat against FormatInfo and a power-of-ten Factor, and is
 * split into digits and position by FromStringToFixedPoint; ToString renders it back for the meter
 * or the UI. The public setters mark the value Dirty, SetValidationValues snapshots it, and
 * Validate later compares the current value with that snapshot to set Clean or Fail. decimalShift
 * is shared by the Factor setter, ValidateFormat and the meter formatting.
 */
namespace Fenrinor.Business.Connection
{
    using System;
    using System.Xml.Serialization;
    using Fenrinor.Infra;
    using Fenrinor.Infra.SessionFile;
    using Fenrinor.ConnectionFramework;
    using System.Text.RegularExpressions;
    using Fenrinor.Infra.UTEnums;
    using Fenrinor.MeterDatabase.Business;

    public class MeterObjectFixedPointValue : MeterObjectValue
    {
        #region declarations

        /// <summary>
        /// Digits of the number with the decimal point removed, so 12.345 is stored as 12345.
        /// </summary>
        long value = 0;
        /// <summary>
        /// Number of digits after the decimal point in value, so 12345 with position 3 means
        /// 12.345.
        /// </summary>
        int position = 0;

        /// <summary>
        /// Number of zeros in Factor when Factor is a power of ten (1000 gives 3); it moves the dot
        /// when writing to the meter.
        /// </summary>
        int decimalShift = 0;

        /// <summary>
        /// Snapshot taken by SetValidationValues; Validate compares only valueSetByUser with value.
        /// </summary>
        int positionSetByUser = 0;
        long valueSetByUser = 0;
        #endregion

        #region constructors

        public MeterObjectFixedPointValue()
        {

        }

        public MeterObjectFixedPointValue(long value, int position)
        {
            this.value = value;
            this.position = position;
            this.State = MeterObjectValueStates.Default;
        }

        #endregion

        #region properties

        public override int Factor
        {
            get
            {
                return base.Factor;
            }
            set
            {
                base.Factor = value;
                // Parse decimalshift from factor
                Regex r = new Regex("^1(0)*$");
                // The factor's decimal text must be a 1 followed only by zeros: 1000 matches with
                // length 4 and gives decimalShift 3, while a factor such as 5 or 250 fails and
                // keeps the previous decimalShift.
                Match m = r.Match(this.Factor.ToString());

                if (m.Success)
                {
                    decimalShift = m.Value.Length - 1;
                }
            }
        }

        public Int64 ValueInt
        {
            get
            {
                return value;
            }
            set
            {
                SetValue(value);
            }
        }

        public int Position
        {
            get
            {
                return position;
            }
            set
            {
                SetPosition(value);

            }
        }

        #endregion

        #region methods

        // Set Value and Position from user (ex default value from xml)
        public void SetValue(Int64 value)
        {
            this.value = value;
            State = MeterObjectValueStates.Dirty;
        }
        public void SetValue(Int64 value, int position)
        {
            this.value = value;
            this.position = position;
            State = MeterObjectValueStates.Dirty;
        }
        public void SetPosition(int position)
        {
            this.position = position;
            State = MeterObjectValueStates.Dirty;
        }
        /// <summary>
        /// Strips dots and commas and parses the rest into value without touching position, so
        /// "1,234.5" becomes 12345 with the position already set. It returns false when the
        /// remainder is not a valid Int64, and TryParse then leaves value at 0.
        /// </summary>
        public bool SetValueFromUI(string value)
        {
            State = MeterObjectValueStates.Dirty;
            return FromStringUIToFixedPoint(value);
        }

        /// <summary>
        /// Maps displayed enumeration text back to its key before conversion; no format check is
        /// done on this path.
        /// </summary>
        public override void SetValue(string value)
        {
            // Set value with ENG
            value = MeterObjectEnumerations.TranslateToKey(Code, value, Enumeration);
            FromStringToFixedPoint(value);
            State = MeterObjectValueStates.Dirty;
        }
        // Set Value from user with format validation
        public void SetValueWithValidation(string value)
        {
            // Valid text is converted without changing State; invalid text is kept raw in
            // ValueReceivedFromMeter with state FormatError, and value and position stay as they
            // were.
            if (ValidateFormat(value))
            {
                FromStringToFixedPoint(value);
            }
            else
            {
                ValueReceivedFromMeter = value;
                State = MeterObjectValueStates.FormatError;

            }

        }

        /// <summary>
        /// After a FormatError the UI sees the raw meter text, because the stored digits may not
        /// fit the format.
        /// </summary>
        public override string ToString(ToStringParam param)
        {
            string answer = "";
            switch (param)
            {
                case ToStringParam.Meter:
                    answer = FromFixedPointToStringMeter();
                    break;
                case ToStringParam.Selection:
                    answer = base.ToString(param);
                    break;
                case ToStringParam.UserInterface:
                    if (State != MeterObjectValueStates.FormatError)
                    {
                        answer = FromFixedPointToStringUI();
                    }
                    else
                    {
                        answer = ValueReceivedFromMeter;
                    }
                    break;
                default:
                    throw new ArgumentException("Format parameter not supported by the business layer");
            }
            return answer;
        }

        /// <summary>
        /// Pads with zeros so at least one digit precedes the dot, which sits FixedPointOffset
        /// digits from the right: with offset 3, 5 becomes "0.005" and -1234 becomes "-1.234". The
        /// sign is removed first so the padding and the dot land between it and the digits.
        /// </summary>
        private string FromFixedPointToStringUI()
        {
            string s = value.ToString();
            bool isMinus = false;

            if (s.Contains("-"))
            {
                s = s.Replace("-", null);
                isMinus = true;
            }

            s = s.PadLeft(FormatInfo.FixedPointOffset + 1, '0');
            s = s.Insert(s.Length - FormatInfo.FixedPointOffset, ".");
            if (isMinus)
                s = s.Insert(0, "-");

            return s;
        }

        /// <summary>
        /// Pads the digits to FormatInfo.Length and puts the dot FixedPointOffset minus
        /// decimalShift places from the right. With Length 6, offset 3 and shift 1, 1234 becomes
        /// "0012.34"; when shift equals offset no dot is written.
        /// </summary>
        private string FromFixedPointToStringMeter()
        {
            string s = value.ToString();
            bool isMinus = false;

            if (s.Contains("-"))
            {
                s = s.Replace("-", null);
                isMinus = true;
            }

            if (FormatInfo.Length - s.Length > 0)
            {
                s = s.PadLeft(this.FormatInfo.Length, '0');
            }
            if (this.decimalShift != FormatInfo.FixedPointOffset)
            {
                s = s.Insert(s.Length - (this.FormatInfo.FixedPointOffset - decimalShift), ".");
            }

            if (isMinus)
                s = s.Insert(0, "-");

            return s;
        }

        #region parsing
        /// <summary>
        /// Parses the datamessage from the MeterAccessModule
        /// </summary>
        /// <param name="message"></param>
        public override void Parse(UtDatamessage message)
        {
            // Only single-dataset messages are accepted; any other count throws before any state
            // changes.
            if (message.DataSetCount != 1)
            {
                throw new Exception("MeterFixedPointValue can only handle Datamessages with exactly one dataset");
            }
            else
            {
                Parse(message.GetDataSets()[0]);
            }
        }

        public void Parse(UtDataSet dataSet)
        {
            // The conversion below runs even after a format error, and that error also makes the
            // value read-only. The cache is written whether or not ValidateDataSet passed.
            if (ValidateDataSet(dataSet))
            {
                ValueReceivedFromMeter = dataSet.Value;

                if (!ValidateFormat(dataSet.Value))
                {
                    State = MeterObjectValueStates.FormatError;
                    IsWriteable = false;
                    // Log what you did
                    logger.ErrorFormat("Received value for {0} ({1})not according format {2}", Code, ValueReceivedFromMeter, Format);
                    ErrorMessage = string.Format("Received value for {0} ({1})not according format {2}", Code, ValueReceivedFromMeter, Format);
                    
                }
                FromStringToFixedPoint(dataSet.Value);

                // Unit is replaced only by a non-empty unit, while UnitRead always records what
                // the meter sent.
                if (dataSet.Unit != string.Empty)
                {
                    Unit = dataSet.Unit;
                }

                UnitRead = dataSet.Unit;
            }
            if (Cache != null)
            {
                StoreInCache();
            }

        }


        // Method to translate the meter from meter string to fixed point
        private void FromStringToFixedPoint(string stringValue)
        {
            // Position counts the characters after the first dot: "12.345" gives value 12345 and
            // position 3, and "-0.5" gives -5 and 1. When parsing fails, for non-digit text or
            // overflow, only a log entry is written and value and position keep their contents.
            try
            {
                int positionOfDecimalDot = stringValue.IndexOf('.');
                if (positionOfDecimalDot != -1)
                {
                    // Write down position for frontend edit
                    int position = stringValue.Length - 1 - positionOfDecimalDot;
                    // Remove decimaldot
                    string fixedPointString = stringValue.Replace(".", null);

                    this.value = Int64.Parse(fixedPointString);
                    this.position = position;
                }
                else
                {
                    this.value = Int64.Parse(stringValue);
                    this.position = 0;
                }

            }
            catch (Exception)
            {
                logger.ErrorFormat("Could not parse stringvalue {0}.", stringValue);

            }
        }

        /// <summary>
        /// Checks in this order: FormatInfo.IsValid, an optional minus and digits with at most one
        /// dot, a digit count equal to FormatInfo.Length, a power-of-ten Factor, and decimals plus
        /// decimalShift equal to FixedPointOffset. With Length 5, offset 3 and Factor 10, "123.45"
        /// passes (5 digits, 2 decimals plus shift 1 make 3), while "12.34" fails the digit count.
        /// </summary>
        private bool ValidateFormat(string value)
        {
            bool isCorrect = FormatInfo.IsValid;

            // Check if decimalpoint format is just a string of digits with maximum one dot.
            if (isCorrect)
            {
                Regex regex = new Regex(@"^-?\d+(\.\d+)?$", RegexOptions.Multiline);
                isCorrect = regex.IsMatch(value);
            }


            // Check correct number of characters.
            if (isCorrect)
            {
                isCorrect = value.Replace(".", null).Replace("-", null).Length == FormatInfo.Length;
            }

            // Parse decimalshift from factor
            if (isCorrect)
            {
                Regex regex = new Regex("^1(0)*$");
                Match match = regex.Match(Factor.ToString());

                isCorrect = match.Success;
                // Also stores the shift for later writing back to the meter, but only when the
                // factor matched.
                if (isCorrect)
                {
                    this.decimalShift = match.Value.Length - 1;
                }
            }

            // Check correct fixed point offset
            if (isCorrect)
            {
                int userOffset = 0;
                int positionOfDecimalPoint = value.IndexOf(".", 0);
                if (positionOfDecimalPoint == -1)
                {
                    userOffset = 0;
                }
                else
                {
                    userOffset = value.Length - positionOfDecimalPoint - 1;
                }

                userOffset += this.decimalShift;

                isCorrect = userOffset == FormatInfo.FixedPointOffset;
            }

            return isCorrect;
        }

        #endregion parsing

        /// <summary>
        /// A FormatError reports failure without changing state; otherwise a value that still
        /// matches the snapshot becomes Clean and any other value becomes Fail.
        /// </summary>
        protected override void Validate()
        {

            if (State == MeterObjectValueStates.FormatError)
            {
                OnValueWritten(false);
            }
            else if (valueSetByUser == value)
            {
                State = MeterObjectValueStates.Clean;
                OnValueWritten(true);
            }
            else
            {
                State = MeterObjectValueStates.Fail;
                OnValueWritten(false);
            }     
        }

        protected override void SetValidationValues()
        {
            this.valueSetByUser = value;
            this.positionSetByUser = position;
            return;
        }

        #endregion methods

        public override void ParseFormat()
        {
            MeterObjectFormatParser.Parse(this);
        }

        private bool FromStringUIToFixedPoint(string s)
        {

            s = s.Replace(".", null);
            s = s.Replace(",", null);
            return (Int64.TryParse(s, out this.value));
        }

        #region Clone
        /// <summary>
        /// Clones the MeterObjectValue
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            MeterObjectFixedPointValue newMeterObject = new MeterObjectFixedPointValue();

            SetClone(newMeterObject);

            newMeterObject.position = this.position;
            newMeterObject.value = this.value;
            // Factor is assigned through its setter after SetClone, so the copy recomputes its own
            // decimalShift.
            newMeterObject.Factor = this.Factor;

            return newMeterObject;
        }
        #endregion
    }
}
