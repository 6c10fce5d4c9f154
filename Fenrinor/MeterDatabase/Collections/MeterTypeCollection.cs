/*
 * A named list type for MeterType items, built on SortableBindingList and adding no members beyond
 * its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class MeterTypeCollection : SortableBindingList<MeterType>
    {
        public MeterTypeCollection()
            : base()
        {
        }

        public MeterTypeCollection(IList<MeterType> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
