using System;
using System.Text.RegularExpressions;
using Shared.Connection;
using Shared.Infra.SessionFile;
using static Shared.Infra.UTEnums;

namespace Shared.Business.Connection
{
    /// <summary>
    /// A representation of a fixed point value which is received from the meter.
    /// The value is represented by a long holding the fixed point value and an integer
    /// describing the position of the decimal separator.
    /// </summary>
    public class MeterObjectFixedPointValue : MeterObjectValue
    {
        /// <summary>
        /// decimalShift is the number of zeros in a factor of the form 1, 10, 100...; e.g. Factor
        /// 1000 gives 3. A factor of any other form leaves it unchanged.
        /// </summary>
        private int decimalShift;//This is the normalized offset befor the decimal separator
        private int position;
        private int positionSetByUser; //Used only for setting values
        private long value;
        private long valueSetByUser; //Used only for setting values

        /// <summary>
        /// Empty constructor
        /// </summary>
        public MeterObjectFixedPointValue()
        {
        }

        /// <summary>
        /// Creates a value that came straight from the meter: State is NEW_VALUE, not a validation
        /// state.
        /// </summary>
        public MeterObjectFixedPointValue(long value, int position)
        {
            this.value = value;
            this.position = position;
            State = MeterObjectValueStates.NEW_VALUE;
        }


        /// <summary>
        /// Overrides the inherited value in order to normalize the decimal offset.
        /// I.e. a fixed point decimal value from the meter will allways have same offset after
        /// reading and where a 1-0 factor will shift the decimal point and i.e. change the offset.
        /// </summary>
        public override double Factor
        {
            get
            {
                return base.Factor;
            }
            set
            {
                base.Factor = value;
                // Only factors written as 1 followed by zeros move the decimal point; 10 gives a
                // shift of 1, 25 leaves decimalShift as it was.
                var factorPrefix = new Regex("^1(0)*$");
                var match = factorPrefix.Match(Factor.ToString(System.Globalization.CultureInfo.InvariantCulture));
                if (match.Success)
                {
                    decimalShift = match.Value.Length - 1;
                }
            }
        }

        /// <summary>
        /// Gets the integer part of the fixed point value
        /// </summary>
        public long ValueInt
        {
            get { return value; }
            set { SetValue(value); }
        }

        /// <summary>
        /// Gets the position of the decimal 
        /// </summary>
        public int Position
        {
            get { return position; }
            set { SetPosition(value); }
        }

        /// <summary>
        /// Sets the integer part of the fixed point value 
        /// </summary>
        /// <param name="value"></param>
        public void SetValue(long value)
        {
            this.value = value;
            State = MeterObjectValueStates.VALIDATION_VALUE;
        }

        /// <summary>
        /// Sets a value and position.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="position"></param>
        public void SetValue(long value, int position)
        {
            this.value = value;
            this.position = position;
            State = MeterObjectValueStates.VALIDATION_VALUE;
        }

        /// <summary>
        /// Sets the position of the decimal separator. 
        /// </summary>
        /// <param name="position"></param>
        public void SetPosition(int position)
        {
            this.position = position;
            State = MeterObjectValueStates.VALIDATION_VALUE;
        }

        /// <summary>
        /// Separators are stripped and only the digits are parsed into value; position is not
        /// touched, so the caller's input must already have the decimals the current position
        /// expects.
        /// </summary>
        public bool SetValueFromUI(string value)
        {
            State = MeterObjectValueStates.VALIDATION_VALUE;
            return FromStringUIToFixedPoint(value);
        }

        /// <summary>
        /// The string may be an enumeration text, so it is turned into its key before parsing.
        /// </summary>
        public override void SetValue(string value)
        {
            value = MeterObjectEnumerations.TranslateToKey(Code, value, Enumeration);
            FromStringToFixedPoint(value);
            State = MeterObjectValueStates.VALIDATION_VALUE;
        }

        /// <summary>
        /// Sets the vslue if the string is a fixed point value. Otherwise, the raw string is stored
        /// </summary>
        /// <param name="value"></param>
        public void SetValueWithValidation(string value)
        {
            if (ValidateFormat(value))
            {
                FromStringToFixedPoint(value);
            }
            else
            {
                ValueReceivedFromMeter = value;
                State = MeterObjectValueStates.VALIDATION_ERROR_VALUE;
            }
        }

        /// <summary>
        /// ToDefaultFormat falls back to the raw meter string after a format error, because value
        /// may then hold a partial or stale parse.
        /// </summary>
        public override string ToString(ToStringParam param)
        {
            var result = "";
            switch (param)
            {
                case ToStringParam.ToTransportString:
                    result = FromFixedPointToStringMeter();
                    break;

                case ToStringParam.ToArchiveString:
                    result = base.ToString(ToStringParam.ToArchiveString);
                    break;
                case ToStringParam.ToDefaultFormat:
                    if (State != MeterObjectValueStates.VALIDATION_ERROR_VALUE)
                    {
                        result = FromFixedPointToStringUI();
                    }
                    else
                    {
                        result = ValueReceivedFromMeter;
                    }
                    break;
                default:
                    throw new System.ArgumentException("Format parameter not supported by the business layer");
            }
            return result;
        }

        /// <summary>
        /// Uses FormatInfo.FixedPointOffset rather than position, so value is always shown with the
        /// format's number of decimals. E.g. value -5 with offset 2 gives "-0.05".
        /// </summary>
        private string FromFixedPointToStringUI()
        {
            var text = value.ToString();
            var isNegative = false;
            if (text.Contains("-"))
            {
                text = text.Replace("-", null);
                isNegative = true;
            }
            // Padding to offset + 1 keeps at least one digit before the point: 5 with offset 2
            // becomes "005", then "0.05".
            text = text.PadLeft(FormatInfo.FixedPointOffset + 1, '0');
            text = text.Insert(text.Length - FormatInfo.FixedPointOffset, ".");
            if (isNegative)
            {
                text = text.Insert(0, "-");
            }
            return text;
        }

        /// <summary>
        /// Fixed Point value is spedified with a known length and a decimal offset normalized to zero
        /// I.e. 7.3 is represented by length 6 and offset 3
        /// The value 995 is a value with position 0
        /// The user may have representated the same value to a meter object by one of the following:
        /// 995     - offset 0 and length 3 --> length is too short and should be padded with zeros for transport --> 000.995
        /// 0995    - offset 0 and length 4 --> length is already valid for transport
        /// 995.0   - offset 1 and length 3 --> length is too short and should be padded with zeros for transport and offset i valid --> 0.9951
        /// 00995.0 - offset 1 and length 6 --> order is kept but length is too long, due to a factor. Factor should be considered.
        /// </summary>
        private string FromFixedPointToStringMeter()
        {
            // The sign is removed first so that padding and insertion work on digits only, and it
            // is added back at the end.
            var text = value.ToString();
            var isNegative = false;
            if (text.Contains("-"))
            {
                text = text.Replace("-", null);
                isNegative = true;
            }
            // Pads to the format's total digit count; e.g. 995 with length 6 becomes "000995".
            if (FormatInfo.Length - text.Length > 0) //if length is too short
            {
                text = text.PadLeft(FormatInfo.Length, '0');
            }
            // A factor moves part of the format's decimals into the factor, so only
            // FixedPointOffset - decimalShift digits follow the point. With offset 3 and shift 1,
            // "000995" becomes "00099.5". If they are equal no point is written.
            if (decimalShift != FormatInfo.FixedPointOffset)//if offset differ
            {
                text = text.Insert(text.Length - (FormatInfo.FixedPointOffset - decimalShift), ".");
            }
            if (isNegative)
            {
                text = text.Insert(0, "-");
            }
            return text;
        }

        /// <summary>
        /// Only a message with exactly one dataset is accepted; any other count throws.
        /// </summary>
        public override void Parse(UtDatamessage message)
        {
            if (message.DataSetCount != 1)
            {
                throw new System.Exception("MeterFixedPointValue can only handle Datamessages with exactly one dataset");
            }
            Parse(message.GetDataSets()[0]);
        }

        public void Parse(UtDataSet dataSet)
        {
            // The raw string is kept before validation so that ToDefaultFormat can show it when
            // the format does not match.
            if (ValidateDataSet(dataSet))
            {
                ValueReceivedFromMeter = dataSet.Value;
                if (!ValidateFormat(dataSet.Value))
                {
                    State = MeterObjectValueStates.VALIDATION_ERROR_VALUE;
                    IsWriteable = false;
                    // The log line shows the previously held value, while ErrorMessage shows the
                    // received string.
                    Logger.ErrorFormat("Received value for {0} ({1})not according format {2}", Code, value, Format);
                    ErrorMessage = String.Format("Received value for {0} ({1})not according format {2}", Code, ValueReceivedFromMeter, Format);
                }
                // Parsing is still tried after a format error, so value and position may change
                // even in the error state.
                FromStringToFixedPoint(dataSet.Value);

                // An empty unit from the meter keeps the configured Unit, but UnitRead always
                // records what was received.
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

        /// <summary>
        /// position is the number of digits after the point, e.g. "12.345" gives value 12345 and
        /// position 3. On failure the error is only logged and the previous value stays.
        /// </summary>
        private void FromStringToFixedPoint(string stringValue)
        {
            try
            {
                int separator = stringValue.IndexOf('.');
                if (separator != -1)
                {
                    int decimals = stringValue.Length - 1 - separator;
                    string whole = stringValue.Replace(".", null);
                    value = long.Parse(whole);
                    position = decimals;
                }
                else
                {
                    value = long.Parse(stringValue);
                    position = 0;
                }
            }
            catch (System.Exception )
            {
                Logger.ErrorFormat("Could not parse stringvalue {0}.", stringValue);
             }   
        }

        /// <summary>
        /// Validates that the value is a fixed point value according to the format,
        /// it also required that the factor has same offset as the format specification.
        /// </summary>
        /// <param name="value"></param>
        private bool ValidateFormat(string value)
        {
            // The checks run in order and stop at the first failure: regex, digit count, factor
            // form, then decimal position.
            var isValid = FormatInfo.IsValid;
            if (isValid)
            {
                var validFormat = new Regex("^-?\\d+(\\.\\d+)?$", RegexOptions.Multiline);
                isValid = validFormat.IsMatch(value);
            }
            if (isValid)
            {
                // Signs and the point do not count toward the length, so "-0.995" has length 4.
                isValid = value.Replace(".", null).Replace("-", null).Length == FormatInfo.Length;
            }
            if (isValid)
            {
                var factorPrefix = new Regex("^1(0)*$");
                var match = factorPrefix.Match(Factor.ToString(System.Globalization.CultureInfo.InvariantCulture));
                isValid = match.Success;
                // decimalShift is also set here, but only when the factor matched.
                if (isValid)
                {
                    decimalShift = match.Value.Length - 1;
                }
            }
            if (isValid)
            {
                int decimals = 0;
                int findPosition = value.IndexOf(".", 0);
                if (findPosition == -1)
                {
                    decimals = 0;
                }
                else
                {
                    decimals = value.Length - findPosition - 1;
                }
                // The decimals written plus the factor shift must equal the format offset; e.g.
                // "00099.5" has 1 decimal, and with Factor 100 the total is 3, which matches
                // offset 3.
                decimals += decimalShift;
                isValid = decimals == FormatInfo.FixedPointOffset;
            }
            return isValid;
        }


        /// <summary>
        /// Called after write-back: equality compares only value with the value saved by
        /// SetValidationValues; position is not compared.
        /// </summary>
        protected override void Validate()
        {
            if (State == MeterObjectValueStates.VALIDATION_ERROR_VALUE)
            {
                OnValueWritten(false);
            }
            else if (valueSetByUser == value)
            {
                State = MeterObjectValueStates.VALIDATED_VALUE;
                OnValueWritten(true);
            }
            else
            {
                State = MeterObjectValueStates.OUT_OF_RANGE;
                OnValueWritten(false);
            }
        }

        protected override void SetValidationValues()
        {
            valueSetByUser = value;
            positionSetByUser = position;
        }

        public override void ParseFormat()
        {
            MeterObjectFormatParser.Parse(this);
        }

        /// <summary>
        /// The result of long.TryParse is returned, and value becomes 0 when parsing fails.
        /// </summary>
        private bool FromStringUIToFixedPoint(string s)
        {
            s = s.Replace(".", null);
            s = s.Replace(",", null);
            return long.TryParse(s, out value);
        }

        public override object Clone()
        {
            var newClone = new MeterObjectFixedPointValue();
            SetClone(newClone);
            // Position and Factor are set after SetClone, and setting Factor also recomputes
            // decimalShift on the clone.
            newClone.position = position;
            newClone.value = value;
            newClone.Factor = Factor;
            return newClone;
        }
    }
}
