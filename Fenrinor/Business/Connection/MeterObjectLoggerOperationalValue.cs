/*
 * Turns a meter's operational-log reply into a MeterObjectArchive and then into a DataTable for
 * grid display. Parse first checks every dataset for an error reply, then builds a dictionary of
 * value objects from the codes on the first data line, and turns each data line into one section
 * holding a header and at most one row. ShowArchiveInDataGrid is meant to run after Parse: it
 * rebuilds the columns from the first section's header and adds one table row per section that has
 * a row. The archive, the code dictionary and the ErrorInMessage flag are instance state shared by
 * these two steps.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Fenrinor.Infra;
using Fenrinor.MeterDatabase.Business;
using Fenrinor.Infra.UTEnums;
using Fenrinor.Business.Archives;
using Fenrinor.ConnectionFramework;
using Fenrinor.Infra.Archives;

namespace Fenrinor.Business.Connection
{
    public class MeterObjectLoggerOperationalValue : MeterObjectArchiveValue
    {
        /// <summary>
        /// Overrides ReadCommand with specific value for Operational Log.
        /// </summary>
        protected override ReadCommands ReadCommand
        {
            get { return ReadCommands.rb; }
        }

        /// <summary>
        /// Operational Archive property for access to underlying MeterObjectArchive.
        /// </summary>
        public MeterObjectArchive Archive
        {
            get { return archive; }
            set { archive = value; }
        }

        /// <summary>
        /// Constructor for MeterObjectLoggerOperationalValue.
        /// Creates an empty archive and the primitive types for
        /// datasource binding with Winforms controls.
        /// </summary>
        public MeterObjectLoggerOperationalValue(string meterType, string userGroup)
            : base()
        {
            // The DataSet holds only this table, so ShowArchiveInDataGrid can reach it as
            // Tables[0].
            archive = new MeterObjectArchive();
            dataSet = new System.Data.DataSet();
            dataTable = new System.Data.DataTable();
            dataSet.Tables.Add(dataTable);
            this.meterType = meterType;
            this.userGroup = userGroup;
        }

        /// <summary>
        /// Parse a datamessage containing an event log structure.
        /// </summary>
        /// <param name="message">Datamessage with eventlog structure</param> 
        public override void Parse(UtDatamessage message)
        {
            // Each parse starts with a new archive, so sections never carry over between reads.
            archive = new MeterObjectArchive();
            if (!CheckErrorInMessage(message))
            {
                List<UtDataLine> lines = message.GetDataLines();
                if (lines.Count > 0)
                {
                    // Only the first line's codes are added to the dictionary; later lines are
                    // looked up against it, so a code that appears only on a later line makes that
                    // line's row null.
                    ParseHeaderMov(lines[0].GetDataSets());
                    for (int i = 0; i < lines.Count; i++)
                    {
                        MeterObjectArchiveSection section = new MeterObjectArchiveSection();
                        ParseSectionToArchive(lines[i], section);
                    }
                }
            }
            else
            {
                // The flag set by CheckErrorInMessage is cleared here and the archive is set to
                // null, so ShowArchiveInDataGrid returns null for an error reply.
                BuildErrorArchive(message);
                ErrorInMessage = false;
            }
            if (Cache != null)
                StoreInCache();
        }

        private void ParseSectionToArchive(UtDataLine utDataLine, MeterObjectArchiveSection section)
        {
            section.Header = ParseHeader(utDataLine);
            MeterObjectArchiveRow row = ParseDataLine(utDataLine);
            // A line whose values could not all be matched to codes still adds its section, but
            // with no rows; ParseSection skips such sections.
            if (row != null)
                section.Rows.Add(row);
            archive.Sections.Add(section);
        }

        private MeterObjectArchiveHeader ParseHeader(UtDataLine headerLine)
        {
            MeterObjectArchiveHeader header = new MeterObjectArchiveHeader();
            List<UtDataSet> dataSets = headerLine.GetDataSets();
            // timestamp has the form CYYMMDDHHMMSS
            header.TimeStamp = Convertion.ParseStringToDate(dataSets[0].Value.Substring(1, dataSets[0].Value.Length - 1));
            // statusregister has form ##-##
            header.StatusRegister = dataSets[1].Value.ToString();
            header.LogInterval = 0;
            // Dataset 3 holds the field count N, and the N code and unit pairs follow from index
            // 4; with N = 3 the loop reads indexes 4, 6 and 8 as codes and 5, 7 and 9 as units.
            header.NumberOfFields = int.Parse(dataSets[3].Value.ToString());
            int start = 4;
            int end = (4 + (int.Parse(dataSets[3].Value) * 2));
            for (int i = start; i < end; i = i + 2)
            {
                MeterObjectArchiveSimpleMOV headerMov = new MeterObjectArchiveSimpleMOV();
                headerMov.Language = this.Language;
                headerMov.Code = dataSets[i].Value;
                headerMov.Unit = dataSets[i + 1].Value;
                // Codes missing from the dictionary are left out of the header, so the header may
                // list fewer values than N.
                if (dicMOV.ContainsKey(headerMov.Code))
                    header.SimpleMOVList.Add(headerMov);

            }
            return header;
        }

        private MeterObjectArchiveRow ParseDataLine(UtDataLine dataLine)
        {
            MeterObjectArchiveRow row = new MeterObjectArchiveRow();
            List<UtDataSet> dataSets = dataLine.GetDataSets();
            int dslength = dataSets.Count;
            int length = int.Parse(dataSets[3].Value.ToString());
            const int start = 4;           // datasets 0-3 in upgoed 3105.0 contain s:avv:YY:MM (YY two digit year number MM two digit month number)
            // Values start right after the code and unit pairs; with N = 2 the codes sit at 4 and
            // 6 and the values at 8 and 9, and j steps by 2 so that value 8 pairs with code 4 and
            // value 9 with code 6.
            int end = 4 + (length * 2);
            int j = 0;

            for (int i = end; i < dslength; i++)
            {
                MeterObjectArchiveRowCell cell = new MeterObjectArchiveRowCell();
                cell.Cellvalue = dataSets[i].Value;

                int movpos = start + (j);
                if (dicMOV.ContainsKey(dataSets[movpos].Value))
                {
                    // The dictionary entry is cloned so that setting this cell's value does not
                    // change the shared entry used by other cells and rows.
                    cell.CellMov = dicMOV[dataSets[movpos].Value].Clone();
                    TrySetValue(cell);
                    // The cell keeps only the formatted text, and the cloned value object is
                    // released.
                    cell.Cellvalue = cell.CellMov.ToString();
                    cell.CellMov = null;
                    j = j + 2;
                    row.Cells.Add(cell);
                }
                else

                {
                    // A single unknown code drops the whole row, so no partial rows are kept.
                    row = null;
                    break;
                }
            }
            return row;

        }

        private void ParseHeaderMov(List<UtDataSet> DataSets)
        {
            // if this is the opening data set then create the dictionary
            if (dicMOV == null) dicMOV = new Dictionary<string, MeterObjectValue>();
            // start at 4, the first 4 sets contain AvvYYMM and number of returned datasets
            int start = 4;
            int end = (4 + (int.Parse(DataSets[3].Value) * 2));
            // number of attributes (each 2 datasets)
            for (int i = start; i < end; i = i + 2)
            {
                string code = DataSets[i].Value;
                // look if we have the code already in the dictionary
                if (!dicMOV.ContainsKey(code))
                {
                    // Value objects are created only for codes not yet in the dictionary; a null
                    // result from the factory is not stored, so that code later makes its row
                    // null.
                    MeterObjectValue mov = MeterObjectValueFactory.Instance.CreateMeterObjectValue(code, this.meterType, this.userGroup, false, true);
                    if (mov != null)
                    {
                        dicMOV[mov.Code] = mov;
                    }
                }
            }



        }

        private void BuildErrorArchive(UtDatamessage message)
        {
            archive = null;
        }

        private bool CheckErrorInMessage(UtDatamessage message)
        {
            bool result = false;
            foreach (UtDataSet set in message.GetDataSets())
            {
                // Every dataset starting with "ER" sets the error state and raises a separate read
                // error, so one reply can raise several.
                if (set.Value.StartsWith("ER"))
                {
                    this.State = MeterObjectValueStates.Error;
                    ErrorObject error = ErrorList.Instance.GetErrorByID(set.Value);
                    OnReadError(error);
                    ErrorInMessage = true;
                    result = true;
                }
            }
            return result;
        }

        public override DataView ShowArchiveInDataGrid()
        {
            // The table is cleared on each call, so repeated calls never stack up columns or rows.
            dataTable.Rows.Clear();
            dataTable.Columns.Clear();
            DataView dataView = null;

            //only add if we have data in the archive
            if ((archive != null) && (archive.Sections.Count > 0))
            {
                // check if the read returned an error
                if (ErrorInMessage == true) ErrorInMessage = false;
                else
                {
                    BuildArchiveDataSet();
                    dataView = dataSet.Tables[0].DefaultView;
                }
            }
            return dataView;
        }

        private void BuildArchiveDataSet()
        {
            this.PrepareDataSetColumns();
            for (int i = 0; i < archive.Sections.Count; i++)
            {
                this.ParseSection(archive.Sections[i]);
            }
        }

        private void PrepareDataSetColumns()
        {

            //Adds the columns to the datatable according to the MOVs present in the archive
            if (archive.Sections[0].Header != null)
            {
                // Columns come only from the first section's header; later sections are written by
                // position and depend on having the same number of cells.
                MeterObjectArchiveHeader header = archive.Sections[0].Header;

                dataTable.Columns.Add("TimeStamp", typeof(string));

                for (int i = 0; i < header.SimpleMOVList.Count; i++)
                {
                    string name = header.SimpleMOVList[i].Name;
                    if (!string.IsNullOrEmpty(header.SimpleMOVList[i].Unit))
                    {
                        name += " (" + header.SimpleMOVList[i].Unit + ")";
                    }
                    //DataTable can't handle double column headers, so one space added..
                    foreach (DataColumn dc in dataTable.Columns)
                    {
                        // A repeated name gets i + 1 trailing spaces; for the third value (i = 2)
                        // matching an earlier column that is three spaces, so the name differs
                        // from that column.
                        if (dc.ColumnName == name)
                            for (int j = 0; j <= i; j++)
                            {
                                name = name + " ";
                            }

                    }

                    DataColumn col = new DataColumn();
                    if (string.IsNullOrEmpty(name))
                    {
                        // An empty name falls back to the value's index so that the column still
                        // gets a name.
                        name = i.ToString();
                    }
                    // Every dot in the name is replaced with a middle dot.
                    name = name.Replace('.', '·');
                    col.ColumnName = name;
                    dataTable.Columns.Add(col);
                }

                // The last column holds each section's status register.
                dataTable.Columns.Add("VDEW", typeof(string));

            }

        }

        private void ParseSection(MeterObjectArchiveSection section)
        {
            if ((section.Rows.Count > 0) && (section.Rows[0] != null))
            {
                MeterObjectArchiveHeader header = section.Header;
                // Only the first row of a section is shown.
                MeterObjectArchiveRow row = section.Rows[0];

                DataRow dataRow = dataTable.NewRow();
                // The timestamp is formatted in the general date and time pattern of the system
                // culture.
                dataRow[0] = header.TimeStamp.ToString("G", LocalizationManager.Instance.SystemCulture);
                int j = 1;
                for (int i = 0; i < row.Cells.Count; i++)
                {
                    // Cells fill columns from 1 onward in order, right after the TimeStamp column.
                    dataRow[j] = row.Cells[i].Cellvalue;
                    j++;
                }
                dataRow["VDEW"] = header.StatusRegister;
                dataTable.Rows.Add(dataRow);
            }

        }


    }
}
