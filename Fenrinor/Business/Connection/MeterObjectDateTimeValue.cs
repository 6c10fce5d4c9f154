using System;
using System.Globalization;
using Fenrinor.ConnectionFramework;
using Fenrinor.Infra;
using Fenrinor.Infra.UTEnums;

namespace Fenrinor.Business.Connection
{
    /// <summary>
    /// Holds a full date and time; the wire text is yyMMddHHmmss, optionally preceded by a
    /// one-character daylight-saving flag.
    /// </summary>
    public class MeterObjectDateTimeValue : MeterObjectValue
    {
        private DateTime value;

        #region ctors

        public MeterObjectDateTimeValue()
        {
        }

        public MeterObjectDateTimeValue(DateTime value)
        {
            this.value = value;
        }

        public MeterObjectDateTimeValue(Int32 year, Int32 month, Int32 day)
        {
            // Unlike the DateTime constructor, this one marks the value as pending a write.
            value = new DateTime(year, month, day);
            State = MeterObjectValueStates.PreWrite;
        }
        #endregion
        #region Functions

        public void SetValue(DateTime dateTime)
        {
            value = dateTime;
            State = MeterObjectValueStates.PreWrite;
        }

        /// <summary>
        /// Sets the value of the MeterObjectDateTimeValue
        /// </summary>
        /// <param name="dateTimeValue">
        /// dateTimeValue needs to be a string in the format yyMMddCHHmmss , where the c stands
        /// for a 0 when not in summertime, and a 1 when in summertime
        /// svalue must have length 13   
        /// </param>
        public override void SetValue(string dateTimeValue)
        {
            // Unlike SetValue(DateTime), this leaves the state unchanged.
            value = Convertion.ParseStringToDate(dateTimeValue);
        }

        public void Parse(UtDataSet dataSet)
        {
            if (ValidateDataSet(dataSet))
            {
                var s = UTUtils.SimplifyDateTime(dataSet.Value);
                var i = 0;
                // A 13-character text carries a leading daylight-saving flag, which is skipped;
                // any other length is read from the start and must hold at least 12 characters.
                if (s.Length == 13)
                {
                    i = 1;
                }
                // Parsed with the current culture.
                value = DateTime.ParseExact(s.Substring(i, 12), "yyMMddHHmmss", CultureInfo.CurrentCulture);
            }
            // The cache is updated even when the data set failed validation, then holding the
            // previous value.
            if (Cache != null)
            {
                StoreInCache();
            }
        }

        /// <summary>
        /// Parses a datamessage that was received from the meter to retrieve the DateTime written to the meter.
        /// </summary>
        /// <param name="message">
        /// the message that was received contains the DateTime
        /// </param>
        public override void Parse(UtDatamessage message)
        {
            // The exception text names the string value type, not this one.
            if (message.DataSetCount != 1)
            {
                throw new Exception("MeterObjectStringValue can only handle Datamessages with exactly one dataset");
            }
            Parse(message.GetDataSets()[0]);
        }

        public override string ToString(ToStringParam param)
        {
            var s = "";
            switch (param)
            {
                case ToStringParam.Default:
                    s = value.ToString();
                    break;
                case ToStringParam.Description:
                    s = base.ToString(ToStringParam.Description);
                    break;
                case ToStringParam.Localized:
                    s = value.ToString(LocalizationManager.Instance.SystemCulture);
                    break;
                default:
                    throw new ArgumentException("Format parameter not supported by the business layer");
            }
            return s;
        }

        public override void ParseFormat()
        {
            MeterObjectFormatParser.Parse(this);
        }

        public override object Clone()
        {
            var movdt = new MeterObjectDateTimeValue();

            SetClone(movdt);

            return movdt;
        }
        #endregion
    }
}
