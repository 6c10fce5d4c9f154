/*
 * Binds GenericDao to MeterTypeVersion entities with int keys behind IMeterTypeVersionDao; the
 * constructor only forwards the configuration path.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class MeterTypeVersionDao : GenericDao<MeterTypeVersion, int>, IMeterTypeVersionDao
    {
        public MeterTypeVersionDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
