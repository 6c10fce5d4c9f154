/*
 * Base value object for archive-type meter objects, such as loggers. Read turns the chosen
 * ReadMode into a three-part argument array (start date, end date, block size) and then hands off
 * to the base read. Validation does no comparison: it marks the value Valid and reports the write
 * as successful. Write checks write rights, subscribes to the connection's events and sends a
 * single empty value. Derived classes fill the shared archive, dataSet, dataTable, dicMOV and
 * tempHeaderMOV fields, and TrySetValue and BuildErrorDataSet work on those fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using Fenrinor.Business.Archives;
using Fenrinor.ConnectionFramework;
using Fenrinor.Infra;

namespace Fenrinor.Business.Connection
{
    public class MeterObjectArchiveValue : MeterObjectValue
    {
        /// <summary>
        /// Set by derived parsers when a reply contained an error, and read when they build the
        /// grid view.
        /// </summary>
        protected bool ErrorInMessage;
        /// <summary>
        /// Decides which of the two date bounds Read puts into the request arguments.
        /// </summary>
        private ReadMode readAll;
        protected MeterObjectArchive archive;
        protected string meterType;
        protected string userGroup;
        protected DataSet dataSet;
        protected DataTable dataTable;
        /// <summary>
        /// Filled by derived classes: dicMOV maps header codes to value objects the factory could
        /// create, and tempHeaderMOV keeps every header code in column order.
        /// </summary>
        protected Dictionary<string, MeterObjectValue> dicMOV;
        protected StringCollection tempHeaderMOV;
        /// <summary>
        /// Bounds of the logger range. Read includes them only when the ReadMode calls for them.
        /// </summary>
        private DateTime startDateLogger;
        private DateTime endDateLogger;

        public ReadMode ReadAll
        {
            get { return readAll; }
            set { readAll = value; }
        }

        public int BlockSize
        {
            get { return blockSize; }
            set { blockSize = value; }
        }

        public DateTime StartDateLogger
        {
            get { return startDateLogger; }
            set { startDateLogger = value; }
        }

        public DateTime EndDateLogger
        {
            get { return endDateLogger; }
            set { endDateLogger = value; }
        }

        /// <summary>
        /// Sent as the third read argument. It defaults to 8 entries per block.
        /// </summary>
        private int blockSize = 8;

        public MeterObjectArchiveValue()
        {
        }

        /// <summary>
        /// Builds a 13-character string: "1" or "0" for daylight saving time under the local
        /// time-zone rules, then yyMMddHHmmss. For example, 5 Jan 2024 14:30:00 in winter gives
        /// "0240105143000".
        /// </summary>
        private static string GetDateStringWithSummerWinterBit(DateTime date)
        {
            return string.Format("{0}{1}", date.IsDaylightSavingTime() ? "1" : "0", date.ToString("yyMMddHHmmss"));
        }

        /// <summary>
        /// Each read starts from a new empty archive. Both dates are formatted even when the mode
        /// leaves one or both of them out.
        /// </summary>
        public override void Read(I1107 topConnection, bool isLastItem)
        {
            archive = new MeterObjectArchive();

            string startDate = GetDateStringWithSummerWinterBit(startDateLogger);
            string endDate = GetDateStringWithSummerWinterBit(endDateLogger);
            string size = blockSize.ToString();

            // An empty string leaves that bound open. ReadAll sends no dates, ReadFromStart sends
            // only the start, ReadUntilEnd sends only the end, and Normal sends both.
            switch (ReadAll)
            {
                case ReadMode.ReadAll:
                    Args = new[] { "", "", size };
                    break;
                case ReadMode.ReadFromStart:
                    Args = new[] { startDate, "", size };
                    break;
                case ReadMode.ReadUntilEnd:
                    Args = new[] { "", endDate, size };
                    break;
                case ReadMode.Normal:
                    Args = new[] { startDate, endDate, size };
                    break;
                default:
                    // An unknown mode throws before base.Read is reached, so no request goes out.
                    throw new ArgumentException("Unsupported readmode");
            }

            base.Read(topConnection, isLastItem);
        }

        /// <summary>
        /// Write calls this method, but archive values record nothing to check against later.
        /// </summary>
        protected override void SetValidationValues()
        {
            // intentionally left blank so no base call is needed
        }

        /// <summary>
        /// Marks the value Valid without any comparison and signals a successful write.
        /// </summary>
        protected override void Validate()
        {
            State = UTEnums.MeterObjectValueStates.Valid;
            OnValueWritten(true);
        }

        /// <summary>
        /// GetValueForConnection yields an empty string, so Write sends one empty argument.
        /// PrepareForReport calls archive.ToString(), so archive must be set first, by Read or by a
        /// derived constructor.
        /// </summary>
        public override String ToString(UTEnums.ToStringParam param)
        {
            String result = "";

            switch (param)
            {
                case UTEnums.ToStringParam.GetValueForConnection:
                    result = "";
                    break;
                case UTEnums.ToStringParam.PrepareForDatabase:
                    result = base.ToString(param);
                    break;
                case UTEnums.ToStringParam.PrepareForReport:
                    result = archive.ToString();
                    break;
                default:
                    throw new ArgumentException("Format parameter not supported by the business layer");
            }
            return result;
        }

        public virtual DataView ShowArchiveInDataGrid()
        {
            throw new NotImplementedException("Should not be called here.");
        }

        /// <summary>
        /// Does nothing when no archive exists yet.
        /// </summary>
        public void Clear()
        {
            if (archive != null)
                archive.Clear();
        }

        /// <summary>
        /// Rights are checked first, so a missing Write action throws before the connection is
        /// touched. Both handlers are attached before Write is issued so that the replies are
        /// caught.
        /// </summary>
        public override void Write(I1107 topConnection, bool isLastItem)
        {
            this.isLastItem = isLastItem;
            MeterObjectActions action = GetAction(UTEnums.MoActions.Write);
            if (action == null)
                throw new Exception("Insufficient rights for writing MOV");

            myConnection = topConnection;
            string[] writeArgs = { ToString(UTEnums.ToStringParam.GetValueForConnection) };
            myConnection.ReadOrWriteFinished += myConnection_WriteFinished;
            myConnection.DataMessageReceived += OnWrite_DataMessageReceived;
            SetValidationValues();
            myConnection.Write(WriteCommand.ToString(), Code, writeArgs, action.Password);
        }

        public override void ParseFormat()
        {
        }

        /// <summary>
        /// Gets the concrete type from the cell value object's ObjectType name, casts CellMov to
        /// the matching class and passes it the raw cell text. Billing, Scheduler and all
        /// archive-like types throw. Integer uses int.Parse, which throws on text that is not a
        /// number. FixedPoint goes through SetValueWithValidation instead of a plain set.
        /// </summary>
        protected void TrySetValue(MeterObjectArchiveRowCell cell)
        {
            var mov = (MeterObjectValue)cell.CellMov;
            // The enum is resolved from the string form of ObjectType, so the name must match a
            // MoTypes member.
            var type = (UTEnums.MoTypes)UTEnums.StringToEnum(typeof(UTEnums.MoTypes), mov.ObjectType.ToString());

            switch (type)
            {
                case UTEnums.MoTypes.Billing:
                    throw new Exception("Setting a value cannot happen on Billing data object.");
                case UTEnums.MoTypes.BitField:
                    ((MeterObjectBitFieldValue)cell.CellMov).SetValue(cell.Cellvalue);
                    return;
                case UTEnums.MoTypes.Date:
                case UTEnums.MoTypes.ShortDate:
                    ((MeterObjectDateValue)cell.CellMov).SetValue(cell.Cellvalue);
                    return;
                case UTEnums.MoTypes.DateTime:
                    ((MeterObjectDateTimeValue)cell.CellMov).SetValue(cell.Cellvalue);
                    return;
                case UTEnums.MoTypes.FixedPoint:
                    ((MeterObjectFixedPointValue)cell.CellMov).SetValueWithValidation(cell.Cellvalue);
                    return;
                case UTEnums.MoTypes.Archive:
                    throw new Exception("Setting a value cannot happen on an archive object.");
                case UTEnums.MoTypes.Logger:
                    throw new Exception("Setting a value cannot happen on an archive object.");
                case UTEnums.MoTypes.LoggerHistorical:
                    throw new Exception("Setting a value cannot happen on an archive object.");
                case UTEnums.MoTypes.EventLog:
                    throw new Exception("Setting a value cannot happen on an archive object.");
                case UTEnums.MoTypes.Integer:
                    ((MeterObjectIntegerValue)cell.CellMov).SetValue(int.Parse(cell.Cellvalue));
                    return;
                case UTEnums.MoTypes.Password:
                    ((MeterObjectPasswordValue)cell.CellMov).SetValue(cell.Cellvalue);
                    return;
                case UTEnums.MoTypes.String:
                    ((MeterObjectStringValue)cell.CellMov).SetValue(cell.Cellvalue);
                    return;
                case UTEnums.MoTypes.Scheduler:
                    throw new Exception("Setting a value cannot happen on Scheduler object.");
                case UTEnums.MoTypes.Time:
                case UTEnums.MoTypes.ShortTime:
                    ((MeterObjectTimeValue)cell.CellMov).SetValue(cell.Cellvalue);
                    return;
                default:
                    throw new Exception("TrySetValue shouldn't reach default.");
            }
        }

        /// <summary>
        /// Builds a one-column "Error" table whose single row holds the text of the first cell of
        /// the first row of the first section. It needs dataTable to exist and the archive to hold
        /// at least one such cell.
        /// </summary>
        protected void BuildErrorDataSet()
        {
            dataTable.Columns.Add("Error", typeof(string));
            DataRow row = dataTable.NewRow();
            row["Error"] = archive.Sections[0].Rows[0].Cells[0].Cellvalue.ToString();
            dataTable.Rows.Add(row);
        }

        /// <summary>
        /// Only Code is copied. The read mode, dates, block size and archive go back to their
        /// defaults.
        /// </summary>
        public override object Clone()
        {
            return new MeterObjectArchiveValue { Code = Code };
        }

        /// <summary>
        /// The numeric values are fixed at 0 to 3, in the order ReadAll, ReadFromStart,
        /// ReadUntilEnd, Normal.
        /// </summary>
        public enum ReadMode
        {
            ReadAll = 0,
            ReadFromStart = 1,
            ReadUntilEnd = 2,
            Normal = 3
        }
    }
}
