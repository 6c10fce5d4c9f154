/*
 * A named list type for MeterObjectPassword items, built on SortableBindingList and adding no
 * members beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class MeterObjectPasswordCollection : SortableBindingList<MeterObjectPassword>
    {
        public MeterObjectPasswordCollection()
            : base()
        {
        }

        public MeterObjectPasswordCollection(IList<MeterObjectPassword> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
