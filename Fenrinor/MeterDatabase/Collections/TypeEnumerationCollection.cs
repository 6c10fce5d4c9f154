/*
 * A named list type for TypeEnumeration items, built on SortableBindingList and adding no members
 * beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class TypeEnumerationCollection : SortableBindingList<TypeEnumeration>
    {
        public TypeEnumerationCollection()
            : base()
        {
        }

        public TypeEnumerationCollection(IList<TypeEnumeration> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
