/*
 * A named list type for TypeEnumerationValueDescription items, built on SortableBindingList and
 * adding no members beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class TypeEnumerationValueDescriptionCollection : SortableBindingList<TypeEnumerationValueDescription>
    {
        public TypeEnumerationValueDescriptionCollection()
            : base()
        {
        }

        public TypeEnumerationValueDescriptionCollection(IList<TypeEnumerationValueDescription> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
