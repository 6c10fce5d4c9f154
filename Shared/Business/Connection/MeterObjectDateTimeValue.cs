using System;
using System.Globalization;

using Shared.Connection;
using Shared.Infra;
using Shared.Infra.MeterObjectFormat;

namespace Shared.Business.Connection
{
    /// <summary>
    /// This files handles everything a MOV can do for the presentation layer.
    /// </summary>
    public class MeterObjectDateTimeValue : MeterObjectValue
    {
        #region Private variables

        private DateTime value;

        #endregion

        #region Constructors

        public MeterObjectDateTimeValue() { }

        public MeterObjectDateTimeValue(DateTime value)
        {
            this.value = value;
        }

        public MeterObjectDateTimeValue(int year, int month, int day)
        {
            value = new DateTime(year, month, day);
            State = UTEnums.MeterObjectValueStates.ToBeWritten;
        }

        #endregion

        #region Public Methods

        public void SetValue(DateTime dateTime)
        {
            value = dateTime;
            State = UTEnums.MeterObjectValueStates.ToBeWritten;
        }

        /// <summary>
        /// Set the value of this MeterObjectValue via a string.
        /// </summary>
        /// <param name="dateTimeValue"></param>
        public override void SetValue(string dateTimeValue)
        {
            value = Convertion.ParseStringToDate(dateTimeValue);
        }

        /// <summary>
        /// The value is expected as yyMMddHHmmss after simplifying; a 13-character form is read
        /// from the second character.
        /// </summary>
        public void Parse(UtDataSet dataSet)
        {
            if (ValidateDataSet(dataSet))
            {
                string date = UTUtils.SimplifyDateTime(dataSet.Value);
                int index = 0;
                if ((date.Length == 13))
                {
                    /*
					 * In 9600 we could get a date of 09-01-02 
					 * instead of 090102, this resulted in invalid date.
					 * Now simply skip the 0 in front of the day/month
					 * Till now only this appearance
					 */
                    index = 1;
                }
                // Throws FormatException when the twelve characters are not a valid date and time.
                value = DateTime.ParseExact(date.Substring(index, 12), "yyMMddHHmmss", CultureInfo.CurrentCulture);
            }

            // Caches even when the data set failed validation, keeping the previous value.
            if (Cache != null)
            {
                StoreInCache();
            }
        }

        public override void Parse(UtDatamessage message)
        {
            if (message.DataSetCount != 1)
            {
                // The message text names the string value type although this is the date-time
                // type.
                throw new Exception("MeterObjectStringValue can only handle Datamessages with exactly one dataset");
            }

            Parse(message.GetDataSets()[0]);
        }

        public override string ToString(UTEnums.ToStringParam param)
        {
            //date is stored in meterobjectvalue as a datetime
            //if the ToStringParam is for a human it is converted to the datetime string format related to the current culture

            string returnValue = "";
            switch (param)
            {
                case UTEnums.ToStringParam.Meter:
                    returnValue = value.ToString("yyMMddHHmmss", CultureInfo.InvariantCulture);

                    break;
                case UTEnums.ToStringParam.Logging:
                    returnValue = base.ToString(param);
                    break;
                case UTEnums.ToStringParam.Human:
                    returnValue = value.ToString(LocalizationManager.Instance.SystemCulture);
                    break;
                default:
                    throw new ArgumentException("Format parameter not supported by the business layer");
            }
            return returnValue;
        }

        #endregion

        #region Validate

        private DateTime valueSetByUser;

        protected override void SetValidationValues()
        {
            valueSetByUser = value;
        }

        protected override void Validate()
        {
            State = valueSetByUser == value ? UTEnums.MeterObjectValueStates.Written : UTEnums.MeterObjectValueStates.WriteError;
            OnValueWritten(valueSetByUser == value);
        }

        #endregion

        #region Internal MeterObjectFormat Members

        public override void ParseFormat()
        {
            MeterObjectFormatParser.Parse(this);
        }

        #endregion

        #region ICloneable Members

        public override object Clone()
        {
            MeterObjectDateTimeValue clone = new MeterObjectDateTimeValue();
            SetClone(clone);
            return clone;
        }

        #endregion
    }
}
