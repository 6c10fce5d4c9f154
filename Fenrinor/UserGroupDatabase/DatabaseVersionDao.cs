/*
 * GenericDao for DatabaseVersion rows with int keys, opened on a session factory config path.
 */
using Fenrinor.UserGroupDatabase.Business;
using Fenrinor.GenericDatabase.Data;

namespace Fenrinor.UserGroupDatabase
{
    public class DatabaseVersionDao : GenericDao<DatabaseVersion, int>, IDatabaseVersionDao
    {
        public DatabaseVersionDao(string sessionFactoryConfigPath) : base(sessionFactoryConfigPath) { }
    }
}
