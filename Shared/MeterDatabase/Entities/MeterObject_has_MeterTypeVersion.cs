/*
 * Join row linking a MeterObject (moId) to a MeterTypeVersion (mtvId), with its own key
 * mo_has_mtvId.
 */
using System.ComponentModel;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MeterObject_has_MeterTypeVersion : IEntity
    {
        public long mo_has_mtvId { get; set; }
        public long moId { get; set; }
        public long mtvId { get; set; }
        
        public MeterObject mo { get; set; }
        public MeterTypeVersion mtv { get; set; }
    }
}
