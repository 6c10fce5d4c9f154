/*
 * Holds a meter value whose type is not handled by a specific class. It keeps the whole dataset
 * text as received, with no format check and no unit, and strips the code and parentheses only
 * when the plain value is requested. Parse takes just the first dataset and skips empty messages.
 * Clone copies the stored text along with the base fields.
 */
using System;
using Fenrinor.Infra;
using Fenrinor.Infra.MeterObjectFormat;
using Fenrinor.ConnectionFramework;

namespace Fenrinor.Business.Connection
{
    public class MeterObjectUnknownValue : MeterObjectValue
    {
        /// <summary>
        /// The value in the primary unit.
        /// </summary>
        private string value = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="MeterObjectUnknownValue"/> class.
        /// </summary>
        public MeterObjectUnknownValue()
        {
        }

        public MeterObjectUnknownValue(string value)
        {
            this.value = value;
        }

        /// <summary>
        /// Parses the specified dataset.
        /// </summary>
        /// <param name="dataSet">The dataset that must be parsed.</param>
        public void Parse(UtDataSet dataSet)
        {
            if (this.ValidateDataSet(dataSet))
            {
                // The full text of the dataset is kept, not just its value part. UnitRead is
                // cleared because no unit is split out.
                this.value = dataSet.ToString();
                this.UnitRead = "";
            }

            if (this.Cache != null)
            {
                this.StoreInCache();
            }
        }

        /// <summary>
        /// Parses the specified datamessage.
        /// </summary>
        /// <param name="message">The datamessage that must be parsed.</param>
        public override void Parse(UtDatamessage message)
        {
            // An empty message is ignored, and any datasets after the first are dropped.
            if (message.GetDataSets().Count > 0)
            {
                this.Parse(message.GetDataSets()[0]);
            }
        }

        /// <summary>
        /// Sets the value of the instance.
        /// </summary>
        /// <param name="value">The value in a string form.</param>
        public override void SetValue(string value)
        {
            this.value = value;
            this.State = UTEnums.MeterObjectValueStates.UnsavedToMeter;
        }

        public override string ToString(UTEnums.ToStringParam param)
        {
            string strValue = "";
            switch (param)
            {
                case UTEnums.ToStringParam.MeterFormat:
                    strValue = this.value.ToString();
                    break;
                case UTEnums.ToStringParam.Full:
                    strValue = base.ToString(UTEnums.ToStringParam.Full);
                    break;
                case UTEnums.ToStringParam.Value:
                    // Every occurrence of Code is removed, as well as both parentheses. With Code
                    // "X1", the text "X1(42)" yields "42".
                    strValue = this.ToString(UTEnums.ToStringParam.MeterFormat);
                    strValue = strValue.Replace(this.Code, string.Empty);
                    strValue = strValue.Replace("(", string.Empty);
                    strValue = strValue.Replace(")", string.Empty);
                    break;

                default:
                    throw new ArgumentException("Format parameter not supported by the business layer");
            }

            return strValue;
        }

        protected override string UncheckedToReport()
        {
            // Only the code is removed here, so "X1(42)" reports as "(42)".
            return this.ToString(UTEnums.ToStringParam.MeterFormat).Replace(this.Code, string.Empty);
        }

        public override void ParseFormat()
        {
            // There is no format to parse, so FormatInfo stays as it was set.
            return;
        }

        public override object Clone()
        {
            MeterObjectUnknownValue clone = new MeterObjectUnknownValue();
            base.SetClone(clone);
            // The stored text must be copied explicitly, because SetClone copies only the shared
            // base fields.
            clone.value = this.value;

            return clone;
        }
    }
}
