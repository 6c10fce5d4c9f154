/*
 * Links a user group to a meter type by its default description and carries a named password for
 * it. The password is held only in encrypted form: the constructor and the PasswordValue setter
 * encrypt through UTEncrypt, the getter decrypts, and PasswordValueEncrypted reads and writes the
 * stored text unchanged. Setting UserGroup adds this object to the group's collection, while the
 * constructor does not.
 */
using System;
using Fenrinor.GenericDatabase.Business;
using Fenrinor.UserGroupDatabase.Business;
using Fenrinor.Infra;

namespace Fenrinor.UserGroupDatabase.Business
{
	public class UserGroup_has_MeterType : SimpleDomainObject<int>
	{
		UserGroup userGroup;
		string meterTypeDefaultDescription;
		string passwordName;
		string passwordValue;
		string passwordValueEncrypted;

		public UserGroup_has_MeterType(UserGroup userGroup, string meterTypeDefaultDescription, string PasswordName, string Passwordvalue)
		{
			this.userGroup = userGroup;
			this.meterTypeDefaultDescription = meterTypeDefaultDescription;
			this.passwordName = PasswordName;
			this.passwordValue = UTEncrypt.Encrypt(Passwordvalue);
		}

		public UserGroup_has_MeterType()
			: this(null, string.Empty, string.Empty, string.Empty)
		{
		}

		public virtual string PasswordValueEncrypted
		{
			get { return passwordValue; }
			set { passwordValue = value; }
		}

		public virtual UserGroup UserGroup
		{
			get { return userGroup; }
			set
			{
				userGroup = value;
				if ((userGroup != null) && (!userGroup.UserGroup_has_MeterTypes.Contains(this)))
				{
					userGroup.UserGroup_has_MeterTypes.Add(this);
				}
			}
		}

		public virtual string MeterTypeDefaultDescription
		{
			get { return meterTypeDefaultDescription; }
			set { meterTypeDefaultDescription = value; }
		}

		public virtual string PasswordName
		{
			get { return passwordName; }
			set { passwordName = value; }
		}

		public virtual string PasswordValue
		{
			get { return UTEncrypt.Decrypt(passwordValue); }
			set { passwordValue = UTEncrypt.Encrypt(value); }
		}
	}
}
