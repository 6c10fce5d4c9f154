/*
 * A named list type for ErrorCodeDescription items, built on SortableBindingList and adding no
 * members beyond its two constructors.
 */
using System.Collections.Generic;
using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class ErrorCodeDescriptionCollection : SortableBindingList<ErrorCodeDescription>
    {
        public ErrorCodeDescriptionCollection()
        : base()
        {
        }

        public ErrorCodeDescriptionCollection(IList<ErrorCodeDescription> list)
        : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
