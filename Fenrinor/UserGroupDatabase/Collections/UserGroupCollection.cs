using System;
using System.Collections.Generic;

using Fenrinor.UserGroupDatabase.Business;

using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.UserGroupDatabase.Collections
{
    /// <summary>
    /// This class is a strogly tiped collection for the Object UserGroup
    /// </summary>
    public class UserGroupCollection : SortableBindingList<UserGroup>
    {
        #region Public Constructors

        public UserGroupCollection() : base() { }

        /// <summary>
        /// Copies the given groups into a new sortable binding list.
        /// </summary>
        public UserGroupCollection(IList<UserGroup> list)
        {
            AddRange(list);
        }
        #endregion
    }
}
