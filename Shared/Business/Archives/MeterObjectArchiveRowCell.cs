/*
 * Holds one cell as display text plus an optional object value; ToString returns only the text.
 */
using System;

namespace Shared.Business.Archives
{
    public class MeterObjectArchiveRowCell
    {
        public Object CellMeterObjectValue { get; set; }
        public String CellValue { get; set; }

        public MeterObjectArchiveRowCell(String cellValue, Object meterObjectValue)
        {
            CellValue = cellValue;
            CellMeterObjectValue = meterObjectValue;
        }

        public MeterObjectArchiveRowCell(String cellValue)
        {
            CellValue = cellValue;
            CellMeterObjectValue = null;
        }

        /// <summary>
        /// Gives empty, non-null text and no object, so ToString returns String.Empty rather than
        /// null.
        /// </summary>
        public MeterObjectArchiveRowCell() : this(String.Empty, null) { }
        public override string ToString()
        {
            return CellValue;
        }
    }
}
