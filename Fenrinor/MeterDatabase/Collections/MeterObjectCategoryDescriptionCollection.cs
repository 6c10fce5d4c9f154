/*
 * A named list type for MeterObjectCategoryDescription items, built on SortableBindingList and
 * adding no members beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class MeterObjectCategoryDescriptionCollection : SortableBindingList<MeterObjectCategoryDescription>
    {
        public MeterObjectCategoryDescriptionCollection()
            : base()
        {
        }

        public MeterObjectCategoryDescriptionCollection(IList<MeterObjectCategoryDescription> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
