/*
 * A named list type for MeterTypeGroup items, built on SortableBindingList and adding no members
 * beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class MeterTypeGroupCollection : SortableBindingList<MeterTypeGroup>
    {
        public MeterTypeGroupCollection()
            : base()
        {
        }

        public MeterTypeGroupCollection(IList<MeterTypeGroup> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
