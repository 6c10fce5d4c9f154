/*
 * Provides a bindable, sortable list of ConnectionStack items built on SortableBindingList. It can
 * be created empty or filled from an existing IList.
 */
using System.Collections.Generic;
using Fenrinor.GenericDatabase.Collections;
using Fenrinor.UserDatabase.Business;

namespace Fenrinor.UserDatabase.Collections
{
    /// <summary>
    /// 通信スタックコレクションクラスです
    /// </summary>
    [System.Serializable]
    public class ConnectionStackCollection : SortableBindingList<ConnectionStack>
    {
        #region Constructors and Destructor
        public ConnectionStackCollection()
        {

        }

        public ConnectionStackCollection(IList<ConnectionStack> list)
        {
            this.AddRange(list);
        }
        #endregion
    }
}
