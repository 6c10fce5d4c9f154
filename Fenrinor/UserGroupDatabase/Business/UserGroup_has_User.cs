/*
 * Join object between a user and a user group. Each setter stores the reference and adds this link
 * to that side's UserGroup_has_Users when it is not already there; the constructors set the fields
 * without touching either collection.
 */
using System;
using Fenrinor.GenericDatabase.Business;
using Fenrinor.UserGroupDatabase.Business;

namespace Fenrinor.UserGroupDatabase.Business
{
	public class UserGroup_has_User : SimpleDomainObject<int>
	{
		User user;
		UserGroup userGroup;

		public UserGroup_has_User(User user, UserGroup userGroup)
		{
			this.user = user;
			this.userGroup = userGroup;
		}

		public UserGroup_has_User()
			: this(null, null)
		{
		}

		public virtual User User
		{
			get { return user; }
			set { user = value;
				if ((user != null) && (!user.UserGroup_has_Users.Contains(this)))
				{
					user.UserGroup_has_Users.Add(this);
				}
			}
		}

		public virtual UserGroup UserGroup
		{
			get { return userGroup; }
			set { userGroup = value;
				if ((userGroup != null) && (!userGroup.UserGroup_has_Users.Contains(this)))
				{
					userGroup.UserGroup_has_Users.Add(this);
				}
			}
		}
	}
}
