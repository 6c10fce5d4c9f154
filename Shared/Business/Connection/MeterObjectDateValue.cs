using System;

using Shared.Connection;
using Shared.Infra;
using Shared.Infra.SessionFile;
using Shared.Infra.MeterObjectFormat;
using Shared.MeterDatabase.Entities;

namespace Shared.Business.Connection
{
    /// <summary>
    /// This files handles everything a MOV can do for the presentation layer.
    /// </summary>
    public class MeterObjectDateValue : MeterObjectValue
    {
        #region Private variables

        private bool useCurrentDateTime;

        #endregion

        public bool SummerTime { get; set; }

        public bool IsDaylightSavingTime { get; set; }

        public bool UseCurrentDateTime
        {
            get => useCurrentDateTime;
            set
            {
                useCurrentDateTime = value;
                State = useCurrentDateTime ? UTEnums.MeterObjectValueStates.ToBeWritten : UTEnums.MeterObjectValueStates.Default;
            }
        }

        public bool IsCurrentDateTime { get; set; }

        public DateTime ValueInMeter { get; private set; } = DateTime.Now.Date;

        public DateTime ValueSetByUser { get; private set; } = DateTime.Now.Date;

        public TimeSpan TimeDifference { get; set; } = new TimeSpan(0);

        /// <summary>
        /// Only the object with this code feeds its date into the summer-time helper.
        /// </summary>
        private const string DST_KEY_VALUE = "0.9.2";

        #region Constructors

        public MeterObjectDateValue(bool isCurrentDateTime, bool useCurrentDateTime)
        {
            IsCurrentDateTime = isCurrentDateTime;
            if (IsCurrentDateTime)
            {
                UseCurrentDateTime = useCurrentDateTime;
            }
            State = UTEnums.MeterObjectValueStates.Default;
        }

        public MeterObjectDateValue()
        {
            State = UTEnums.MeterObjectValueStates.Default;
        }

        #endregion

        #region Public Methods

        #region SetValue

        /// <summary>
        /// Only the date part is compared with the last written value; an equal date leaves the
        /// state at Default.
        /// </summary>
        public void SetValue(DateTime value)
        {
            ValueInMeter = value;
            UseCurrentDateTime = false;

            if (value.Date == ValueSetByUser.Date)
            {
                return; //no difference with previous value, nothing to do
            }

            SetDstHelper();

            State = UTEnums.MeterObjectValueStates.ToBeWritten;
        }

        public override void SetValue(string value)
        {
            // An empty value only clears the update source and leaves the date unchanged.
            if (!string.IsNullOrEmpty(value))
            {
                DoSetValue(value);
            }
            else
            {
                UpdateSource = string.Empty;
            }
        }

        public bool SetDateValue(string value)
        {
            return DoSetValue(value);
        }

        /// <summary>
        /// Always returns true; an unparsable string surfaces as whatever the parse call throws.
        /// </summary>
        private bool DoSetValue(string value)
        {
            UseCurrentDateTime = false;
            var date = UTUtils.ParseToDateTime(value);

            SetValue(date);

            SummerTime = ValueInMeter.IsDaylightSavingTime();

            return true;
        }

        public void SetValue(int year, int month, int day)
        {
            // Two-digit years below 73 map to 20xx, 73 to 99 map to 19xx; for example 05 becomes
            // 2005 and 85 becomes 1985. Four-digit years pass through.
            if (year < 73)
            {
                year += 2000;
            }
            else if (year < 100)
            {
                year += 1900;
            }
            SetValue(new DateTime(year, month, day));
        }
        #endregion

        private void Parse(UtDataSet dataSet)
        {
            if (ValidateDataSet(dataSet))
            {
                string date = UTUtils.SimplifyDateTime(dataSet.Value);
                int index = 0;
                // A seven-character value has its first character skipped, like the
                // DST-bit-prefixed form written by ToString.
                if ((date.Length == 7))
                {
                    /*
                     * In 9600 we could get a date of 09-01-02 
                     * instead of 090102, this resulted in invalid date.
                     * Now simply skip the 0 in front of the day/month
                     * Till now only this appearance
                     */
                    index = 1;
                }

                var year = int.Parse(date.Substring(0 + index, 2));
                var month = int.Parse(date.Substring(2 + index, 2));
                var day = int.Parse(date.Substring(4 + index, 2));

                //Handling of year number; we assume the meter is build after 1973
                if (year < 73) //Less than 1973;
                {
                    year += 2000;
                }
                else if (year < 100)
                {
                    year += 1900;
                }

                ValueInMeter = new DateTime(year, month, day);
                // Summer time is taken from the parsed date, using the local time zone.
                SummerTime = ValueInMeter.IsDaylightSavingTime();
            }

            if (Cache != null)
            {
                StoreInCache();
            }
        }

        public override void Parse(UtDatamessage message)
        {
            if (message.DataSetCount != 1)
            {
                throw new Exception("MeterObjectDateValue can only handle Datamessages with exactly one dataset");
            }

            Parse(message.GetDataSets()[0]);
        }

        /// <summary>
        /// Remembers the value being written so later SetValue calls can tell whether the date
        /// changed.
        /// </summary>
        protected override void SetValidationValues()
        {
            ValueSetByUser = ValueInMeter;
        }

        protected override void Validate()
        {
            State = UTEnums.MeterObjectValueStates.Written;
            OnValueWritten(true);
        }


        /// <summary>
        /// A new type of ToString! Added because of the following reaso. This MeterObjectValue stores
        /// the date as a Datetime. The Meter just send dates as a string. To show that string it first needs
        /// to be converted to a Datetime. To set the value in the Object it first needs to be converted
        /// to a string. This ToString Type Meter does that.
        /// In the future this function should be replaced by some kind of specialized object that
        /// takes care of the conversion for example a TimeFormatter.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override string ToString(UTEnums.ToStringParam param)
        {
            var value = ValueInMeter;

            string returnValue;
            switch (param)
            {
                case UTEnums.ToStringParam.Meter:
                    if (UseCurrentDateTime)
                    {
                        value = DaylightSavingTimeHelper.DSTBitFromDeviceRead.HasValue
                                    ? DateTime.Now
                                    : DateTime.Now + TimeDifference;
                        // Refreshes the helper with ValueInMeter, not with the current date
                        // computed above.
                        SetDstHelper();
                    }
                    var dstBit = value.IsDaylightSavingTime() ? "1" : "0";
                    // The meter string is one DST digit followed by yyMMdd, for example 1240315
                    // for 15 March 2024 in summer time.
                    returnValue = dstBit + value.ToString("yyMMdd");
                    break;
                case UTEnums.ToStringParam.Logging:
                    returnValue = base.ToString(param);
                    break;
                case UTEnums.ToStringParam.Human:
                    returnValue = value.ToString("d", LocalizationManager.Instance.SystemCulture) + (SummerTime ? " DST" : "");
                    break;
                default:
                    throw new ArgumentException("Format parameter not supported by the business layer");
            }
            return returnValue;
        }

        private void SetDstHelper()
        {
            if (Code != DST_KEY_VALUE)
            {
                return;
            }

            DaylightSavingTimeHelper.DateSetByUser = ValueInMeter;
            SummerTime = DaylightSavingTimeHelper.IsDaylightSavingTime();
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
            var clone = new MeterObjectDateValue();
            SetClone(clone);
            return clone;
        }

        #endregion
    }
}
