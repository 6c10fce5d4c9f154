using System;
using System.Collections.Generic;

using Fenrinor.UserGroupDatabase.Business;

using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.UserGroupDatabase.Collections
{
    /// <summary>
    /// This class is a strogly tiped collection for the Object UserGroup_has_MeterType
    /// </summary>
    public class UserGroup_has_MeterTypeCollection : SortableBindingList<UserGroup_has_MeterType>
    {
        #region Public Constructors

        public UserGroup_has_MeterTypeCollection() : base() { }

        /// <summary>
        /// Copies the given meter type rows into a new sortable binding list.
        /// </summary>
        public UserGroup_has_MeterTypeCollection(IList<UserGroup_has_MeterType> list)
        {
            AddRange(list);
        }
        #endregion
    }
}
