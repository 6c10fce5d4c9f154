/*
 * Binds GenericDao to DatabaseVersion entities with int keys behind IDatabaseVersionDao; the
 * constructor only forwards the configuration path.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class DatabaseVersionDao : GenericDao<DatabaseVersion, int>, IDatabaseVersionDao
    {
        public DatabaseVersionDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
