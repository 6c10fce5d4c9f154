/*
 * Reads a meter's billing data as one composite value. Read clears earlier results, subscribes to
 * the connection's data message event and requests billing data. The first non-empty message
 * unsubscribes the handler, is parsed, and is reported as a successful read. Parsing turns each
 * data line into a factory-created value built from the line's first address, holding one item or
 * two items joined by a space. The default and localized text is these values, one per line.
 */
using Fenrinor.ConnectionFramework;
using Fenrinor.Infra.UTEnums;
using System;
using System.Collections.Generic;
using System.Text;

namespace Fenrinor.Business.Connection
{
    public class MeterObjectDataReadout : MeterObjectValue
    {
        private readonly List<MeterObjectValue> m_MeterObjectValues;
        private readonly string meterType;
        private readonly string userGroup;

        public MeterObjectDataReadout(string meterType, string userGroup)
        {
            m_MeterObjectValues = new List<MeterObjectValue>();
            this.meterType = meterType;
            this.userGroup = userGroup;
            Code = "_Velvenia_DataReadOut_";
        }

        public void Parse(UtDataLine dataLine)
        {
            // Item[0] is read before the count check, so a line needs at least one item. A line
            // with more than two items throws even when the factory returns null.
            var mov = (MeterObjectUnknownValue)MeterObjectValueFactory.Instance.CreateMeterObjectValue(
                dataLine.Item[0].AddressId,
                meterType,
                userGroup,
                 true,
                false);

            switch (dataLine.Item.Count)
            {
                case 1:
                    if (mov != null)
                    {
                        mov.SetValue(dataLine.Item[0].ToString());
                        m_MeterObjectValues.Add(mov);
                    }
                    break;
                case 2:
                    if (mov != null)
                    {
                        mov.SetValue(dataLine.Item[0] + " " + dataLine.Item[1]);
                        m_MeterObjectValues.Add(mov);
                    }
                    break;
                default:
                    throw new ArgumentException("DataLine can not be parsed, may only have one or two entries");
            }

            // The cache is stored after each line, so a message with several lines stores several
            // times.
            if (Cache != null)
            {
                StoreInCache();
            }
        }

        /// <summary>
        /// Parses a UtDataMessage
        /// </summary>
        /// <param name="message"></param>
        public override void Parse(UtDatamessage message)
        {
            foreach (UtDataLine dataLine in message.GetDataLines())
            {
                Parse(dataLine);
            }
        }

        public override string ToString(ToStringParam param)
        {
            string s;
            switch (param)
            {
                case ToStringParam.Default: //Default
                    s = ValueListToString();
                    break;
                case ToStringParam.Description: //Description
                    s = base.ToString(ToStringParam.Description);
                    break;
                case ToStringParam.Localized: //Localized
                    s = ValueListToString();
                    break;
                default:
                    throw new ArgumentException("Format parameter not supported by the business layer");
            }
            return s;
        }

        private string ValueListToString()
        {
            StringBuilder b = new StringBuilder();
            foreach (MeterObjectValue mov in m_MeterObjectValues)
            {
                b.AppendLine(mov.Value);
            }
            return b.ToString();
        }

        public List<MeterObjectValue> DataReadoutMeterObjectValues => m_MeterObjectValues;

        public override void Read(I1107 topConnection, bool isLastItem)
        {
            // Clearing first keeps values from an earlier readout out of this one.
            m_MeterObjectValues.Clear();
            ReadBeginTime = DateTime.Now;
            myConnection = topConnection;
            myConnection.DataMessageReceived += DataReadout_DataMessageReceived;
            myConnection.BillingData();
        }

        public void DataReadout_DataMessageReceived(Object sender, Fenrinor.ConnectionFramework.Events.DataMessageReceivedEventArgs e)
        {
            // Empty messages leave the handler attached to wait for the next message. Only the
            // first item of a non-empty message is parsed.
            if (e.Items.Count > 0)
            {
                I1107 connection = sender as I1107;
                connection.DataMessageReceived -= DataReadout_DataMessageReceived;
                ReadEndTime = DateTime.Now;
                Parse(e.Items[0] as UtDatamessage);
                State = MeterObjectValueStates.Read;
                OnValueRead(ReadOrWriteResult.Success);
            }
        }

        public override void ParseFormat()
        {
            //Intentionally empty, no FormatInfo available
        }
    }
}
