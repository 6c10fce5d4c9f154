/*
 * Represents one archive row: a timestamp kept as text, a VDEW string and an ordered list of
 * cells.
 */
namespace Fenrinor.Business.Archives
{
    using System.Collections.Generic;

    public class MeterObjectArchiveRow
    {
        private List<MeterObjectArchiveRowCell> cells;

        /// <summary>
        /// The row's timestamp stays unparsed text, unlike the DateTime held in the section header.
        /// </summary>
        private string timeStamp;

        private string vdew;

        public MeterObjectArchiveRow()
        {
            // Cells starts as an empty list, so a row can be filled by appending. TimeStamp and
            // VDEW stay null until they are set.
            this.cells = new List<MeterObjectArchiveRowCell>();
        }

        public string TimeStamp
        {
            get
            {
                return this.timeStamp;
            }

            set
            {
                this.timeStamp = value;
            }
        }


        public string VDEW
        {
            get
            {
                return this.vdew;
            }

            set
            {
                this.vdew = value;
            }
        }

        public List<MeterObjectArchiveRowCell> Cells
        {
            get
            {
                return this.cells;
            }

            set
            {
                this.cells = value;
            }
        }
    }
}
