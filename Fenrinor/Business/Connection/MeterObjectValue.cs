using System;
using System.Collections.Generic;
using Fenrinor.ConnectionFramework;
using Fenrinor.Infra;
using Fenrinor.Infra.MeterObjectFormat;
using Fenrinor.Infra.NCalcWrapper;
using System.Linq;
using Fenrinor.ConnectionFramework.Events;
using Fenrinor.MeterDatabase.Business;
using log4net;

namespace Fenrinor.Business.Connection
{
    /// <summary>
    /// The value type handled in the single data part in a datamessage.
    /// </summary>
    public abstract class MeterObjectValue : ICloneable
    {
        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        /// <value>The language.</value>
        public string Language { get; set; } = "en-US";

        // Logger for error messages
        protected static readonly ILog logger = LogManager.GetLogger("UI");

        /// <summary>
        /// Gets the list that holds the MeterObjectActions that can be done on this MeterObject.
        /// </summary>
        public List<MeterObjectActions> ActionsList { get; } = new List<MeterObjectActions>();

        /// <summary>
        /// Gets or sets the state of the current value.
        /// </summary>
        /// <value>State of the current value.</value>
        public UTEnums.MeterObjectValueStates State
        {
            // Starts as ReadingNow until the first read or set.
            get { return this.state; }

            set
            {
                this.state = value;
                // Reaching Validated or Read clears UpdateSource.
                if (value == UTEnums.MeterObjectValueStates.Validated || value == UTEnums.MeterObjectValueStates.Read)
                {
                    this.UpdateSource = string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets the state in its string representation.
        /// </summary>
        /// <returns>
        /// The state in its string representation.
        /// </returns>
        public string StateForUI
        {
            get
            {
                return this.state.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the type of the object.
        /// </summary>
        public string ObjectType { get; set; }

        /// <summary>
        /// Gets or sets the UniprogInfo of the meter object value.
        /// </summary>
        public UniprogInfo UniprogInfo { get; set; }

        /// <summary>
        /// Gets or sets the FormatInfo of the meter object value.
        /// </summary>
        public FormatInfo FormatInfo { get; set; }

        /// <summary>
        /// Gets or sets the FormatInfo of the secondary value.
        /// </summary>
        public FormatInfo SecondaryFormatInfo { get; set; }

        /// <summary>
        /// Gets or sets the Error message for this MeterObjectvalue
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets the flag indicating whether the value is writeable or not.
        /// </summary>
        public bool IsWriteable
        {
            get
            {
                // Both the flag and a Write action are needed. Clearing the flag overrides the
                // action.
                if (!this.isWritable)
                {
                    return false;
                }

                // Without a Write action the value is never writeable, even if IsWriteable was set
                // to true.
                return this.GetAction(UTEnums.MoActions.Write) != null;
            }

            set
            {
                this.isWritable = value;
            }
        }

        /// <summary>
        /// Gets or sets the flag indicating whether the value is readable or not.
        /// </summary>
        public bool IsReadable
        {
            get
            {
                if (!this.isReadable)
                {
                    return false;
                }

                return this.GetAction(UTEnums.MoActions.Read) != null;
            }

            set
            {
                this.isReadable = value;
            }
        }

        /// <summary>
        /// Gets the flag indicating whether the value is resetable or not.
        /// </summary>
        public bool IsResetable
        {
            get
            {
                return this.GetAction(UTEnums.MoActions.Reset) != null;
            }
        }

        /// <summary>
        /// Gets or sets the category of the current value.
        /// </summary>
        /// <value>Category of the current value.</value>
        public string Category { get; set; }

        /// <summary>
        /// Gets or sets the code of the current value.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the description of the current value.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the factor of the current value.
        /// </summary>
        /// <value>The factor of the current value.</value>
        public virtual int Factor { get; set; }

        /// <summary>
        /// Gets or sets the format of the current value.
        /// </summary>
        /// <value>Format of the current value.</value>
        public string Format { get; set; }

        /// <summary>
        /// Gets or sets the name of the current value.
        /// </summary>
        /// <value>Name of the current value.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the unit of the current value.
        /// </summary>
        /// <value>The unit of the current value.</value>
        public string Unit { get; set; }

        /// <summary>
        /// Gets or sets the var type of the current value.
        /// </summary>
        /// <value>Var type of the current value.</value>
        public string VarType { get; set; }


        public string[] Args { get; set; }
        public IList<MeterObjectIntervalContainer> Intervals { get; set; }
        public Dictionary<string, string> Enumeration { get; set; }
        public DateTime ReadEndTime { get; set; }
        public DateTime ReadBeginTime { get; set; }

        /// <summary>
        /// The list of enumerations per language. 
        /// If this contains a list, the already loaded list must be used.
        /// </summary>
        /// <value>Contains a dictonary per language with meteringobjects as the key and their corresponding enumeration as value</value>
        public Dictionary<string, Dictionary<string, string>> EnumerationsPerLanguage;

        /// <summary>
        /// Gets the value of the current value.
        /// </summary>
        public string Value
        {
            get { return this.ToString(UTEnums.ToStringParam.Value); }
        }

        /// <summary>
        /// Gets or sets the secondary unit of the current value.
        /// </summary>
        /// <value>The secondary unit of the current value.</value> 
        public string SecondaryUnit { get; set; }

        /// <summary>
        /// Gets or sets the secondary format of the current value.
        /// </summary>
        /// <value>The secondary format of the current value.</value>
        public string SecondaryFormat { get; set; }

        /// <summary>
        /// Gets or sets the formula (still including parameters) to calculate the sec value from the prim value.
        /// </summary>
        /// <value>The formula to calculate the sec value</value>
        public string FormulaPrimToSec { get; set; }

        /// <summary>
        /// Gets or sets the formula (still including parameters) to calculate the prim value from the sec value.
        /// </summary>
        /// <value>The formula to calculate the prim value</value>
        public string FormulaSecToPrim { get; set; }

        /// <summary>
        /// Gets or sets the formula (with parameters filled in) to calculate the sec value from the prim value.
        /// </summary>
        /// <value>The formula to calculate the sec value</value>
        public string FilledInFormulaPrimToSec { get; set; }

        /// <summary>
        /// Gets or sets the formula (with parameters filled in) to calculate the prim value from the sec value.
        /// </summary>
        /// <value>The formula to calculate the prim value</value>
        public string FilledInFormulaSecToPrim { get; set; }

        /// <summary>
        /// Gets the calculated value in the secondary unit if possible, otherwise string.empty.
        /// </summary>
        /// <value>The secondary value</value>
        public string SecondaryValue
        {
            get
            {
                string calcValue = string.Empty;

                // If there is no formula or there is no value, there is nothing to calculate, so return.
                if (string.IsNullOrEmpty(this.FilledInFormulaPrimToSec) || string.IsNullOrEmpty(this.Value))
                {
                    return calcValue;
                }

                // Every occurrence of $prim$ is replaced with the display value. Any $ left
                // afterwards means an unfilled parameter, so nothing is calculated.
                string stringForEvaluation = this.FilledInFormulaPrimToSec.Replace("$prim$", this.Value);

                // if there are still other parameters in the formula, we can't calculate the sec value, so return string.Empty.
                if (stringForEvaluation.Contains("$"))
                {
                    return calcValue;
                }

                try
                {
                    // Evaluation failures are only logged, and the result stays empty. The
                    // secondary format must parse for the FixedPointOffset to be found.
                    calcValue = ExpressionEvaluator.Evaluate(stringForEvaluation, 
                        FormatInfoParser.ParseValue(this.SecondaryFormat).FixedPointOffset).ToString();
                }
                catch
                {
                    logger.Warn(String.Format("Unable to evaluate expression {0}", stringForEvaluation));
                }

                return calcValue;
            }
        }

        /// <summary>
        /// Gets or sets the MeterObjectValueCache to read from and/or store in values from the MeterObjectValue
        /// </summary>
        public MeterObjectValueCache Cache { get; set; }

        /// <summary>
        /// Gets or sets the messaging type with which this value was last updated
        /// </summary>
        public string UpdateSource { get; set; }

        /// <summary>
        /// Event which is triggered when value has been read.
        /// </summary>
        public event ValueReadHandler ValueRead;

        /// <summary>
        /// Event which is triggered when value has been written.
        /// </summary>
        public event ValueWrittenHandler ValueWritten;

        /// <summary>
        /// Event which is triggered when a data message from an unsupported format was received.
        /// </summary>
        public event ReadErrorHandler ReadError;

        /// <summary>
        /// Gets or sets the value read from the Meter.
        /// </summary>
        public string ValueReceivedFromMeter { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the Primary unit read from the Meter
        /// </summary>
        public string UnitRead { get; set; } = string.Empty;

        /// <summary>
        /// Parses the format and set fields according to the parsed format
        /// </summary>
        public abstract void ParseFormat();


        protected void StoreInCache()
        {
            this.Cache.Store(this);
        }

        /// <summary>
        /// Validates a data set, set state according to what was returned
        /// </summary>
        /// <param name="dataSet">The dataset that must be parsed.</param>
        protected bool ValidateDataSet(UtDataSet dataSet)
        {
            bool dataSetValid = true;
            // An empty AddressId is accepted. Only a different code is treated as a mismatch.
            if (!string.IsNullOrEmpty(dataSet.AddressId) && !dataSet.AddressId.Equals(Code))
            {
                dataSetValid = false;
                State = UTEnums.MeterObjectValueStates.ReadError;
                IsWriteable = false;
                this.ErrorMessage = String.Format("Meterobject code returned by meter ({0}) doesn't match the original code ({1})", dataSet.AddressId, Code);
                logger.ErrorFormat(this.ErrorMessage);
                // The read error is raised, but the "ER" check below still runs, so two errors can
                // be reported.
                OnReadError(new ErrorObject(this.ErrorMessage, "Caption", this.ErrorMessage));
            }
            // An "ER" reply is looked up in the error list and returns false before the mismatch
            // result is used. Its description becomes the message shown by ToReport.
            if (dataSet.Value.StartsWith("ER"))
            {
                State = UTEnums.MeterObjectValueStates.NotCompliant;
                ErrorObject errorResult = ErrorList.Instance.GetErrorByID(dataSet.Value);
                this.ErrorMessage = errorResult.Description;
                OnReadError(errorResult);
                return false;
            }

            return dataSetValid;
        }


        /// <summary>
        /// Sets the value of the instance.
        /// </summary>
        /// <param name="value">The value in a string form.</param>
        public virtual void SetValue(string value)
        {
            throw new NotSupportedException("MeterObjectValue does not support SetValue.");
        }

        /// <summary>
        /// Sets the state to read and calls the MeterObjectValueCache if it is set (the cache always listens to the State event, but if no times are set in MeterObjectValue it can't know the times.
        /// </summary>
        public virtual void SetStateRead()
        {
            // Begin and end are set to the same moment, because no real read took place. The cache
            // is stored before State changes to Read.
            ReadBeginTime = DateTime.Now;
            ReadEndTime = DateTime.Now;
            if (this.Cache != null)
            {
                this.StoreInCache();
            }
            this.readOrWriteResult = ReadOrWriteResult.Success;
            this.State = UTEnums.MeterObjectValueStates.Read;
            this.IsWriteable = true;
        }

        public bool CanValueBeChanged()
        {
            var find = from action in ActionsList
                       where action.Action == UTEnums.MoActions.Write
                       select action;
            return find.Any();
        }

        /// <summary>
        /// Parses the specified datamessage.
        /// </summary>
        /// <param name="message">The datamessage that must be parsed.</param>
        public virtual void Parse(UtDatamessage message)
        {
            throw new NotSupportedException("MeterObjectValue does not support Parse.");
        }

        public override string ToString()
        {
            return this.ToString(UTEnums.ToStringParam.Value);
        }

        /// <summary>
        /// Gets the string representation in the requested form.
        /// </summary>
        /// <param name="param">The requested form.</param>
        /// <returns>String representation of the MeterObjectValue instance.</returns>
        public virtual string ToString(UTEnums.ToStringParam param)
        {
            string meterObjectstring = string.Empty;

            switch (param)
            {
                case UTEnums.ToStringParam.Full:
                    string unit = string.IsNullOrEmpty(this.Unit) ? "" : string.Format("*{0}", this.Unit);
                    meterObjectstring = string.Format("{0}({1}{2})", this.Code, this.ToString(UTEnums.ToStringParam.MeterFormat), unit);
                    break;
                case UTEnums.ToStringParam.MeterFormat:
                    break;
                case UTEnums.ToStringParam.Value:
                    break;
            }

            return meterObjectstring;
        }

        public string ToReport()
        {
            if (this.State == UTEnums.MeterObjectValueStates.NotCompliant)
            {
                return this.ErrorMessage;
            }
             return this.UncheckedToReport();
        }


        protected virtual string UncheckedToReport()
        {
            return this.Value;
        }
        

        /// <summary>
        /// Reads out the MeterObjectValue.
        /// </summary>
        /// <param name="topConnection">The connection that must be used to make contact with the meter.</param>
        public virtual void Read(I1107 topConnection, bool isLastItem)
        {
            if (this.IsReadable)
            {
                // ReadingNow is set before sending, so a reply that is already pending sees the
                // right state.
                this.State = UTEnums.MeterObjectValueStates.ReadingNow;
                MeterObjectActions mor = this.GetAction(UTEnums.MoActions.Read);

                this.myConnection = topConnection;

                // Remove every eventHandler and then add them in case the MeterObjectValue already exists.
                this.myConnection.ReadOrWriteFinished -= this.myConnection_ReadFinished;
                // Removing a handler before adding it keeps a single subscription when the same
                // object is read again on the same connection.
                this.myConnection.ReadOrWriteFinished += this.myConnection_ReadFinished;

                this.myConnection.DataMessageReceived -= this.OnRead_DataMessageReceived;
                this.myConnection.DataMessageReceived += this.OnRead_DataMessageReceived;

                this.ReadBeginTime = DateTime.Now;
                // The Read action is always present here, because IsReadable checks for it.
                this.myConnection.Read(this.ReadCommand.ToString(), this.Code, this.Args, mor.Password, isLastItem);
            }
            else
            {
                Exception e = new Exception("Insufficient rights for reading MOV", new Exception("Insufficient rights for reading MOV"));

                throw e;
            }
        }

        private void myConnection_ReadFinished(ReadOrWriteResult result)
        {
            this.ReadEndTime = DateTime.Now;
            // Each read subscribes once. The handler removes itself when it fires.
            this.myConnection.ReadOrWriteFinished -= this.myConnection_ReadFinished;

            this.readOrWriteFinished = true;
            this.readOrWriteResult = result;

            this.TryOnValueRead();
        }

        /// <summary>
        /// Checks whether both the read has finished and the data message has been received.
        /// </summary>
        private void TryOnValueRead()
        {
            // The finish event and the data message can arrive in either order. Completion waits
            // for both.
            if (this.readOrWriteFinished && this.dataMessageReceived)
            {
                // A read made to check a write ends in Validate, not in ValueRead. Its flags are
                // reset here, because OnValueRead is not called.
                if (this.isValidating)
                {
                    this.Validate();
                    this.readOrWriteFinished = false;
                    this.readOrWriteResult = ReadOrWriteResult.ReadOrWriteBusy;
                    this.dataMessageReceived = false;
                }
                else
                {
                    if (this.readOrWriteResult != ReadOrWriteResult.Success)
                    {
                        this.State = UTEnums.MeterObjectValueStates.ReadError;
                        this.OnValueRead(this.readOrWriteResult);
                    }
                    else
                    {
                        // Errors set during parsing are kept. Only a clean parse becomes Read,
                        // even when the transport reports success.
                        if (this.State != UTEnums.MeterObjectValueStates.NotCompliant && this.State != UTEnums.MeterObjectValueStates.NotAccordingFormat
                            && this.State != UTEnums.MeterObjectValueStates.ReadError
                            )
                        {
                            this.State = UTEnums.MeterObjectValueStates.Read;
                            this.IsWriteable = true;
                        }
                        this.OnValueRead(ReadOrWriteResult.Success);
                    }
                }
            }
            else
            {
                // A failed finish with no data yet sets the error state, but ValueRead waits for
                // the data message.
                if (this.readOrWriteFinished && this.readOrWriteResult != ReadOrWriteResult.Success)
                {
                    this.State = UTEnums.MeterObjectValueStates.ReadError;
                }
            }
        }

        protected virtual void Validate()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Is called when the buffered data has been read out.
        /// </summary>
        /// <param name="sender">Object fraising the event.</param>
        /// <param name="e">Eventargs for the datamessagereceived event.</param>
        private void OnRead_DataMessageReceived(object sender, DataMessageReceivedEventArgs e)
        {
            this.myConnection.DataMessageReceived -= OnRead_DataMessageReceived;

            // A null or empty event still counts as received, so completion is not blocked.
            if (e != null)
            {
                if (e.Items != null && e.Items.Count > 0)
                {
                    this.Parse(e.Items[0]);
                }
            }

            this.dataMessageReceived = true;
            this.TryOnValueRead();
        }

        public void AddRights(MeterObjectActions mor)
        {
            // Throws when an action of the same kind already exists, so there is at most one entry
            // per action.
            if (this.ActionsList.Count == 0 || this.GetAction(mor.Action) == null)
            {
                this.ActionsList.Add(mor);
            }
            else
            {
                throw new ArgumentException(string.Format("A right with the action \"{0}\" already exists", mor.Action));
            }
        }

        protected void OnValueRead(ReadOrWriteResult result)
        {
            // To be sure they are removed before raising the event
            this.myConnection.DataMessageReceived -= this.OnRead_DataMessageReceived;
            // Flags are reset before the event is raised, so a handler can start another read
            // straight away.
            this.readOrWriteFinished = false;
            this.readOrWriteResult = ReadOrWriteResult.ReadOrWriteBusy;
            this.dataMessageReceived = false;
            if (this.ValueRead != null)
            {
                this.ValueRead(result);
            }
        }

        protected virtual void OnValueWritten(bool success)
        {
            // After a successful write, a first call starts a re-read to check it (isValidating
            // becomes true). A second call, coming from Validate, ends the check.
            if (success == true && this.IsReadable)
            {

                if (!this.isValidating)
                {
                    this.isValidating = true;
                    // Re-reads on the connection used for the write. This requires IsReadable,
                    // otherwise Read throws.
                    this.Read(this.myConnection, this.isLastItem);
                }
                else
                {
                    this.isValidating = false;
                }
            }
            else if (this.isValidating == true)
            {
                this.isValidating = false;
            }

            // ValueWritten is raised only when no check is pending, so a write that starts a
            // re-read reports once, after the check.
            if (this.ValueWritten != null && !this.isValidating)
            {
                this.ValueWritten(success);
                this.isLastItem = false;
            }
        }

        protected void OnReadError(ErrorObject e)
        {
            if (this.ReadError != null)
            {
                this.ReadError(e);
            }
        }

        /// <summary>
        /// Gets the mor for a certain UTEnums.MoActions action.
        /// </summary>
        /// <param name="action">The wanted action we need for this Meter.</param>
        /// <returns>The MeterObjectActions with the given action.</returns>
        protected MeterObjectActions GetAction(UTEnums.MoActions action)
        {
            return this.ActionsList.FirstOrDefault(mor => mor.Action == action);
        }

        protected List<MeterObjectActions> GetAllActions()
        {
            return this.ActionsList;
        }


        /// <summary>
        /// Is called when the buffered data has been read out.
        /// </summary>
        /// <param name="sender">Object fraising the event.</param>
        /// <param name="e">Eventargs for the datamessagereceived event.</param>
        protected void OnWrite_DataMessageReceived(object sender, DataMessageReceivedEventArgs e)
        {
            this.myConnection.DataMessageReceived -= this.OnWrite_DataMessageReceived;

            // Only the first dataset of the first item is checked. An item with no datasets would
            // throw here.
            if (e.Items.Count > 0 && e.Items[0].GetDataSets()[0].Value.StartsWith("ER"))
            {
                this.State = UTEnums.MeterObjectValueStates.WriteError;
                ErrorObject tempObj = ErrorList.Instance.GetErrorByID(e.Items[0].GetDataSets()[0].Value);
                this.ErrorMessage = tempObj.Description;
            }

            this.dataMessageReceived = true;
            this.TryOnValueWritten();
        }

        protected void myConnection_WriteFinished(ReadOrWriteResult result)
        {
            this.myConnection.ReadOrWriteFinished -= this.myConnection_WriteFinished;
            // A successful transport result only means UnVerified. The re-read in OnValueWritten
            // is what confirms the value.
            this.State = result == ReadOrWriteResult.Success
                             && !(this.dataMessageReceived && this.State == UTEnums.MeterObjectValueStates.WriteError)
                             ? UTEnums.MeterObjectValueStates.UnVerified
                             : UTEnums.MeterObjectValueStates.WriteError;
            // A write error found in the data message is kept if the finish arrives later with
            // Success.
            this.valueWrittenFinished = true;
            this.TryOnValueWritten();
        }

        /// <summary>
        /// Checks wether both the value is validated and the databuffer has been read out.
        /// If both are true the ValueWritten callback is executed.
        /// </summary>
        protected void TryOnValueWritten()
        {
            // Waits until both the data message and the finish event have arrived.
            if (!this.dataMessageReceived || !this.valueWrittenFinished)
            {
                return;
            }

            // Other states leave the handlers subscribed and raise no event.
            switch (this.State)
            {
                case UTEnums.MeterObjectValueStates.UnVerified:
                    this.myConnection.ReadOrWriteFinished -= this.myConnection_WriteFinished;
                    this.myConnection.DataMessageReceived -= this.OnWrite_DataMessageReceived;
                    this.dataMessageReceived = false;
                    this.valueWrittenFinished = false;

                    this.OnValueWritten(true);
                    break;

                case UTEnums.MeterObjectValueStates.WriteError:
                    this.myConnection.ReadOrWriteFinished -= this.myConnection_WriteFinished;
                    this.myConnection.DataMessageReceived -= this.OnWrite_DataMessageReceived;
                    this.dataMessageReceived = false;
                    this.valueWrittenFinished = false;

                    this.OnValueWritten(false);
                    break;
            }
        }
        protected virtual UTEnums.ReadCommands ReadCommand { get; } = UTEnums.ReadCommands.RD1;
        protected virtual UTEnums.WriteCommands WriteCommand { get; } = UTEnums.WriteCommands.WD1;

        public virtual void Write(I1107 topConnection, bool isLastItem)
        {
            Write(topConnection, isLastItem, false);
        }

        /// <summary>
        /// Writes the value to the meter.
        /// </summary>
        /// <param name="topConnection">The connection that must be used to make contact with the meter.</param>
        public virtual void Write(I1107 topConnection, bool isLastItem, bool isWriteOnly)
        {
            this.isLastItem = isLastItem;

            MeterObjectActions mor;
            // Writeable takes priority. Otherwise a Reset action allows sending the value as a
            // reset.
            if (IsWriteable)
            {
                mor = GetAction(UTEnums.MoActions.Write);

            }
            else if (IsResetable)
            {
                mor = GetAction(UTEnums.MoActions.Reset);
            }
            else
                throw new Exception("Insufficient rights for writing MOV");

            this.myConnection = topConnection;
            string[] args = {ToString(UTEnums.ToStringParam.MeterFormat) };
            // Unlike Read, handlers are added without removing old ones first. They are removed
            // again in TryOnValueWritten.
            this.myConnection.ReadOrWriteFinished += this.myConnection_WriteFinished;
            this.myConnection.DataMessageReceived += this.OnWrite_DataMessageReceived;

            // Must run before the write is sent, so Validate compares against the value actually
            // written.
            this.SetValidationValues();
            this.myConnection.Write(this.WriteCommand.ToString(), this.Code, args, mor.Password, isWriteOnly, isLastItem);
        }

        protected virtual void SetValidationValues()
        {
            throw new Exception("Method not implemented");
        }

        /// <summary>
        /// Removes all eventhandler from the connection.
        /// </summary>
        public void CleanUpMeterObjectValue()
        {
            // myConnection must be set, meaning Read or Write was called first, otherwise this
            // throws.
            this.myConnection.DataMessageReceived -= this.OnRead_DataMessageReceived;
            this.myConnection.DataMessageReceived -= this.OnWrite_DataMessageReceived;
        }

        /// <summary>
        /// Sets the fields in the new cloned object.
        /// </summary>
        /// <param name="clone">The cloned object where the fields must be set.</param>
        protected void SetClone(MeterObjectValue clone)
        {
            clone.FormatInfo = this.FormatInfo;
            clone.Format = this.Format;
            clone.Code = this.Code;
            clone.ObjectType = this.ObjectType;
        }

        public virtual object Clone()
        {
            throw new Exception("Method not implemented");
        }

        private UTEnums.MeterObjectValueStates state = UTEnums.MeterObjectValueStates.ReadingNow;

        private bool readOrWriteFinished;
        private ReadOrWriteResult readOrWriteResult;
        private bool valueWrittenFinished;
        protected bool dataMessageReceived;
        protected bool isValidating;
        protected bool isLastItem;
        protected I1107 myConnection;

        protected bool isReadable = true;
        protected bool isWritable = true;
    }
}
