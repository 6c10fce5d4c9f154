/*
 * Format string moufFormat tied to one MeterObject (moId) and one MeterType (mtId).
 */
using System.ComponentModel;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MeterObjectUnusualFormat : IEntity
    {
        public long moufId { get; set; }
        public long mtId { get; set; }
        public long moId { get; set; }
        public string moufFormat { get; set; }

        public MeterObject mo { get; set; }
        public MeterType mt { get; set; }
    }
}
