using System;
using Fenrinor.ConnectionFramework;
using Fenrinor.Infra;
using Fenrinor.Infra.SessionFile;
using Fenrinor.Infra.UTEnums;

namespace Fenrinor.Business.Connection
{
    /// <summary>
    /// Holds a time of day; the date part is a fixed placeholder except when set through the
    /// six-argument SetValue.
    /// </summary>
    public class MeterObjectTimeValue : MeterObjectValue
    {
        #region Properties

        private bool summerTime;
        /// <summary>
        /// This DateTime is set by onlinefunctions or by the session file, it contains the time at which this MeterObjectTimeValue should be programmed in the meter.
        /// If the onlinefunctions read a time value, this value is the time in the meter.
        /// </summary>
        private DateTime value;

        private DateTime valueSetByUser;

        public TimeSpan TimeDifference { get; set; }
        public bool IsDaylightSavingTime { get; set; }
        private bool useCurrentDateTime;

        /// <summary>
        /// Switching current time on marks the value pending a write; switching it off resets the
        /// state to Default, dropping any earlier pending state.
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

        private bool isCurrentDateTime;
        /// <summary>
        /// Indicates that the Mov needs to display the option for using the current DateTime in the meter
        /// </summary>
        public bool IsCurrentDateTime
        {
            get => isCurrentDateTime;
            set => isCurrentDateTime = value;
        }
        #endregion

        #region ctors
        /// <summary>
        /// Creates a default MeterObjectTimeValue
        /// </summary>
        public MeterObjectTimeValue()
        {
            State = MeterObjectValueStates.Default;
        }

        /// <summary>
        /// Creates a MeterObjectTimeValue that has value as its default value
        /// </summary>
        public MeterObjectTimeValue(DateTime value)
        {
            // SetValue may mark the value PreWrite; the constructor then resets it so a default
            // value is not seen as changed.
            SetValue(value);
            State = MeterObjectValueStates.Default;
        }

        /// <summary>
        ///  Creates a MeterObjectTimeValue that has the specified time as default value
        /// </summary>
        /// <param name="hours"> The value for the hours of the MeterObjectTimeValue </param>
        /// <param name="minutes"> The value for the minutes of the MeterObjectTimeValue </param>
        /// <param name="seconds"> The value for the seconds of the MeterObjectTimeValue </param>
        public MeterObjectTimeValue(Int32 hours, Int32 minutes, Int32 seconds)
        {
            SetValue(hours, minutes, seconds);
            State = MeterObjectValueStates.Default;
        }

        public MeterObjectTimeValue(bool isCurrentDateTime, bool useCurrentDateTime)
        {
            // UseCurrentDateTime is applied only when the current-time option is shown at all.
            IsCurrentDateTime = isCurrentDateTime;
            if (IsCurrentDateTime)
            {
                UseCurrentDateTime = useCurrentDateTime;
            }
            State = MeterObjectValueStates.Default;
        }

        /// <summary>
        /// This value is the time in the meter
        /// </summary>
        public DateTime ValueInMeter
        {
            get { return value; }
        }

        /// <summary>
        /// This value is the value that was set by the user, usefull to compare to the value in the meter
        /// </summary>
        public DateTime ValueSetByUser
        {
            get { return valueSetByUser; }
        }

        public bool SummerTime
        {
            get { return summerTime; }
            set { summerTime = value; }
        }

        #endregion

        #region Functions

        /// <summary>
        /// A time equal to the last validated one (hours, minutes, seconds only) keeps its state,
        /// so re-reading an unchanged time does not mark it pending.
        /// </summary>
        public void SetValue(DateTime value)
        {
            this.value = value;
            // Setting this resets the state to Default before the comparison.
            UseCurrentDateTime = false;
            if (AreEqualTime(value, valueSetByUser)) return;
            State = MeterObjectValueStates.PreWrite;
            SummerTime = DaylightSavingTimeHelper.IsDaylightSavingTime();
        }

        /// <summary>
        /// Sets the time of the MeterObjectTimeValue in string format
        /// </summary>
        /// <param name="time"> The first six numeric values in this string are used to set the time in the movtv, it does not look for the date part of the given value. </param>
        public override void SetValue(string time)
        {
            // Maps an enumeration display text back to its key before parsing.
            time = MeterObjectEnumerations.TranslateToKey(Code, time, Enumeration);
            DoSetValue(time);
        }

        /// <summary>
        /// Sets the time of the MeterObjectTimeValue, checks for end user format
        /// </summary>
        /// <param name="time"></param>
        public bool SetTimeValue(string time)
        {
            return DoSetValue(time);
        }

        /// <summary>
        /// Sets the time of the MeterObjectTimeValue, checks for end user format
        /// </summary>
        /// <param name="time"></param>
        private bool DoSetValue(string time)
        {
            // Accepts HHmmss or a 7-character form with a leading daylight-saving flag, e.g.
            // "1123045" gives 12:30:45; other lengths, non-digits or an out-of-range time return
            // false instead of throwing.
            time = UTUtils.SimplifyDateTime(time);
            Int32 extraForDST;
            switch (time.Length)
            {
                case 6:
                    extraForDST = 0;
                    break;
                case 7:
                    extraForDST = 1;
                    break;
                default:
                    return false;
            }

            try
            {
                var hours = Int32.Parse(time.Substring(0 + extraForDST, 2));
                var minutes = Int32.Parse(time.Substring(2 + extraForDST, 2));
                var seconds = Int32.Parse(time.Substring(4 + extraForDST, 2));

                SetValue(hours, minutes, seconds);
                SummerTime = DaylightSavingTimeHelper.IsDaylightSavingTime();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private static bool AreEqualTime(DateTime dt1, DateTime dt2)
        {
            var result = false;

            if (dt1.Hour == dt2.Hour && dt1.Minute == dt2.Minute && dt1.Second == dt2.Second)
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Sets the time of the MeterObjectTimeValue
        /// </summary>
        /// <param name="hours"></param>
        /// <param name="minutes"></param>
        /// <param name="seconds"></param>
        public void SetValue(Int32 hours, Int32 minutes, Int32 seconds)
        {
            UseCurrentDateTime = false;
            // The date part is a fixed placeholder; only the time is used, and ToString writes
            // HHmmss only.
            value = new DateTime(1999, 1, 2, hours, minutes, seconds);
            SummerTime = DaylightSavingTimeHelper.IsDaylightSavingTime();
            State = MeterObjectValueStates.PreWrite;
        }

        public void SetValue(Int32 year, Int32 month, Int32 day, Int32 hours, Int32 minutes, Int32 seconds)
        {
            UseCurrentDateTime = false;
            value = new DateTime(year, month, day, hours, minutes, seconds);
            SummerTime = DaylightSavingTimeHelper.IsDaylightSavingTime();
            State = MeterObjectValueStates.PreWrite;
        }

        /// <summary>
        /// Sets the time of the MeterObjectValue
        /// </summary>
        /// <param name="dataSet"></param>
        public void Parse(UtDataSet dataSet)
        {
            if (ValidateDataSet(dataSet))
            {
                var tmp = UTUtils.SimplifyDateTime(dataSet.Value);
                var i = 0;
                // A 7-character reading carries a leading daylight-saving flag, which is skipped.
                if (tmp.Length == 7)
                {
                    i = 1;
                }
                var hours = Int32.Parse(tmp.Substring(0 + i, 2));
                var minutes = Int32.Parse(tmp.Substring(2 + i, 2));
                var seconds = Int32.Parse(tmp.Substring(4 + i, 2));
                value = new DateTime(1999, 1, 2, hours, minutes, seconds);
                SummerTime = DaylightSavingTimeHelper.IsDaylightSavingTime();
                // An empty unit from the meter keeps the configured unit, while UnitRead always
                // records what was read.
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
        /// Takes the time out of a Fenrinor.ConnectionFramework.Datamessage returned by the meter
        /// </summary>
        /// <param name="message"></param>
        public override void Parse(UtDatamessage message)
        {
            if (message.DataSetCount != 1)
            {
                throw new Exception("MeterObjectTimeValue can only handle Datamessages with exactly one dataset");
            }
            Parse(message.GetDataSets()[0]);
        }

        protected override void SetValidationValues()
        {
            // Remembers the value being written, so a later read of the same time keeps its state
            // in SetValue.
            valueSetByUser = value;
        }

        protected override void Validate()
        {
            State = MeterObjectValueStates.Validated;
            OnValueWritten(true);
        }

        public override void Write(I1107 topConnection, bool isLastItem, bool isWriteOnly)
        {
            this.isLastItem = isLastItem;

            MeterObjectActions meterObjectAction;

            // Write rights take precedence; reset rights are used only when the value is not
            // writeable.
            if (IsWriteable)
            {
                meterObjectAction = GetAction(MoActions.Write);
            }
            else if (IsResetable)
            {
                meterObjectAction = GetAction(MoActions.Reset);
            }
            else
            {
                throw new Exception("Insufficient rights for writing MOV");
            }

            myConnection = topConnection;

            GetArgumentsDelegate getDataArguments = delegate
            {
                return new string[] { ToString(ToStringParam.Default) };
            };

            myConnection.ReadOrWriteFinished += myConnection_WriteFinished;
            myConnection.DataMessageReceived += OnWrite_DataMessageReceived;

            // Must run before the write is sent so the validation baseline matches what is
            // written.
            SetValidationValues();
            myConnection.Write(WriteCommand.ToString(), Code, getDataArguments,
                meterObjectAction.Password, isWriteOnly, isLastItem);
        }

        public override string ToString(ToStringParam param)
        {
            var tmpValue = value;
            var s = "";
            switch (param)
            {
                case ToStringParam.Default:

                    // The leading character is the daylight-saving flag, e.g. "1" + "143000" gives
                    // "1143000".
                    var dstFromDeviceRead = "";
                    if (DaylightSavingTimeHelper.DSTBitFromDeviceRead != null)
                    {
                        if (UseCurrentDateTime)
                        {
                            tmpValue = DateTime.Now;
                            dstFromDeviceRead = tmpValue.IsDaylightSavingTime() ? "1" : "0";
                        }
                        else
                        {
                            tmpValue = value;
                            dstFromDeviceRead = DaylightSavingTimeHelper.IsDaylightSavingTime() ? "1" : "0";
                        }
                    }
                    else
                    {
                        if (UseCurrentDateTime)
                        {
                            tmpValue = DateTime.Now;
                            // Without a DST bit read from the device, the current time is shifted
                            // by TimeDifference; with one, the local clock is sent unshifted.
                            tmpValue = tmpValue + TimeDifference;

                            dstFromDeviceRead = tmpValue.IsDaylightSavingTime() ? "1" : "0";
                        }
                        else
                        {
                            tmpValue = value;
                            dstFromDeviceRead = DaylightSavingTimeHelper.IsDaylightSavingTime() ? "1" : "0";
                        }
                    }
                    s = dstFromDeviceRead + tmpValue.ToString("HHmmss");
                    break;
                case ToStringParam.Description:
                    s = base.ToString(ToStringParam.Description);
                    break;
                case ToStringParam.Localized:
                    // Uses tmpValue, which is the stored value here because only the Default case
                    // replaces it.
                    s = tmpValue.ToString("T", LocalizationManager.Instance.SystemCulture)
                        + (SummerTime ? " DST" : "");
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
            var movtv = new MeterObjectTimeValue();
            SetClone(movtv);
            return movtv;
        }
        #endregion
    }
}
