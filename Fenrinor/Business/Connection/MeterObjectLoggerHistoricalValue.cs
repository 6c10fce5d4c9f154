/*
 * Parses historical logger replies into a MeterObjectArchive and shows them as a table. In each
 * reply, a line that does not start with "(" opens a new section with its header, and the lines
 * after it become rows. Each cell gets a typed value object from the factory. The header's code
 * columns are resolved into dicMOV and tempHeaderMOV once, on the first header seen, and later
 * headers reuse that mapping. Parse(list) sets appendToArchive so that several messages add
 * sections to one archive. ShowArchiveInDataGrid builds its columns from the first section's
 * header, takes rows from every section and adds a VDEW status column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Fenrinor.Business.Archives;
using Fenrinor.ConnectionFramework;
using Fenrinor.Infra;
using static Fenrinor.Infra.UTEnums;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.Business.Connection
{
    public class MeterObjectLoggerHistoricalValue : MeterObjectArchiveValue
    {
        /// <summary>
        /// When a row has a cell with DateCode, any TimeCode cell before it in the same row takes
        /// that cell's year, month and day.
        /// </summary>
        private const string TimeCode = "0.9.1";
        private const string DateCode = "0.9.2";

        /// <summary>
        /// True only while Parse(list) runs.
        /// </summary>
        private bool appendToArchive;

        /// <summary>
        /// meterType and userGroup are passed on to the factory for every header code and cell.
        /// </summary>
        public MeterObjectLoggerHistoricalValue(string meterType, string userGroup)
        {
            archive = new MeterObjectArchive();
            dataSet = new DataSet();
            dataTable = new DataTable();
            dataSet.Tables.Add(dataTable);
            this.meterType = meterType;
            this.userGroup = userGroup;
        }

        protected override ReadCommands ReadCommand
        {
            get
            {
                return ReadCommands.LoggerDataHistorical;
            }
        }

        public MeterObjectArchive Archive
        {
            get
            {
                return archive;
            }
        }

        public override void Parse(UtDatamessage message)
        {
            // Each single message replaces the archive; when parsing a list, sections are appended.
            if (!appendToArchive || archive == null)
                archive = new MeterObjectArchive();
            MeterObjectArchiveSection currentSection = null;
            // On an error reply the archive is dropped and ErrorInMessage is set. Otherwise every
            // line is processed.
            if (!CheckErrorInMessage(message))
            {
                ErrorInMessage = false;
                foreach (UtDataLine dataLine in message.GetDataLines())
                {
                    if (IsHeader(dataLine))
                    {
                        var currentHeader = new MeterObjectArchiveSection
                        {
                            Header = ParseHeader(dataLine)
                        };
                        // Code is overwritten with the address of the header's first data set,
                        // once for each header.
                        Code = dataLine.GetDataSets()[0].AddressId;
                        Archive.Sections.Add(currentHeader);
                        currentSection = currentHeader;
                    }
                    else
                    {
                        // Data lines that come before the first header have no section and are
                        // dropped.
                        if (currentSection != null)
                        {
                            MeterObjectArchiveRow currentRow = ParseDataLine(dataLine);
                            currentSection.Rows.Add(currentRow);
                        }
                    }
                }
            }
            else
            {
                BuildErrorArchive(message);
                ErrorInMessage = true;
            }
            // The cache is updated after both successful and error replies.
            if (Cache != null)
                StoreInCache();
        }

        /// <summary>
        /// Sets archive to null, so ShowArchiveInDataGrid returns null. The message argument is not
        /// read.
        /// </summary>
        private void BuildErrorArchive(UtDataItem message)
        {
            archive = null;
        }

        /// <summary>
        /// Returns the last data set starting with "ER", or null if there is none.
        /// </summary>
        private UtDataSet GetErrorMessage(UtDataItem message)
        {
            UtDataSet errormessage = null;
            foreach (UtDataSet startsWith in message.GetDataSets())
            {
                if (startsWith.Value.StartsWith("ER"))
                    errormessage = startsWith;
            }
            return errormessage;
        }

        /// <summary>
        /// Clears the archive and then appends each message's sections. If one message in the list
        /// is an error, the archive becomes null and the next message starts a new one, so earlier
        /// sections are lost. The finally block resets the flag even if a parse throws.
        /// </summary>
        public void Parse(List<UtDatamessage> list)
        {
            archive = new MeterObjectArchive();
            appendToArchive = true;
            try
            {
                foreach (UtDatamessage listo in list)
                {
                    Parse(listo);
                }
            }
            finally
            {
                appendToArchive = false;
            }
        }

        /// <summary>
        /// Returns true if any data set starts with "ER". The error is looked up by the data set's
        /// full text.
        /// </summary>
        private bool CheckErrorInMessage(UtDataItem message)
        {
            bool result = false;

            foreach (UtDataSet startsWith in message.GetDataSets())
            {
                // Only the first error reported while the state is not Error raises OnReadError;
                // later ER data sets only mark the message as an error.
                if (startsWith.Value.StartsWith("ER"))
                    result = true;
                if (startsWith.Value.StartsWith("ER") && State != MeterObjectValueStates.Error)
                {
                    State = MeterObjectValueStates.Error;
                    ErrorObject readError = ErrorList.Instance.GetErrorByID(startsWith.Value);
                    OnReadError(readError);
                    result = true;
                }
            }
            return result;
        }

        private static bool IsHeader(UtDataLine dataLine)
        {
            return !dataLine.ToString().StartsWith("(");
        }

        /// <summary>
        /// Header layout: data set 1 is the status register, 3 is the field count, and pairs of
        /// code and unit start at 4. Data sets 0 and 2 are not read. For example, [a, S, b, "2",
        /// c1, "kWh", c2, ""] gives two code/unit pairs. LogInterval is always 0. ParseHeaderMov
        /// runs first so that dicMOV exists before the lookups.
        /// </summary>
        private MeterObjectArchiveHeader ParseHeader(UtDataItem headerLine)
        {
            MeterObjectArchiveHeader mearh = new MeterObjectArchiveHeader();
            List<UtDataSet> dataSets = headerLine.GetDataSets();
            mearh.StatusRegister = dataSets[1].Value;
            mearh.LogInterval = 0;
            mearh.NumberOfFields = Int32.Parse(dataSets[3].Value);
            ParseHeaderMov(dataSets);
            for (int spot = 4; spot < dataSets.Count; spot += 2)
            {
                MeterObjectArchiveSimpleMOV mearsm = new MeterObjectArchiveSimpleMOV();
                mearsm.Language = this.Language;
                mearsm.Code = dataSets[spot].Value;
                mearsm.Unit = dataSets[spot + 1].Value;
                if (dicMOV.ContainsKey(mearsm.Code)) //ignore unknown MOVs
                {
                    mearh.SimpleMOVList.Add(mearsm);
                }
            }
            return mearh;
        }

        /// <summary>
        /// Runs only once per instance, because dicMOV is non-null after the first header.
        /// tempHeaderMOV keeps every code, including unknown ones, so that its indices line up with
        /// the data-line positions. dicMOV holds only the codes the factory could create.
        /// </summary>
        private void ParseHeaderMov(IReadOnlyList<UtDataSet> dataSets)
        {
            if (dicMOV != null)
                return;

            tempHeaderMOV = new System.Collections.Specialized.StringCollection();
            dicMOV = new Dictionary<string, MeterObjectValue>();

            for (int spot = 4; spot < dataSets.Count; spot += 2)
            {
                string code = dataSets[spot].Value;
                tempHeaderMOV.Add(code);

                var archiveHeaderMov = MeterObjectValueFactory.Instance.CreateMeterObjectValue(code, meterType, userGroup, false, true);

                if (archiveHeaderMov != null)
                    dicMOV[archiveHeaderMov.Code] = archiveHeaderMov;
            }
        }

        /// <summary>
        /// The data set at position spot belongs to header code tempHeaderMOV[spot], so there must
        /// be no more data sets than header codes. Unknown codes add no cell, so the row's cells
        /// line up with the header's SimpleMOVList. Each cell gets a new value object.
        /// </summary>
        private MeterObjectArchiveRow ParseDataLine(UtDataLine dataLine)
        {
            MeterObjectArchiveRow mearr = new MeterObjectArchiveRow();
            List<UtDataSet> dataSets = dataLine.GetDataSets();

            for (int spot = 0; spot < dataSets.Count; spot++)
            {
                MeterObjectArchiveRowCell cell = new MeterObjectArchiveRowCell();
                cell.Cellvalue = dataSets[spot].Value;

                if (!dicMOV.ContainsKey(tempHeaderMOV[spot])) //ignore unknown MOVs 
                    continue;

                string code = dicMOV[tempHeaderMOV[spot]].Code;
                cell.CellMov = MeterObjectValueFactory.Instance.CreateMeterObjectValue(code, meterType, userGroup, false, true);

                // Throws for archive-like, Billing and Scheduler types, and for integer text that
                // is not a number.
                this.TrySetValue(cell);
                mearr.Cells.Add(cell);

                if (code != DateCode)
                {
                    continue;
                }

                var dateTimeCode = cell.CellMov as MeterObjectDateValue;

                // Only cells already added are scanned, so a time cell after the date in the row
                // is not updated. For example, a time of 12:30:00 followed by a date of 2024-03-05
                // gives 2024-03-05 12:30:00.
                foreach (MeterObjectArchiveRowCell timeUpdateCellsCell in mearr.Cells)
                {
                    var timeCode = timeUpdateCellsCell.CellMov as MeterObjectTimeValue;

                    if (timeCode?.Code != TimeCode)
                        continue;

                    if (dateTimeCode != null)
                        timeCode.SetValue(dateTimeCode.ValueInMeter.Year,
                                          dateTimeCode.ValueInMeter.Month,
                                          dateTimeCode.ValueInMeter.Day,
                                          timeCode.ValueInMeter.Hour,
                                          timeCode.ValueInMeter.Minute,
                                          timeCode.ValueInMeter.Second);
                }
            }

            return mearr;
        }

        /// <summary>
        /// Clears the table on every call. It returns null when there is no archive, when the
        /// archive has no sections, or when the error flag is set; in the last case it clears the
        /// flag, so the next call builds the table.
        /// </summary>
        public override DataView ShowArchiveInDataGrid()
        {
            dataTable.Rows.Clear();
            dataTable.Columns.Clear();
            DataView result = null;
            if ((Archive != null) && (Archive.Sections.Count > 0))
            {
                if (ErrorInMessage)
                {
                    ErrorInMessage = false;
                }
                else
                {
                    BuildArchiveDataSet();
                    result = dataSet.Tables[0].DefaultView;
                }
            }
            return result;
        }

        private void BuildArchiveDataSet()
        {
            PrepareDataSetColumns();
            foreach (MeterObjectArchiveSection section in Archive.Sections)
            {
                ParseSection(section);
            }
        }

        /// <summary>
        /// Columns come only from the first section's header, named "name (unit)" when a unit is
        /// present. A name that is already used gets spot+1 spaces added, so a repeat at spot 2
        /// gets three. An empty name becomes the index, and '.' is replaced by '·'. The last column
        /// added is "VDEW".
        /// </summary>
        private void PrepareDataSetColumns()
        {
            if (Archive.Sections[0].Header == null)
                return;

            MeterObjectArchiveHeader mearh = Archive.Sections[0].Header;
            for (int spot = 0; spot < mearh.SimpleMOVList.Count; spot++)
            {
                string name = mearh.SimpleMOVList[spot].Name;
                if (!String.IsNullOrEmpty(mearh.SimpleMOVList[spot].Unit))
                    name = name + " (" + mearh.SimpleMOVList[spot].Unit + ")";
                foreach (DataColumn temp in dataTable.Columns)
                {
                    if (temp.ColumnName == name)
                    {
                        for (int charspot = 0; charspot <= spot; charspot++)
                            name += " ";
                    }
                }
                DataColumn dataColumn = new DataColumn();
                if (String.IsNullOrEmpty(name))
                    name = spot.ToString();
                name = name.Replace('.', '·');
                dataColumn.ColumnName = name;
                dataTable.Columns.Add(dataColumn);
            }
            dataTable.Columns.Add("VDEW", typeof(String));
        }

        /// <summary>
        /// Sections with no rows are skipped. Cells fill columns by position, using the typed
        /// value's report text or else the raw text. Each row must have at least as many cells as
        /// its own header lists.
        /// </summary>
        private void ParseSection(MeterObjectArchiveSection hist)
        {
            if (hist.Rows.Count <= 0)
                return;

            MeterObjectArchiveHeader mearh = hist.Header;
            foreach (MeterObjectArchiveRow temp in hist.Rows)
            {
                DataRow row = dataTable.NewRow();
                int positionInRedasCells = 0;
                for (int spot = 0; spot < mearh.SimpleMOVList.Count; spot++)
                {
                    if (temp.Cells[positionInRedasCells].CellMov != null)
                        row[spot] = ((MeterObjectValue)temp.Cells[positionInRedasCells].CellMov).ToString(ToStringParam.PrepareForReport);
                    else
                    {
                        row[spot] = temp.Cells[positionInRedasCells].Cellvalue;
                        row[spot] = temp.Cells[positionInRedasCells].Cellvalue;
                    }
                    positionInRedasCells++;
                }
                // The VDEW column sits right after the value columns and gets the same status
                // register for every row in the section. This index matches the table only when
                // this header has as many value columns as the first header.
                int vdewPosition = mearh.SimpleMOVList.Count;

                if (mearh.StatusRegister != null)
                    row[vdewPosition] = mearh.StatusRegister;
                else
                    row[vdewPosition] = String.Empty;

                dataTable.Rows.Add(row);
            }
        }
    }
}
