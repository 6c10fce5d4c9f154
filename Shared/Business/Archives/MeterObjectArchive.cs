/*
 * Holds an archive as a list of sections; Clear assigns a new empty list, so references to the old
 * list keep their sections.
 */
using System.Collections.Generic;

namespace Shared.Business.Archives
{
    public class MeterObjectArchive
    {
       public List<MeterObjectArchiveSection> Sections { get; set; }
       public MeterObjectArchive()
       {
           Sections = new List<MeterObjectArchiveSection>();
       }

       public void Clear()
       {
           Sections = new List<MeterObjectArchiveSection>();
       }
    }
}
