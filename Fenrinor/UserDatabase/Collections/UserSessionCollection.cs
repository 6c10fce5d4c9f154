/*
 * Provides a bindable, sortable list of UserSession items built on SortableBindingList. It can be
 * created empty or filled from an existing IList.
 */
using System.Collections.Generic;
using Fenrinor.GenericDatabase.Collections;
using Fenrinor.UserDatabase.Business;

namespace Fenrinor.UserDatabase.Collections
{
    /// <summary>
    /// ユーザーセッションコレクションクラスです
    /// </summary>
    [System.Serializable]
    public class UserSessionCollection : SortableBindingList<UserSession>
    {
        #region Constructors and Destructor
        public UserSessionCollection()
        {

        }
        public UserSessionCollection(IList<UserSession> list)
        {
            this.AddRange(list);
        }
        #endregion
    }
}
