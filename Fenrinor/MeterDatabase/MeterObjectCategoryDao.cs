/*
 * Binds GenericDao to MeterObjectCategory entities with int keys behind IMeterObjectCategoryDao;
 * the constructor only forwards the configuration path.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class MeterObjectCategoryDao : GenericDao<MeterObjectCategory, int>, IMeterObjectCategoryDao
    {
        public MeterObjectCategoryDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
