/*
 * Binds GenericDao to MeterObject entities with int keys behind IMeterObjectDao; the constructor
 * only forwards the configuration path.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class MeterObjectDao : GenericDao<MeterObject, int>, IMeterObjectDao
    {
        public MeterObjectDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
