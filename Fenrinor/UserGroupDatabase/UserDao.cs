/*
 * GenericDao for User rows with int keys, opened on a config path.
 */
using Fenrinor.UserGroupDatabase.Business;
using Fenrinor.GenericDatabase.Data;

namespace Fenrinor.UserGroupDatabase
{
    public class UserDao : GenericDao<User, int>, IUserDao
    {
        public UserDao(string sessionFactoryConfigPath) : base(sessionFactoryConfigPath) { }
    }
}
