/*
 * A named list type for TypeEnumerationValue items, built on SortableBindingList and adding no
 * members beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class TypeEnumerationValueCollection : SortableBindingList<TypeEnumerationValue>
    {
        public TypeEnumerationValueCollection()
            : base()
        {
        }

        public TypeEnumerationValueCollection(IList<TypeEnumerationValue> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
