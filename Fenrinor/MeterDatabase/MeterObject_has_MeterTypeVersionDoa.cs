/*
 * Binds GenericDao to MeterObject_has_MeterTypeVersion entities with int keys behind
 * IMeterObject_has_MeterTypeVersionDao; the factory's matching Get method returns this class.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class MeterObject_has_MeterTypeVersionDoa : GenericDao<MeterObject_has_MeterTypeVersion, int>, IMeterObject_has_MeterTypeVersionDao
    {
        public MeterObject_has_MeterTypeVersionDoa(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
