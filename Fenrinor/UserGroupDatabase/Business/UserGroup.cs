/*
 * Holds a named user group together with three link lists: users, meter object access and meter
 * types. Each list getter creates an empty list on first read, so callers can add to it without a
 * null check. The Add and Remove methods keep both sides of a link in step: they change this
 * group's list and set or clear the link's UserGroup back-reference.
 */
using System.Collections.Generic;
using Fenrinor.GenericDatabase.Business;

namespace Fenrinor.UserGroupDatabase.Business
{
    public class UserGroup : SimpleDomainObject<int>
    {
	    private string name;
	    /// <summary>
	    /// These three fields stay null until their property getter runs or a setter assigns them.
	    /// </summary>
	    private IList<UserGroup_has_User> userGroup_has_Users;
	    private IList<UserGroup_has_AccessToMeterObject> userGroup_has_AccessToMeterObjects;
	    private IList<UserGroup_has_MeterType> userGroup_has_MeterTypes;
	

	    public UserGroup(string name) 
	    {
		    this.name = name;
	    }
	
	    public UserGroup() : this(string.Empty) { }
	
	    public virtual string Name
	    {
		    get { return this.name; }
            set { this.name = value; }
	    }

        public virtual IList<UserGroup_has_MeterType> UserGroup_has_MeterTypes
        {
            get
            {
                // Assigning null through the setter does not stick: the next read replaces it with
                // a new empty list.
                if (this.userGroup_has_MeterTypes == null)
                    this.userGroup_has_MeterTypes = new List<UserGroup_has_MeterType>();
                return this.userGroup_has_MeterTypes;
            }
            set { this.userGroup_has_MeterTypes = value; }
        }

        public virtual IList<UserGroup_has_User> UserGroup_has_Users
        {
            get
            {
                if (this.userGroup_has_Users == null)
                    this.userGroup_has_Users = new List<UserGroup_has_User>();
                return this.userGroup_has_Users;
            }
            set { this.userGroup_has_Users = value; }
        }

	    public virtual IList<UserGroup_has_AccessToMeterObject> UserGroup_has_AccessToMeterObjects
	    {
		    get 
		    { 
			    if (this.userGroup_has_AccessToMeterObjects == null)
				    this.userGroup_has_AccessToMeterObjects = new List<UserGroup_has_AccessToMeterObject>();
			    return this.userGroup_has_AccessToMeterObjects; 
		    }
            set { this.userGroup_has_AccessToMeterObjects = value; }
	    }

   
	            /// <summary>
	            /// The list accepts duplicates, so adding the same link twice stores it twice.
	            /// After the call the link's UserGroup points at this group.
	            /// </summary>
	            public virtual void AddUserGroup_has_MeterType(UserGroup_has_MeterType userGroup_has_MeterType)
        {
            this.UserGroup_has_MeterTypes.Add(userGroup_has_MeterType);
            userGroup_has_MeterType.UserGroup = this;
        }

        public virtual void RemoveUserGroup_has_MeterType(UserGroup_has_MeterType userGroup_has_MeterType)
        {
            // The back-reference is cleared even when the link was not in the list and List.Remove
            // returned false.
            this.UserGroup_has_MeterTypes.Remove(userGroup_has_MeterType);
            userGroup_has_MeterType.UserGroup = null;
        }

        /// <summary>
        /// Adds the membership link and sets its UserGroup to this group, so both the list and the
        /// link agree.
        /// </summary>
        public virtual void AddUserGroup_has_User(UserGroup_has_User userGroup_has_User)
        {
            this.UserGroup_has_Users.Add(userGroup_has_User);
            userGroup_has_User.UserGroup = this;
        }

        public virtual void RemoveUserGroup_has_User(UserGroup_has_User userGroup_has_User)
        {
            // If the link appears twice in the list, only its first occurrence is removed, but its
            // UserGroup is still set to null.
            this.UserGroup_has_Users.Remove(userGroup_has_User);
            userGroup_has_User.UserGroup = null;
        }

       	        /// <summary>
       	        /// Same pattern as the other Add methods: append to the lazily created list, then
       	        /// set the back-reference.
       	        /// </summary>
       	        public virtual void AddUserGroup_has_AccessToMeterObject(UserGroup_has_AccessToMeterObject userGroup_has_AccessToMeterObject)
        {
            this.UserGroup_has_AccessToMeterObjects.Add(userGroup_has_AccessToMeterObject);
            userGroup_has_AccessToMeterObject.UserGroup = this;
        }

        public virtual void RemoveUserGroup_has_AccessToMeterObject(UserGroup_has_AccessToMeterObject userGroup_has_AccessToMeterObject)
        {
            // Clears the back-reference even if this group did not hold the link.
            this.UserGroup_has_AccessToMeterObjects.Remove(userGroup_has_AccessToMeterObject);
            userGroup_has_AccessToMeterObject.UserGroup = null;
        }

   
    }
}
