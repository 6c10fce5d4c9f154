/*
 * Reads a metrological logger archive in which each data line is a self-contained record holding a
 * timestamp, status register, field count, code/unit pairs and the values. Parse turns each line
 * into its own section with one row, after first registering that line's codes in the shared
 * DicMOV lookup, which keeps growing across lines and messages. The list overload gathers the
 * sections of all messages and skips any message with an error. ShowArchiveInDataGrid rebuilds the
 * shared table with timestamp, name and old/new value columns, plus trailing columns whose number
 * DetectFixedValue derives from the first line of the last parsed message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Shared.Business.Archives;
using Shared.Connection;
using Shared.Infra;
using static Shared.Infra.UTEnums;
using Shared.MeterDatabase.Collections;

namespace Shared.Business.Connection
{
    public class MeterObjectLoggerMetrologicalValue : MeterObjectArchiveValue
    {
        /// <summary>
        /// Number of trailing header codes shown as extra grid columns; Parse sets it from the
        /// first line of each message, so the last message parsed decides the value.
        /// </summary>
        private int detectFixedValues;

        protected override ReadCommands ReadCommand
        {
            get { return ReadCommands.R6; }
        }

        public MeterObjectArchive Archive
        {
            get { return archive; }
            set { archive = value; }
        }

        public MeterObjectLoggerMetrologicalValue(string meterType)
        {
            archive = new MeterObjectArchive();
            DataSet = new DataSet();
            DataTable = new DataTable();
            DataSet.Tables.Add(DataTable);
            MeterType = meterType;
        }

        public override void Parse(UtDatamessage message)
        {
            archive = new MeterObjectArchive();
            if (!CheckErrorInMessage(message))
            {
                var dataLines = message.GetDataLines();

                if (dataLines.Count > 0)
                {
                    // Only the first line is examined; all lines of the message are assumed to
                    // share its code layout.
                    detectFixedValues = DetectFixedValue(dataLines[0]);

                    for (var i = 0; i < dataLines.Count; i++) //All records!
                    {
                        var section = new MeterObjectArchiveSection();
                        // Each data line becomes a separate section; ParseSectionToArchive adds
                        // the section to the archive.
                        ParseSectionToArchive(dataLines[i], section);
                    }
                }
            }
            else
            {
                BuildErrorArchive(message);
            }

            if (Cache != null)
            {
                StoreInCache();
            }
        }

        private void ParseSectionToArchive(UtDataLine utDataLine, MeterObjectArchiveSection section)
        {
            ParseHeaderMov(utDataLine.GetDataSets());
            section.Header = ParseHeader(utDataLine);
            var row = ParseDataLine(utDataLine);
            // A line containing an unknown code yields a null row; its section is still added, but
            // ParseSection skips it.
            if (row != null)
            {
                section.Rows.Add(row);
            }
            archive.Sections.Add(section);
        }

        private void BuildErrorArchive(UtDatamessage message)
        {
            // A null archive is what Parse(List) checks in order to leave a failed message out.
            archive = null;
        }


        private UtDataSet GetErrorMessage(UtDatamessage message)
        {
            UtDataSet result = null;
            foreach (var dataSet in message.GetDataSets())
            {
                if (dataSet.Value.StartsWith("ER"))
                {
                    result = dataSet;
                }
            }
            return result;
        }

        public void Parse(List<UtDatamessage> list)
        {
            var combined = new MeterObjectArchive();
            for (var i = 0; i < list.Count; i++)
            {
                Parse(list[i]);
                // Failed messages are skipped, and the messages after them are still collected.
                if (archive != null)
                {
                    foreach (var section in archive.Sections)
                    {
                        combined.Sections.Add(section);
                    }
                }
            }
            archive = combined;
            if (Cache != null)
            {
                StoreInCache();
            }
        }

        private bool CheckErrorInMessage(UtDatamessage message)
        {
            bool result = false;
            foreach (var dataSets in message.GetDataSets())
            {
                if (dataSets.Value.StartsWith("ER"))
                {
                    State = MeterObjectValueStates.VALIDATION_ERROR;
                    var errorMessage = ErrorList.Instance.GetErrorById(dataSets.Value);
                    OnReadError(errorMessage);
                    // ErrorInMessage makes the next ShowArchiveInDataGrid call return null once; a
                    // later successful Parse does not reset it.
                    ErrorInMessage = true;
                    result = true;
                }
            }
            return result;
        }

        private MeterObjectArchiveHeader ParseHeader(UtDataLine headerLine)
        {
            var header = new MeterObjectArchiveHeader();
            var dataSets = headerLine.GetDataSets();
            // The first character of dataSets[0] is skipped and the rest is parsed as the date;
            // [1] is the status register and [3] the field count N, with N code/unit pairs at
            // indexes 4 to 3+2N.
            header.TimeStamp = Convertion.ParseStringToDate(dataSets[0].Value.Substring(1, dataSets[0].Value.Length - 1));
            header.StatusRegister = dataSets[1].Value.ToString();
            // A LogInterval of 0 marks the header as metrological rather than interval data.
            header.LogInterval = 0; //0 is metrologic
            header.NumberOfFields = int.Parse(dataSets[3].Value.ToString());
            var firstCodeIndex = 4;
            for (int i = firstCodeIndex, j = firstCodeIndex + (int.Parse(dataSets[3].Value)*2); i < j; i = i + 2)
            {
                var meterObjectArchiveHeaderSimple = new MeterObjectArchiveSimpleMOV();
                meterObjectArchiveHeaderSimple.Language = Language;
                meterObjectArchiveHeaderSimple.Code = dataSets[i].Value.ToString();
                meterObjectArchiveHeaderSimple.Unit = dataSets[i + 1].Value.ToString();
                if (DicMOV.ContainsKey(meterObjectArchiveHeaderSimple.Code))
                {
                    header.SimpleMOVList.Add(meterObjectArchiveHeaderSimple);
                }
            }
            return header;
        }

        /// <summary>
        /// Många register ligger lika i listor och vid insättning i arkivet är det  endast sista värdet som ska behållas
        /// Detta för att hantera rätt i UI och vid export
        /// </summary>
        /// <param name="dataLine"></param>
        /// <returns></returns>
        private int DetectFixedValue(UtDataLine dataLine)
        {
            var dataSets = dataLine.GetDataSets();
            var firstCodeIndex = 4;
            // j is the index of the last code, 4 + 2N - 2, so the loop compares each code with the
            // one after it. A pair of equal neighbours counts once; when three in a row are equal,
            // the first comparison is skipped and the next pair is counted instead. Example: codes
            // A, A, B, C (N = 4) sit at indexes 4, 6, 8 and 10; j = 10, only the A/A pair counts,
            // and the result is 4 - 2 = 2.
            var j = firstCodeIndex + int.Parse(dataSets[3].Value) * 2 - 2;
            var calculatedFixedValue = 0;
            for (var i = firstCodeIndex; i < j; i = i + 2)
            {
                if (i + 4 < j)
                {
                    if (dataSets[i].Value == dataSets[i + 2].Value && dataSets[i].Value == dataSets[i + 4].Value)
                    {
                    }
                    else if (dataSets[i].Value == dataSets[i + 2].Value)
                    {
                        calculatedFixedValue++;
                    }
                }
                else if (dataSets[i].Value == dataSets[i + 2].Value)
                {
                    calculatedFixedValue++;
                }
            }
            // PrepareDataSetColumns uses the result to take that many entries from the end of
            // SimpleMOVList; a result larger than the list uses all entries, and zero or less uses
            // none.
            return int.Parse(dataSets[3].Value) - calculatedFixedValue*2;
        }

        private void ParseHeaderMov(List<UtDataSet> dataSets)
        {
            // DicMOV is created once and extended with each new code; codes already present are
            // not created again.
            if (DicMOV == null)
            {
                DicMOV = new Dictionary<string, MeterObjectValue>();
            }
            var firstCodeIndex = 4;
            for (int i = firstCodeIndex, j = firstCodeIndex + (int.Parse(dataSets[3].Value)*2); i < j; i = i+2)
            {
                var code = dataSets[i].Value;
                if (!DicMOV.ContainsKey(code))
                {
                    var valueMOV2 = MeterObjectValueFactory.Instance.CreateMeterObjectValue(code, MeterType, false, true);
                    if (valueMOV2 != null)
                    {
                        DicMOV[valueMOV2.Code] = valueMOV2;
                    }
                }
            }
        }

        private MeterObjectArchiveRow ParseDataLine(UtDataLine dataLine)
        {
            var cells = new MeterObjectArchiveRow();
            var dataSets = dataLine.GetDataSets();
            var dataLength = dataSets.Count;
            var firstCodeIndex = 4;
            // Values start right after the N code/unit pairs, at index 4 + 2N.
            var firstValueIndex = firstCodeIndex + int.Parse(dataSets[3].Value)*2;
            var howManyCounter = 0;
            for (int i = firstValueIndex, j = dataLength; i < j; i++)
            {
                var cell = new MeterObjectArchiveRowCell();
                cell.CellValue = dataSets[i].Value;
                // Each value is matched with the code at 4 + howManyCounter; the counter moves two
                // places per matched value, so value k pairs with the code of pair k.
                var index = firstCodeIndex + howManyCounter;
                if (DicMOV.ContainsKey(dataSets[index].Value))
                {
                    // The DicMOV entry serves as a template: it is cloned for each value,
                    // TrySetValue is applied to the clone, the clone's ToString text replaces
                    // CellValue, and the object is then dropped so the grid shows only the text.
                    cell.CellMeterObjectValue = DicMOV[dataSets[index].Value].Clone();
                    TrySetValue(cell);
                    cell.CellValue = cell.CellMeterObjectValue.ToString();
                    cell.CellMeterObjectValue = null;
                    howManyCounter = howManyCounter + 2;
                    cells.Cells.Add(cell);
                }
                else
                {
                    // A single unknown code discards the whole row.
                    cells = null;
                    break;
                }
            }
            return cells;
        }

        public override DataView ShowArchiveInDataGrid()
        {
            DataTable.Rows.Clear();
            DataTable.Columns.Clear();
            DataView dataView = null;
            // ErrorInMessage takes precedence: the flag is reset and null is returned even when
            // the archive has sections.
            if (ErrorInMessage)
            {
                ErrorInMessage = false;
            }
            else if (archive != null && archive.Sections.Count > 0)
            {
                BuildArchiveDataSet();
                dataView = DataSet.Tables[0].DefaultView;
            }
            return dataView;
        }

        private void BuildArchiveDataSet()
        {
            PrepareDataSetColumns();
            for (var i = 0; i < archive.Sections.Count; i++) // all histery records 
            {
                ParseSection(archive.Sections[i]);
            }
        }

        private void PrepareDataSetColumns()
        {
            if (archive.Sections[0].Header != null)
            {
                var header = archive.Sections[0].Header;
                DataTable.Columns.Add("Timestamp", typeof(string));
                DataTable.Columns.Add("Name", typeof(string));
                DataTable.Columns.Add("Old value", typeof(string));
                DataTable.Columns.Add("New value", typeof(string));
                // Only the last detectFixedValues entries of the first section's header become
                // extra columns; with 5 entries and detectFixedValues 2, entries 3 and 4 get
                // columns.
                for (var i = Math.Max(0, header.SimpleMOVList.Count - detectFixedValues); i < header.SimpleMOVList.Count; i++)
                {
                    var columnName = header.SimpleMOVList[i].Name;
                    if (!String.IsNullOrEmpty(header.SimpleMOVList[i].Unit))
                    {
                        columnName += " (" + header.SimpleMOVList[i].Unit + ")";
                    }
                    foreach (DataColumn temp in DataTable.Columns)
                    {
                        if (temp.ColumnName == columnName.Replace('.', '·')) //Om kolumnnamn finns redan
                        {
                            for (var j = 0; j <= i; j++) //count in number of chatacters
                            {
                                columnName += " ";
                            }
                        }
                    }
                    var dc = new DataColumn();
                    if (String.IsNullOrEmpty(columnName)) columnName = i.ToString(); //temporär felhantering
                    columnName = columnName.Replace('.', '·'); //diskriminering av punkt
                    dc.ColumnName = columnName;
                    DataTable.Columns.Add(dc);
                }
            }
        }

        private void ParseSection(MeterObjectArchiveSection section)
        {
            if (section.Rows.Count > 0 && section.Rows[0] != null)
            {
                var header = section.Header;
                var dataRow = section.Rows[0];
                var row = DataTable.NewRow();
                // Only the first row is used; the timestamp comes from the header in "G" format of
                // the system culture, and the Name column shows the first header entry's name.
                row[0] = header.TimeStamp.ToString("G", LocalizationManager.Instance.SystemCulture);
                row[1] = header.SimpleMOVList[0].Name;

                // Cells are written in order starting at column 2, so the first value lands in
                // "Old value", the second in "New value", and any further values go to the extra
                // columns.
                for (var j = 0; j < dataRow.Cells.Count; j++)
                {
                    var ind = 2 + j;
                    row[ind] = dataRow.Cells[j].CellValue;
                }
                DataTable.Rows.Add(row);
            }
        }
    }
}
