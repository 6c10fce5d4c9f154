/*
 * Binds GenericDao to MeterTypeGroup entities with int keys behind IMeterTypeGroupDao; the
 * constructor only forwards the configuration path to the base.
 */
using NHibernate;
using NHibernate.Criterion;
using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class MeterTypeGroupDao : GenericDao<MeterTypeGroup, int>, IMeterTypeGroupDao
    {
        public MeterTypeGroupDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
