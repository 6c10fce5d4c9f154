/*
 * Interval row tied to a MeterObject by moId, with nullable long bounds moiMin and moiMax and the
 * nullable fields moiMinUsed, moiMinIncl, moiMaxUsed and moiMaxIncl.
 */
using System.ComponentModel;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MeterObjectInterval : IEntity
    {
        public long moId { get; set; }
        public long moiId { get; set; }
        public long? moiMinUsed { get; set; }
        public long? moiMin { get; set; }
        public long? moiMinIncl { get; set; }
        public long? moiMaxUsed { get; set; }
        public long? moiMax { get; set; }
        public long? moiMaxIncl { get; set; }

        public MeterObject mo { get; set; }
    }
}
