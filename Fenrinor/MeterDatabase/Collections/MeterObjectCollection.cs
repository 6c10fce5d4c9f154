/*
 * A named list type for MeterObject items, built on SortableBindingList and adding no members
 * beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class MeterObjectCollection : SortableBindingList<MeterObject>
    {
        public MeterObjectCollection()
            : base()
        {
        }

        public MeterObjectCollection(IList<MeterObject> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
