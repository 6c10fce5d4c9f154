/*
 * A named list type for MeterObject_has_MeterTypeVersion items, built on SortableBindingList and
 * adding no members beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class MeterObject_has_MeterTypeVersionCollection : SortableBindingList<MeterObject_has_MeterTypeVersion>
    {
        public MeterObject_has_MeterTypeVersionCollection()
            : base()
        {
        }

        public MeterObject_has_MeterTypeVersionCollection(IList<MeterObject_has_MeterTypeVersion> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
