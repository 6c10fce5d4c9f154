using System;
using System.Collections.Generic;
using System.Linq;
using Shared.Connection;
using Shared.Connection.Events;
using Shared.Infra;
using Shared.Infra.NCalcWrapper;
using Shared.Infra.SessionFile;
using Shared.MeterDatabase.Collections;
using log4net;
using Shared.Infra.MeterObjectFormat;

namespace Shared.Business.Connection
{
    public delegate void ValueReadHandler(ReadOrWriteResult result);
    public delegate void ValueWrittenHandler(bool success);
    public delegate void ReadErrorHandler(ErrorObject e);
    /// <summary>
    /// Abstract class that implements generic functionality for a meter object value.
    /// It takes care of the working with the connectionlayers read and write functions, so inheritants 
    /// can concentrate on the parsing.
    /// </summary>

    public abstract class MeterObjectValue : ICloneable
    {
        #region Propertys

        /// <summary>
        /// If errors during read are defined within meter file errors, this property contains a description of the error.
        /// </summary>
        public string ErrorMessage { get; set; }


        /// <summary>
        /// Contains all the staticly declared info that belongs to this value. UniprogInfo is the superclass for streamer and snippet infos.
        /// </summary>
        public UniprogInfo UniprogInfo { get; set; }

        /// <summary>
        /// Property that holds the formatting info of the structure.
        /// </summary>
        public FormatInfo FormatInfo { get; set; }

        /// <summary>
        /// Property that holds the formatting info of the secondary unit
        /// </summary>
        public FormatInfo SecondaryFormatInfo { get; set; }

        /// <summary>
        /// List of strings supplied by the user-interface to support compile-time depending captions...
        /// </summary>
        public string[] Args { get; set; }

        /// <summary>
        /// List of intervals for the incremental values of light duration curves.
        /// </summary>
        public IList<MeterObjectIntervalContainer> Intervals { get; set; }

        /// <summary>
        /// List of enumerations defined in the Streamer Info, this list can be empty
        /// </summary>
        public Dictionary<string, string> Enumeration { get; set; }

        /// <summary>
        /// Enumerations per language.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> EnumerationsPerLanguage;

        /// <summary>
        /// Time when the read command was finished.
        /// </summary>
        public DateTime ReadEndTime { get; set; }

        /// <summary>
        /// Time when the read command was sent
        /// </summary>
        public DateTime ReadBeginTime { get; set; }

        private Infra.UTEnums.MeterObjectValueStates state = Infra.UTEnums.MeterObjectValueStates.Unknown;
        /// <summary>
        /// State of the value.
        /// </summary>
        public Infra.UTEnums.MeterObjectValueStates State
        {
            get { return state; }
            set
            {
                state = value;
                switch (value)
                {
                    case Infra.UTEnums.MeterObjectValueStates.Valid: 
                    case Infra.UTEnums.MeterObjectValueStates.UserChecked:
                        UpdateSource = string.Empty;
                        break;
                    case Infra.UTEnums.MeterObjectValueStates.Unknown:
                    case Infra.UTEnums.MeterObjectValueStates.UserUnchecked:
                    case Infra.UTEnums.MeterObjectValueStates.PreReadSetNotNow: 
                    case Infra.UTEnums.MeterObjectValueStates.ReadNotNow:
                    case Infra.UTEnums.MeterObjectValueStates.NotValid: 
                    case Infra.UTEnums.MeterObjectValueStates.Error:
                    case Infra.UTEnums.MeterObjectValueStates.FormatError:
                    case Infra.UTEnums.MeterObjectValueStates.EndOfFile:
                        break;
                }
            }
        }

        /// <summary>
        /// Property describing te status of the MeterObjectValue.
        /// </summary>
        public String StateForUI { get { return state.ToString(); } }

        /// <summary>
        /// Datatype of the MeterObjectValue (string, distribution or integer)
        /// </summary>
        public string ObjectType { get; set; }

        /// <summary>
        /// Property denoting whether the value may be set.
        /// </summary>
        public bool IsWriteable
        {
            get { return IsWritable && GetAction(Infra.UTEnums.MoActions.Write) != null; }
            set { IsWritable = value; }
        }

        protected bool isReadable = true;
        /// <summary>
        /// Property denoting whether the value may be read.
        /// </summary>
        public bool IsReadable
        {
            get { return (isReadable && GetAction(Infra.UTEnums.MoActions.Read) != null); }
            set { isReadable = value; }
        }

        /// <summary>
        /// Property denoting whether the value may be reset.
        /// </summary>
        public bool IsResetable { get { return GetAction(Infra.UTEnums.MoActions.Reset) != null; } }
        
        /// <summary>
        /// Meteroject value category.
        /// </summary>
        public string Category { get; set; }
        /// <summary>
        /// Function code of the MeterObjectValue.
        /// </summary>
        public string Function { get; set; }

        /// <summary>
        /// Code value belonging to the MeterObjectValue.
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Description value of the MeterObjectValue.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Factor value belonging to the MeterObjectValue. 
        /// </summary>
        public virtual double Factor { get; set; }
        /// <summary>
        /// Format value belonging to the MeterObjectValue.
        /// </summary>
        public string Format { get; set; }
        /// <summary>
        /// Name value belonging to the MeterObjectValue.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Unit value belonging to the MeterObjectValue.
        /// </summary>
        public string Unit { get; set; }
        /// <summary>
        /// Vartype value belonging to the MeterObjectValue.
        /// </summary>
        public string VarType { get; set; }
        /// <summary>
        /// Current value of the MeterObjectValue.
        /// </summary>
        public string Value { get { return ToString(Infra.UTEnums.ToStringParam.UserInterface); } }

        /// <summary>
        /// Secondary unit value belonging to the MeterObjectValue.
        /// </summary>
        public string SecondaryUnit { get; set; }
        /// <summary>
        /// Secondary format value belonging to the MeterObjectValue.
        /// </summary>
        public string SecondaryFormat { get; set; }
        /// <summary>
        /// Formula to convert the currentvalue of the MeterObjectValue.
        /// </summary>
        public string FormulaPrimToSec { get; set; }
        /// <summary>
        /// Formula to convert the secondary value of the MeterObjectValue.
        /// </summary>
        public string FormulaSecToPrim { get; set; }

        public string FilledInFormulaPrimToSec { get; set; }
        public string FilledInFormulaSecToPrim { get; set; }

        /// <summary>
        /// Secondary value belonging to the MeterObjectValue. The value is calculated according the secondaryUnit.
        /// </summary>
        public string SecondaryValue
        {
            get
            {
                string retVal = string.Empty;
                if (string.IsNullOrEmpty(FilledInFormulaPrimToSec) || string.IsNullOrEmpty(Value))
                {
                    return retVal;
                }

                var evaluationString = FilledInFormulaPrimToSec.Replace("$prim$", Value);
                if (evaluationString.Contains("$"))
                {
                    return retVal;
                }
               
                try
                {
                    retVal = ExpressionEvaluator.Evaluate(evaluationString, FormatInfoParser.ParseValue(SecondaryFormat).FixedPointOffset).ToString();
                }
                catch
                {
                    Logger.Warn("Unable to evaluate expression " + evaluationString); 
                }
                return retVal;
            }
        }

        /// <summary>
        /// Property that is used to retrieve information from the cache.
        /// </summary>
        public MeterObjectValueCache Cache { get; set; }

        public string UpdateSource { get; set; }

        #endregion
        #region Constructors

        protected MeterObjectValue()
        {
        }

        #endregion
        #region Internal functions

        /// <summary>
        /// Stores the value in the cache.
        /// </summary>
        protected void StoreInCache()
        {
            this.Cache.Store(this);
        }

        /// <summary>
        /// This method is there to validate the dataset for presence of errors
        /// </summary>
        /// <param name="dataSet"></param>
        /// <returns></returns>
        protected bool ValidateDataSet(Shared.Connection.UtDataSet dataSet)
        {
            bool retVal = true;
            if (!String.IsNullOrEmpty(dataSet.AddressId) && !dataSet.AddressId.Equals(Code))
            {
                retVal = false;
                State = Infra.UTEnums.MeterObjectValueStates.Error;
                IsWriteable = false;

                ErrorMessage = "Meter object code returned by meter (" + Code + ") doesn't match the original code (" + dataSet.AddressId + ")";
                Logger.ErrorFormat(ErrorMessage);
                OnReadError(new ErrorObject(ErrorMessage, "Caption", ErrorMessage));
            }

            if (dataSet.Value.StartsWith("ER"))
            {
                State = Infra.UTEnums.MeterObjectValueStates.EndOfFile;
                ErrorObject error = ErrorList.Instance.GetErrorById(dataSet.Value);
                ErrorMessage = error.Description;
                OnReadError(error);
                retVal = false;
            }
            return retVal;
        }

        #endregion

        /// <summary>
        /// virtual function to be overwritten in child class
        /// </summary>
        /// <param name="value"></param>
        public virtual void SetValue(string value)
        {
            throw new NotSupportedException("MeterObjectValue does not support SetValue.");
        }


        public virtual void SetStateRead()
        {
            ReadBeginTime = DateTime.Now;
            ReadEndTime = DateTime.Now;
            if (Cache != null)
            {
                StoreInCache();
            }

            readOrWriteResult = ReadOrWriteResult.Operational;
            State = Infra.UTEnums.MeterObjectValueStates.Valid;
            IsWriteable = true;
        }

        public bool CanValueBeChanged()
        {
            return (ActionsList.Any(action => (action.Action == Infra.UTEnums.MoActions.Write)));
        }

        #region Parse Functions

        /// <summary>
        /// Virtual function to be implemented in the derived classes to allow for parsing of the meter messages.
        /// </summary>
        /// <param name="message">Datamessage to be parsed.</param>
        public virtual void Parse(Shared.Connection.UtDatamessage message)
        {
            throw new NotSupportedException("MeterObjectValue does not support Parse.");
        }
        #endregion

        /// <summary>
        /// Function that overrides the ToString function inherited from Object.
        /// Calls the partially implemented ToString(Format) version of this function to create the right string.
        /// </summary>
        /// <returns>Correctely formatted meterObjectValue.</returns>
        public override string ToString()
        {
            return ToString(Infra.UTEnums.ToStringParam.UserInterface);
        }
        /// <summary>
        /// Converts the structure to a display string.  
        /// </summary>
        /// <param name="param">Format of the string to be returned.</param>
        /// <returns>Display string of the meterObject.</returns>
        public virtual string ToString(Infra.UTEnums.ToStringParam param)
        {
            string retVal = string.Empty;
            switch (param)
            {
                case Infra.UTEnums.ToStringParam.WithCodeAndUnit:
                    var unitstring = string.IsNullOrEmpty(Unit) ? "" : "*" + Unit;
                    retVal = this.Code + "(" +
                     this.ToString(Infra.UTEnums.ToStringParam.MeterInterface) + unitstring + ")";
                    break;
                case Infra.UTEnums.ToStringParam.MeterInterface:
                    break;
                case Infra.UTEnums.ToStringParam.UserInterface:
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Converts the structure to a display string.  
        /// </summary>
        /// <returns>Display string of the meterObject.</returns>
        public string ToReport()
        {
            if (this.State == Infra.UTEnums.MeterObjectValueStates.EndOfFile)
            {
                return ErrorMessage;
            }
            return UncheckedToReport();
        }

        /// <summary>
        /// Converts the structure to a display string. This functions does not check the state of the meterobject, but simply returns the
        /// value
        ///  
        /// </summary>
        /// <returns>Display string of the meterObject.</returns>
        protected virtual string UncheckedToReport()
        {
            return Value;
        }

        #region Read Function

        /// <summary>
        /// Function to call when you want to read with the value.
        /// </summary>
        public virtual void Read(Shared.Connection.I1107 topConnection, bool isLastItem)
        {
            if (this.IsReadable)
            {
                State = Infra.UTEnums.MeterObjectValueStates.Unknown;
                MeterObjectActions mor = GetAction(Infra.UTEnums.MoActions.Read);

                MyConnection = topConnection;
                MyConnection.ReadOrWriteFinished -= new ReadOrWriteFinishedHandler(myConnection_ReadFinished);
                MyConnection.ReadOrWriteFinished += new ReadOrWriteFinishedHandler(myConnection_ReadFinished);

                MyConnection.DataMessageReceived -= new DataMessageReceivedHandler(OnRead_DataMessageReceived);
                MyConnection.DataMessageReceived += new DataMessageReceivedHandler(OnRead_DataMessageReceived);
                ReadBeginTime = DateTime.Now;
                MyConnection.Read(ReadCommand.ToString(), Code, Args, mor.Password, isLastItem);
            }
            else
            {
                throw new Exception("Insufficient rights for reading MOV", new Exception("Insufficient rights for reading MOV"));
            }
        }
        #region ReadOrWrite_ReadFinished
        /// <summary>
        /// Handles the generic parts of the connectionlayers ReadOrWriteResponse.
        /// </summary>
        /// <param name="result">Result from the connectionlayer.</param>
        private void myConnection_ReadFinished(ReadOrWriteResult result)
        {
            ReadEndTime = DateTime.Now;
            MyConnection.ReadOrWriteFinished -= new ReadOrWriteFinishedHandler(myConnection_ReadFinished);
            readOrWriteFinished = true;
            readOrWriteResult = result;

            TryOnValueRead();
        }
        #endregion

        /// <summary>
        /// Tries to do the necessary things when a the value has been read complete.
        /// </summary>
        private void TryOnValueRead()
        {
            //We need a dataMessagereceivedEvent and a result from the ReadOrWrite on myConnection_ReadFinished.
            if (readOrWriteFinished && DataMessageReceived)
            {
                if (IsValidating)
                {
                    Validate();
                    readOrWriteFinished = false;
                    readOrWriteResult = ReadOrWriteResult.NotUsed;
                    DataMessageReceived = false;
                }
                //Some error occured with read or write.
                else if (readOrWriteResult != ReadOrWriteResult.Operational)
                {
                    State = Infra.UTEnums.MeterObjectValueStates.Error;

                    OnValueRead(readOrWriteResult);
                    
                }
                //No errors, we are ok!
                else
                {
                    if (State != Infra.UTEnums.MeterObjectValueStates.EndOfFile &&
                        State != Infra.UTEnums.MeterObjectValueStates.FormatError &&
                        State != Infra.UTEnums.MeterObjectValueStates.Error)
                    {
                        State = Infra.UTEnums.MeterObjectValueStates.Valid;
                        IsWriteable = true;
                    }
                    OnValueRead(ReadOrWriteResult.Operational);
                 
                }
            }
            //We have a result from myConnection_ReadFinished but something went wrong. 
            //No DataMessageReceivedEvent for us this time :(.
            else if (readOrWriteFinished && readOrWriteResult != ReadOrWriteResult.Operational)
            {
                State = Infra.UTEnums.MeterObjectValueStates.Error;
            }
        }
        // Virtual method for specific validations of values..overload this if you want to implement the validation.
        protected virtual void Validate()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        /// <summary>
        /// Called when a DataMessage is received.
        /// Corrently the dataMessage is taken apart and is parsed to the value.
        /// </summary>
        /// <param name="sender">The connectionlayer telling us there is news to process.</param>
        /// <param name="e">EventArguments supplied by the Connectionlayer.</param>
        private void OnRead_DataMessageReceived(object sender, DataMessageReceivedEventArgs e)
        {
            MyConnection.DataMessageReceived -= OnRead_DataMessageReceived;

            if (e != null && e.Items != null && e.Items.Count > 0)
            {
                Parse(e.Items[0]);
            }
            DataMessageReceived = true;
            TryOnValueRead();
        }
       
        /// <summary>
        /// Adds a the correct rights for changing a value of the mov.
        /// </summary>
        /// <param name="mor"></param>
        public void AddRights(MeterObjectActions mor)
        {
            if (this.ActionsList.Count == 0 || GetAction(mor.Action)==null)
            {
                this.ActionsList.Add(mor);
            }
            else
            {
                throw new ArgumentException(string.Format("A right with the action \"{0}\" already exists", mor.Action));
            }
        }
        /// <summary>
        /// Event functions that calls the ValueRead event if it is not null.
        /// </summary>
        protected void OnValueRead(ReadOrWriteResult result)
        {
            MyConnection.DataMessageReceived -= OnRead_DataMessageReceived;
            readOrWriteFinished = false;
            readOrWriteResult = ReadOrWriteResult.NotUsed;
            DataMessageReceived = false;

            if (ValueRead != null)
            {
                ValueRead(result);
            }
        }
        /// <summary>
        /// Event functions that calls the ValueWritten event if it is not null.
        /// </summary>
        protected virtual void OnValueWritten(bool success)
        {
            //Validation just succeeded..do a read now...because we read and write in 1 event.
            if (success && IsReadable)
            {
                if (!IsValidating)
                {
                    IsValidating = true;
                    Read(MyConnection, IsLastItem);
                    return;
                }
                else
                {
                    IsValidating = false;
                }
            }
            else if (IsValidating)
            {
                IsValidating = false;
            }
            if (ValueWritten != null && !IsValidating)//onwrite call or onreadcall with valid.
            {
                ValueWritten(success);
                IsLastItem = false;
            }
        }

        /// <summary>
        /// Event functions that calls the OnReadError event if it is not null.
        /// </summary>
        /// <param name="e"></param>
        protected void OnReadError(ErrorObject e) 
        {
            if (ReadError != null)
            {
                ReadError(e);
            }
        }

        protected MeterObjectActions GetAction(Infra.UTEnums.MoActions action)
        {
            return ActionsList.FirstOrDefault(mor => mor.Action == action);
        }

        protected List<MeterObjectActions> GetAllActions()
        {
            return ActionsList;
        }

        /// <summary>
        /// Called when an answer is read back from the meter after write, this value is used to check for errors
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnWrite_DataMessageReceived(object sender, DataMessageReceivedEventArgs e)
        {
            MyConnection.DataMessageReceived -= new DataMessageReceivedHandler(OnWrite_DataMessageReceived);
            if (e.Items.Count > 0)
            {
                if (e.Items[0].GetDataSets()[0].Value.StartsWith("ER"))
                {
                    State = Infra.UTEnums.MeterObjectValueStates.NotValid;
                    ErrorObject error = ErrorList.Instance.GetErrorById(e.Items[0].GetDataSets()[0].Value);
                    ErrorMessage = error.Description;
                }
            }
            DataMessageReceived = true;
            TryOnValueWritten();
        }

        /// <summary>
        /// Method that is called after a connectionlayerwrite has been finished.
        /// </summary>
        /// <param name="result"></param>
        protected void myConnection_WriteFinished(ReadOrWriteResult result)
        {
            MyConnection.ReadOrWriteFinished -= new ReadOrWriteFinishedHandler(myConnection_WriteFinished);
            if (result != ReadOrWriteResult.Operational)
            {
                State = Infra.UTEnums.MeterObjectValueStates.NotValid;
            }
            else if (!DataMessageReceived || State != Infra.UTEnums.MeterObjectValueStates.NotValid)
            {
                State = Infra.UTEnums.MeterObjectValueStates.UserChecked;
            }
            valueWrittenFinished = true;
            TryOnValueWritten();
        }
        /// <summary>
        /// If a dataMessagerecievedEvent has been received, and myConnection_WriteFinished, tries to do the thing we are supposed
        /// to do.
        /// </summary>
        protected void TryOnValueWritten()
        {
            if (DataMessageReceived && valueWrittenFinished)
            {
                switch (State)
                {
                    case Infra.UTEnums.MeterObjectValueStates.UserChecked:
                        MyConnection.ReadOrWriteFinished -= new ReadOrWriteFinishedHandler(myConnection_WriteFinished);
                        MyConnection.DataMessageReceived -= new DataMessageReceivedHandler(OnWrite_DataMessageReceived);
                        DataMessageReceived = false;
                        valueWrittenFinished = false;
                        OnValueWritten(true);
                        break;
                    case Infra.UTEnums.MeterObjectValueStates.NotValid:
                        MyConnection.ReadOrWriteFinished -= new ReadOrWriteFinishedHandler(myConnection_WriteFinished);
                        MyConnection.DataMessageReceived -= new DataMessageReceivedHandler(OnWrite_DataMessageReceived);
                        DataMessageReceived = false;
                        valueWrittenFinished = false;
                        OnValueWritten(false);
                        break;
                }
            }
        }
        
        #region Write

        public virtual void Write(Shared.Connection.I1107 topConnection, bool isLastItem)
        {
            Write(topConnection, isLastItem, false);
        } 
        /// <summary>
        /// Starts sending the write message.
        /// </summary>
        /// <param name="topConnection"></param>
        public virtual void Write(Shared.Connection.I1107 topConnection, bool isLastItem, bool isWriteOnly)
        {
            IsLastItem = isLastItem;
            MeterObjectActions mor;
            if (this.IsWriteable)
            {
                mor = GetAction(Infra.UTEnums.MoActions.Write);
            }
            else if (this.IsResetable)
            {
                mor = GetAction(Infra.UTEnums.MoActions.Reset);
            }
            else
            {
                throw new Exception("Insufficient rights for writing MOV");
            }
            MyConnection = topConnection;
            var parameters = new[] { this.ToString(Infra.UTEnums.ToStringParam.MeterInterface) };
            MyConnection.ReadOrWriteFinished += new ReadOrWriteFinishedHandler(myConnection_WriteFinished);
            MyConnection.DataMessageReceived += new DataMessageReceivedHandler(OnWrite_DataMessageReceived);


            SetValidationValues();


            MyConnection.Write(WriteCommand.ToString(), Code, parameters, mor.Password, isWriteOnly, isLastItem);
        }

        /// <summary>
        /// Sets the variables used for validation. 
        /// </summary>
        protected virtual void SetValidationValues()
        {
            throw new Exception("Method not implemented");
        }
        #endregion

        public void CleanUpMeterObjectValue()
        {
            MyConnection.DataMessageReceived -= new DataMessageReceivedHandler(OnRead_DataMessageReceived);
            MyConnection.DataMessageReceived -= new DataMessageReceivedHandler(OnWrite_DataMessageReceived);
        }

        #endregion

        /// <summary>
        /// Properly copies all base values to the "clone" (don't overlay with this!). This should be implemented by the derived classes in the 
        /// clone() method.
        /// </summary>
        /// <param name="clone"></param>
        protected void SetClone(MeterObjectValue clone)
        {
            clone.FormatInfo = this.FormatInfo;
            clone.Format = this.Format;
            clone.Code = this.Code;
            clone.ObjectType = this.ObjectType;
        }

        /// <summary>
        /// Create a copy of the current instance. This method needs to be overriden by the derived classes
        /// </summary>
        /// <returns>The copy</returns>
        public virtual object Clone()
        {
            throw new Exception("Method not implemented");
        }

        #region Protected Members
        protected Shared.Connection.I1107 MyConnection;

        protected readonly static ILog Logger = LogManager.GetLogger("UI");
        protected bool DataMessageReceived;
        protected bool IsValidating;
        protected bool IsLastItem;

        private string secondaryValue;

        //Readstatus
        private bool    readOrWriteFinished;
        private ReadOrWriteResult readOrWriteResult;

        //Variables used for writing
        private bool valueWrittenFinished;
        protected bool IsWritable = true;
        #endregion

        #region Public Members
        /// <summary>
        /// Language in which all captions are displayed. 
        /// </summary>
        
        public string Language { get; set; } = "en-US";
        public List<MeterObjectActions> ActionsList { get; } = new List<MeterObjectActions>();

        protected virtual Infra.UTEnums.ReadCommands ReadCommand { get; } = Infra.UTEnums.ReadCommands.R5;

        protected virtual Infra.UTEnums.WriteCommands WriteCommand { get; } = Infra.UTEnums.WriteCommands.W5;
        
        public String ValueReceivedFromMeter { get; set; } = string.Empty;

        public string UnitRead { get; set; } = string.Empty;

        public event ValueReadHandler ValueRead;
        public event ValueWrittenHandler ValueWritten;
        public event ReadErrorHandler ReadError;

        public abstract void ParseFormat();

        #endregion
    }
}
