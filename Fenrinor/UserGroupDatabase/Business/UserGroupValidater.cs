/*
 * Checks a user-group database against its expected schema version and against a separate meter
 * database, and removes records that no longer match. The Get… methods load users, groups or
 * access links through a DAO factory for an alias and return the subset whose meter type, meter
 * object code or language has no counterpart in the meter database. The BreakRelation… methods
 * then delete or blank those records, flushing after each one. Database failures are logged to the
 * "Database" logger and rethrown. BreakRelationWithMeterType prunes the access-link table it is
 * given, so running it before BreakRelationWithMeterObject on that same table limits the second
 * pass to links of groups still present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;
using Fenrinor.MeterDatabase;
using Fenrinor.UserGroupDatabase.Collections;
using Fenrinor.MeterDatabase.Collections;
using log4net;
using NHibernate;
using Fenrinor.Infra;
using Fenrinor.Infra.Collections;


namespace Fenrinor.UserGroupDatabase.Business
{
	public class UserGroupValidater
	{
		private static readonly log4net.ILog _loggerDatabase = log4net.LogManager.GetLogger("Database");
		/// <summary>
		/// CheckStructureVersion needs this exact text in the first version row; any other string,
		/// such as "0.0.5", counts as a mismatch.
		/// </summary>
		private static readonly string current_userGroup_structureVersion = "0.0.5.0";
		public static string GetStructureVersion()
		{
			return GetStructureVersion("UserGroupDatabaseAlias");
		}

		/// <summary>
		/// Reads every version row and returns the StructureVersion of the first one in the order
		/// the DAO lists them; an empty table yields an empty string.
		/// </summary>
		public static string GetStructureVersion(string aliasname)
		{
			try
			{
				UserGroupDatabaseDaoFactory factory = new UserGroupDatabaseDaoFactory(aliasname);

				System.Collections.Generic.IList<DatabaseVersion> export = factory.GetDatabaseVersionDao().GetAll();

				if (export.Count > 0)
				{
					DatabaseVersion userGroup = new DatabaseVersion();
					return export[0].StructureVersion;
				}
			}
			catch (ADOException ex)
			{
				// Rethrows as a new ADOException whose message is the full text of the caught one
				// (type, message and stack trace), passing on that exception's inner exception;
				// this path is not logged.
				throw new ADOException(ex.ToString(), ex.InnerException);
			}
			catch (Exception e)
			{
				// A bare throw after logging keeps the original stack trace.
				_loggerDatabase.Error(e.ToString());
				throw;
			}

			return string.Empty;
		}

		public static bool CheckStructureVersion()
		{
			return CheckStructureVersion("UserGroupDatabaseAlias");
		}

		public static bool CheckStructureVersion(string aliasName)
		{
			bool correct = false;
			try
			{
				UserGroupDatabaseDaoFactory factory = new UserGroupDatabaseDaoFactory(aliasName);

				System.Collections.Generic.IList<DatabaseVersion> export = factory.GetDatabaseVersionDao().GetAll();

				if (export.Count > 0)
				{
					DatabaseVersion userGroup = new DatabaseVersion();
					if (export[0].StructureVersion == current_userGroup_structureVersion)
					{
						correct = true;
					}
				}
			}
			catch (ADOException ex)
			{
				throw new ADOException(ex.ToString(), ex.InnerException);
			}
			catch (Exception e)
			{
				_loggerDatabase.Error(e.ToString());
				throw;
			}
			return correct;
		}



		/// <summary>
		/// Loads every user group from the alias before checking them.
		/// </summary>
		public static UserGroupCollection GetUserGroupsWithIncorrectMeterTypes(string aliasName, string meterDatabaseAlias)
		{
			return GetUserGroupsWithIncorrectMeterTypes(getUserGroupCollection(aliasName), meterDatabaseAlias);
		}

		/// <summary>
		/// Each meter-type link is checked with its own query against the meter database, so a
		/// group with N links costs N queries. A group is added only once even if several of its
		/// links fail: with links A (found), B and C (missing), the group appears in the result a
		/// single time.
		/// </summary>
		public static UserGroupCollection GetUserGroupsWithIncorrectMeterTypes(UserGroupCollection userGroupCollection,
			string meterDatabaseAlias)
		{
			UserGroupCollection incorrectUserGroupCollection = new UserGroupCollection();
			//loop using all userGroups
			foreach (UserGroup userGroup in userGroupCollection)
			{
				//loop UserGroup_has_MeterTypes
				foreach (UserGroup_has_MeterType ug2mt in userGroup.UserGroup_has_MeterTypes)
				{
					if (!checkMeterTypeAgainstMeterDatabase(ug2mt.MeterTypeDefaultDescription, meterDatabaseAlias))
					{
						if (!incorrectUserGroupCollection.Contains(userGroup))
						{
							incorrectUserGroupCollection.Add(userGroup);
						}
					}
				}
			}
			return incorrectUserGroupCollection;
		}


		public static UserGroup_has_AccessToMeterObjectCollection GetInconsistentUserGroup_has_AccessToMeterObject(
			string aliasName, string meterDatabaseAlias)
		{
			return GetInconsistentUserGroup_has_AccessToMeterObject(getUserGroup_has_AccessToMeterCollection(aliasName),
			                                                        meterDatabaseAlias);
		}


		/// <summary>
		/// Keeps each access link whose MoCode matches no meter object, testing links one by one;
		/// the input is not deduplicated, so a link listed twice can appear twice in the result.
		/// </summary>
		public static UserGroup_has_AccessToMeterObjectCollection GetInconsistentUserGroup_has_AccessToMeterObject(
			UserGroup_has_AccessToMeterObjectCollection userGroup_has_AccessToMeterObjectCollection,
			string meterDatabaseAlias)
		{
			UserGroup_has_AccessToMeterObjectCollection inconsistentUserGroup_has_AccessToMeterObjectCollection = new UserGroup_has_AccessToMeterObjectCollection();

			foreach (UserGroup_has_AccessToMeterObject ug2h2mo in userGroup_has_AccessToMeterObjectCollection)
			{
				if (!checkMeterObjectAgainstMeterDatabase(ug2h2mo.MoCode, meterDatabaseAlias))
				{
					inconsistentUserGroup_has_AccessToMeterObjectCollection.Add(ug2h2mo);
				}
			}

			return inconsistentUserGroup_has_AccessToMeterObjectCollection;
		}

		public static UserCollection GetUsersWithIncorrectLanguage(string aliasName, string meterDatabaseAlias)
		{
			return GetUsersWithIncorrectLanguage(getUserCollection(aliasName), meterDatabaseAlias);
		}

		/// <summary>
		/// Fetches the union of meter-database languages once, then tests each user's UserLanguage
		/// by exact, case-sensitive membership, so "de" does not match "DE".
		/// </summary>
		public static UserCollection GetUsersWithIncorrectLanguage(UserCollection userCollection, string meterDatabaseAlias)
		{
			StringCollection meterDatabaseLanguages = GeneralQueries.getUnionLanguages(meterDatabaseAlias);

			UserCollection inconsistentUserCollection = new UserCollection();

			//loop all users
			foreach (User myUser in userCollection)
			{
				//compare the language to ALL existing MeterDatabase languages 
				if (!checkLanguageAgainstMeterDatabase(myUser.UserLanguage, meterDatabaseLanguages))
				{
					inconsistentUserCollection.Add(myUser);
				}
			}
			return inconsistentUserCollection;
		}


		/// <summary>
		/// Deletes every group in userGroupCollection and flushes after each delete. Before a group
		/// is deleted, its access links are taken out of inconsistencyTable, so a later
		/// BreakRelationWithMeterObject call on that table does not try to delete links belonging
		/// to a group already removed.
		/// </summary>
		public static void BreakRelationWithMeterType(UserGroupCollection userGroupCollection,
		                                              UserGroup_has_AccessToMeterObjectCollection inconsistencyTable,
		                                              string userGroupDatabaseAlias)
		{
			// Clearing the session first detaches every entity it tracks before the deletes run.
			try
			{
				((NHibernate.ISession) NHibernateSessionManager.Instance.GetSessionFrom(userGroupDatabaseAlias)).Clear();
				foreach (UserGroup correctableUserGroup in userGroupCollection)
				{
					foreach (UserGroup_has_AccessToMeterObject ug2h2mo in correctableUserGroup.UserGroup_has_AccessToMeterObjects)
					{
						if (inconsistencyTable.Contains(ug2h2mo))
						{
							inconsistencyTable.Remove(ug2h2mo);
						}
					}
					//open database connection for deleting the selected userGroup
					UserGroupDatabaseDaoFactory factory = new UserGroupDatabaseDaoFactory(userGroupDatabaseAlias);
					IUserGroupDao userGroupDao = factory.GetUserGroupDao();

					//delete the selected userGroup
					userGroupDao.Delete(correctableUserGroup);

					//flush the database to confirm the delete option
					userGroupDao.Flush();
				}
			}
			catch (Exception e)
			{
				_loggerDatabase.Error(e.ToString());
				throw;
			}
		}

		/// <summary>
		/// Each link is removed from its group's in-memory collection before the delete, so the
		/// group object no longer lists a link that is gone from the database; each delete is
		/// flushed at once.
		/// </summary>
		public static void BreakRelationWithMeterObject(UserGroup_has_AccessToMeterObjectCollection userGroup_has_AccessToMeterObjectCollection,
		                                                string userGroupDatabaseAlias)
		{
			try
			{
				((NHibernate.ISession) NHibernateSessionManager.Instance.GetSessionFrom(userGroupDatabaseAlias)).Clear();
				foreach (UserGroup_has_AccessToMeterObject correctableUserGroupToAccessToMeter in
					userGroup_has_AccessToMeterObjectCollection)
				{
					//delete the link in UserGroup-Object (if not already deleted trough UserGroup)
					//open database connection for deleting the selected userGroupTometer
					UserGroupDatabaseDaoFactory factory = new UserGroupDatabaseDaoFactory(userGroupDatabaseAlias);
					IUserGroup_has_AccessToMeterObjectDao userGroup_has_AccessToMeterObjectDao = factory.GetUserGroup_has_AccessToMeterObjectDao();

					//delete the link UG - MeterObject (in-memory varant)
					correctableUserGroupToAccessToMeter.UserGroup.UserGroup_has_AccessToMeterObjects.Remove(correctableUserGroupToAccessToMeter);

					//delete the selected userGroupToMeter
					userGroup_has_AccessToMeterObjectDao.Delete(correctableUserGroupToAccessToMeter);

					//flush the database to confirm the delete option
					userGroup_has_AccessToMeterObjectDao.Flush();
				}
			}
			catch (Exception e)
			{
				_loggerDatabase.Error(e.ToString());
				throw;
			}
		}

		/// <summary>
		/// Blanks the language of each given user and saves it with an immediate flush, keeping the
		/// user rather than deleting it.
		/// </summary>
		public static void BreakRelationWithLanguages(UserCollection userCollection, string userGroupDatabaseAlias)
		{
			try
			{
				((NHibernate.ISession) NHibernateSessionManager.Instance.GetSessionFrom(userGroupDatabaseAlias)).Clear();
				foreach (User myUser in userCollection)
				{
					myUser.UserLanguage = string.Empty;

					UserGroupDatabaseDaoFactory factory = new UserGroupDatabaseDaoFactory(userGroupDatabaseAlias);
					IUserDao userDao = factory.GetUserDao();

					userDao.SaveOrUpdate(myUser);
					userDao.Flush();
				}
			}
			catch (Exception e)
			{
				_loggerDatabase.Error(e.ToString());
				throw;
			}
		}



		/// <summary>
		/// Runs the named query getMeterTypeByDefaultDescription on the meter database session,
		/// passing the description as parameter meterType; any returned row makes the type valid.
		/// </summary>
		private static bool checkMeterTypeAgainstMeterDatabase(string meterTypeDescription, string meterDatabaseAlias)
		{

			bool isCorrect = false;
			try
			{
				ISession meterDatabaseSession = NHibernateSessionManager.Instance.GetSessionFrom(meterDatabaseAlias);
				IMeterTypeDao meterTypeDao = new MeterDatabaseDaoFactory(meterDatabaseAlias).GetMeterTypeDao();

				IQuery query = meterDatabaseSession.GetNamedQuery("getMeterTypeByDefaultDescription");
				query.SetString("meterType", meterTypeDescription);

				if (meterTypeDao.GetByQuery(query).Count != 0)
				{
					isCorrect = true;
				}
			}

			catch (Exception e)
			{
				_loggerDatabase.Error(e.ToString());
				throw;
			}
			return isCorrect;
		}


		/// <summary>
		/// Same pattern with the named query getMeterObjectByCode and parameter moCode.
		/// </summary>
		private static bool checkMeterObjectAgainstMeterDatabase(string moCode, string meterDatabaseAlias)
		{

			bool isCorrect = false;
			try
			{
				ISession meterDatabaseSession = NHibernateSessionManager.Instance.GetSessionFrom(meterDatabaseAlias);
				IMeterObjectDao meterObjectDao = new MeterDatabaseDaoFactory(meterDatabaseAlias).GetMeterObjectDao();

				IQuery query = meterDatabaseSession.GetNamedQuery("getMeterObjectByCode");
				query.SetString("moCode", moCode);

				if (meterObjectDao.GetByQuery(query).Count != 0)
				{
					isCorrect = true;
				}
			}

			catch (Exception e)
			{
				_loggerDatabase.Error(e.ToString());
				throw;
			}

			return isCorrect;
		}

		/// <summary>
		/// Plain membership test in the preloaded language list; a null language counts as found
		/// only if the list itself holds null.
		/// </summary>
		private static bool checkLanguageAgainstMeterDatabase(string language, StringCollection MeterDatabaseLanguages)
		{
			bool isCorrect = false;
			try
			{
				if (MeterDatabaseLanguages.Contains(language))
				{
					isCorrect = true;
				}
			}

			catch (Exception e)
			{
				_loggerDatabase.Error(e.ToString());
				throw;
			}

			return isCorrect;
		}


		/// <summary>
		/// Wraps all users from the alias in a new UserCollection; on failure the error is logged
		/// and rethrown, so a failed load never returns the empty initial collection.
		/// </summary>
		private static UserCollection getUserCollection(string aliasname)
		{
			UserCollection resultCollection = new UserCollection();

			try
			{
				UserGroupDatabaseDaoFactory factory = new UserGroupDatabaseDaoFactory(aliasname);
				resultCollection = new UserCollection(factory.GetUserDao().GetAll());
			}
			catch (Exception e)
			{
				_loggerDatabase.Error(e.ToString());
				throw;
			}

			return resultCollection;
		}

		/// <summary>
		/// Same pattern, for user groups.
		/// </summary>
		private static UserGroupCollection getUserGroupCollection(string aliasname)
		{
			UserGroupCollection resultCollection = new UserGroupCollection();

			try
			{
				UserGroupDatabaseDaoFactory factory = new UserGroupDatabaseDaoFactory(aliasname);
				resultCollection = new UserGroupCollection(factory.GetUserGroupDao().GetAll());
			}
			catch (Exception e)
			{
				_loggerDatabase.Error(e.ToString());
				throw;
			}
			return resultCollection;
		}

		/// <summary>
		/// Same pattern, for access links.
		/// </summary>
		private static UserGroup_has_AccessToMeterObjectCollection getUserGroup_has_AccessToMeterCollection(string aliasname)
		{
			UserGroup_has_AccessToMeterObjectCollection resultCollection = null;

			try
			{
				UserGroupDatabaseDaoFactory factory = new UserGroupDatabaseDaoFactory(aliasname);
				resultCollection = new UserGroup_has_AccessToMeterObjectCollection(factory.GetUserGroup_has_AccessToMeterObjectDao().GetAll());
			}
			catch (Exception e)
			{
				_loggerDatabase.Error(e.ToString());
				throw;
			}

			return resultCollection;
		}
	}
}
