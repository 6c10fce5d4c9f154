/*
 * Translation row of a MeterType (mtId, mt) holding a description and the image path read by
 * ImagePath for one mtdLanguage.
 */
using System.ComponentModel;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MeterTypeDescription : IEntity
    {
        public long mtdId { get; set; }
        public long mtId { get; set; }
        public string mtdDescription { get; set; }
        public string mtdImage { get; set; }
        public string mtdLanguage { get; set; }
        
        public MeterType mt { get; set; }
    }
}
