/*
 * Reads an interval logger archive from meter data messages and presents it as a grid. Parse
 * splits a message into sections: each begins with a header line giving start time, status
 * register, interval and column codes, and is followed by data lines whose timestamps are computed
 * from that header. The list overload concatenates the sections of several messages. The
 * code-to-value lookup DicMOV and the positional code list TempHeaderMOV are filled from the first
 * header this instance sees and reused afterwards. ShowArchiveInDataGrid rebuilds the shared
 * DataTable from the current archive on every call, taking its columns from the first section's
 * header.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using Shared.Business.Archives;
using Shared.Connection;
using Shared.Infra;
using static Shared.Infra.UTEnums;
using Shared.MeterDatabase.Collections;

namespace Shared.Business.Connection
{
    public class MeterObjectLoggerIntervalValue : MeterObjectArchiveValue
    {
        public MeterObjectArchive Archive
        {
            get { return archive; }
        }

        /// <summary>
        /// The DataTable is placed inside DataSet here so ShowArchiveInDataGrid can return
        /// DataSet.Tables[0].DefaultView; MeterType is later handed to the factory when cell values
        /// are created.
        /// </summary>
        public MeterObjectLoggerIntervalValue(string meterType)
        {
            archive = new MeterObjectArchive();
            DataSet = new DataSet();
            DataTable = new DataTable();
            DataSet.Tables.Add(DataTable);
            MeterType = meterType;
        }

        protected override ReadCommands ReadCommand
        {
            get { return ReadCommands.R6; }
        }

        /// <summary>
        /// Each call starts a new archive; Parse(List) collects the sections of all messages.
        /// </summary>
        public override void Parse(UtDatamessage message)
        {
            archive = new MeterObjectArchive();
            // Holds the summer-time flag plus the formatted timestamp of every row kept from this
            // message; a row whose key is already present is dropped, even if it came from another
            // section of the same message.
            List<string> tempMetRecordedTimes = new List<string>();
            // Stays null until the first header is seen, so data lines that come before any header
            // are ignored.
            MeterObjectArchiveSection meterObjectArchiveSection = null;
            if (!CheckErrorInMessage(message))
            {
                var dataLines = message.GetDataLines();
                var count = 0;
                for (var i = 0; i < dataLines.Count; i++)
                {
                    if (IsHeader(dataLines[i]))
                    {
                        var section = new MeterObjectArchiveSection { Header = ParseHeader(dataLines[i]) };
                        Code = dataLines[i].GetDataSets()[0].AddressId;
                        archive.Sections.Add(section);
                        meterObjectArchiveSection = section;
                        // Resets the row counter so timestamps restart from the new header's start
                        // time.
                        count = 0;
                    }
                    else if (meterObjectArchiveSection != null)
                    {
                        var meterObjectArchiveRow = ParseDataLine(dataLines[i]);
                        // The timestamp is the start time plus count times LogInterval minutes; a
                        // start of 10:00 with interval 15 gives 10:00, 10:15 and 10:30 for the
                        // first three rows. The "g" format has no seconds, so the duplicate key
                        // works at minute precision.
                        meterObjectArchiveRow.TimeStamp =
                        meterObjectArchiveSection.Header.TimeStamp.AddMinutes(count*
                                                                              meterObjectArchiveSection.Header
                                                                                                       .LogInterval)
                            .ToString("g", LocalizationManager.Instance.SystemCulture);
                        meterObjectArchiveRow.VDEW = meterObjectArchiveSection.Header.StatusRegister;
                        // Incremented even when the row is dropped as a duplicate below, so later
                        // rows keep their own time slot.
                        count++; //count in line number
                        if (
                            !tempMetRecordedTimes.Contains(meterObjectArchiveSection.Header.SummerTime +
                                                           meterObjectArchiveRow.TimeStamp))
                        {
                            meterObjectArchiveSection.Rows.Add(meterObjectArchiveRow);
                            tempMetRecordedTimes.Add(meterObjectArchiveSection.Header.SummerTime +
                                                     meterObjectArchiveRow.TimeStamp);
                        }
                    }
                }
            }
            else
            {
                // The archive is cleared and then set to null by BuildErrorArchive; Parse(List)
                // relies on that null to stop.
                archive?.Clear();
                BuildErrorArchive(message);
            }
            if (Cache != null)
            {
                StoreInCache();
            }
        }

        private static bool IsHeader(UtDataLine dataLine)
        {
            // Lines starting with "(" are data lines; any other line is treated as a header.
            return (!dataLine.ToString().StartsWith("(")); //headerLine
        }

        private void BuildErrorArchive(UtDatamessage message)
        {
            archive = null;
        }

        private UtDataSet GetErrorMessage(UtDatamessage message)
        {
            // Returns the last dataset whose value starts with "ER", or null if there is none.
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

        private MeterObjectArchiveRow ParseDataLine(UtDataLine dataLine)
        {
            // Only positions whose TempHeaderMOV code is present in DicMOV get a cell, which is
            // the same filter the header applies to SimpleMOVList, so the cell order matches the
            // grid columns. Each kept cell gets a fresh meter object value from the factory before
            // TrySetValue is called on it.
            var cells = new MeterObjectArchiveRow();
            var dataSets = dataLine.GetDataSets();
            for (var i = 0; i < dataSets.Count; i++)
            {
                var cell = new MeterObjectArchiveRowCell();
                cell.CellValue = dataSets[i].Value;
                if (DicMOV.ContainsKey(TempHeaderMOV[i]))
                {
                    var code = DicMOV[TempHeaderMOV[i]].Code;
                    cell.CellMeterObjectValue = MeterObjectValueFactory.Instance.CreateMeterObjectValue(code, MeterType,
                        false, true);
                    TrySetValue(cell);
                    cells.Cells.Add(cell);
                }
            }
            return cells;
        }

        private bool CheckErrorInMessage(UtDatamessage message)
        {
            // Every dataset starting with "ER" sets the error state and raises OnReadError with
            // the looked-up error; the result is true if at least one was found.
            bool result = false;
            foreach (var dataSets in message.GetDataSets())
            {
                if (dataSets.Value.StartsWith("ER"))
                {
                    State = MeterObjectValueStates.VALIDATION_ERROR;
                    var errorMessage = ErrorList.Instance.GetErrorById(dataSets.Value);
                    OnReadError(errorMessage);
                    result = true;
                }
            }
            return result;
        }

        private MeterObjectArchiveHeader ParseHeader(UtDataLine headerLine)
        {
            var header = new MeterObjectArchiveHeader();
            var dataSets = headerLine.GetDataSets();
            // The header is read by position: [0] is a one-character summer-time flag followed by
            // the start date, [1] the status register, [2] the interval in minutes (used with
            // AddMinutes), [3] the field count, and then code/unit pairs from index 4.
            header.SummerTime = dataSets[0].Value.Substring(0, 1);
            header.TimeStamp = Convertion.ParseStringToDate(dataSets[0].Value.Substring(1, dataSets[0].Value.Length - 1));
            header.TimeStampNoFormat = dataSets[0].Value;
            header.StatusRegister = dataSets[1].Value;
            header.LogInterval = int.Parse(dataSets[2].Value); //Ingen koll av tiden
            header.NumberOfFields = int.Parse(dataSets[3].Value);
            ParseHeaderMov(dataSets);
            for (int i = 4; i < dataSets.Count; i=i+2)
            {
                var meterObjectArchiveHeaderSimple = new MeterObjectArchiveSimpleMOV
                {
                    Language = Language,
                    Code = dataSets[i].Value,
                    Unit = dataSets[i + 1].Value
                };
                // Codes the factory could not create are missing from DicMOV and therefore get no
                // column.
                if (DicMOV.ContainsKey(meterObjectArchiveHeaderSimple.Code))
                {
                    header.SimpleMOVList.Add(meterObjectArchiveHeaderSimple);
                }
            }
            return header;
        }

        private void ParseHeaderMov(List<UtDataSet> dataSets)
        {
            // Runs only once per instance; later headers reuse the first header's code list, so
            // TempHeaderMOV positions are assumed to be the same in every section.
            if (DicMOV != null)
            {
                return;
            }
            TempHeaderMOV = new StringCollection();
            DicMOV = new Dictionary<string, MeterObjectValue>();
            for (int i = 4; i < dataSets.Count; i=i+2)
            {
                var code = dataSets[i].Value;
                TempHeaderMOV.Add(code);
                var valueMOV = MeterObjectValueFactory.Instance.CreateMeterObjectValue(code, MeterType, false, true);
                if (valueMOV != null)
                {
                    // Keyed by the created value's Code; when the factory returns null, the code
                    // stays in TempHeaderMOV but has no entry in DicMOV.
                    DicMOV[valueMOV.Code] = valueMOV;
                }
            }
        }

        public void Parse(List<UtDatamessage> messages)
        {
            var combined = new MeterObjectArchive();
            foreach (var message in messages)
            {
                Parse(message);
                // A message with an error leaves archive null and ends the loop at once, so
                // archive stays null and sections gathered so far are discarded.
                if (archive == null)
                {
                    return;
                }
                foreach (var section in archive.Sections)
                {
                    combined.Sections.Add(section);
                }
            }
            // Duplicate removal in Parse works within one message only, so rows repeated across
            // messages are all kept here.
            archive = combined;
            if (Cache != null)
            {
                StoreInCache();
            }
        }

        public override DataView ShowArchiveInDataGrid()
        {
            DataTable.Rows.Clear();
            // Rows and columns are rebuilt from the archive on every call.
            DataTable.Columns.Clear(); //Byggs upp på nytt varje gång.
            DataView dataView = null;
            if (archive == null)
            {
                return null;
            }
            if (archive.Sections.Count > 0)
            {
                // When ErrorInMessage is set, the flag is reset and null is returned for this call
                // only.
                if (ErrorInMessage)
                {
                    ErrorInMessage = false;
                }
                else
                {
                    BuildArchiveDataSet();
                    dataView = DataSet.Tables[0].DefaultView;
                }
            }
            return dataView;
        }

        private void BuildArchiveDataSet()
        {
            PrepareDataSetColumns();
            foreach (var section in archive.Sections)
            {
                ParseSection(section);
            }
        }

        private void PrepareDataSetColumns()
        {
            // Columns come from the first section's header alone; ParseSection assumes every later
            // row has at least as many cells.
            if (archive.Sections[0].Header == null)
            {
                return;
            }
            var header = archive.Sections[0].Header;
            DataTable.Columns.Add("TimeStamp", typeof(string));
            for (var i = 0; i < header.SimpleMOVList.Count; i++)
            {
                var columnName = header.SimpleMOVList[i].Name;
                if (!String.IsNullOrEmpty(header.SimpleMOVList[i].Unit))
                {
                    columnName += " (" + header.SimpleMOVList[i].Unit + ")";
                }
                // A repeated name gets i+1 trailing spaces, so a third column (i = 2) named like
                // an existing one becomes the name plus three spaces. The comparison uses the name
                // with dots already replaced by '·', which matches how names are stored.
                foreach (DataColumn temp in DataTable.Columns)
                {
                    if (temp.ColumnName == columnName.Replace('.', '·'))
                    {
                        for (var j = 0; j <= i; j++)
                        {
                            columnName += " ";
                        }
                    }
                }
                var dc = new DataColumn();
                // This check runs after the unit and any spaces have been appended.
                if (String.IsNullOrEmpty(columnName)) columnName = i.ToString(); //temporär felhantering
                columnName = columnName.Replace('.', '·'); //diskriminering av punkt
                dc.ColumnName = columnName;
                DataTable.Columns.Add(dc);
            }
            DataTable.Columns.Add("VDEW", typeof(string));
        }

        private void ParseSection(MeterObjectArchiveSection section)
        {
            if (section.Rows.Count <= 0)
            {
                return;
            }
            var header = section.Header;
            foreach (var meterObjectArchiveRow in section.Rows)
            {
                var row = DataTable.NewRow();

                row[0] = meterObjectArchiveRow.TimeStamp;

                var cellIndex = 0;
                // Cells are placed by position into columns 1 to N, where N is this section's
                // SimpleMOVList count; a cell holding a meter object value is shown in its default
                // format, otherwise its raw text is used.
                for (int i = 1; i < header.SimpleMOVList.Count + 1; i++)
                {
                    if (meterObjectArchiveRow.Cells[cellIndex].CellMeterObjectValue != null)
                    {
                        row[i] = ((MeterObjectValue)meterObjectArchiveRow.Cells[cellIndex].CellMeterObjectValue).ToString(ToStringParam.ToDefaultFormat);
                    }
                    else
                    {
                        row[i] = meterObjectArchiveRow.Cells[cellIndex].CellValue;
                    }

                    cellIndex++;
                }
                // The VDEW column follows the last value column, and every row of a section shows
                // that section header's status register.
                var ind = 1 + header.SimpleMOVList.Count;
                if (header.StatusRegister != null)
                {
                    row[ind] = header.StatusRegister;
                }
                else
                {
                    row[ind] = string.Empty;
                }
                DataTable.Rows.Add(row);
            }
        }
    }
}
