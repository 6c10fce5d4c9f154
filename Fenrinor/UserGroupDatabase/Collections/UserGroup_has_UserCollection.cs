using System;
using System.Collections.Generic;

using Fenrinor.UserGroupDatabase.Business;

using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.UserGroupDatabase.Collections
{
    /// <summary>
    /// This class is a strogly tiped collection for the Object UserGroup_has_User
    /// </summary>
    public class UserGroup_has_UserCollection : SortableBindingList<UserGroup_has_User>
    {
        #region Public Constructors

        public UserGroup_has_UserCollection() : base() { }

        /// <summary>
        /// Copies the given membership rows into a new sortable binding list.
        /// </summary>
        public UserGroup_has_UserCollection(IList<UserGroup_has_User> list)
        {
            AddRange(list);
        }
        #endregion
    }
}
