using log4net;
using Shared.Business.Archives;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using Shared.Infra;
using Shared.Connection;
using Shared.MeterDatabase.Collections;

namespace Shared.Business.Connection
{
    /// <summary>
    /// Base for archive-type meter values whose read returns many data lines. Subclasses fill the
    /// archive while parsing and turn it into a table for display.
    /// </summary>
    public class MeterObjectArchiveValue : MeterObjectValue
    {
        protected bool ErrorInMessage;
        protected MeterObjectArchive archive = null;
        protected string MeterType = null;
        protected DataSet DataSet = null;
        protected DataTable DataTable = null;
        protected Dictionary<string, MeterObjectValue> DicMOV = null;
        protected StringCollection TempHeaderMOV = null;

        public ReadMode ReadAll { get; set; }
        public DateTime StartDateLogger { get; set; }
        public DateTime EndDateLogger { get; set; }
        public int BlockSize { get; set; } = 8;

        public enum ReadMode
        {
            ReadAll, ReadFromStart, ReadUntilEnd, Normal,
            All = ReadAll, FromStartDate = ReadFromStart, UntilEndDate = ReadUntilEnd, DuringRange = Normal
        };

        public MeterObjectArchiveValue() : base() { }

        /// <summary>
        /// Generate a date string used in miralogs, see the meter documentation to see how that works in detail.
        /// Be careful, since changing how the date string is generated could lead to unexpected downloads or even corrupted or incomplete data.
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        static string GetDateStringWithSummerWinterBit(DateTime date)
        {
            // The leading digit is 1 when the date falls in daylight saving time on this machine's
            // time zone, else 0. For example, a summer date of 2021-07-03 14:05:09 becomes
            // "1210703140509".
            return string.Format("{0}{1:yyMMddHHmmss}", (date.IsDaylightSavingTime() ? "1" : "0"), date);
        }

        public override void Read(I1107 topConnection, bool isLastItem)
        {
            // A new archive is created on every read, so results from an earlier read never carry
            // over.
            archive = new MeterObjectArchive();

            // Both strings are always built, even when the read mode leaves one or both of them
            // empty in the arguments.
            var startDate = GetDateStringWithSummerWinterBit(StartDateLogger);
            var endDate = GetDateStringWithSummerWinterBit(EndDateLogger);
            var blockCount = BlockSize.ToString();

            // The argument order is start, end and block count. An empty string leaves that bound
            // open, so ReadAll sends "", "", "8" with the default block size.
            switch (ReadAll)
            {
                case ReadMode.ReadAll: Args = new string[] { "", "", blockCount }; break;
                case ReadMode.ReadFromStart: Args = new string[] { startDate, "", blockCount }; break;
                case ReadMode.ReadUntilEnd: Args = new string[] { "", endDate, blockCount }; break;
                case ReadMode.Normal: Args = new string[] { startDate, endDate, blockCount }; break;
                default: throw new ArgumentException("Unsupported read mode");
            }

            base.Read(topConnection, isLastItem);
        }
        protected override void SetValidationValues() { }
        protected override void Validate()
        {
            // Archive values have no range to check, so they count as validated once written.
            State = UTEnums.MeterObjectValueStates.Validated;
            OnValueWritten(true);
        }
        public override string ToString(UTEnums.ToStringParam param)
        {
            switch (param)
            {
                // The simple form is empty, so the write payload built from it is an empty string.
                case UTEnums.ToStringParam.Simple: return "";
                case UTEnums.ToStringParam.Details: return base.ToString(UTEnums.ToStringParam.Details);
                // Throws NullReferenceException if the archive is null, which happens after a
                // subclass gets an error reply.
                case UTEnums.ToStringParam.TextLine: return archive.ToString();
                default: throw new ArgumentException("Format parameter not supported by the business layer");
            }
        }
        public virtual DataView ShowArchiveInDataGrid()
        {
            throw new NotImplementedException("Should not be called here.");
        }
        ///<summary>
        /// Clears the archive, if there is one.
        ///</summary>
        public void Clear()
        {
            if (archive != null)
            {
                archive.Clear();
            }
        }

        public override void Write(I1107 topConnection, bool isLastItem)
        {
            IsLastItem = isLastItem;
            MeterObjectActions action = GetAction(UTEnums.MoActions.Write);
            if (action != null)
            {
                MyConnection = topConnection;
                // The payload is the simple string form, which for an archive is empty.
                string[] dataToWrite = { ToString(UTEnums.ToStringParam.Simple) };
                // Both handlers are added again on every call, so repeated writes on one
                // connection stack up handler subscriptions.
                MyConnection.ReadOrWriteFinished += new ReadOrWriteFinishedHandler(myConnection_WriteFinished);
                MyConnection.DataMessageReceived += new DataMessageReceivedHandler(OnWrite_DataMessageReceived);
                SetValidationValues();
                MyConnection.Write(WriteCommand.ToString(), Code, dataToWrite, action.Password);
            }
            else
            {
                throw new Exception("Insufficient rights for writing MOV");
            }
        }

        public override void ParseFormat() { }

        /// <summary>
        /// Used to evaluate which type the cell has and calls proper eventHandlers
        /// for each type.
        /// </summary>
        /// <param name="cell"></param>
        protected void TrySetValue(MeterObjectArchiveRowCell cell)
        {
            // ObjectType must name a member of MoTypes. Archive, billing and scheduler types
            // cannot take a value from a single cell, so they throw instead.
            string type = ((MeterObjectValue)cell.CellMeterObjectValue).ObjectType;
            switch ((UTEnums.MoTypes)UTEnums.StringToEnum(typeof(UTEnums.MoTypes), type))
            {
                case UTEnums.MoTypes.Billing:
                    throw new Exception("Setting a value cannot happen on Billing data object.");

                case UTEnums.MoTypes.BitField:
                    ((MeterObjectBitFieldValue)cell.CellMeterObjectValue).SetValue(cell.CellValue);
                    break;

                case UTEnums.MoTypes.Date:
                case UTEnums.MoTypes.Logger_Date:
                    ((MeterObjectDateValue)cell.CellMeterObjectValue).SetValue(cell.CellValue);
                    break;

                case UTEnums.MoTypes.DateTime:
                    ((MeterObjectDateTimeValue)cell.CellMeterObjectValue).SetValue(cell.CellValue);
                    break;

                case UTEnums.MoTypes.FixedPoint:
                    ((MeterObjectFixedPointValue)cell.CellMeterObjectValue).SetValueWithValidation(cell.CellValue);
                    break;

                case UTEnums.MoTypes.Historical:
                    throw new Exception("Setting a value cannot happen on an archive object.");

                case UTEnums.MoTypes.Logger_History:
                    throw new Exception("Setting a value cannot happen on an archive object.");

                case UTEnums.MoTypes.Logger_Status:
                    throw new Exception("Setting a value cannot happen on an archive object.");

                case UTEnums.MoTypes.Logger_Calibration:
                    throw new Exception("Setting a value cannot happen on an archive object.");

                case UTEnums.MoTypes.UnsignedInteger:
                    ((MeterObjectIntegerValue)cell.CellMeterObjectValue).SetValue(int.Parse(cell.CellValue));
                    break;

                case UTEnums.MoTypes.Password:
                    ((MeterObjectPasswordValue)cell.CellMeterObjectValue).SetValue(cell.CellValue);
                    break;

                case UTEnums.MoTypes.String:
                    ((MeterObjectStringValue)cell.CellMeterObjectValue).SetValue(cell.CellValue);
                    break;

                case UTEnums.MoTypes.Scheduler:
                    throw new Exception("Setting a value cannot happen on Scheduler object.");

                case UTEnums.MoTypes.Logger_Time:
                case UTEnums.MoTypes.Time:
                    ((MeterObjectTimeValue)cell.CellMeterObjectValue).SetValue(cell.CellValue);
                    break;

                default:
                    throw new Exception("TrySetValue shouldn't reach default.");
            }
        }
        /// <summary>
        /// Used to build a data set with one row and one colum.
        /// The row on the datatable has a 'ERR' inside.
        /// Called only if the archive came back empty or invalid.
        ///</summary>
        protected void BuildErrorDataSet()
        {
            // Here we create a column with a generic name.
            DataTable.Columns.Add("Error", typeof(string));
            // Here we are going to create a row with all the columns.
            DataRow row = DataTable.NewRow();
            // Setting the object to the row. Since this is called only if the
            // message is invalid we hardcode the index.
            row["Error"] = archive.Sections[0].Rows[0].Cells[0].CellValue.ToString();
            //Here the row is added.
            DataTable.Rows.Add(row);
        }
        /// <summary>
        /// Only Code is copied. The archive, mode, dates and block size go back to their defaults.
        /// </summary>
        public override object Clone()
        {
            // Parse is not cloned. Need to Parse after cloning.
            MeterObjectArchiveValue clone = new MeterObjectArchiveValue();
            clone.Code = Code;

            return clone;
        }
    }
}
