/*
 * Holds a 16-bit bit field that is exchanged as hexadecimal text. The value is set directly, from
 * hex text, or by parsing a message with a single data set. It is written back as uppercase hex
 * both for the connection and for reports. The direct setters mark the state Read; message parsing
 * stores the value only when ValidateDataSet accepts the data set.
 */
using Fenrinor.ConnectionFramework;
using Fenrinor.Infra;
using System;

namespace Fenrinor.Business.Connection
{
    public class MeterObjectBitFieldValue : MeterObjectValue
    {
        /// <summary>
        /// Stored as a signed 16-bit value. Hex input is read as two's complement, so "FFFF"
        /// becomes -1, and ToHexString turns it back into "FFFF".
        /// </summary>
        private Int16 _value;

        public MeterObjectBitFieldValue()
        {}

        public MeterObjectBitFieldValue(Int16 value)
        {
            SetValue(value);
        }

        public MeterObjectBitFieldValue(String hexvalue)
        {
            SetValue(hexvalue);
        }

        public void SetValue(Int16 value)
        {
            _value = value;
            State = UTEnums.MeterObjectValueStates.Read;
        }

        public sealed override void SetValue(string hexValue)
        {
            // Parsing throws on text that is not hex. It throws on overflow for more than four
            // significant hex digits, such as "10000".
            _value = InternalParseHexToInt(hexValue);
            State = UTEnums.MeterObjectValueStates.Read;
        }

        public override string ToString(UTEnums.ToStringParam param)
        {
            string result;

            switch (param)
            {
                // The connection and report forms are the same hex string.
                case UTEnums.ToStringParam.GetValueForConnection:
                    result = ToHexString();
                    break;
                case UTEnums.ToStringParam.PrepareForDatabase:
                    result = base.ToString(param);
                    break;
                case UTEnums.ToStringParam.PrepareForReport:
                    result = ToHexString();
                    break;
                default:
                    throw new ArgumentException("Format parameter not supported by the business layer");
            }

            return result;
        }

        private static Int16 InternalParseHexToInt(string hexValue)
        {
            return Int16.Parse(hexValue, System.Globalization.NumberStyles.HexNumber);
        }

        public string ToHexString()
        {
            // The "X" format adds no padding, so a value of 10 gives "A", not "000A".
            return _value.ToString("X");
        }

        /// <summary>
        /// Rejects any message that does not contain exactly one data set.
        /// </summary>
        public override void Parse(UtDatamessage message)
        {
            if (message.DataSetCount != 1)
                throw new Exception("MeterObjectBitFieldValue can only handle Datamessages with exactly one dataset");

            Parse(message.GetDataSets()[0]);
        }

        /// <summary>
        /// The value changes only when ValidateDataSet accepts the data set, and the state is left
        /// as it is. The cache is updated whenever one exists, even if validation fails.
        /// </summary>
        public void Parse(UtDataSet dataSet)
        {
            if (ValidateDataSet(dataSet))
            {
                _value = InternalParseHexToInt(dataSet.Value);
            }

            if (Cache != null)
                StoreInCache();
        }

        /// <summary>
        /// Hands off to the format parser, whose bit-field overload does nothing.
        /// </summary>
        public override void ParseFormat()
        {
            MeterObjectFormatParser.Parse(this);
        }

        public override object Clone()
        {
            var result = new MeterObjectBitFieldValue();
            // SetClone copies this instance's shared settings onto the new object.
            SetClone(result);
            return result;
        }
    }
}
