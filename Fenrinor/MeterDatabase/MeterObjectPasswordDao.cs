/*
 * Binds GenericDao to MeterObjectPassword entities with int keys behind IMeterObjectPasswordDao;
 * the constructor only forwards the configuration path.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class MeterObjectPasswordDao : GenericDao<MeterObjectPassword, int>, IMeterObjectPasswordDao
    {
        public MeterObjectPasswordDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
