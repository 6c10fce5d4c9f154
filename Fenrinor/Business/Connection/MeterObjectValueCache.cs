/*
 * Holds meter object values keyed by string; Store keys each value by its code and replaces any
 * earlier entry with that code.
 */
using System;
using System.Collections.Generic;

namespace Fenrinor.Business.Connection
{
    public class MeterObjectValueCache : Dictionary<String, MeterObjectValue>
    {
        public MeterObjectValueCache()
        {
            Clear();
        }

        public void Store( MeterObjectValue mov )
        {
            base[mov.Code] = mov;
        }
    }  
}
