using System;
using System.Collections.Generic;
using System.Data;
using Shared.Business.Reports;
using Shared.Connection;
using Shared.Infra;
using static Shared.Infra.UTEnums;
using Shared.Infra.SessionFile;
using Shared.MeterDatabase.Collections;
using Shared.Business.Archives;
using Shared.MeterDatabase.Entities;
using System.Linq;
using Shared.MeterDatabase;

namespace Shared.Business.Connection
{


    /// <summary>
    /// This class is the object representation of a profile generic but without rows.
    /// </summary>
    public class MeterObjectLoggerOperationalValue : MeterObjectArchiveValue
    {
        /// <summary>
        /// The ReadCommand property defines en automatically handles the type for wich the MeterObjectValue class is.
        /// This class is a logger value witch means it is a profile generic type of object.
        /// Therefore the automatically sent command on this object Get command will be SML_GetProfile_Req or SML_GetProfile_Res.
        /// </summary>
        protected override ReadCommands ReadCommand
        {
            get
            {
                return ReadCommands.R6;
            }
        }

        /// <summary>
        /// Public property to get the respective private attribut.
        /// SHOULD NOT BE USED, IT IS NEEDED FOR CLONING.
        /// </summary>
        public MeterObjectArchive Archive
        {
            get
            {
                return this.archive;
            }
            set
            {
                this.archive = value;
            }
        }

        /// <summary>
        /// Constructor sets the data for the datatableto handle the data for the datagrid.
        /// </summary>
        /// <param name="meterType">Value of a respective meter type as defined in the database.</param>
        public MeterObjectLoggerOperationalValue(string meterType)
        {
            this.archive = new MeterObjectArchive();
            this.DataSet = new DataSet();
            this.DataTable = new DataTable();
            this.DataSet.Tables.Add(this.DataTable);
            this.MeterType = meterType;
        }

        #region Parse

        /// <summary>
        /// Parse method to parse a datamessage and fill the object with the obtained data.
        /// </summary>
        /// <param name="message">UtDatamessage to parse.</param>
        public override void Parse(UtDatamessage message)
        {

            // Every parse starts from an empty archive, so sections from an earlier read never mix
            // with the new one.
            this.archive = new MeterObjectArchive();

            if (this.CheckErrorInMessage(message))
            {
                // An error reply leaves the archive null, which makes ShowArchiveInDataGrid return
                // null instead of a table.
                this.BuildErrorArchive(message);
                // The flag is cleared straight away, so the grid code never sees it set after an
                // error reply; the null archive alone marks the failure.
                this.ErrorInMessage = false;
            }
            else
            {
                // No data lines leaves an empty archive with no sections, and the grid then shows
                // nothing.
                List<UtDataLine> dataLines = message.GetDataLines();
                if (dataLines.Count > 0)
                {
                    //There should be at least 1 header line
                    this.ParseHeaderMov(dataLines[0].GetDataSets());
                    // The loop starts at 0, so the first line is read both as the MOV header and
                    // as a section of its own.
                    for (int i = 0; i < dataLines.Count; i++)
                    {
                        MeterObjectArchiveSection section = new MeterObjectArchiveSection();
                        this.ParseSectionToArchive(dataLines[i], section);
                    }
                }
            }

            // If we have a cache instance in this MeterObject, we can store the parsed values in the cache.
            if (this.Cache != null)
            {
                // The cache is filled on the error path too, so an error reply also refreshes the
                // cached value.
                StoreInCache();
            }
        }

        /// <summary>
        /// Method contains the logic for parsing a given data line in to a profilearchive section.
        /// </summary>
        /// <param name="utDataLine">The datalines wich have to be parsed, this includes header and sub data rows.</param>
        /// <param name="section">The profile archive section with data gathered in this datalines.</param>
        private void ParseSectionToArchive(UtDataLine utDataLine, MeterObjectArchiveSection section)
        {
            // Each data line carries its own header, so every section gets its own timestamp and
            // status register.
            section.Header = this.ParseHeader(utDataLine);
            MeterObjectArchiveRow row = this.ParseDataLine(utDataLine);
            // A null row means a code in the line was not known; the section is still added, but
            // ParseSection skips it.
            if (row != null)
            {
                section.Rows.Add(row);
            }
            this.archive.Sections.Add(section);
        }

        /// <summary>
        /// Parsing method to parse a profile archive header.
        /// </summary>
        /// <param name="headerLine">The datalines with the data of for a profilte header.</param>
        /// <returns>A header populated with the data from the message.</returns>
        private MeterObjectArchiveHeader ParseHeader(UtDataLine headerLine)
        {
            List<UtDataSet> dataSets = headerLine.GetDataSets();
            MeterObjectArchiveHeader header = new MeterObjectArchiveHeader
            {
                TimeStamp = Convertion.ParseStringToDate(dataSets[0].Value.Substring(1, dataSets[0].Value.Length - 1)),
                StatusRegister = dataSets[1].Value,
                LogInterval = 0,
                NumberOfFields = Int32.Parse(dataSets[3].Value)
            };

            int startPosMovBlock1 = 4;
            // Each field takes two data sets, a code and a unit. For example, 3 fields give pairs
            // at indexes 4-5, 6-7 and 8-9.
            int lenMovBlock1 = Int32.Parse(dataSets[3].Value) * 2;
            for (int i = (startPosMovBlock1 + lenMovBlock1), j = startPosMovBlock1; j < i; j += 2)
            {
                MeterObjectArchiveSimpleMOV mov = new MeterObjectArchiveSimpleMOV
                {
                    Language = this.Language,
                    Code = dataSets[j].Value,
                    Unit = dataSets[j + 1].Value
                };
                // Only codes that ParseHeaderMov could create are kept, so header columns and row
                // cells stay aligned.
                if (this.DicMOV.ContainsKey(mov.Code))
                {
                    header.SimpleMOVList.Add(mov);
                }
            }
            return header;
        }

        /// <summary>
        /// Parsing method to parse a proifle archive datarow.
        /// </summary>
        /// <param name="dataLine">The datalines with the data of for a profilte data row.</param>
        /// <returns>A data row populated with the data from the message.</returns>
        private MeterObjectArchiveRow ParseDataLine(UtDataLine dataLine)
        {
            MeterObjectArchiveRow row = new MeterObjectArchiveRow();
            List<UtDataSet> startDataSets = dataLine.GetDataSets();
            int dataSetCount = startDataSets.Count;
            // The layout is the same as in ParseHeader: a header block of code/unit pairs, then
            // the values in the same order. For example, 2 fields put the values at indexes 8 and
            // 9.
            int numberOfFields = Int32.Parse(startDataSets[3].Value);
            int startPosMovBlock1 = 4;
            int lenMovBlock1 = numberOfFields * 2;
            int startPosMovBlock2 = startPosMovBlock1 + lenMovBlock1;
            int offset = 0;
            // If the line holds more values than declared fields, the code index runs into the
            // value block and those values are looked up as codes.
            for (int i = startPosMovBlock2; i < dataSetCount; i++)
            {
                MeterObjectArchiveRowCell c = new MeterObjectArchiveRowCell
                {
                    CellValue = startDataSets[i].Value
                };
                // offset moves by 2 per value, so the index always points at the code half of the
                // matching pair.
                int index = startPosMovBlock1 + offset;
                if (this.DicMOV.ContainsKey(startDataSets[index].Value))
                {
                    // A clone is used so that formatting one value never changes the shared
                    // template in DicMOV.
                    c.CellMeterObjectValue = this.DicMOV[startDataSets[index].Value].Clone();
                    this.TrySetValue(c);
                    // The cell keeps only the formatted text; the cloned object is dropped so rows
                    // hold no object references.
                    c.CellValue = c.CellMeterObjectValue.ToString();
                    c.CellMeterObjectValue = null;
                    offset += 2;
                    row.Cells.Add(c);
                }
                else
                {
                    // One unknown code throws away the whole row, so a partial row can never shift
                    // values into the wrong columns.
                    row = null;
                    break;
                }
            }
            return row;
        }

        /// <summary>
        /// The datagrid in the gui show helpfull convertion options based on the MOV, as a consequence
        /// you can set a unit or change the look thrue these options.
        /// In order to do thos you need ther build-up MeterObjectValue.
        /// WIth this method you can build up the mov based on the information in the helader as DIN43863 does allow for this metadata to be part of the datamessage.
        /// </summary>
        /// <param name="dataSets">The helper segement that contains this data.</param>
        private void ParseHeaderMov(List<UtDataSet> dataSets)
        {
            if (this.DicMOV == null)
            {
                // DicMOV is kept across parses, so codes learned from an earlier message are
                // reused and not created again.
                this.DicMOV = new Dictionary<string, MeterObjectValue>();
            }
            int startPosMovBlock1 = 4;
            int lenMovBlock1 = Int32.Parse(dataSets[3].Value) * 2;
            for (int i = (startPosMovBlock1 + lenMovBlock1), j = startPosMovBlock1; j < i; j += 2)
            {
                string movCode = dataSets[j].Value;
                if (!this.DicMOV.ContainsKey(movCode))
                {
                    // Codes the factory cannot create are left out of DicMOV, and ParseHeader and
                    // ParseDataLine then skip them.
                    MeterObjectValue movValue = MeterObjectValueFactory.Instance.CreateMeterObjectValue(movCode, this.MeterType, false, true);
                    if (movValue != null)
                    {
                        this.DicMOV[movValue.Code] = movValue;
                    }
                }
            }

        }

        /// <summary>
        /// Method to build up an archive where there is no data but instead an error.
        /// </summary>
        /// <param name="message">The passed on datamessage.</param>
        private void BuildErrorArchive(UtDatamessage message)
        {
            this.archive = null;
        }

        private bool CheckErrorInMessage(UtDatamessage message)
        {
            bool result = false;
            List<UtDataSet> sets = message.GetDataSets();
            foreach (UtDataSet set in sets)
            {
                // Every data set is checked. If several start with "ER", each one raises a read
                // error, and the last one wins.
                if (set.Value.StartsWith("ER"))
                {
                    this.State = MeterObjectValueStates.ValueIsIncorrect;
                    ErrorObject errorObject = ErrorList.Instance.GetErrorById(set.Value);
                    this.OnReadError(errorObject);
                    this.ErrorInMessage = true;
                    result = true;
                }
            }
            return result;
        }

        #endregion Parse

        #region Show data in datagrid

        /// <summary>
        /// The method to show the built up datatable in the datagrid.
        /// First the necenary info for the datatable is build, then it is parsed.
        /// </summary>
        /// <returns>The DataView for the datagrid containing the data from the datatable.</returns>
        public override DataView ShowArchiveInDataGrid()
        {
            // The table is cleared first, so a null result never leaves old rows on screen.
            this.DataTable.Rows.Clear();
            this.DataTable.Columns.Clear();
            DataView result = null;

            if (this.archive == null)
            {
                return result;
            }

            if (this.archive.Sections.Count <= 0)
            {
                return result;
            }
            // With the flag cleared in Parse, this branch only runs if the flag is set some other
            // way; in that case it is reset and no table is returned.
            if (this.ErrorInMessage)
            {
                this.ErrorInMessage = false;
            }
            else
            {
                this.BuildArchiveDataSet();
                result = this.DataSet.Tables[0].DefaultView;
            }
            return result;
        }

        /// <summary>
        /// This method is in fact a helper method to start the process of building up the datatable.
        /// RFirst the structur of the datatable is created and then all section are parsed sequentially.
        /// </summary>
        private void BuildArchiveDataSet()
        {
            this.PrepareDataSetColumns();
            foreach (MeterObjectArchiveSection section in this.archive.Sections)
            {
                this.ParseSection(section);
            }
        }
        
        /// <summary>
        /// The first method used ot build up the datatable. The header is build up first.
        /// </summary>
        private void PrepareDataSetColumns()
        {
            // The columns come only from the first section's header; later sections are assumed to
            // have the same field layout.
            if (this.archive.Sections[0].Header == null)
            {
                return;
            }
            MeterObjectArchiveHeader header = this.archive.Sections[0].Header;
            this.DataTable.Columns.Add("TimeStamp", typeof(string));
            for (int i = 0; i < header.SimpleMOVList.Count; i++)
            {
                string columnName = header.SimpleMOVList[i].Name;
                if (!String.IsNullOrEmpty(header.SimpleMOVList[i].Unit))
                {
                    columnName += " (" + header.SimpleMOVList[i].Unit + ")";
                }
                // A duplicate name is padded with i+1 spaces, so the same unit shown twice still
                // gets unique column names.
                foreach (DataColumn column in this.DataTable.Columns)
                {
                    if (column.ColumnName == columnName.Replace('.', '·'))
                    {
                        for (int j = 0; j <= i; j++)
                        {
                            columnName += " ";
                        }
                    }
                }
                DataColumn dataColumn = new DataColumn();
                if (String.IsNullOrEmpty(columnName))
                {
                    // An empty name falls back to the field index, because a DataTable column
                    // needs a non-empty name.
                    columnName = i.ToString();
                }
                // Dots are replaced by a middle dot because DataView and binding treat '.' in a
                // column name as a path separator.
                columnName = columnName.Replace('.', '·');
                dataColumn.ColumnName = columnName;
                this.DataTable.Columns.Add(dataColumn);
            }
            this.DataTable.Columns.Add("VDEW", typeof(string));
        }

        /// <summary>
        /// The parse method wich parse and adds a new archive section to the datamodel.
        /// </summary>
        /// <param name="section">The section that needs to be parsed in to the datamodel.</param>
        private void ParseSection(MeterObjectArchiveSection section)
        {
            // Sections whose row was dropped for an unknown code add no grid line.
            if (section.Rows.Count <= 0 || section.Rows[0] == null)
            {
                return;
            }
            MeterObjectArchiveHeader header = section.Header;
            MeterObjectArchiveRow row = section.Rows[0];
            DataRow dataRow = this.DataTable.NewRow();
            // Column 0 is the timestamp, the cells fill 1..n in header order, and the status
            // register goes into the named VDEW column.
            dataRow[0] = header.TimeStamp.ToString("G", LocalizationManager.Instance.SystemCulture);
            int i = 1;
            foreach (MeterObjectArchiveRowCell cell in row.Cells)
            {
                dataRow[i] = cell.CellValue;
                ++i;
            }
            dataRow["VDEW"] = header.StatusRegister;
            this.DataTable.Rows.Add(dataRow);
        }

        #endregion
    }

    /// <summary>
    /// This class is the object representation of a meter password object. 
    /// Implements the <see cref="MeterObjectStringValue">MeterObjectStringValue</see>.
    /// </summary>
    public class MeterObjectPasswordValue : MeterObjectStringValue
    {
        public MeterObjectPasswordValue() : base()
        {
        }

        public MeterObjectPasswordValue(UtDatamessage message) : base(message)
        {
        }

        public MeterObjectPasswordValue(string value) : base(value)
        {
        }

        #region ToString

        /// <summary>
        /// Returns passwordvalue as a string representation including or excluding the passwordcodes.
        /// </summary>
        /// <param name="param"><see cref="ToStringParam"/></param>
        /// <returns>passwordvalue as a string.</returns>
        public override string ToString(ToStringParam param)
        {
            string result = "";
            switch (param)
            {
                case ToStringParam.SeparatedValue:
                    // SeparatedValue returns the password as clear text.
                    result = this.value.ToString();
                    break;
                case ToStringParam.ConvertedValue:
                    result = base.ToString(ToStringParam.ConvertedValue);
                    break;
                case ToStringParam.FormattedValue:
                    // The formatted view shows one dot per character, so only the password length
                    // is visible.
                    result = new string('●', this.value.Length);
                    break;
                default:
                    throw new ArgumentException("Format parameter not supported by the business layer");
            }
            return result;
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Create shallow copy of a <see cref="MeterObjectPasswordValue">MeterObjectPasswordValue</see> object.
        /// </summary>
        /// <returns>Copy of the <see cref="MeterObjectPasswordValue">MeterObjectPasswordValue</see> object.</returns>
        public override Object Clone()
        {
            MeterObjectPasswordValue result = new MeterObjectPasswordValue();
            this.SetClone(result);
            return result;
        }

        #endregion
    }

    /// <summary>
    /// This class is the object representation of a meter scheduler object. 
    /// Implements the <see cref="MeterObjectValue">MeterObjectValue</see>.
    /// </summary>
    public class MeterObjectSchedulerValue : MeterObjectValue
    {
        private string Message { get; set; }
        private string MessageByUser { get; set; }

        /// <summary>
        /// The ReadCommand property defines en automatically handles the type for wich the MeterObjectValue class is.
        /// This class is a scheduler/clock value witch means it is a string type of object.
        /// Therefore the automatically sent command on this object Get command will be SML_Inttype1_Req or SML_Inttype1_Res.
        /// </summary>
        protected override ReadCommands ReadCommand
        {
            get
            {
                return ReadCommands.R5;
            }
        }

        /// <summary>
        /// The four parts are set together by SetValue and by message parsing; they are never set
        /// one at a time.
        /// </summary>
        public MeterObjectSchedulerProperty N0 { get; set; }
        public MeterObjectSchedulerProperty N1 { get; set; }
        public MeterObjectSchedulerProperty N2 { get; set; }
        public MeterObjectSchedulerProperty N3 { get; set; }

        public MeterObjectSchedulerValue()
        {
            N0 = new MeterObjectSchedulerProperty();
            N1 = new MeterObjectSchedulerProperty();
            N2 = new MeterObjectSchedulerProperty();
            N3 = new MeterObjectSchedulerProperty();
            State = MeterObjectValueStates.ValueUnknown;
        }

        #region Parse

        /// <summary>
        /// This method is the implementation for MeterObjectValue.Parse(UtDatamessage message).
        /// It parses the passed parameter and sets the containing value to the Value attribute.
        /// </summary>
        /// <param name="message">Datamessage</param>
        public override void Parse(UtDatamessage message)
        {
            // Exactly one data set is expected; anything else throws before the cache is touched.
            if (message.GetDataSets().Count == 1)
            {
                // On an error reply Code and Message are kept as they were, but the cache is still
                // written below.
                if (CheckErrorInMessage(message) == false)
                {
                    this.Code = message.GetDataSets()[0].AddressId;
                    Message = message.GetDataSets()[0].Value;
                    ParseMessageToMeterObjectSchedulerProperty(this.Message);
                }
            }
            else
            {
                throw new Exception("Error in message structure while retrieving Scheduler object.");
            }

            // If we have a cache instance in this MeterObject, we can store the parsed values in the cache.
            if (this.Cache != null)
            {
                StoreInCache();
            }
        }

        private void ParseMessageToMeterObjectSchedulerProperty(string message)
        {
            //Check if pattern size fits a MeterObjectScheduler
            if (message.Length == 23)
            {
                string[] parts = message.Split('.');
                this.N0.Value = Int32.Parse(parts[0]);
                this.N1.Value = Int32.Parse(parts[1]);
                this.N2.Value = Int32.Parse(parts[2]);
                this.N3.Value = Int32.Parse(parts[3]);
            }
            else
            {
                throw new Exception("Unexpected format for Scheduler in message.");
            }
        }

        /// <summary>
        /// The method checks if theer is an error i nthe message and what to do if there is an error.
        /// </summary>
        /// <param name="message">The passed on datamessage.</param>
        /// <returns>True if there is an error and false if there is not.</returns>
        private bool CheckErrorInMessage(UtDatamessage message)
        {
            bool result = false;
            List<UtDataSet> sets = message.GetDataSets();
            foreach (UtDataSet set in sets)
            {
                if (set.Value.StartsWith("ER"))
                {
                    // Every data set starting with "ER" is reported; ErrorMessage ends up with the
                    // last description.
                    this.State = MeterObjectValueStates.ValueIsIncorrect;
                    ErrorObject errorObject = ErrorList.Instance.GetErrorById(set.Value);
                    ErrorMessage = errorObject.Description;
                    this.OnReadError(errorObject);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// This method is the implementation for MeterObjectValue.Parse(List UtDatamessage message).
        /// It parses the passed parameter and sets the containing value to the Value attribute.
        /// </summary>
        /// <param name="list">Datamessages</param>
        public void Parse(List<UtDatamessage> list)
        {
            // Each message overwrites the previous result, so only the last message's value
            // remains.
            foreach (UtDatamessage message in list)
            {
                this.Parse(message);
            }
        }

        #endregion Parse

        #region ToString

        /// <summary>
        /// Method that returns SchedulerValue as a presentation ready string given the required formatparameter.
        /// </summary>
        /// <param name="param">The requested formatting parameter.</param>
        /// <returns>String for given format parameter.</returns>
        public override string ToString(ToStringParam param)
        {
            string result;
            switch (param)
            {
                case ToStringParam.SeparatedValue:
                    result = this.Message;
                    break;
                case ToStringParam.ConvertedValue:
                    result = base.ToString(ToStringParam.ConvertedValue);
                    break;
                case ToStringParam.FormattedValue:
                    result = this.Message;
                    break;
                default:
                    throw new ArgumentException("Format parameter not supported by the business layer");
            }
            return result;
        }

        #endregion

        #region Property

        /// <summary>
        /// Sets the value the property represents.
        /// This method does conversion as needed by the UT hardware / commands.
        /// Client application is completely disguarded from code unclarties.
        /// </summary>
        /// <param name="value">Value to be set.</param>
        public override void SetValue(string value)
        {
            // The result is ignored here. Input that is not four integers leaves the value and
            // state unchanged without any signal.
            this.DoSetValue(value);
        }

        /// <summary>
        /// Sets the MeterObjectSchedulerValue based on the string representation of the scheduler values.
        /// </summary>
        /// <param name="value">Value to be set. 4 values can be passed using a , seperator.</param>
        /// <returns>True if value is set otherwize false</returns>
        public bool SetSchedulerValue(string value)
        {
            return this.DoSetValue(value);
        }

        /// <summary>
        /// Sets the MeterObjectSchedulerValue based on the passed string vaue.
        /// </summary>
        /// <param name="value">Value to be set. 4 values can be passed using a , seperator.</param>
        /// <returns>True if value is set otherwize false</returns>
        private bool DoSetValue(string value)
        {
            int[] array = new int[4];
            // User input uses commas as separators, while the meter message uses dots. For
            // example, "1,2,3,4" becomes "00001.00002.00003.00004".
            string[] splitArray = value.Split(',');
            bool result = (splitArray.Length == 4);
            if (result)
            {
                // The loop stops at the first part that does not parse, and no part is applied
                // unless all four parse.
                for (int i = 0; i < 4 && result; i++)
                {
                    result = Int32.TryParse(splitArray[i], out array[i]);
                }
            }
            if (result)
            {
                this.SetValue(array[0], array[1], array[2], array[3]);
            }
            return result;
        }

        /// <summary>
        /// Sets the MeterObjectScheduler value based on 4 passed integers.
        /// </summary>
        /// <param name="n0">Scheduler property N0.</param>
        /// <param name="n1">Scheduler property N1.</param>
        /// <param name="n2">Scheduler property N2.</param>
        /// <param name="n3">Scheduler property N3.</param>
        public void SetValue(int n0, int n1, int n2, int n3)
        {
            this.N0.Value = n0;
            this.N1.Value = n1;
            this.N2.Value = n2;
            this.N3.Value = n3;
            // This is the same 5-digit dotted format as the message, so Validate can compare the
            // strings directly after a read-back.
            this.Message = String.Format("{0:00000}.{1:00000}.{2:00000}.{3:00000}", n0, n1, n2, n3);
            // The state only changes when the new text differs from the last snapshot taken for
            // validation.
            if (Message != MessageByUser)
            {
                State = MeterObjectValueStates.ValueSetByUser;
            }
        }

        #endregion Property

        #region Validate

        /// <summary>
        /// The value as set by the user is used to compare the value to in the validation.
        /// </summary>
        protected override void SetValidationValues()
        {
            // This snapshot is taken before writing; a later read then overwrites Message, and
            // Validate compares the two.
            this.MessageByUser = this.Message;
        }

        /// <summary>
        /// The method in wich the validation takes place.
        /// </summary>
        protected override void Validate()
        {
            if (this.Message == this.MessageByUser)
            {
                this.State = MeterObjectValueStates.ValueIsCorrect;
                OnValueWritten(true);
            }
            else
            {
                this.State = MeterObjectValueStates.ValueWriteFailed;
                OnValueWritten(false);
            }
        }

        #endregion

        /// <summary>
        /// There is no need to parse MeterboiectScheduler value in the gui.
        /// </summary>
        public override void ParseFormat()
        {
            
        }
    }

    /// <summary>
    /// This class is the object representation of a meter string object. 
    /// Implements the <see cref="MeterObjectValue">MeterObjectValue</see>.
    /// </summary>
    public class MeterObjectStringValue : MeterObjectValue
    {
        protected string value;

        #region Constructors

        public MeterObjectStringValue()
        {
            this.value = String.Empty;
            State = MeterObjectValueStates.ValueUnknown;
        }

        public MeterObjectStringValue(string value)
        {
            this.value = value;
            State = MeterObjectValueStates.ValueUnknown;
        }

        public MeterObjectStringValue(UtDatamessage message)
        {
            // The Parse method is declared in the MeterObjectValue base class of this MeterObject,
            // yet we can call the Parse method at this point, the runtime will determine which MeterObject is calling the parse method,
            // and in this case, calls the Parse method in this class.
            this.Parse(message);
            // The state is set after parsing, so any error state set while parsing is overwritten
            // with Unknown.
            State = MeterObjectValueStates.ValueUnknown;
        }

        #endregion

        #region Property

        /// <summary>
        /// Sets the value of the MeterObjectStringValue to the given string value.
        /// </summary>
        /// <param name="value">The string data.</param>
        public override void SetValue(string value)
        {
            // Try to translate the given value since there could be a list with enumerations.
            this.value = MeterObjectEnumerations.TranslateToKey(Code, value, Enumeration);
            //if the translated value equals the orrigional value we need to check a multi language enumeration
            if(this.value == value)
            {
                if (EnumerationsPerLanguage != null)
                {
                    foreach (KeyValuePair<string, Dictionary<string, string>> dicMeterObjectEnum in EnumerationsPerLanguage)
                    {
                        foreach (KeyValuePair<string, string> description in dicMeterObjectEnum.Value)
                        {
                            // All languages are searched and the last match wins, so a description
                            // that is the same in two lists keeps the last key.
                            if (value.ToString().Equals(description.Value))
                            {
                                this.value = description.Key;
                            }
                        }
                    }
                }
            }

            State = MeterObjectValueStates.ValueSetByUser;
        }

        #endregion

        #region Parse

        public void Parse(UtDataSet dataSet)
        {
            if (this.ValidateDataSet(dataSet))
            {
                // Try to translate the value we are given.
                // The translation will have no effect if the translation could not take place.
                this.value = MeterObjectEnumerations.TranslateToKey(Code, dataSet.Value, Enumeration);

                // Assign a unit only if we have one (the /UT/EXT/ELG file provides means to assign fixed units to a Meter Object).
                if (dataSet.Unit != String.Empty)
                {
                    this.Unit = dataSet.Unit;
                }

                this.UnitRead = dataSet.Unit;
            }

            // If we have a cache instance in this MeterObject, we can store the parsed values in the cache.
            if (this.Cache != null)
            {
                this.StoreInCache();
            }
        }

        /// <summary>
        /// The datamessage is parsed within the MeterObjectValue.
        /// The message is used to build up a dataset which in its turn is used to set the different attributes.
        /// </summary>
        /// <param name="message">Datamessage to be parsed.</param>
        public override void Parse(UtDatamessage message)
        {
            if (message.DataSetCount != 1)
            {
                throw new Exception("MeterObjectStringValue can only handle Datamessages with exactly one dataset");
            }
            this.Parse(message.GetDataSets()[0]);
        }

        #endregion

        #region Validate

        /// <summary>
        /// The value as set by the user is used to compare the value to in the validation.
        /// </summary>
        protected override void SetValidationValues()
        {
            this.valueSetByUser = this.value;
        }

        private string valueSetByUser;

        /// <summary>
        /// The method in wich the validation takes place.
        /// </summary>
        protected override void Validate()
        {
            // A value already marked incorrect by a read error always reports a failed write,
            // without comparing.
            if (this.State != MeterObjectValueStates.ValueIsIncorrect)
            {
                if (this.valueSetByUser == this.value)
                {
                    this.State = MeterObjectValueStates.ValueIsCorrect;
                    OnValueWritten(true);
                }
                else
                {
                    this.State = MeterObjectValueStates.ValueWriteFailed;
                    OnValueWritten(false);
                }
            }
            else
            {
                OnValueWritten(false);
            }
        }
        #endregion

        #region ToString

        /// <summary>
        /// Method that returns a value as a presentation ready string
        /// given the required formatparameter.
        /// </summary>
        /// <param name="param">The requested formatting parameter.</param>
        /// <returns>String for given format parameter.</returns>
        public override string ToString(ToStringParam param)
        {
            string result = "";
            switch (param)
            {
                case ToStringParam.SeparatedValue:
                    result = this.value.ToString();
                    break;
                case ToStringParam.ConvertedValue:
                    result = base.ToString(ToStringParam.ConvertedValue);
                    break;
                case ToStringParam.FormattedValue:
                    // An incorrect value shows as empty text, so an error never shows as stale
                    // data.
                    if (this.State == MeterObjectValueStates.ValueIsIncorrect)
                    {
                        result = "";
                    }
                    else
                        if (Enumeration != null)
                    {
                        // In this case we check for the value of the corresponding dictionary with the key. 
                        if (!Enumeration.TryGetValue(this.value.ToString(), out result))
                            result = this.ToString(ToStringParam.SeparatedValue);
                    }
                    else
                    {
                        result = this.ToString(ToStringParam.SeparatedValue);
                    }
                    break;
                default:
                    throw new ArgumentException("Format parameter not supported by the business layer");
            }
            return result;
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a clone of the current MeterObjectStringValue.
        /// </summary>
        /// <returns>A clone of the current object.</returns>
        public override Object Clone()
        {
            MeterObjectStringValue result = new MeterObjectStringValue();
            this.SetClone(result);
            return result;
        }

        #endregion

        public override void ParseFormat()
        {
            MeterObjectFormatParser.Parse(this);
        }
    }
}
