/*
 * GenericDao for UserGroup_has_MeterType links with int keys, opened on a config path.
 */
using Fenrinor.UserGroupDatabase.Business;
using Fenrinor.GenericDatabase.Data;

namespace Fenrinor.UserGroupDatabase
{
    public class UserGroup_has_MeterTypeDao : GenericDao<UserGroup_has_MeterType, int>, IUserGroup_has_MeterTypeDao
    {
        public UserGroup_has_MeterTypeDao(string sessionFactoryConfigPath) : base(sessionFactoryConfigPath) { }
    }
}
