/*
 * A named list type for MeterType_has_MeterObject items, built on SortableBindingList and adding
 * no members beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class MeterType_has_MeterObjectCollection : SortableBindingList<MeterType_has_MeterObject>
    {
        public MeterType_has_MeterObjectCollection()
            : base()
        {
        }

        public MeterType_has_MeterObjectCollection(IList<MeterType_has_MeterObject> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
