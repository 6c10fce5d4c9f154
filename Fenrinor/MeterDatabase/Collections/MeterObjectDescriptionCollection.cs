/*
 * A named list type for MeterObjectDescription items, built on SortableBindingList and adding no
 * members beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class MeterObjectDescriptionCollection : SortableBindingList<MeterObjectDescription>
    {
        public MeterObjectDescriptionCollection()
            : base()
        {
        }

        public MeterObjectDescriptionCollection(IList<MeterObjectDescription> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
