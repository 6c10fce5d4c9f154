/*
 * Groups one header with the rows recorded under it. MeterObjectArchive keeps an ordered list of
 * these sections.
 */
namespace Fenrinor.Business.Archives
{
    using System.Collections.Generic;

    public class MeterObjectArchiveSection
    {
        private MeterObjectArchiveHeader header;

        private List<MeterObjectArchiveRow> rows;

        public MeterObjectArchiveSection()
        {
            // Both members are created up front, so a new section can have its header fields set
            // and rows appended without null checks.
            this.header = new MeterObjectArchiveHeader();
            this.rows = new List<MeterObjectArchiveRow>();
        }

        public List<MeterObjectArchiveRow> Rows
        {
            get
            {
                return this.rows;
            }

            set
            {
                this.rows = value;
            }
        }

        public MeterObjectArchiveHeader Header
        {
            get
            {
                return this.header;
            }

            set
            {
                this.header = value;
            }
        }
    }
}
