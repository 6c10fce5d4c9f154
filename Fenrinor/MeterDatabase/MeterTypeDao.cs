/*
 * Binds GenericDao to MeterType entities with int keys behind IMeterTypeDao; the constructor only
 * forwards the configuration path.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class MeterTypeDao : GenericDao<MeterType, int>, IMeterTypeDao
    {
        public MeterTypeDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
