/*
 * Binds GenericDao to MeterActionType entities with int keys behind IMeterActionTypeDao; the
 * constructor only forwards the configuration path.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class MeterActionTypeDao : GenericDao<MeterActionType, int>, IMeterActionTypeDao
    {
        public MeterActionTypeDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
