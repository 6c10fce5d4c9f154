/*
 * A named list type for MeterFunction items, built on SortableBindingList and adding no members
 * beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class MeterFunctionCollection : SortableBindingList<MeterFunction>
    {
        public MeterFunctionCollection()
            : base()
        {
        }

        public MeterFunctionCollection(IList<MeterFunction> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
