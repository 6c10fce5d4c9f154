/*
 * GenericDao for UserGroup_has_AccessToMeterObject links with int keys, opened on a config path.
 */
using Fenrinor.UserGroupDatabase.Business;
using Fenrinor.GenericDatabase.Data;

namespace Fenrinor.UserGroupDatabase
{
    public class UserGroup_has_AccessToMeterObjectDao : GenericDao<UserGroup_has_AccessToMeterObject, int>, IUserGroup_has_AccessToMeterObjectDao
    {
        public UserGroup_has_AccessToMeterObjectDao(string sessionFactoryConfigPath) : base(sessionFactoryConfigPath) { }
    }
}
