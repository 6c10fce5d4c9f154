/*
 * Holds a date for a meter object: the date in the meter, the date last set by the user, and flags
 * for daylight saving and for using the current date. Dates come in from the user as text or
 * parts, or from the meter through Parse. ToString sends them out as a daylight-saving digit
 * followed by yyMMdd. Setting a date that differs from the user-set date marks PreWrite;
 * SetValidationValues makes the meter date the new reference, and Validate marks the value
 * Validated. For one code, dates are also passed to the shared daylight-saving helper.
 */
using System;
using Fenrinor.ConnectionFramework;
using Fenrinor.Infra;
using Fenrinor.Infra.UTEnums;

namespace Fenrinor.Business.Connection
{
    public class MeterObjectDateValue : MeterObjectValue
    {
        /// <summary>
        /// Both dates start as today, so giving a fresh object today's date leaves it in Default
        /// rather than PreWrite.
        /// </summary>
        public DateTime ValueInMeter { get; private set; } = DateTime.Now.Date;
        public DateTime ValueSetByUser { get; private set; } = DateTime.Now.Date;
        public TimeSpan TimeDifference { get; set; } = new TimeSpan(0);
        private bool useCurrentDateTime = false;
        
        public bool SummerTime { get; set; }
        public bool IsDaylightSavingTime { get; set; }
        /// <summary>
        /// Setting this, even to false, overwrites State, and every SetValue path sets it to false
        /// first.
        /// </summary>
        public bool UseCurrentDateTime
        {
            get => useCurrentDateTime;
            set
            {
                useCurrentDateTime = value;
                State = useCurrentDateTime 
                    ? MeterObjectValueStates.PreWrite 
                    : MeterObjectValueStates.Default;
            }
        }

        public bool IsCurrentDateTime { get; set; }

        private const string DST_KEY_VALUE = @"0.9.2";
        
        #region Functions
        /// <summary>
        /// The flag is applied only when isCurrentDateTime is true, and State is then forced to
        /// Default, so a new object never starts in PreWrite.
        /// </summary>
        public MeterObjectDateValue(bool isCurrentDateTime, bool useCurrentDateTime)
        {
            IsCurrentDateTime = isCurrentDateTime;
            if (IsCurrentDateTime)
            {
                UseCurrentDateTime = useCurrentDateTime;
            }
            State = MeterObjectValueStates.Default;
        }

        public MeterObjectDateValue()
        {
            State = MeterObjectValueStates.Default;
        }

        /// <summary>
        /// Only the date part is compared. With user-set date D, setting D leaves State at Default,
        /// from the flag reset; any other date updates the helper and marks PreWrite.
        /// </summary>
        public void SetValue(DateTime value)
        {
            ValueInMeter = value;
            UseCurrentDateTime = false;
            
            if (value.Date == ValueSetByUser.Date) return;
            SetDstHelper();
            State = MeterObjectValueStates.PreWrite;
        }
        
        /// <summary>
        /// sets the value of the MOV using the end user defined date format( dd-MM-yy)
        /// if no parsing can be done the settimevalue will return false
        /// </summary>
        /// <param name="value"> a date string </param>
        public override void SetValue(string value)
        {
            // Null or empty text only clears UpdateSource and leaves the date as it is.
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
        /// Returns true whatever the text. SummerTime then comes from the local time zone rule for
        /// the new date, replacing any value the helper set inside SetValue.
        /// </summary>
        private bool DoSetValue(string value)
        {
            UseCurrentDateTime = false;
            var dt = UTUtils.ParseToDateTime(value);
            SetValue(dt);
            SummerTime = ValueInMeter.IsDaylightSavingTime();
            return true;
        }

        /// <summary>
        /// Two-digit years pivot at 73: 24 becomes 2024, 85 becomes 1985, and years of 100 or more
        /// are used as given.
        /// </summary>
        public void SetValue(Int32 year, Int32 month, Int32 day)
        {
            if (year < 73)
            {
                year = year + 2000;
            }
            else
            {
                if (year < 100)
                {
                    year = year + 1900;
                }
            }
            SetValue(new DateTime(year, month, day));
        }

        /// <summary>
        /// A seven-character text has one leading digit that is skipped, and the next six are year,
        /// month and day with the same pivot. Example: 1240315 gives year 2024, month 3, day 15.
        /// State and ValueSetByUser are left untouched, and the cache is stored even when
        /// validation fails.
        /// </summary>
        private void Parse(UtDataSet dataSet)
        {
            if (ValidateDataSet(dataSet))
            {
                var x = UTUtils.SimplifyDateTime(dataSet.Value);
                var i = 0;
                if (x.Length == 7)
                {
                    i = 1;
                }
                var year = Int32.Parse(x.Substring(0 + i, 2));
                var month = Int32.Parse(x.Substring(2 + i, 2));
                var day = Int32.Parse(x.Substring(4 + i, 2));
                if (year < 73)
                {
                    year = year + 2000;
                }
                else
                {
                    if (year < 100)
                    {
                        year = year + 1900;
                    }
                }
                ValueInMeter = new DateTime(year, month, day);
                SummerTime = ValueInMeter.IsDaylightSavingTime();
            }
            if (Cache != null)
            {
                StoreInCache();
            }
        }

        /// <summary>
        /// takes a datemessage returned by the meter and sets it's own value aswell as it's readproperties accordingly
        /// </summary>
        /// <param name="message"> the UtDataMessage to take the value out of </param>
        public override void Parse(UtDatamessage message)
        {
            // Any count other than one throws before a dataset is read.
            if (message.DataSetCount != 1)
            {
                throw new Exception("MeterObjectDateValue can only handle Datamessages with exactly one dataset");
            }
            Parse(message.GetDataSets()[0]);
        }

        /// <summary>
        /// The meter date becomes the reference that later SetValue calls compare against.
        /// </summary>
        protected override void SetValidationValues()
        {
            ValueSetByUser = ValueInMeter;
        }

        protected override void Validate()
        {
            State = MeterObjectValueStates.Validated;
            OnValueWritten(true);
        }

        /// <summary>
        /// Default output is one digit from the local time zone rule for the chosen date, followed
        /// by yyMMdd. With UseCurrentDateTime set, the current time is used, shifted by
        /// TimeDifference only while the helper holds no bit read from the device; that path also
        /// pushes ValueInMeter to the helper. Otherwise the meter date is used, so day 15, month 3,
        /// year 2024 outside summer time gives 0240315. Localized output always uses the meter
        /// date.
        /// </summary>
        public override String ToString(ToStringParam param)
        {
            DateTime tmpValue = ValueInMeter;
            string s;
            switch (param)
            {
                case ToStringParam.Default:
                    string dstFromDeviceRead;
                    if (DaylightSavingTimeHelper.DSTBitFromDeviceRead == null)
                    {
                        if (UseCurrentDateTime)
                        {
                            tmpValue = DateTime.Now + TimeDifference;
                            SetDstHelper();
                            dstFromDeviceRead = tmpValue.IsDaylightSavingTime() ? "1" : "0";
                        }
                        else
                        {
                            tmpValue = ValueInMeter;
                            dstFromDeviceRead = tmpValue.IsDaylightSavingTime() ? "1" : "0";
                        }
                    }
                    else
                    {
                        if (UseCurrentDateTime)
                        {
                            tmpValue = DateTime.Now;
                            SetDstHelper();
                            dstFromDeviceRead = tmpValue.IsDaylightSavingTime() ? "1" : "0";
                        }
                        else
                        {
                            tmpValue = ValueInMeter;
                            dstFromDeviceRead = tmpValue.IsDaylightSavingTime() ? "1" : "0";
                        }
                    }
                    s = dstFromDeviceRead + tmpValue.ToString("yyMMdd");
                    break;
                case ToStringParam.Description:
                    s = base.ToString(ToStringParam.Description);
                    break;
                case ToStringParam.Localized:
                    s = tmpValue.ToString("d", LocalizationManager.Instance.SystemCulture)
                        + (SummerTime ? " DST" : "");
                    break;
                default:
                    throw new ArgumentException("Format parameter not supported by the business layer");
            }
            return s;
        }

        /// <summary>
        /// Acts only when Code equals DST_KEY_VALUE, then passes the meter date to the helper and
        /// takes SummerTime back from it.
        /// </summary>
        private void SetDstHelper()
        {
            if (Code != DST_KEY_VALUE)
            {
                return;
            }
            DaylightSavingTimeHelper.DateSetByUser = ValueInMeter;
            SummerTime = DaylightSavingTimeHelper.IsDaylightSavingTime();
        }

        public override void ParseFormat()
        {
            MeterObjectFormatParser.Parse(this);
        }

        public override object Clone()
        {
            // The fresh object starts with today's dates in Default before SetClone runs.
            var movd = new MeterObjectDateValue();
            SetClone(movd);
            return movd;
        }
        #endregion
    }
}
