using System;
using System.Collections.Generic;

using Fenrinor.UserGroupDatabase.Business;

using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.UserGroupDatabase.Collections
{
    /// <summary>
    /// This class is a strogly tiped collection for the Object User
    /// </summary>
    public class UserCollection : SortableBindingList<User>
    {
        #region Public Constructors

        public UserCollection() : base() { }

        /// <summary>
        /// Copies the given users into a new sortable binding list.
        /// </summary>
        public UserCollection(IList<User> list)
        {
            AddRange(list);
        }
        #endregion
    }
}
