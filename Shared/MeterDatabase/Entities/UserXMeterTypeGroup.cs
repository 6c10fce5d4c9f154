/*
 * Join row linking a User to a MeterTypeGroup through userId and mtgId, with navigations to both
 * ends.
 */
using System.ComponentModel;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)] 
    public class UserXMeterTypeGroup : IEntity
    {
        public long userId { get; set; }
        public long mtgId { get; set; }

        public MeterTypeGroup mtg { get; set; }
        public User user { get; set; }
    }
}
