using System;
using Fenrinor.Infra;
using Fenrinor.Infra.UTEnums;
using Fenrinor.Infra.SessionFile;
using Fenrinor.MeterDatabase.Business;
using Fenrinor.ConnectionFramework;
using System.Collections.Generic;

namespace Fenrinor.Business.Connection
{
    /// <summary>
    /// The value object for scheduler objects
    /// </summary>
    public class MeterObjectSchedulerValue : MeterObjectValue
    {
        /// <summary>
        /// The full message composed from the parts N0-N3 (readonly).
        /// </summary>
        private string Message { get; set; }

        /// <summary>
        /// Variable to keep the message as set by user (readonly).
        /// </summary>
        private string MessageByUser { get; set; }

        /// <summary>
        /// The N0 property of the scheduler object.
        /// </summary>
        public MeterObjectSchedulerProperty N0 { get; set; }

        /// <summary>
        /// The N1 property of the scheduler object.
        /// </summary>
        public MeterObjectSchedulerProperty N1 { get; set; }

        /// <summary>
        /// The N2 property of the scheduler object.
        /// </summary>
        public MeterObjectSchedulerProperty N2 { get; set; }

        /// <summary>
        /// The N3 property of the scheduler object.
        /// </summary>
        public MeterObjectSchedulerProperty N3 { get; set; }

        protected override ReadCommands ReadCommand  
        {
            get { return ReadCommands.S;}
        }

        /// <summary>
        /// Constructor for MeterObjectSchedulerValue, initializes all properties.
        /// </summary>
        public MeterObjectSchedulerValue(): base()
        {
            N0 = new MeterObjectSchedulerProperty();
            N1 = new MeterObjectSchedulerProperty();
            N2 = new MeterObjectSchedulerProperty();
            N3 = new MeterObjectSchedulerProperty();
            State = MeterObjectValueStates.Empty;
        }

        #region DatamessageParsing

        /// <summary>
        /// Parse a datamessage to fill in the scheduler.
        /// </summary>
        /// <param name="message">UtDatamessage with one dataset.</param>
        public override void Parse(UtDatamessage message)
        {
            if (message.GetDataSets().Count == 1)
            {
                if (!CheckErrorInMessage(message))
                { 
                    // Parse Message and fill in information in compatible formats
                    this.Code = message.GetDataSets()[0].AddressId; ;
                    this.Message = message.GetDataSets()[0].Value;

                    ParseMessageToMeterObjectSchedulerProperty(this.Message);
                }
            }
            else
                throw new Exception("Error in message structure while retrieving Scheduler object.");

            //store value in cache for future use
            if(Cache != null)
                StoreInCache();
        }

        /// <summary>
        /// Parse a string holding the scheduler object values into 
        /// separate instances of MeterObjectSchedulerProperty.
        /// </summary>
        /// <param name="message">The scheduler values in string format.</param>
        private void ParseMessageToMeterObjectSchedulerProperty(string message)
        {
            // Four five-digit numbers joined by three dots give exactly 23 characters, e.g.
            // "00001.00002.00003.00004"; any other length throws.
            if (message.Length == 23)
            {
                string[] tokens = message.Split('.');

                N0.Value = int.Parse(tokens[0]);
                N1.Value = int.Parse(tokens[1]);
                N2.Value = int.Parse(tokens[2]);
                N3.Value = int.Parse(tokens[3]);
            }
            else
            {
                throw new Exception("Unexpected format for Scheduler in message.");
            }
            
        }

        /// <summary>
        /// Check if a datamessage contains an error, and if so, raise
        /// the ReadError event.
        /// </summary>
        /// <param name="message">The datamessage to check.</param>
        /// <returns>True if an error is detected, else false.</returns>
        private bool CheckErrorInMessage(UtDatamessage message)
        {
            bool result = false;
            foreach (UtDataSet set in message.GetDataSets())
            {
                if (set.Value.StartsWith("ER"))
                {
                    this.State = MeterObjectValueStates.Error;
                    ErrorObject error = ErrorList.Instance.GetErrorByID(set.Value);
                    // Unlike the logger value, the error description is also kept on the object
                    // for display.
                    this.ErrorMessage = error.Description;
                    OnReadError(error);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Parse if you recieved multiple messages to fill the schedulerdata.
        /// </summary>
        /// <param name="list"></param>
        public void Parse(List<UtDatamessage> list)
        {
            // Each message is parsed in turn, so the last valid message decides the final values;
            // a message with more than one dataset throws.
            foreach (UtDatamessage message in list)
            {
                this.Parse(message);
            }
        }

        #endregion


        #region Tostring / SetValue

        /// <summary>
        /// Get the scheduler values in string format.
        /// </summary>
        /// <param name="param">The type of string requested.</param>
        /// <returns>The requested string representation.</returns>
        public override string ToString(ToStringParam param)
        {
            string something;
            switch (param)
            { 
                case ToStringParam.val:
                    something = this.Message;
                    break;
                case ToStringParam.unit:
                    something = base.ToString(ToStringParam.unit);
                    break;
                case ToStringParam.humanReadableNoUnit:
                    something = this.Message;
                    break;
                default:
                    throw new ArgumentException("Format parameter not supported by the business layer");
            }
            return something;
        }


        /// <summary>
        /// "Wrapper" around SetSchedulerValue(parameter) to fulfill the inherited abstract SetValue(parameter)    
        /// </summary>
        /// <param name="value"></param>
        public override void SetValue(string value)
        {
            this.DoSetValue(value);
        }

        /// <summary>
        /// Set scheduler value as a string in the form "n0,n1,n2,n3" where n0, n1, n2 and n3
        /// may be integers.
        /// </summary>
        /// <param name="value">scheduler string in the form "n0,n1,n2,n3" where n0,n1,n2 and n3 may be integers</param>
        /// <returns>succes value: true if successfull, otherwise  false</returns>
        public bool SetSchedulerValue(string value)
        {
           return this.DoSetValue(value);
        }

        /// <summary>
        /// parses the string inputted into the scheduler MOV and tries to set the scheduler value
        /// if parsing the string fails, value isn't being set to prevent corrupting the already-existing scheduler value
        /// </summary>
        /// <param name="value"> string containing 4 comma seperated values in order of N0,N1,N2,N3 </param>
        /// <returns> succes of scheduler-parsing/setting operation: true if succesfull </returns>
        private bool DoSetValue(string value)
        {
            // check if the correct number of values are present
            int[] numbers = new int[4];
            // Input uses commas while Message uses dots, e.g. "1,2,3,4" becomes
            // "00001.00002.00003.00004".
            string[] stringArray = value.Split(',');
            bool sucess = stringArray.Length == 4;

            if (sucess)
            {
                // Parsing stops at the first number that fails, and nothing is changed unless all
                // four parse.
                for (int i = 0; (i < 4 && sucess); i++)
                {
                    //numbers are each parsed from the string
                    sucess = int.TryParse(stringArray[i], out numbers[i]);
                }
            }

            if (sucess)
            {
                SetValue(numbers[0], numbers[1], numbers[2], numbers[3]); 
            }
            return sucess;
        }

        /// <summary>
        /// Set the value of all properties using four integer values.
        /// </summary>
        /// <param name="n0">The N0 property.</param>
        /// <param name="n1">The N1 property.</param>
        /// <param name="n2">The N2 property.</param>
        /// <param name="n3">The N3 property.</param>
        public void SetValue(int n0, int n1, int n2, int n3)
        {
            N0.Value = n0;
            N1.Value = n1;
            N2.Value = n2;
            N3.Value = n3;
            // Message is rebuilt in the same padded form as a meter reply, so Validate can compare
            // the texts directly.
            this.Message = String.Format("{0:00000}.{1:00000}.{2:00000}.{3:00000}", n0, n1, n2, n3);

            // Just set state if value is different from the one set by user
            if (this.Message != this.MessageByUser)
                State = MeterObjectValueStates.ValueSetNotYetWritten;
        }


        #endregion


        #region Validation

        /// <summary>
        /// Overriden from MeterObjectValue to store the value set by the user.
        /// </summary>
        protected override void SetValidationValues()
        {
            //Store the value as set by user
            this.MessageByUser = Message;
        }

        /// <summary>
        /// Overridden from MeterObjectValue to validate if the value set and the 
        /// value read is correct.
        /// </summary>
        protected override void Validate()
        {
            // Validation is a plain text comparison of the value read back with the value kept by
            // SetValidationValues.
            if (Message == MessageByUser)
            {
                State = MeterObjectValueStates.Valid;
                OnValueWritten(true);
            }
            else
            {
                State = MeterObjectValueStates.Invalid;
                OnValueWritten(false);
            }
        }

        #endregion

        /// <summary>
        /// No format parsing for scheduler object needed since the there is no value to parse.
        /// 
        /// </summary>
        public override void ParseFormat()
        {
            return;            
        }
    }
}
