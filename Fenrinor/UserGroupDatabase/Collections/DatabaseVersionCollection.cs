using System;
using System.Collections.Generic;

using Fenrinor.UserGroupDatabase.Business;

using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.UserGroupDatabase.Collections
{
    /// <summary>
    /// This class is a strogly tiped collection for the Object DatabaseVersion
    /// </summary>
    public class DatabaseVersionCollection : SortableBindingList<DatabaseVersion>
    {
        #region Public Constructors

        public DatabaseVersionCollection() : base() { }

        /// <summary>
        /// Copies the given list's items into a new sortable binding list for UI binding.
        /// </summary>
        public DatabaseVersionCollection(IList<DatabaseVersion> list)
        {
            AddRange(list);
        }
        #endregion
    }
}
