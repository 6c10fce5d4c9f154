/*
 * A named list type for MeterTypeGroupDescription items, built on SortableBindingList and adding
 * no members beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class MeterTypeGroupDescriptionCollection : SortableBindingList<MeterTypeGroupDescription>
    {
        public MeterTypeGroupDescriptionCollection()
            : base()
        {
        }

        public MeterTypeGroupDescriptionCollection(IList<MeterTypeGroupDescription> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
