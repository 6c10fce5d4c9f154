/*
 * Provides a bindable, sortable list of ConnectionProperty items built on SortableBindingList. It
 * can be created empty or filled from an existing IList.
 */
using System.Collections.Generic;
using Fenrinor.GenericDatabase.Collections;
using Fenrinor.UserDatabase.Business;

namespace Fenrinor.UserDatabase.Collections
{
    /// <summary>
    /// 通信プロパティコレクションクラスです
    /// </summary>
    [System.Serializable]
    public class ConnectionPropertyCollection : SortableBindingList<ConnectionProperty>
    {
        #region Constructors and Destructor
        public ConnectionPropertyCollection()
        {

        }
        public ConnectionPropertyCollection(IList<ConnectionProperty> list)
        {
            this.AddRange(list);
        }
        #endregion
    }
}
