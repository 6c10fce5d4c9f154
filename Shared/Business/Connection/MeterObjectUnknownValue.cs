using System;

using Shared.Connection;
using Shared.Infra;

namespace Shared.Business.Connection
{
    public class MeterObjectUnknownValue : MeterObjectValue
    {
        private string value = string.Empty;

        public MeterObjectUnknownValue()
        {
        }

        public MeterObjectUnknownValue(string value)
        {
            this.value = value;
        }

        #region Parse

        /// <summary>
        /// Parses a dataset containing a new value for the meterObjectValue.
        /// </summary>
        /// <param name="dataSet"></param>
        public void Parse(Shared.Connection.UtDataSet dataSet) 
        {
            if (ValidateDataSet(dataSet))
            {
                value = dataSet.ToString();
                this.UnitRead = ""; // To get rid of the intial units.
            }
            if (Cache != null)
            {
                StoreInCache();
            } 
        }


        /// <summary>
        /// Parses a datamessage containing a new value for the meterObjectValue.
        /// </summary>
        /// <param name="message"></param>
        public override void Parse(Shared.Connection.UtDatamessage message)        
        {
            if (message.GetDataSets().Count > 0)
            {
                Parse(message.GetDataSets()[0]);
            }
        }
        #endregion

        public override void SetValue(string value)
        {
            this.value = value;
            State = Infra.UTEnums.MeterObjectValueStates.UserUnchecked;
        }

        #region ToString

        /// <summary>
        /// Converts the structure to a display string.  
        /// </summary>
        /// <param name="param">Format of the string to be returned.</param>
        /// <returns>Display string of the meterObject.</returns>
        public override string ToString(Infra.UTEnums.ToStringParam param)
        {
            string retVal = "";
            switch (param)
            {
                case Infra.UTEnums.ToStringParam.MeterInterface:
                    retVal = value.ToString();
                    break;
                case Infra.UTEnums.ToStringParam.WithCodeAndUnit:
                    retVal = base.ToString(Infra.UTEnums.ToStringParam.WithCodeAndUnit);
                    break;
                case Infra.UTEnums.ToStringParam.UserInterface:
                    retVal = ToString(Infra.UTEnums.ToStringParam.MeterInterface);
                    retVal = retVal.Replace(Code, string.Empty);
                    retVal = retVal.Replace("(", string.Empty);
                    retVal = retVal.Replace(")", string.Empty);
                    break;
                default:
                    throw new ArgumentException("Format parameter not supported by the business layer");
            }
         
            return retVal;
        }

        #endregion

        /// <summary>
        /// Returns the meter interface string without the code.
        /// </summary>
        /// <returns></returns>
        protected override string UncheckedToReport()
        {
            return ToString(Infra.UTEnums.ToStringParam.MeterInterface).Replace(Code, string.Empty);
        }

        public override void ParseFormat()
        {
            
        }

        public override object Clone()
        {
            var clone = new MeterObjectUnknownValue();
            SetClone(clone);
            clone.value = this.value;
            return clone;
        }
    }
}
