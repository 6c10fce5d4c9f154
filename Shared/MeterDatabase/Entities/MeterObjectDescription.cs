/*
 * One translation of a MeterObject's name and description, linked by moId and mo and matched on
 * trimmed modLanguage.
 */
using System.ComponentModel;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MeterObjectDescription : IEntity
    {
        public long modId { get; set; }
        public long moId { get; set; }
        public string modLanguage { get; set; }
        public string modDescription { get; set; }
        public string modName { get; set; }
        
        public MeterObject mo { get; set; }
    }
}
