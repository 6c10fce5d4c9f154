/*
 * A named list type for UniprogMeterObject items, built on SortableBindingList and adding no
 * members beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class UniprogMeterObjectCollection : SortableBindingList<UniprogMeterObject>
    {
        public UniprogMeterObjectCollection()
            : base()
        {
        }

        public UniprogMeterObjectCollection(IList<UniprogMeterObject> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
