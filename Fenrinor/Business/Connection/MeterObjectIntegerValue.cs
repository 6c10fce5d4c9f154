/*
 * Holds one integer meter value: it parses the value from a meter reply, checks it against the
 * parsed format, renders it for writing, and confirms a write by reading it back. The base class
 * drives the write path. Write calls SetValidationValues to snapshot the value before sending. A
 * successful write makes OnValueWritten start a validating Read. That read's reply goes through
 * Parse, which overwrites the value, and then Validate compares the value read back against the
 * snapshot.
 */
using System;
using System.Linq;
using Fenrinor.Infra;
using Fenrinor.Infra.MeterObjectFormat;
using Fenrinor.Infra.NCalcWrapper;
using Fenrinor.Infra.SessionFile;
using Fenrinor.ConnectionFramework;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.Business.Connection
{
    public class MeterObjectIntegerValue : MeterObjectValue
    {
        /// <summary>
        /// The value in the primary unit.
        /// </summary>
        private int value;

        /// <summary>
        /// The value setted by the user.
        /// </summary>
        private int valueSetByUser;

        /// <summary>
        /// Initializes a new instance of the <see cref="MeterObjectIntegerValue"/> class.
        /// </summary>
        public MeterObjectIntegerValue()
        {
        }

        public MeterObjectIntegerValue(int value)
        {
            // Only the value is set here, so State keeps the base class's initial state rather
            // than becoming UnsavedToMeter.
            this.value = value;
        }

        /// <summary>
        /// Gets or sets the value of the MeterObjectIntegerValue instance.
        /// </summary>
        public int ValueInt
        {
            get { return this.value; }
            // The setter routes through SetValue so that any assignment also marks the value as
            // UnsavedToMeter.
            set { this.SetValue(value); }
        }

        /// <summary>
        /// Parses the specified dataset.
        /// </summary>
        /// <param name="dataSet">The dataset that must be parsed.</param>
        public void Parse(UtDataSet dataSet)
        {
            // If ValidateDataSet rejects the dataset, it has already set an error state, and the
            // stored value stays as it was.
            if (this.ValidateDataSet(dataSet))
            {
                this.ValueReceivedFromMeter = dataSet.Value;

                // ValidateFormat also stores the parsed number into the value field. For a
                // non-numeric reply, TryParse leaves the value at 0, which is why the Value form
                // falls back to the raw text.
                if (!this.ValidateFormat(dataSet.Value))
                {
                    this.State = UTEnums.MeterObjectValueStates.NotAccordingFormat;
                    this.IsWriteable = false;
                    logger.ErrorFormat("Received value for {0} ({1})not according format {2}", Code, this.ValueReceivedFromMeter, Format);
                    this.ErrorMessage = string.Format("Received value for {0} ({1})not according format {2}", Code,
                                                      this.ValueReceivedFromMeter, Format);
                }

                // An empty unit in the reply keeps the configured Unit, while UnitRead always
                // records exactly what the meter sent.
                if (dataSet.Unit != string.Empty)
                {
                    this.Unit = dataSet.Unit;
                }

                this.UnitRead = dataSet.Unit;
            }

            // The cache is updated even when the dataset was rejected, so the cache also sees
            // error states.
            if (this.Cache != null)
            {
                this.StoreInCache();
            }
        }

        /// <summary>
        /// Parses the specified datamessage.
        /// </summary>
        /// <param name="message">The datamessage that must be parsed.</param>
        public override void Parse(UtDatamessage message)
        {
            // Zero datasets and several datasets are both rejected, because only the first dataset
            // would have a value to hold.
            if (message.DataSetCount != 1)
            {
                string s = "MeterObjectIntegerValue can only handle Datamessages with exactly one dataset";
                throw new Exception(s);
            }

            this.Parse(message.GetDataSets()[0]);
        }

        /// <summary>
        /// Gets the string representation in the requested form.
        /// </summary>
        /// <param name="param">The requested form.</param>
        /// <returns>String representation of the MeterObjectIntegerValue instance.</returns>
        public override string ToString(UTEnums.ToStringParam param)
        {
            string strValue = "";

            switch (param)
            {
                case UTEnums.ToStringParam.MeterFormat:
                    strValue = this.FromIntToStringMeter();
                    break;

                case UTEnums.ToStringParam.Full:
                    strValue = base.ToString(UTEnums.ToStringParam.Full);
                    break;

                case UTEnums.ToStringParam.Value:
                    // In this state the parsed number may be 0 or out of format, so the meter's
                    // raw text is shown instead.
                    if (this.State != UTEnums.MeterObjectValueStates.NotAccordingFormat)
                    {
                        strValue = this.value.ToString();
                    }
                    else
                    {
                        strValue = this.ValueReceivedFromMeter;
                    }
                    break;

                default:
                    throw new System.ArgumentException("Format parameter not supported by the business layer");
            }

            return strValue;
        }

        /// <summary>
        /// Convert an integerValue to a meter representation.
        /// </summary>
        /// <returns></returns>
        private string FromIntToStringMeter()
        {
            // The sign is removed before padding so that the zeros go after it. For example, -42
            // with a fixed length of 5 becomes "42", then "00042", then "-00042".
            string meterValue = this.value.ToString();

            bool isNegative = false;
            if (meterValue.Contains("-"))
            {
                meterValue = meterValue.Replace("-", null);
                isNegative = true;
            }

            if (!this.FormatInfo.IsVariableLength)
            {
                meterValue = meterValue.PadLeft(this.FormatInfo.Length, '0');
            }

            if (isNegative) meterValue = meterValue.Insert(0, "-");

            return meterValue;
        }

        protected override void Validate()
        {
            // A value that did not match its format cannot be confirmed, so the write is reported
            // as failed without comparing.
            if (this.State == UTEnums.MeterObjectValueStates.NotAccordingFormat)
            {
                this.OnValueWritten(false);
                return;
            }

            // By this point the validating read has replaced the value with what the meter
            // returned. Equality means the meter now holds the written number.
            if (this.valueSetByUser == this.value)
            {
                this.State = UTEnums.MeterObjectValueStates.Validated;
                this.OnValueWritten(true);
            }
            else
            {
                this.State = UTEnums.MeterObjectValueStates.NotValidated;
                this.OnValueWritten(false);
            }
        }

        protected override void SetValidationValues()
        {
            // This snapshot is taken before the write command is sent. It is the reference that
            // Validate compares against.
            this.valueSetByUser = this.value;
        }

        public void SetValue(int value)
        {
            this.value = value;
            this.State = UTEnums.MeterObjectValueStates.UnsavedToMeter;
        }

        public override void SetValue(string value)
        {
            // The input may be an enumeration label, so it is first translated to its key. Text
            // that still does not parse as an integer is ignored, and State is left unchanged.
            value = MeterObjectEnumerations.TranslateToKey(this.Code, value, Enumeration);
            int parsedValue;
            if (int.TryParse(value, out parsedValue))
            {
                this.SetValue(parsedValue);
            }
        }

        private bool ValidateFormat(string value)
        {
            // The out target is the value field itself, so the value changes even when validation
            // later fails.
            bool validated = int.TryParse(value, out this.value);

            if (validated)
            {
                validated = this.FormatInfo.IsValid;
            }

            if (validated)
            {
                // The length check counts digits only. With a fixed length of 4, "-0042" becomes
                // "0042" and passes.
                value = value.Replace("-", null);
                if (!this.FormatInfo.IsVariableLength)
                {
                    validated = (value.Length == this.FormatInfo.Length);
                }
                else
                {
                    // Variable length allows up to Length digits but no leading zero. A lone "0"
                    // passes, but "-05" fails.
                    validated = (value.Length <= this.FormatInfo.Length) && !(value.Length > 1 && value.StartsWith("0"));
                }
            }

            return validated;
        }

        public override void ParseFormat()
        {
            MeterObjectFormatParser.Parse(this);
        }

        public override object Clone()
        {
            // Only the base fields are copied. The clone's value and validation snapshot start at
            // 0.
            MeterObjectIntegerValue clone = new MeterObjectIntegerValue();
            base.SetClone(clone);

            return clone;
        }
    }
}
