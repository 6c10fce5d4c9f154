/*
 * One translated description of a MeterObjectCategory, linked by mocId and moc and matched on
 * trimmed mocdLanguage.
 */
using System.ComponentModel;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MeterObjectCategoryDescription : IEntity
    {
        public long mocdId { get; set; }
        public long mocId { get; set; }
        public string mocdLanguage { get; set; }
        public string mocdDescription { get; set; }        
        
        public MeterObjectCategory moc { get; set; }
    }
}
