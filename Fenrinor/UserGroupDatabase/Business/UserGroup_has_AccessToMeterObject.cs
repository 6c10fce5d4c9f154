/*
 * Holds one user group's read and write access values for a meter object named by its code, plus
 * an optional display name. Setting UserGroup also adds this link to the group's
 * UserGroup_has_AccessToMeterObjects if absent, keeping both sides in step; the constructor
 * assigns the field directly and does not register the link.
 */
using System;
using Fenrinor.GenericDatabase.Business;
using Fenrinor.UserGroupDatabase.Business;

namespace Fenrinor.UserGroupDatabase.Business
{
	public class UserGroup_has_AccessToMeterObject : SimpleDomainObject<int>
	{
		UserGroup userGroup;
		/// <summary>
		/// Starts empty; neither constructor sets it.
		/// </summary>
		string moName = string.Empty;
		int ug2moRead;
		int ug2moWrite;
		string moCode;

		public UserGroup_has_AccessToMeterObject(UserGroup userGroup, string moCode, int ug2moRead, int ug2moWrite)
		{
			this.userGroup = userGroup;
			this.moCode = moCode;
			this.ug2moWrite = ug2moWrite;
			this.ug2moRead = ug2moRead;
		}

		public UserGroup_has_AccessToMeterObject()
			: this(null, string.Empty, 0, 0)
		{
		}

		public virtual UserGroup UserGroup
		{
			get { return userGroup; }
			set
			{
				userGroup = value;
				if ((userGroup != null) && (!userGroup.UserGroup_has_AccessToMeterObjects.Contains(this)))
				{
					userGroup.UserGroup_has_AccessToMeterObjects.Add(this);
				}
			}
		}

		public virtual string MoName
		{
			get { return moName; }
			set { moName = value; }
		}


		public virtual int Ug2MoRead
		{
			get { return ug2moRead; }
			set { ug2moRead = value; }
		}

		public virtual int Ug2MoWrite
		{
			get { return ug2moWrite; }
			set { ug2moWrite = value; }
		}

		public virtual string MoCode
		{
			get { return moCode; }
			set { moCode = value; }
		}
	}
}
