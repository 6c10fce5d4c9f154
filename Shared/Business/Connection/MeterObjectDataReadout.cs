/*
 * Reads billing data as one meter object value. Read clears the collected values, subscribes to
 * DataMessageReceived and requests billing data. The first message that carries items unsubscribes
 * the handler, and the handler parses that message's first item into unknown values, marks the
 * object Read and raises OnValueRead. The Meter and Human text forms list the collected values one
 * per line.
 */
using System.Collections.Generic;
using System.Text;
using Shared.Connection;
using Shared.Connection.Events;
using Shared.Infra;

namespace Shared.Business.Connection
{
    /// <summary>
    /// This files handles everything a MOV can do for the presentation layer.
    /// </summary>
    public class MeterObjectDataReadout : MeterObjectValue
    {
        /// <summary>
        /// Cleared at the start of each Read and filled by Parse(UtDataLine).
        /// </summary>
        public List<MeterObjectValue> DataReadoutMeterObjectValues { get; } = new List<MeterObjectValue>();

        private readonly string _meterType;

        #region Constructors

        public MeterObjectDataReadout(string meterType)
        {
            _meterType = meterType;
            Code = "_Velvenia_DataReadOut_";
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The factory is keyed on the first item's address; a null result is skipped, and a
        /// non-null result of another type fails the explicit cast. One item gives its own text;
        /// two are joined by a space, so "123.4" and "kWh" become "123.4 kWh". Any other count
        /// throws.
        /// </summary>
        public void Parse(UtDataLine dataLine)
        {
            var meterObjectValue =
                (MeterObjectUnknownValue)MeterObjectValueFactory.Instance.CreateMeterObjectValue(dataLine.Item[0].AddressId, _meterType, true, false);
            switch (dataLine.Item.Count)
            {
                case 1:
                    if (meterObjectValue != null)
                    {
                        meterObjectValue.SetValue(dataLine.Item[0].ToString());
                        DataReadoutMeterObjectValues.Add(meterObjectValue);
                    }
                    break;
                case 2:
                    if (meterObjectValue != null)
                    {
                        meterObjectValue.SetValue(dataLine.Item[0] + " " + dataLine.Item[1]);
                        DataReadoutMeterObjectValues.Add(meterObjectValue);
                    }
                    break;
                default:
                    throw new System.ArgumentException("DataLine can not be parsed, may only have one or two entries");
            }
            // Runs for each parsed line, so the cache is refreshed once per line.
            if (Cache != null)
            {
                StoreInCache();
            }
        }

        public override void Parse(UtDatamessage message)
        {
            foreach (var dataLine in message.GetDataLines())
            {
                Parse(dataLine);
            }
        }

        public override string ToString(UTEnums.ToStringParam param)
        {
            string returnValue;
            switch (param)
            {
                case UTEnums.ToStringParam.Meter:
                    returnValue = ValueListToString();
                    break;

                case UTEnums.ToStringParam.Logging:
                    returnValue = base.ToString(param);
                    break;

                case UTEnums.ToStringParam.Human:
                    returnValue = ValueListToString();
                    break;

                default:
                    throw new System.ArgumentException("Format parameter not supported by the business layer");
            }
            return returnValue;
        }

        private string ValueListToString()
        {
            var valueListString = new StringBuilder();
            foreach (var dataRadoutValue in DataReadoutMeterObjectValues)
            {
                // AppendLine ends every value with a line break, the last one included.
                valueListString.AppendLine(dataRadoutValue.Value);
            }
            return valueListString.ToString();
        }

        /// <summary>
        /// isLastItem is not used here; completion is reported from the message handler.
        /// </summary>
        public override void Read(I1107 topConnection, bool isLastItem)
        {
            DataReadoutMeterObjectValues.Clear();

            ReadBeginTime = System.DateTime.Now;
            MyConnection = topConnection;

            MyConnection.DataMessageReceived += DataReadout_DataMessageReceived;
            MyConnection.BillingData();
        }

        public void DataReadout_DataMessageReceived(object sender, DataMessageReceivedEventArgs e)
        {
            // An empty message leaves the handler subscribed, so it waits for the next message.
            if (e.Items.Count <= 0) return;

            //We only need one of the items here but to display his data on the gui
            //We add all the values to the collection
            ((I1107)sender).DataMessageReceived -= DataReadout_DataMessageReceived;

            ReadEndTime = System.DateTime.Now;
            // Only the first item of the message is parsed.
            Parse(e.Items[0]);
            State = UTEnums.MeterObjectValueStates.Read;
            OnValueRead(ReadOrWriteResult.Successed);
        }

        #endregion

        #region Internal MeterObjectFormat Members

        /// <summary>
        /// Left empty, so no format parsing happens for this type.
        /// </summary>
        public override void ParseFormat()
        { }

        #endregion
    }
}
