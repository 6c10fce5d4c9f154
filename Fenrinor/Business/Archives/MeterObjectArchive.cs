/*
 * Holds an archive as an ordered list of sections. The list starts empty, and the setter or Clear
 * replaces it as a whole.
 */
namespace Fenrinor.Business.Archives
{
    using System.Collections.Generic;

    public class MeterObjectArchive
    {
        private List<MeterObjectArchiveSection> sections;

        public MeterObjectArchive()
        {
            this.sections = new List<MeterObjectArchiveSection>();
        }

        public List<MeterObjectArchiveSection> Sections
        {
            get
            {
                return this.sections;
            }

            set
            {
                this.sections = value;
            }
        }

        public void Clear()
        {
           // This swaps in a new list, so a list read earlier from Sections keeps its old
           // contents.
           this.sections = new List<MeterObjectArchiveSection>();
        }
    }
}
