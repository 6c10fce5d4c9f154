/*
 * A named list type for MeterTypeDescription items, built on SortableBindingList and adding no
 * members beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class MeterTypeDescriptionCollection : SortableBindingList<MeterTypeDescription>
    {
        public MeterTypeDescriptionCollection()
            : base()
        {
        }

        public MeterTypeDescriptionCollection(IList<MeterTypeDescription> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
