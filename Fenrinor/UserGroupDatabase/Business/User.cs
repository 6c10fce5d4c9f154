/*
 * Holds a user's name, language, integer administrator flag and password, keeping the password
 * only in the form produced by UTEncrypt.Encrypt. The UserPassword property converts between plain
 * and stored forms on each access, while UserPasswordEncrypted exposes the stored form unchanged.
 * Group memberships are UserGroup_has_User link objects, and the add and remove methods update
 * both the list and the link's back-reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Fenrinor.GenericDatabase.Business;
using Fenrinor.Infra;

namespace Fenrinor.UserGroupDatabase.Business
{
    public class User : SimpleDomainObject<Int32>
    {
        private String userName;
        private String userPassword;
        private String userLanguage;
        private IList<UserGroup_has_User> userGroup_has_Users;
        private Int32 isAdministrator;

        public User(String userName, String userPassword, String userLanguage)
        {
            this.userName = userName;
            // The field never holds the plain text given here, only Encrypt's output.
            this.userPassword = UTEncrypt.Encrypt(userPassword);
            this.userLanguage = userLanguage;
        }

        public User()
            : this(string.Empty, string.Empty, string.Empty)
        {
        }

        public virtual Int32 IsAdministrator
        {
            get { return isAdministrator; }
            set { isAdministrator = value; }
        }

        /// <summary>
        /// Setting this skips Encrypt, so the value must already be in the form Decrypt accepts.
        /// </summary>
        public virtual String UserPasswordEncrypted
        {
            get { return userPassword; }
            set { userPassword = value; }
        }

        public virtual String UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        public virtual String UserPassword
        {
            get
            {
                // Null or empty stored values are returned as they are instead of being passed to
                // Decrypt.
                if (String.IsNullOrEmpty(userPassword))
                    return userPassword;
                else
                    return UTEncrypt.Decrypt(userPassword);
            }
            set
            {
                // Null becomes an empty string, so setting null and then reading gives "".
                if (value != null)
                    userPassword = UTEncrypt.Encrypt(value);
                else
                    userPassword = String.Empty;
            }
        }

        public virtual String UserLanguage
        {
            get { return userLanguage; }
            set { userLanguage = value; }
        }

        public virtual IList<UserGroup_has_User> UserGroup_has_Users
        {
            get
            {
                // Created on first access, so the add and remove methods never meet a null list.
                if (userGroup_has_Users == null)
                    userGroup_has_Users = new List<UserGroup_has_User>();
                return userGroup_has_Users;
            }
            set { userGroup_has_Users = value; }
        }

        public virtual void AddUserGroup_has_User(UserGroup_has_User userGroup_has_User)
        {
            this.UserGroup_has_Users.Add(userGroup_has_User);
            userGroup_has_User.User = this;
        }

        public virtual void RemoveUserGroup_has_User(UserGroup_has_User userGroup_has_User)
        {
            this.UserGroup_has_Users.Remove(userGroup_has_User);
            // The back-reference is cleared even when the link was not in the list.
            userGroup_has_User.User = null;
        }
    }
}
