/*
 * Binds GenericDao to MeterTypeGroupDescription entities with int keys behind
 * IMeterTypeGroupDescriptionDao; the constructor only forwards the configuration path to the base.
 */
using NHibernate;
using NHibernate.Criterion;
using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class MeterTypeGroupDescriptionDao : GenericDao<MeterTypeGroupDescription, int>, IMeterTypeGroupDescriptionDao
    {
        public MeterTypeGroupDescriptionDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
