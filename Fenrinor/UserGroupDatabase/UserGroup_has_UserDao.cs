/*
 * GenericDao for UserGroup_has_User membership links with int keys, opened on a config path.
 */
using Fenrinor.UserGroupDatabase.Business;
using Fenrinor.GenericDatabase.Data;

namespace Fenrinor.UserGroupDatabase
{
    public class UserGroup_has_UserDao : GenericDao<UserGroup_has_User, int>, IUserGroup_has_UserDao
    {
        public UserGroup_has_UserDao(string sessionFactoryConfigPath) : base(sessionFactoryConfigPath) { }
    }
}
