using System;
using Shared.Infra.MeterObjectFormat;

namespace Shared.Business.Connection
{
    /// <summary>
    /// Meter object value of type integer. 
    /// </summary>
    public class MeterObjectIntegerValue : MeterObjectValue
    {
        private int value;
        private int valueSetByUser;

        public int ValueInt
        {
            get { return value; }
            set { SetValue(value); }
        }

        public MeterObjectIntegerValue()
        {
        }

        public MeterObjectIntegerValue(int value)
        {
            this.value = value;
        }

        /// <summary>
        /// Parses a dataset containing a new value for the meterObjectValue.
        /// </summary>
        /// <param name="dataSet"></param>
        public void Parse(Shared.Connection.UtDataSet dataSet)
        {
            if (ValidateDataSet(dataSet))
            {
                ValueReceivedFromMeter = dataSet.Value;
                // format check
                if (!ValidateFormat(dataSet.Value))
                {
                    State = Infra.UTEnums.MeterObjectValueStates.FormatError;
                    IsWriteable = false;
                    Logger.ErrorFormat("Received value for {0} ({1})not according format {2}", Code, ValueReceivedFromMeter, Format);
                    ErrorMessage = string.Format("Received value for {0} ({1})not according format {2}", Code, ValueReceivedFromMeter, Format);
                } 
                // Set the correct units.
                if (dataSet.Unit != String.Empty)
                {
                    Unit = dataSet.Unit;
                }
                this.UnitRead = dataSet.Unit;
            }

            if (Cache != null)
            {
                StoreInCache();
            }
        }
        /// <summary>
        /// Parses a datamessage containing a new value for the meterObjectValue.
        /// The message should contain only 1 dataset.
        /// </summary>
        /// <param name="message"></param>
        public override void Parse(Shared.Connection.UtDatamessage message)
        {
            if (message.DataSetCount != 1)
            {
                throw new Exception(
                    "MeterObjectIntegerValue can only handle Datamessages with exactly one dataset");
            }
            Parse(message.GetDataSets()[0]);
        }

        /// <summary>
        /// Converts the structure to a display string.  
        /// </summary>
        /// <param name="param">Format of the string to be returned.</param>
        /// <returns>Display string of the meterObject.</returns>
        public override string ToString(Infra.UTEnums.ToStringParam param)
        {
            string retval = "";
            switch (param)
            {
                case Infra.UTEnums.ToStringParam.MeterInterface:
                    retval = FromIntToStringMeter();
                    break;
                case Infra.UTEnums.ToStringParam.WithCodeAndUnit:
                    retval = base.ToString(Infra.UTEnums.ToStringParam.WithCodeAndUnit);
                    break;
                case Infra.UTEnums.ToStringParam.UserInterface:
                    if (State != Infra.UTEnums.MeterObjectValueStates.FormatError)
                    {
                        retval = value.ToString();
                    }
                    else
                    {
                        retval = ValueReceivedFromMeter;
                    }
                    break;
                default:
                    throw new ArgumentException("Format parameter not supported by the business layer");
            }
            return retval;
        }

        /// <summary>
        /// Converts the integer value to a string following the rules of the MeterInterface. It checks the value
        /// for optional parameters like variable length and the minus sign. 
        /// </summary>
        /// <returns>Display string of the MeterObject.</returns>
        private string FromIntToStringMeter()
        {
            string retVal = value.ToString();
            bool minusSign = false;
            //make the string equal to the formatinfo.
            if (retVal.Contains("-"))
            {
                retVal = retVal.Replace("-", null);
                minusSign = true;
            }
            if (!FormatInfo.IsVariableLength)
            {
                retVal = retVal.PadLeft(FormatInfo.Length, '0');
            }
            if (minusSign)
            {
                retVal = retVal.Insert(0, "-");
            }
            return retVal;
        }

        /// <summary>
        /// Validates incoming Datamessages to check if the value has been written properly.
        /// </summary>
        protected override void Validate()
        {
            //Received value has a format error, no need to validate.
            if (State==Infra.UTEnums.MeterObjectValueStates.FormatError)
            {
                OnValueWritten(false);
                return;
            }
            // All ok..compare value
            if (valueSetByUser == value)
            {
                State = Infra.UTEnums.MeterObjectValueStates.UserChecked;
                OnValueWritten(true);
            }
            else
            {
                State = Infra.UTEnums.MeterObjectValueStates.NotValid;
                OnValueWritten(false);
            }
        }

        protected override void SetValidationValues()
        {
            //Store validationvariables.
            valueSetByUser = value;
        }

        /// <summary>
        /// Sets the integer value. 
        /// </summary>
        /// <param name="value"></param>
        public void SetValue(int value)
        {
            this.value = value;
            State = Infra.UTEnums.MeterObjectValueStates.UserUnchecked;
        }

        /// <summary>
        /// Sets the integer value.
        /// </summary>
        /// <param name="value"></param>
        public override void SetValue(string value)
        {
            value = Infra.SessionFile.MeterObjectEnumerations.TranslateToKey(Code, value, Enumeration);
            int numValue;
            var isInt = Int32.TryParse(value, out numValue);
            if (isInt)
            {
                SetValue(numValue);
            }
        }

        /// <summary>
        /// Validates if the received string is valid according to the format-info.
        /// </summary>
        /// <param name="value">Received string is convertible to an integer.</param>
        /// <returns>true if value respects the FormatInfo, otherwise false.</returns>
        private bool ValidateFormat(string value)
        {
            var formatOk = Int32.TryParse(value, out this.value);
            if (formatOk)
            {
                //See if the FormatInfo is valid. 
                formatOk = FormatInfo.IsValid;
            }
            if (formatOk)
            {
                value = value.Replace("-", null);
                if (!FormatInfo.IsVariableLength)
                {
                    formatOk = value.Length == FormatInfo.Length;
                }
                else
                {
                    formatOk = ((value.Length <= FormatInfo.Length) && (!value.StartsWith("0") || value == "0"));
                }
            }

            return formatOk;
        }

        public override void ParseFormat()
        {
            MeterObjectFormatParser.Parse(this);
        }

        public override object Clone()
        {
            var clone = new MeterObjectIntegerValue();
            SetClone(clone);
            return clone;
        }
    }
}
