/*
 * Binds GenericDao to MeterObjectCategoryDescription entities with int keys behind
 * IMeterObjectCategoryDescriptionDao; the constructor only forwards the configuration path to the
 * base.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class MeterObjectCategoryDescriptionDao : GenericDao<MeterObjectCategoryDescription, int>, IMeterObjectCategoryDescriptionDao
    {
        public MeterObjectCategoryDescriptionDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
