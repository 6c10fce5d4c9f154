using System;
using System.Collections.Generic;
using Fenrinor.ConnectionFramework;
using Fenrinor.MeterDatabase.Business;
using Fenrinor.MeterDatabase;
using Fenrinor.Infra;
using Fenrinor.Infra.UTEnums;
using Fenrinor.Business;
using Fenrinor.Infra.SessionFile;

namespace Fenrinor.Business.Connection
{
    /// <summary>
    /// String specific MeterObjectValue.
    /// </summary>
    public class MeterObjectStringValue : MeterObjectValue
    {
        /// <summary>
        /// Value to save the string value.
        /// </summary>
        protected string value;

        /// <summary>
        /// Value to keep track of validation
        /// </summary>
        private string valueSetByUser;

        /// <summary>
        /// Constructor
        /// </summary>
        public MeterObjectStringValue()
            : base()
        {
            value = string.Empty;
            State = MeterObjectValueStates.Empty;
        }

        /// <summary>
        /// Constructor with string value
        /// </summary>
        /// <param name="value">The string value</param>
        public MeterObjectStringValue(string value)
            : base()
        {
            this.value = value;
            State = MeterObjectValueStates.Empty;
        }

        /// <summary>
        /// Constructor with datamessage
        /// </summary>
        /// <param name="message">UtDatamessage with 1 dataset</param>
        public MeterObjectStringValue(UtDatamessage message)
        {
            this.Parse(message);
            State = MeterObjectValueStates.Empty;
        }

        /// <summary>
        /// Set the value to a string value
        /// </summary>
        /// <param name="value"></param>
        public override void SetValue(string value)
        {
            // The input is first looked up in the current enumeration; an unchanged result is
            // taken to mean the lookup failed.
            this.value = MeterObjectEnumerations.TranslateToKey(Code, value, Enumeration);  
            // if not send - translation fialed - maybe the value is in another language so we translate in all possible languages from the cache            
            if ((this.value == value) && (EnumerationsPerLanguage != null))
            {
                // Then every language's enumeration is searched; if several entries match, the
                // last one found wins.
                foreach (KeyValuePair<string, Dictionary<string, string>> pair in EnumerationsPerLanguage)
                {
                    foreach (KeyValuePair<string, string> entryPair in pair.Value)
                    {
                        if (value.ToString().Equals(entryPair.Value))
                            this.value = entryPair.Key;
                    }
                }
            }
            State = MeterObjectValueStates.ValueSetNotYetWritten;
        }

        /// <summary>
        /// Parse a dataset to a string value
        /// </summary>
        /// <param name="dataSet">UtDataSet containing useful value</param>
        public void Parse(UtDataSet dataSet)
        {
            if (this.ValidateDataSet(dataSet))
            {
                this.value = MeterObjectEnumerations.TranslateToKey(Code, dataSet.Value, Enumeration);
                // An empty unit in the reply keeps the configured Unit, but UnitRead always
                // records what was actually received.
                if (dataSet.Unit != string.Empty)
                    Unit = dataSet.Unit;
                UnitRead = dataSet.Unit;
            }
            //store value in cache for future use
            if (Cache != null)
                StoreInCache();
        }

        /// <summary>
        /// Parse a message to a string value. The Datamessage must contain
        /// exactly one dataset.
        /// </summary>
        /// <param name="message">UtDatamessage with one dataset</param>
        public override void Parse(UtDatamessage message)
        {
            // Exactly one dataset is required; any other count throws before the value is touched.
            if (message.DataSetCount != 1)
                throw new Exception("MeterObjectStringValue can only handle Datamessages with exactly one dataset");

            // only process one dataset
            this.Parse(message.GetDataSets()[0]);
        }

        /// <summary>
        /// Store a copy of the object to later compare if a read yielded the
        /// values that were set by the user.
        /// </summary>
        protected override void SetValidationValues()
        {
            this.valueSetByUser = value;
        }

        /// <summary>
        /// If we read a value and a read error has not been detected then we 
        /// compare the read value with the value cloned before. If they are the
        /// same the value is Validated otherwise the value is invalidated.
        /// </summary>
        protected override void Validate()
        {
            // After a read error the value is not compared, and the write is reported as failed.
            if (this.State != MeterObjectValueStates.Error)
                if (this.valueSetByUser == this.value)
                {
                    this.State = MeterObjectValueStates.Valid;
                    OnValueWritten(true);
                }
                else
                {
                    this.State = MeterObjectValueStates.Invalid;
                    OnValueWritten(false);
                }
            else
                OnValueWritten(false);
        }

        /// <summary>
        /// Tostring that overrules the base class to make sure to return a valid string
        /// based on the MOV attributes available
        /// </summary>
        /// <param name="param">What kind of string are we looking for val, unit or desc</param>
        /// <returns>The string representation of the meter object value</returns>
        public override string ToString(ToStringParam param)
        {
            string result = "";
            switch (param)
            {
                case ToStringParam.val:
                    result = value.ToString();
                    break;
                case ToStringParam.unit:
                    result = base.ToString(ToStringParam.unit);
                    break;
                case ToStringParam.humanReadableNoUnit:
                    if (this.State == MeterObjectValueStates.Error)
                    {
                        result = "";
                    }
                    else if (Enumeration != null)
                    {
                        // Enumerated values show their text; a key missing from the enumeration
                        // falls back to the raw value.
                        if (!Enumeration.TryGetValue(value.ToString(), out result))
                            result = this.ToString(ToStringParam.val);
                    }
                    else { result = this.ToString(ToStringParam.val); }
                    break;
                default:
                    throw new ArgumentException("Format parameter not supported by the business layer");
            }
            return result;
        }

        /// <summary>
        /// Clone this object, preferable to making a complete copy without using deserialization
        /// </summary>
        /// <returns>Return a copy of this object</returns>
        public override Object Clone()
        {
            MeterObjectStringValue mov = new MeterObjectStringValue();
            this.SetClone(mov);
            return mov;
        }


        public override void ParseFormat()
        {
            MeterObjectFormatParser.Parse(this);
        }
            
    }
}
