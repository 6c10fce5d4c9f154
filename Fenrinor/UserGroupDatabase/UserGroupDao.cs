/*
 * GenericDao for UserGroup rows with int keys, opened on a config path.
 */
using Fenrinor.UserGroupDatabase.Business;
using Fenrinor.GenericDatabase.Data;

namespace Fenrinor.UserGroupDatabase
{
    public class UserGroupDao : GenericDao<UserGroup, int>, IUserGroupDao
    {
        public UserGroupDao(string sessionFactoryConfigPath) : base(sessionFactoryConfigPath) { } 
    }
}
