/*
 * Binds GenericDao to MeterTypeDescription entities with int keys behind IMeterTypeDescriptionDao;
 * the constructor only forwards the configuration path.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class MeterTypeDescriptionDao : GenericDao<MeterTypeDescription, int>, IMeterTypeDescriptionDao
    {
        public MeterTypeDescriptionDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
