/*
 * One translated password name of a MeterObjectPassword, linked by mopId and mop and matched on
 * trimmed mopdLanguage.
 */
using System.ComponentModel;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MeterObjectPasswordDescription : IEntity
    {
        public long mopdId { get; set; }
        public long mopId { get; set; }
        public string mopdPasswordName { get; set; }
        public string mopdLanguage { get; set; }
                
        public MeterObjectPassword mop { get; set; }
    }
}
