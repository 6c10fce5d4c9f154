/*
 * A named list type for MeterActionType items, built on SortableBindingList and adding no members
 * beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class MeterActionTypeCollection : SortableBindingList<MeterActionType>
    {
        public MeterActionTypeCollection()
            : base()
        {
        }

        public MeterActionTypeCollection(IList<MeterActionType> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
