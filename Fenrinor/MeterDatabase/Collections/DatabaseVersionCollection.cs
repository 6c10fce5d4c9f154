/*
 * A named list type for DatabaseVersion items, built on SortableBindingList and adding no members
 * beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class DatabaseVersionCollection : SortableBindingList<DatabaseVersion>
    {
        public DatabaseVersionCollection()
            : base()
        {
        }

        public DatabaseVersionCollection(IList<DatabaseVersion> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
