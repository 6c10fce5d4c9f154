using System;
using System.Globalization;
using Shared.Connection;
using Shared.Infra;
using Shared.Infra.SessionFile;
using Shared.Infra.MeterObjectFormat;


namespace Shared.Business.Connection
{
	/// <summary>
	/// This files handles everything a MOV can do for the presentation layer.
	/// </summary>
    public class MeterObjectTimeValue : MeterObjectValue
	{
        public TimeSpan TimeDifference
        {
            get => timeDifference;
            set => timeDifference = value;
        }

        public bool IsDaylightSavingTime
        {
            get => isDaylightSavingTime;
            set => isDaylightSavingTime = value;
        }

        /// <summary>
        /// Turning this on marks the value to be written; turning it off resets the state to
        /// Default even if a change was pending.
        /// </summary>
        public bool UseCurrentDateTime
        {
            get => useCurrentDateTime;
            set
            {
                useCurrentDateTime = value;
                if (useCurrentDateTime)
                {
                    State = UTEnums.MeterObjectValueStates.ToBeWritten;
                    return;
                }

                State = UTEnums.MeterObjectValueStates.Default;
            }
        }

        public bool IsCurrentDateTime
        {
            get => isCurrentDateTime;
            set => isCurrentDateTime = value;
        }

        public DateTime ValueInMeter { get; private set; }

        public DateTime ValueSetByUser { get; private set; }

        public bool SummerTime { get; set; }

        #region Constructors

        public MeterObjectTimeValue()
        {
            State = UTEnums.MeterObjectValueStates.Default;
        }

        public MeterObjectTimeValue(DateTime value)
        {
            SetValue(value);
            State = UTEnums.MeterObjectValueStates.Default;
        }

        public MeterObjectTimeValue(int hours, int minutes, int seconds)
        {
            SetValue(hours, minutes, seconds);
            State = UTEnums.MeterObjectValueStates.Default;
        }

        /// <summary>
        /// The use-current flag is only applied when isCurrentDateTime is true; the state then ends
        /// as Default either way.
        /// </summary>
        public MeterObjectTimeValue(bool isCurrentDateTime, bool useCurrentDateTime)
        {
            IsCurrentDateTime = isCurrentDateTime;
            if (IsCurrentDateTime)
            {
                UseCurrentDateTime = useCurrentDateTime;
            }
            State = UTEnums.MeterObjectValueStates.Default;
        }
        #endregion

        #region Public Methods

        #region SetValue

        /// <summary>
        /// Only the time of day is compared with the last written value; the date part is ignored.
        /// </summary>
        public void SetValue(DateTime value)
        {
            ValueInMeter = value;

            // Resets the state to Default, so an unchanged time stays Default and is not written.
            UseCurrentDateTime = false;

            if (AreEqualTime(value, ValueSetByUser))
            {
                return; //no difference with previous value, nothing to do
            }

            State = UTEnums.MeterObjectValueStates.ToBeWritten;

            SummerTime = DaylightSavingTimeHelper.IsDaylightSavingTime();
        }


        public override void SetValue(string time)
        {
            time = MeterObjectEnumerations.TranslateToKey(Code, time, Enumeration);
            DoSetValue(time);
        }

        public bool SetTimeValue(string time)
        {
            return DoSetValue(time);
        }

        /// <summary>
        /// Accepts six digits HHmmss or seven digits with a leading character that is skipped; any
        /// other length or a parse failure returns false. The en-US display form of a session file
        /// ("12:18:46 PM", " DST" after it) is first turned into the 24-hour form.
        /// </summary>
        private bool DoSetValue(string time)
        {
            DateTime display;
            if (DateTime.TryParseExact(time.Replace(" DST", string.Empty), "h:mm:ss tt", CultureInfo.InvariantCulture, DateTimeStyles.None, out display))
            {
                time = display.ToString("HH:mm:ss", CultureInfo.InvariantCulture) + (time.EndsWith(" DST") ? " DST" : string.Empty);
            }
            time = UTUtils.SimplifyDateTime(time);
            int index;

            switch (time.Length)
            {
                case 6:
                    index = 0;
                    break;
                case 7:
                    index = 1;
                    break;
                default:
                    return false;
            }

            try
            {
                int hours = int.Parse(time.Substring(index, 2));
                int minutes = int.Parse(time.Substring(2 + index, 2));
                int seconds = int.Parse(time.Substring(4 + index, 2));
                SetValue(hours, minutes, seconds);
                // The summer-time flag follows the helper, not the time given.
                SummerTime = DaylightSavingTimeHelper.IsDaylightSavingTime();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares hour, minute and second only; milliseconds and date are ignored.
        /// </summary>
        private static bool AreEqualTime(DateTime dt1, DateTime dt2)
        {
            var ret = false;
            if (dt1.Hour == dt2.Hour && dt1.Minute == dt2.Minute && dt1.Second == dt2.Second)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Used for instance when client wants to set current time
        /// </summary>
        /// <param name="hours"></param>
        /// <param name="minutes"></param>
        /// <param name="seconds"></param>
        public void SetValue(int hours, int minutes, int seconds)
        {
            UseCurrentDateTime = false;
            //We don't care about the value of day, month and year so arbitrary use 2-1-1999
            ValueInMeter = new DateTime(1999, 1, 2, hours, minutes, seconds);
            SummerTime = DaylightSavingTimeHelper.IsDaylightSavingTime();
            State = UTEnums.MeterObjectValueStates.ToBeWritten;
        }

        public void SetValue(int year, int month, int day, int hours, int minutes, int seconds)
        {
            UseCurrentDateTime = false;
            ValueInMeter = new DateTime(year, month, day, hours, minutes, seconds);
            SummerTime = DaylightSavingTimeHelper.IsDaylightSavingTime();
            State = UTEnums.MeterObjectValueStates.ToBeWritten;
        }
        #endregion

        public void Parse(UtDataSet dataSet)
        {
            if (ValidateDataSet(dataSet))
            {
                string time = UTUtils.SimplifyDateTime(dataSet.Value);
                int index = 0;
                // A seven-character value has its first character skipped, like the
                // DST-bit-prefixed form written by ToString.
                if ((time.Length == 7))
                {
                    /*
					 * In 9600 the time could be an invalid time due to the fact that it was reported as 1-1-1-1
					 * which is not according the specification in that respect. Now simply skip the 0 in front of the datetime-part.					
					 */
                    index = 1;
                }

                int hours = int.Parse(time.Substring(0 + index, 2));
                int minutes = int.Parse(time.Substring(2 + index, 2));
                int seconds = int.Parse(time.Substring(4 + index, 2));
                ValueInMeter = new DateTime(1999, 1, 2, hours, minutes, seconds);
                SummerTime = DaylightSavingTimeHelper.IsDaylightSavingTime();
                //Only assign when not empty, allow user to override unit 
                if (dataSet.Unit != string.Empty)
                {
                    Unit = dataSet.Unit;
                }
                //We store the unit that has been read from the meter seperately so we can replace the meter with enum values
                UnitRead = dataSet.Unit;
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
                throw new Exception("MeterObjectTimeValue can only handle Datamessages with exactly one dataset");
            }

            Parse(message.GetDataSets()[0]);
        }

        /// <summary>
        /// Remembers the value being written so later SetValue calls can tell whether the time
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
        /// Set rights take precedence over reset rights; without either, writing throws.
        /// </summary>
        public override void Write(I1107 topConnection, bool isLastItem, bool isWriteOnly)
        {
            IsLastItem = isLastItem;
            MeterObjectActions action;
            if (IsWriteable)
            {
                action = GetAction(UTEnums.MoActions.WriteSet);
            }
            else if (IsResetable)
            {
                action = GetAction(UTEnums.MoActions.WriteReset);
            }
            else
            {
                throw new Exception("Insufficient rights for writing MOV");
            }

            MyConnection = topConnection;
            var getArgumentsDelegate = new GetArgumentsDelegate(
                delegate
                    {
                        return new[]
                                   {ToString(UTEnums.ToStringParam.Meter)};
                    });

            // Handlers are attached before the write starts so a fast reply is not missed.
            MyConnection.ReadOrWriteFinished += myConnection_WriteFinished;

            MyConnection.DataMessageReceived += OnWrite_DataMessageReceived;

            // Must run before the write so the written value is recorded as the user's value.
            SetValidationValues();

            MyConnection.Write(WriteCommand.ToString(), Code, getArgumentsDelegate, action.Password, isWriteOnly, isLastItem);
        }

        /// <summary>
        /// A new type of ToString! Added because of the following reason. This MeterObjectValue stores
        /// the time as a Datetime. The Meter just send time as a string. To show that string it fist needs
        /// to be converted to a Datetime. To set the value in the Object it first needs te be converted
        /// to a string. This ToString Type ToMeter does that.
        /// In the future this function should be replaced by some kind of specialized object that
        /// takes care of the conversion for example a TimeFormatter.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override string ToString(UTEnums.ToStringParam param)
        {
            var value = ValueInMeter;
            var returnValue = "";
            switch (param)
            {
                case UTEnums.ToStringParam.Meter:
                    string dstBit;
                    if (UseCurrentDateTime)
                    {
                        // With a DST bit read from the device the local clock is used as is;
                        // otherwise the stored difference to the meter is added.
                        value = DaylightSavingTimeHelper.DSTBitFromDeviceRead.HasValue
                                    ? DateTime.Now
                                    : DateTime.Now + timeDifference;
                        dstBit = value.IsDaylightSavingTime() ? "1" : "0";
                    }
                    else
                    {
                        dstBit = DaylightSavingTimeHelper.IsDaylightSavingTime() ? "1" : "0";
                    }
                    // The meter string is one DST digit followed by HHmmss, for example 1143005
                    // for 14:30:05 in summer time.
                    returnValue = dstBit + value.ToString("HHmmss");

                    break;
                case UTEnums.ToStringParam.Logging:
                    returnValue = base.ToString(param);
                    break;
                case UTEnums.ToStringParam.Human:
                    returnValue = value.ToString("T", LocalizationManager.Instance.SystemCulture) + (SummerTime ? " DST" : "");
                    break;
                default:
                    throw new ArgumentException("Format parameter not supported by the business layer");
            }
            return returnValue;
        }

        #endregion
        #region private variables

        private TimeSpan timeDifference;

        private bool isDaylightSavingTime;

        private bool isCurrentDateTime;

        private bool useCurrentDateTime;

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
            var clone = new MeterObjectTimeValue();
            SetClone(clone);
            return clone;
        }
        #endregion
    }
}
