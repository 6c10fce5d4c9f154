/*
 * Hands out DAOs for each user-group entity type, all opened on the one config path given to the
 * constructor. Every Get call builds a new DAO instance; nothing is cached or shared between
 * calls. UserGroupMerger creates one factory per record and passes database strings such as
 * aliasGroup in as the config path.
 */
namespace Fenrinor.UserGroupDatabase
{
    public class UserGroupDatabaseDaoFactory : IUserGroupDatabaseDaoFactory
    {
        /// <summary>
        /// Set once in the constructor and passed unchanged to every DAO this factory creates.
        /// </summary>
        private string sessionFactoryConfigPath;

        public UserGroupDatabaseDaoFactory(string sessionFactoryConfigPath)
        {
            this.sessionFactoryConfigPath = sessionFactoryConfigPath;
        }

        #region IUserDao Member

        /// <summary>
        /// Returns a fresh UserDao on each call, so two calls yield two separate objects.
        /// </summary>
        public IUserDao GetUserDao()
        {
            return new UserDao(this.sessionFactoryConfigPath);
        }

        public IUserGroupDao GetUserGroupDao()
        {
            return new UserGroupDao(this.sessionFactoryConfigPath);
        }

        public IUserGroup_has_UserDao GetUserGroup_has_UserDao()
        {
            return new UserGroup_has_UserDao(this.sessionFactoryConfigPath);
        }

        public Fenrinor.UserGroupDatabase.IUserGroup_has_AccessToMeterObjectDao GetUserGroup_has_AccessToMeterObjectDao()
        {
            return new UserGroup_has_AccessToMeterObjectDao(this.sessionFactoryConfigPath);
        }

        public Fenrinor.UserGroupDatabase.IUserGroup_has_MeterTypeDao GetUserGroup_has_MeterTypeDao()
        {
            return new UserGroup_has_MeterTypeDao(this.sessionFactoryConfigPath);
        }

        public Fenrinor.UserGroupDatabase.IDatabaseVersionDao GetDatabaseVersionDao()
        {
            return new DatabaseVersionDao(this.sessionFactoryConfigPath);
        }

        #endregion
    }
}
