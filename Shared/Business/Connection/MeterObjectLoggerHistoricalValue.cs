using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Data;
using Shared.MeterDatabase.Collections;
using Shared.Connection;
using Shared.Infra;
using Shared.Business.Archives;

namespace Shared.Business.Connection
{
    /// <summary>
    /// Reads logger archives in which non-data lines start sections and data lines start with "(".
    /// It builds a display table with one column per known header item plus a VDEW status column.
    /// </summary>
    public class MeterObjectLoggerHistoricalValue : MeterObjectArchiveValue
    {
        /// <summary>
        /// When a row holds the date cell, this time cell takes its date part from that cell.
        /// </summary>
        private const string TimeCode = "0.9.1";
        private const string DateCode = "0.9.2";

        #region constructor
        public MeterObjectLoggerHistoricalValue(string meterType) : base()
        {
            archive = new MeterObjectArchive();
            DataSet = new DataSet();
            DataTable = new DataTable();
            DataSet.Tables.Add(DataTable);
            MeterType = meterType;
        }
        #endregion

        #region overriden methods
        protected override UTEnums.ReadCommands ReadCommand
        {
            get
            {
                return UTEnums.ReadCommands.R6;
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets the parsed values
        /// </summary>
        public MeterObjectArchive Archive
        {
            get
            {
                return archive;
            }
        }
        #endregion

        #region Parse

        /// <summary>
        /// Parses the given datamessage.
        /// </summary>
        /// <param name="message">The datamessage to parse.</param>
        public override void Parse(UtDatamessage message)
        {
            MeterObjectArchiveSection currentSection = null;
            // Each message starts a fresh archive; the list overload collects the sections of all messages.
            archive = new MeterObjectArchive();
            if (!CheckErrorInMessage(message))
            {
                ErrorInMessage = false;

                foreach (UtDataLine dataLine in message.GetDataLines())
                {
                    if (IsHeader(dataLine)) //isHeader
                    {
                        MeterObjectArchiveSection newSection = new MeterObjectArchiveSection();
                        newSection.Header = ParseHeader(dataLine);
                        // Code takes the address id of the latest header.
                        Code = dataLine.GetDataSets()[0].AddressId;
                        archive.Sections.Add(newSection);
                        currentSection = newSection;
                    }
                    else if (currentSection != null)
                    {
                        MeterObjectArchiveRow archiveRow = ParseDataLine(dataLine);
                        currentSection.Rows.Add(archiveRow);
                    }
                }
            }
            else
            {
                // An error reply leaves the archive null. ShowArchiveInDataGrid and ToString need
                // to allow for that.
                BuildErrorArchive(message);
                ErrorInMessage = true;
            }

            if (Cache != null)
            {
                StoreInCache();
            }
        }

        /// <summary>
        /// If there is an error message somewhere inside the Archive, the archive is discarded.
        /// </summary>
        /// <param name="message"></param>
        // This can't have static modifier because it uses locally defined archive
        private void BuildErrorArchive(UtDatamessage message)
        {
            archive = null;
        }

        /// <summary>
        /// Gets a error message data set from a message.
        /// </summary>
        /// <param name="message"></param>
        /// <returns>The data set containing the error.</returns>
        private UtDataSet GetErrorMessage(UtDataItem message)
        {
            UtDataSet ErrorTip = null;
            foreach (UtDataSet dataSet in message.GetDataSets())
            {
                if (dataSet.Value.StartsWith("ER"))
                {
                    ErrorTip = dataSet;
                }
            }
            return ErrorTip;
        }

        /// <summary>
        /// Parses each message of the list.
        /// </summary>
        /// <param name="list"></param>
        public void Parse(List<UtDatamessage> list)
        {
            MeterObjectArchive combined = new MeterObjectArchive();
            foreach (UtDatamessage message in list)
            {
                Parse(message);
                if (archive == null)
                {
                    return;
                }
                foreach (MeterObjectArchiveSection section in archive.Sections)
                {
                    combined.Sections.Add(section);
                }
            }
            archive = combined;
            if (Cache != null)
            {
                StoreInCache();
            }
        }

        /// <summary>
        /// Validates the message.
        /// </summary>
        /// <param name="message"></param>
        /// <returns>True if there is an error message inside, false if there is no error.</returns>
        private bool CheckErrorInMessage(UtDataItem message)
        {
            bool returnResult = false;
            foreach (UtDataSet dataSet in message.GetDataSets())
            {
                // Only the first error changes state and raises OnReadError. Later ones are
                // ignored until the state changes again.
                if (dataSet.Value.StartsWith("ER"))
                {
                    returnResult = true;
                    if (State != UTEnums.MeterObjectValueStates.Error)
                    {
                        State = UTEnums.MeterObjectValueStates.Error;
                        ErrorObject e = ErrorList.Instance.GetErrorById(dataSet.Value);
                        OnReadError(e);
                    }
                }
            }
            return returnResult;
        }

        /// <summary>
        /// Used to know if a data line on the message is a header or a simple row.
        /// </summary>
        /// <param name="dataLine"></param>
        /// <returns></returns>
        private static bool IsHeader(UtDataLine dataLine)
        {
            // Any line that does not start with "(" counts as a header.
            return (!(dataLine.ToString().StartsWith("(")));
        }

        /// <summary>
        /// Parses the line of information if it is a header and places all the Time an Date,
        /// that belong to the header, in the proper place.
        /// </summary>
        /// <param name="headerLine">The line that ought to be parsed.</param>
        /// <returns></returns>
        private MeterObjectArchiveHeader ParseHeader(UtDataItem headerLine)
        {
            MeterObjectArchiveHeader tempHeader = new MeterObjectArchiveHeader();
            List<UtDataSet> DataSets = headerLine.GetDataSets();
            // Index 1 holds the status register and index 3 the field count. From index 4 the sets
            // come in pairs of code and unit, so an odd count makes i + 1 go out of range.
            tempHeader.StatusRegister = DataSets[1].Value;
            tempHeader.LogInterval = 0;
            tempHeader.NumberOfFields = int.Parse(DataSets[3].Value);
            //We just want to cache the header the first time we parse it.

            ParseHeaderMov(DataSets);

            for (int i = 4; i < DataSets.Count; i += 2)
            {
                MeterObjectArchiveSimpleMOV valuemovs = new MeterObjectArchiveSimpleMOV();
                valuemovs.Language = Language;
                valuemovs.Code = DataSets[i].Value;
                valuemovs.Unit = DataSets[i + 1].Value;
                // Only codes that the factory could create get a column, which keeps the header in
                // line with the filtered data cells.
                if (DicMOV.ContainsKey(valuemovs.Code))
                {
                    tempHeader.SimpleMOVList.Add(valuemovs);
                }
            }

            return tempHeader;
        }

        private void ParseHeaderMov(IReadOnlyList<UtDataSet> dataSets)
        {
            // As the header is in all the sections we want to cache it only the first time we read it.
            if (DicMOV != null)
            {
                return;
            }
            TempHeaderMOV = new StringCollection();
            DicMOV = new Dictionary<string, MeterObjectValue>();
            for (int i = 4; i < dataSets.Count; i += 2)
            {
                string OMsCode = dataSets[i].Value;
                TempHeaderMOV.Add(OMsCode);
                MeterObjectValue ntemp = MeterObjectValueFactory.Instance.CreateMeterObjectValue(OMsCode, MeterType, false, true);
                if (ntemp != null)
                {
                    DicMOV[ntemp.Code] = ntemp;
                }
            }
        }

        /// <summary>
        /// Parses the line of information if it is a row and places all the data
        /// on a MeterObjectArchiveRow.
        /// </summary>
        /// <param name="dataLine">The information line that ought to be parsed.</param>
        /// <returns></returns>
        private MeterObjectArchiveRow ParseDataLine(UtDataLine dataLine)
        {
            MeterObjectArchiveRow tempDataLine = new MeterObjectArchiveRow();
            List<UtDataSet> DataSets = dataLine.GetDataSets();
            for (int i = 0; i < DataSets.Count; i++)
            {
                MeterObjectArchiveRowCell ntemp = new MeterObjectArchiveRowCell();
                ntemp.CellValue = DataSets[i].Value;
                // The cell position maps to the first header's code at that position. A line with
                // more sets than header codes throws here.
                if (DicMOV.ContainsKey(TempHeaderMOV[i]))
                {
                    string mOV = DicMOV[TempHeaderMOV[i]].Code;
                    ntemp.CellMeterObjectValue = MeterObjectValueFactory.Instance.CreateMeterObjectValue(mOV, MeterType, false, true);
                    TrySetValue(ntemp);
                    tempDataLine.Cells.Add(ntemp);
                    // The time is only combined when the time cell comes before the date cell in
                    // the row, because only cells added so far are searched.
                    if (mOV == DateCode)
                    {
                        MeterObjectDateValue cellDate = ntemp.CellMeterObjectValue as MeterObjectDateValue;
                        foreach (MeterObjectArchiveRowCell cell in tempDataLine.Cells)
                        {
                            MeterObjectTimeValue cellTime = cell.CellMeterObjectValue as MeterObjectTimeValue;
                            if (cellTime?.Code == TimeCode && cellDate != null)
                            {
                                cellTime.SetValue(cellDate.ValueInMeter.Year, cellDate.ValueInMeter.Month, cellDate.ValueInMeter.Day,
                                    cellTime.ValueInMeter.Hour, cellTime.ValueInMeter.Minute, cellTime.ValueInMeter.Second);
                            }
                        }
                    }
                }
            }
            return tempDataLine;
        }
        #endregion

        #region DataGrid

        /// <summary>
        /// Represents the Archiv in a DataGrid.
        /// </summary>
        /// <returns></returns>
        public override DataView ShowArchiveInDataGrid()
        {
            // The table is rebuilt from scratch on each call, and the call returns null when the
            // archive is missing or empty.
            DataTable.Rows.Clear();
            DataTable.Columns.Clear();
            DataView resultView = null;
            if (archive != null && archive.Sections.Count > 0)
            {
                // An error that is still flagged is cleared once and shows no data. The next call
                // will build the table.
                if (ErrorInMessage)
                {
                    ErrorInMessage = false;
                }
                else
                {
                    BuildArchiveDataSet();
                    resultView = DataSet.Tables[0].DefaultView;
                }
            }
            return resultView;
        }

        /// <summary>
        /// Used to create the dataset depending on the archive
        /// Layout: MoItem1 UnitsMoItem1, MoItem2 UnitsMoItem2, ...
        /// </summary>
        private void BuildArchiveDataSet()
        {
            PrepareDataSetColumns();
            //For each section we will create their rows
            foreach (MeterObjectArchiveSection section in archive.Sections)
            {
                ParseSection(section);
            }
        }

        /// <summary>
        /// Used to create the Header
        /// based on information from the archive.
        /// </summary>
        private void PrepareDataSetColumns()
        {
            // If PrepareDataSetColumns is called Sections must not be null
            if (archive.Sections[0].Header == null)
            {
                return; // We continue showing an empty dataset
            }
            MeterObjectArchiveHeader masterHeader = archive.Sections[0].Header;
            for (int i = 0; i < masterHeader.SimpleMOVList.Count; i++)
            {
                string columnName = masterHeader.SimpleMOVList[i].Name;
                if (!String.IsNullOrEmpty(masterHeader.SimpleMOVList[i].Unit))
                {
                    columnName += " (" + masterHeader.SimpleMOVList[i].Unit + ")";
                }

                foreach (DataColumn existingColumn in DataTable.Columns)
                {
                    if (existingColumn.ColumnName == columnName.Replace('.', '·'))
                    {
                        // Duplicate names get i + 1 trailing spaces so they stay unique. Only
                        // names already added are checked.
                        for (int j = 0; j <= i; j++)
                        {
                            columnName += " ";
                        }
                    }
                }

                DataColumn column = new DataColumn();
                if (String.IsNullOrEmpty(columnName))
                {
                    columnName = i.ToString();
                }
                // Dots are replaced with a middle dot, because DataTable column names containing
                // "." clash with expression and binding syntax.
                columnName = columnName.Replace('.', '·');
                column.ColumnName = columnName;

                DataTable.Columns.Add(column);
            }
            // The last column holds the section's status register, under the VDEW heading.
            DataTable.Columns.Add("VDEW", typeof(string));
        }

        /// <summary>
        /// Used to create the rows of a single Archiv'e section if there are any 
        /// rows inside. If the section as no rows we skip this also.
        /// </summary>
        /// <param name="section">The section to be parsed into rows.</param>
        private void ParseSection(MeterObjectArchiveSection section)
        {
            if (section.Rows.Count > 0)
            {
                MeterObjectArchiveHeader tempHeader = section.Header;

                foreach (MeterObjectArchiveRow dataLine in section.Rows)
                {
                    DataRow row = DataTable.NewRow();
                    // Cells and header items are paired by position. A row with fewer cells than
                    // header items throws.
                    int currentcell = 0;
                    //Go through all the simple MOVs
                    for (int i = 0; i < tempHeader.SimpleMOVList.Count; i++)
                    {
                        //cell is a MOV
                        if (dataLine.Cells[currentcell].CellMeterObjectValue != null)
                        {
                            // Each value is formatted by its own value type's TextLine form.
                            row[i] = ((MeterObjectValue)dataLine.Cells[currentcell].CellMeterObjectValue).ToString(UTEnums.ToStringParam.TextLine);
                        }
                        //cell is a dataset
                        else
                        {
                            row[i] = dataLine.Cells[currentcell].CellValue;
                            row[i] = dataLine.Cells[currentcell].CellValue;
                        }
                        currentcell++;
                    }
                    int arrayCountPosition = tempHeader.SimpleMOVList.Count;
                    if (tempHeader.StatusRegister != null)
                    {
                        // Every row in a section shows the same status register, taken from its
                        // header.
                        row[arrayCountPosition] = tempHeader.StatusRegister;
                    }
                    else
                    {
                        row[arrayCountPosition] = string.Empty;
                    }
                    DataTable.Rows.Add(row);
                }
            }
        }
        #endregion
    }
}
