/*
 * Records a user name, that user's group name and the id of the last saved connection stack, as a
 * domain object with an int key.
 */
using System;
using Fenrinor.GenericDatabase.Business;

namespace Fenrinor.UserDatabase.Business
{
    [Serializable]
    public class UserSession : SimpleDomainObject<int>
    {
        #region Constructors and Destructor
        /// <summary>
        /// LastSavedConnectionStackId is not set here and starts at 0.
        /// </summary>
        public UserSession(string name, string group)
        {
            this.userName = name;
            this.userGroupName = group;
        }

        public UserSession() : this(string.Empty, string.Empty)
        {
        }
        #endregion

        #region Public Properties
        public virtual string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
            }
        }

        public virtual string UserGroupName
        {
            get
            {
                return userGroupName;
            }
            set
            {
                userGroupName = value;
            }
        }

        /// <summary>
        /// A plain int rather than a ConnectionStack reference, so nothing here checks that a stack
        /// with this id exists.
        /// </summary>
        public virtual int LastSavedConnectionStackId
        {
            get
            {
                return lastSavedConnectionStackId;
            }
            set
            {
                lastSavedConnectionStackId = value;
            }
        }
        #endregion

        #region Fields
        private string userName;

        private string userGroupName;

        private int lastSavedConnectionStackId;
        #endregion
    }
}
