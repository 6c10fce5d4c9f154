/*
 * Holds a meter bit field as a 16-bit signed value that is set from a short or from a hexadecimal
 * string and rendered back as uppercase hex. Incoming UT data messages must carry exactly one
 * dataset, whose value is parsed as hex only when ValidateDataSet accepts it. The result is stored
 * in the cache whenever one is attached. Format parsing is handed to MeterObjectFormatParser,
 * whose bit field overload sets no format.
 */
using System;
using Shared.Infra;
using Shared.Connection;

namespace Shared.Business.Connection
{
    public class MeterObjectBitFieldValue : MeterObjectValue
    {
        #region Members
        /* The BitField is represented as an Int16 value */
        private short value = 0;

        #endregion

        #region Constructors

        public MeterObjectBitFieldValue() : base()
        {
        }

        public MeterObjectBitFieldValue(short value)
        {
            SetValue(value);
        }

        public MeterObjectBitFieldValue(string hexvalue)
        {
            SetValue(hexvalue);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Both setters mark the object Modified, while Parse assigns the field without setting
        /// State itself.
        /// </summary>
        public void SetValue(short value)
        {
            this.value = value;
            this.State = UTEnums.MeterObjectValueStates.Modified;
        }
        public sealed override void SetValue(string hexValue)
        {
            value = InternalParseHexToInt(hexValue);
            State = UTEnums.MeterObjectValueStates.Modified;
        }
        public override string ToString(UTEnums.ToStringParam param)
        {
            switch (param)
            {
                case UTEnums.ToStringParam.Simple:
                    return ToHexString();

                case UTEnums.ToStringParam.Details:
                    return base.ToString(UTEnums.ToStringParam.Details);

                case UTEnums.ToStringParam.TextLine:
                    return ToHexString();

                default:
                    throw new ArgumentException("Format parameter not supported by the business layer");
            }
        }

        /// <summary>
        /// With HexNumber, digits are read without a 0x prefix, and values from 8000 to FFFF come
        /// out negative in two's complement, so "FFFF" gives -1; more than four significant digits
        /// throw OverflowException and non-hex text throws FormatException.
        /// </summary>
        private static short InternalParseHexToInt(string hexValue)
        {
            return short.Parse(hexValue, System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// Formats without padding, so 10 gives "A" and -1 gives "FFFF", which
        /// InternalParseHexToInt reads back to the same value.
        /// </summary>
        public string ToHexString()
        {
            return value.ToString("X");
        }

        /// <summary>
        /// Parses UT datamessages
        /// </summary>
        /// <param name="message">The new message</param>
        public override void Parse(UtDatamessage message)
        {
            //Check number of datasets
            if (message.DataSetCount != 1)
            {
                throw new Exception("MeterObjectBitFieldValue can only handle Datamessages with exactly one dataset");
            }
            Parse(message.GetDataSets()[0]);
        }

        /// <summary>
        /// Parses UT dataset
        /// </summary>
        /// <param name="dataSet">The new data set</param>
        public void Parse(UtDataSet dataSet)
        {
            // When validation fails the previous value is kept, but the cache is still updated
            // below.
            if (ValidateDataSet(dataSet))
            {
                value = InternalParseHexToInt(dataSet.Value);
            }

            if (Cache != null)
            {
                StoreInCache();
            }
        }

        /// <summary>
        /// Overrides base
        /// </summary>
        public override void ParseFormat()
        {
            MeterObjectFormatParser.Parse(this);
        }

        /// <summary>
        /// The bit field value is not assigned to the clone here, so it keeps only what SetClone
        /// transfers.
        /// </summary>
        public override object Clone()
        {
            MeterObjectBitFieldValue clone = new MeterObjectBitFieldValue();
            SetClone(clone);

            return clone;
        }
        #endregion
    }
}
