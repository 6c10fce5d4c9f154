/*
 * Dictionary of meter object values keyed by their Code, where storing replaces any entry with the
 * same code.
 */
using System.Collections.Generic;

namespace Shared.Business.Connection
{
    public class MeterObjectValueCache : Dictionary<string, MeterObjectValue>
    {
        public MeterObjectValueCache()
        {
            Clear();
        }

        public void Store(MeterObjectValue mov)
        {
            this[mov.Code] = mov;
        }
    }
}
