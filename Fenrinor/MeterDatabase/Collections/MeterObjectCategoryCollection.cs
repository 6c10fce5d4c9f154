/*
 * A named list type for MeterObjectCategory items, built on SortableBindingList and adding no
 * members beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class MeterObjectCategoryCollection : SortableBindingList<MeterObjectCategory>
    {
        public MeterObjectCategoryCollection()
            : base()
        {
        }

        public MeterObjectCategoryCollection(IList<MeterObjectCategory> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
