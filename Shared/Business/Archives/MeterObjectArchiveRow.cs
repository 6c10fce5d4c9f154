/*
 * A row of an archive section: a timestamp and VDEW kept as text, plus a list of cells that starts
 * empty.
 */
using System;
using System.Collections.Generic;

namespace Shared.Business.Archives
{
    /// <summary>
    /// A single row of an MeterObjectArchiveSection.
    /// </summary>
    public class MeterObjectArchiveRow
    {
        public List<MeterObjectArchiveRowCell> Cells { get; set; }
        public MeterObjectArchiveRow()
        {
            Cells = new List<MeterObjectArchiveRowCell>();
        }

        public String TimeStamp { get; set; }
        public String VDEW { get; set; }
    }
}
