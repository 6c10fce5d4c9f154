/*
 * A named list type for MeterAction items, built on SortableBindingList and adding no members
 * beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class MeterActionCollection : SortableBindingList<MeterAction>
    {
        public MeterActionCollection()
            : base()
        {
        }

        public MeterActionCollection(IList<MeterAction> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
