/*
 * Binds GenericDao to MeterAction entities with int keys behind IMeterActionDao; the constructor
 * only forwards the configuration path.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class MeterActionDao : GenericDao<MeterAction, int>, IMeterActionDao
    {
        public MeterActionDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
