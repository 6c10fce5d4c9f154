/*
 * A named list type for MeterObjectPasswordDescription items, built on SortableBindingList and
 * adding no members beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class MeterObjectPasswordDescriptionCollection : SortableBindingList<MeterObjectPasswordDescription>
    {
        public MeterObjectPasswordDescriptionCollection()
            : base()
        {
        }

        public MeterObjectPasswordDescriptionCollection(IList<MeterObjectPasswordDescription> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
