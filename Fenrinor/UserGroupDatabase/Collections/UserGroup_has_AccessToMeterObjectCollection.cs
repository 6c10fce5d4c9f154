/*
 * Sortable binding list of UserGroup_has_AccessToMeterObject links, built either empty or from an
 * existing list.
 */
using System;
using System.Collections.Generic;

using Fenrinor.UserGroupDatabase.Business;

using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.UserGroupDatabase.Collections
{
    /// <summary>
    /// This class is a strogly tiped collection for the Object UserGroup_has_AccessToMeterObject
    /// </summary>
    public class UserGroup_has_AccessToMeterObjectCollection : SortableBindingList<UserGroup_has_AccessToMeterObject>
    {
        #region Public Constructors

        public UserGroup_has_AccessToMeterObjectCollection() : base() { }

        public UserGroup_has_AccessToMeterObjectCollection(IList<UserGroup_has_AccessToMeterObject> list)
        {
            // Appends the given links through AddRange in the order the list supplies them.
            AddRange(list);
        }
        #endregion
    }
}
