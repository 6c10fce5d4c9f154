/*
 * Copies users, user groups and their links from one user-group database into another, matching
 * records by name rather than by id. MergeUserGroup reads every record of each kind from the
 * source and hands them one at a time to a create-or-update step for the target. Every step builds
 * its own DAO factory on the target string, runs a named query to find an existing match, and
 * flushes after each save. The link steps look up the target user and group by name and take the
 * first result, so they rely on the user and group loops having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using System.Collections;
using System.Collections.Specialized;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.UserGroupDatabase.Business
{
    public class UserGroupMerger
    {
        /// <summary>
        /// The three strings are passed straight to UserGroupDatabaseDaoFactory as session factory
        /// config paths: aliasGroup is the target, importGroup the source, and meterDatabaseAlias
        /// feeds the language lookup.
        /// </summary>
        public static void MergeUserGroup(string aliasGroup, string importGroup, string meterDatabaseAlias)
        {
            StringCollection validLanguages = new StringCollection();

            // If getUnionLanguages throws, the exception is swallowed and validLanguages stays
            // empty, so no imported user language is copied at all.
            try
            {
                validLanguages = GeneralQueries.getUnionLanguages(meterDatabaseAlias);
            }
            catch { ; }

            Fenrinor.UserGroupDatabase.UserGroupDatabaseDaoFactory sourceUserGroupDatabaseFactory = new Fenrinor.UserGroupDatabase.UserGroupDatabaseDaoFactory(importGroup);

            // The order of the loops matters. Users and groups must exist in the target before any
            // membership, meter object or meter type link is merged, because those steps index [0]
            // into name lookups.
            foreach(User u in sourceUserGroupDatabaseFactory.GetUserDao().GetAll())
            {
                CreateOrUpdateUser(aliasGroup, u, validLanguages);
            }
            foreach (UserGroup ug in sourceUserGroupDatabaseFactory.GetUserGroupDao().GetAll())
            {
                CreateOrUpdateUserGroup(aliasGroup, ug);
            }
            foreach (UserGroup_has_User ug_has_u in sourceUserGroupDatabaseFactory.GetUserGroup_has_UserDao().GetAll())
            {
                CreateOrUpdateUserGroup_has_User(aliasGroup, ug_has_u);
            }
            foreach (UserGroup_has_AccessToMeterObject ug_mo in sourceUserGroupDatabaseFactory.GetUserGroup_has_AccessToMeterObjectDao().GetAll())
            {
                CreateOrUpdateUserGroup_MeterObject(aliasGroup, ug_mo);
            }
            foreach (UserGroup_has_MeterType ug_mt in sourceUserGroupDatabaseFactory.GetUserGroup_has_MeterTypeDao().GetAll())
            {
                CreateOrUpdateUserGroup_MeterType(aliasGroup, ug_mt);
            }
        }


        /// <summary>
        /// Despite its name, this only creates groups. A group whose name already exists in the
        /// target is left unchanged, and a new group gets only the name, with its links added by
        /// the later loops.
        /// </summary>
        private static void CreateOrUpdateUserGroup(string aliasGroup, UserGroup importUserGroup)
        {
            Fenrinor.UserGroupDatabase.UserGroupDatabaseDaoFactory daoFactory = new Fenrinor.UserGroupDatabase.UserGroupDatabaseDaoFactory(aliasGroup);
            Fenrinor.UserGroupDatabase.IUserGroupDao dao = daoFactory.GetUserGroupDao();

            NHibernate.IQuery q = dao.GetNamedQuery("GetUserGroupByUserGroupName");
            q.SetString("userGroupName", importUserGroup.Name);
            if (dao.GetByQuery(q).Count == 0)
            {
                UserGroup newUserGroup = new UserGroup(importUserGroup.Name);

                dao.Save(newUserGroup);
                dao.Flush();
            }
        }

        /// <summary>
        /// Matches on user name. If the query returns several users, only the first is updated. A
        /// missing user is created as a new User.
        /// </summary>
        private static void CreateOrUpdateUser(string aliasGroup, User importUser, StringCollection validLanguages)
        {
            Fenrinor.UserGroupDatabase.UserGroupDatabaseDaoFactory daoFactory = new Fenrinor.UserGroupDatabase.UserGroupDatabaseDaoFactory(aliasGroup);
            Fenrinor.UserGroupDatabase.IUserDao dao = daoFactory.GetUserDao();
            
            NHibernate.IQuery q = dao.GetNamedQuery("GetUsersByUserName");
            q.SetString("userName", importUser.UserName);

            IList<User> ul = dao.GetByQuery(q);
            User u = null;
            if (ul.Count > 0)
            {
                u = ul[0];
            }
            else
            {
                u = new User();
            }

            // Name, password and administrator flag are always overwritten from the import.
            u.UserName = importUser.UserName;
            u.UserPassword = importUser.UserPassword;
            u.IsAdministrator = importUser.IsAdministrator;
            // The language is copied only if it appears in validLanguages. For example, if the
            // import holds "xx" and the list lacks it, an existing user keeps its current language
            // and a new user keeps whatever a fresh User holds.
            if (validLanguages.Contains(importUser.UserLanguage))
            {
                u.UserLanguage = importUser.UserLanguage;
            }

            // SaveOrUpdate is used because u may be either a loaded row or a new object. Flush
            // writes it before the next record is processed.
            dao.SaveOrUpdate(u);
            dao.Flush();
        }

        /// <summary>
        /// Returns every match, so callers decide how to handle zero or several results.
        /// </summary>
        private static IList<User> GetUsersByUserName(UserGroupDatabaseDaoFactory daoFactory, string userName)
        {
            Fenrinor.UserGroupDatabase.IUserDao dao = daoFactory.GetUserDao();
            NHibernate.IQuery q = dao.GetNamedQuery("GetUsersByUserName");
            q.SetString("userName", userName);
            return dao.GetByQuery(q);
        }

        /// <summary>
        /// Same as GetUsersByUserName, but for groups, through the group-name named query.
        /// </summary>
        private static IList<UserGroup> GetUserGroupsByName(UserGroupDatabaseDaoFactory daoFactory, string userGroupName)
        {
            Fenrinor.UserGroupDatabase.IUserGroupDao dao = daoFactory.GetUserGroupDao();
            NHibernate.IQuery q = dao.GetNamedQuery("GetUserGroupByUserGroupName");
            q.SetString("userGroupName", userGroupName);
            return dao.GetByQuery(q);
        }

        /// <summary>
        /// Reads the names through the imported link's User and UserGroup, so both must be non-null
        /// on the source record.
        /// </summary>
        private static void CreateOrUpdateUserGroup_has_User(string aliasGroup, UserGroup_has_User importUG_has_U)
        {
            string userName = importUG_has_U.User.UserName;
            string userGroupName = importUG_has_U.UserGroup.Name;
            Fenrinor.UserGroupDatabase.UserGroupDatabaseDaoFactory daoFactory = new Fenrinor.UserGroupDatabase.UserGroupDatabaseDaoFactory(aliasGroup);
            Fenrinor.UserGroupDatabase.IUserGroup_has_UserDao dao = daoFactory.GetUserGroup_has_UserDao();

            NHibernate.IQuery q = dao.GetNamedQuery("getUserGroup_has_UserByUserNameAndUserGroupName");
            q.SetString("userName", userName);
            q.SetString("userGroupName", userGroupName);

            // An existing link with the same user name and group name is left as is. Otherwise the
            // user and group are fetched by name, and [0] throws if either is absent in the
            // target.
            if (dao.GetByQuery(q).Count == 0)
            {
                User user = GetUsersByUserName(daoFactory, userName)[0];
                UserGroup ug = GetUserGroupsByName(daoFactory, userGroupName)[0];
                UserGroup_has_User newUG_has_U = new UserGroup_has_User(user, ug);
                dao.Save(newUG_has_U);
                dao.Flush();
            }
        }

        /// <summary>
        /// Keyed by group name plus MoCode. A new row receives the code and the target group found
        /// by name.
        /// </summary>
        private static void CreateOrUpdateUserGroup_MeterObject(string aliasGroup, UserGroup_has_AccessToMeterObject importUserGroup_MeterObject)
        {
            string userGroupName = importUserGroup_MeterObject.UserGroup.Name;
            Fenrinor.UserGroupDatabase.UserGroupDatabaseDaoFactory daoFactory = new Fenrinor.UserGroupDatabase.UserGroupDatabaseDaoFactory(aliasGroup);
            Fenrinor.UserGroupDatabase.IUserGroup_has_AccessToMeterObjectDao dao = daoFactory.GetUserGroup_has_AccessToMeterObjectDao();

            NHibernate.IQuery q = dao.GetNamedQuery("getUserGroup_has_AccessToMeterObjectByUserGroupNameAndMoCode");
            q.SetString("userGroupName", userGroupName);
            q.SetString("moCode", importUserGroup_MeterObject.MoCode);
            IList<UserGroup_has_AccessToMeterObject> l_importUG_has_MO = dao.GetByQuery(q);

            UserGroup_has_AccessToMeterObject ug_has_MO = null;
            if (l_importUG_has_MO.Count == 0)
            {
                ug_has_MO = new UserGroup_has_AccessToMeterObject();
                ug_has_MO.MoCode = importUserGroup_MeterObject.MoCode;
                ug_has_MO.UserGroup = GetUserGroupsByName(daoFactory, userGroupName)[0];
            }
            else
            {
                ug_has_MO = l_importUG_has_MO[0];
            }
            // The read and write flags are overwritten from the import whether the row is new or
            // already existed.
            ug_has_MO.Ug2MoRead = importUserGroup_MeterObject.Ug2MoRead;
            ug_has_MO.Ug2MoWrite = importUserGroup_MeterObject.Ug2MoWrite;

            dao.SaveOrUpdate(ug_has_MO);
            dao.Flush();
        }


        /// <summary>
        /// Keyed by group name, meter type default description and password name. Only a new row
        /// copies these key fields.
        /// </summary>
        private static void CreateOrUpdateUserGroup_MeterType(string aliasGroup, UserGroup_has_MeterType importUserGroup_MeterType)
        {
            string userGroupName = importUserGroup_MeterType.UserGroup.Name;
            Fenrinor.UserGroupDatabase.UserGroupDatabaseDaoFactory daoFactory = new Fenrinor.UserGroupDatabase.UserGroupDatabaseDaoFactory(aliasGroup);
            Fenrinor.UserGroupDatabase.IUserGroup_has_MeterTypeDao dao = daoFactory.GetUserGroup_has_MeterTypeDao();

            NHibernate.IQuery q = dao.GetNamedQuery("GetUserGroup_has_MeterTypeByUserGroupNameAndMeterTypeDefaultDescriptionAndPasswordName");
            q.SetString("userGroupName", userGroupName);
            q.SetString("meterTypeDefaultDescription", importUserGroup_MeterType.MeterTypeDefaultDescription);
            q.SetString("passwordName",importUserGroup_MeterType.PasswordName);
            IList<UserGroup_has_MeterType> l_importUserGroup_has_MeterType = dao.GetByQuery(q);

            UserGroup_has_MeterType ug_has_MT = null;
            if (l_importUserGroup_has_MeterType.Count == 0)
            {
                ug_has_MT = new UserGroup_has_MeterType();
                ug_has_MT.UserGroup = GetUserGroupsByName(daoFactory, userGroupName)[0];
                ug_has_MT.MeterTypeDefaultDescription = importUserGroup_MeterType.MeterTypeDefaultDescription;
                ug_has_MT.PasswordName = importUserGroup_MeterType.PasswordName;
            }
            else
            {
                ug_has_MT = l_importUserGroup_has_MeterType[0];
            }
            // PasswordValue is the single field updated on an existing match, and it is always
            // taken from the import.
            ug_has_MT.PasswordValue = importUserGroup_MeterType.PasswordValue;

            dao.SaveOrUpdate(ug_has_MT);
            dao.Flush();
        }
    }
}
