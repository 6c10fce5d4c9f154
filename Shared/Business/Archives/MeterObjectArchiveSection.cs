/*
 * Groups one archive header with its rows; the constructor creates both, so a new section has a
 * header and an empty row list.
 */
using System.Collections.Generic;

namespace Shared.Business.Archives
{
    public class MeterObjectArchiveSection
    {
        public List<MeterObjectArchiveRow> Rows { get; set; }
        /// <summary>
        /// Header of the section.
        /// </summary>
        public MeterObjectArchiveHeader Header { get; set; }
        public MeterObjectArchiveSection()
        {
            Header = new MeterObjectArchiveHeader();
            Rows = new List<MeterObjectArchiveRow>();
        }
    }
}
