/*
 * Binds GenericDao to MeterObjectInterval entities with int keys behind IMeterObjectIntervalDao;
 * the constructor only forwards the configuration path.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class MeterObjectIntervalDao : GenericDao<MeterObjectInterval, int>, IMeterObjectIntervalDao
    {
        public MeterObjectIntervalDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
