/*
 * Binds GenericDao to MeterType_has_MeterObject entities with int keys behind
 * IMeterType_has_MeterObjectDao; the constructor only forwards the configuration path.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class MeterType_has_MeterObjectDao : GenericDao<MeterType_has_MeterObject, int>, IMeterType_has_MeterObjectDao
    {
        public MeterType_has_MeterObjectDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
