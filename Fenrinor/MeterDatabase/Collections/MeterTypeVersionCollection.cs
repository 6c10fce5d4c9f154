/*
 * A named list type for MeterTypeVersion items, built on SortableBindingList and adding no members
 * beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class MeterTypeVersionCollection : SortableBindingList<MeterTypeVersion>
    {
        public MeterTypeVersionCollection()
            : base()
        {
        }

        public MeterTypeVersionCollection(IList<MeterTypeVersion> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
