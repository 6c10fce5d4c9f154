/*
 * A named list type for MeterObjectInterval items, built on SortableBindingList and adding no
 * members beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class MeterObjectIntervalCollection : SortableBindingList<MeterObjectInterval>
    {
        public MeterObjectIntervalCollection()
            : base()
        {
        }

        public MeterObjectIntervalCollection(IList<MeterObjectInterval> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
