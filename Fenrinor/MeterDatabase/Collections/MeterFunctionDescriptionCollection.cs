/*
 * A named list type for MeterFunctionDescription items, built on SortableBindingList and adding no
 * members beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class MeterFunctionDescriptionCollection : SortableBindingList<MeterFunctionDescription>
    {
        public MeterFunctionDescriptionCollection()
            : base()
        {
        }

        public MeterFunctionDescriptionCollection(IList<MeterFunctionDescription> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
