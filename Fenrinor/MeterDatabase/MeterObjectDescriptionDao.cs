/*
 * Binds GenericDao to MeterObjectDescription entities with int keys behind
 * IMeterObjectDescriptionDao; the constructor only forwards the configuration path.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class MeterObjectDescriptionDao : GenericDao<MeterObjectDescription, int>, IMeterObjectDescriptionDao
    {
        public MeterObjectDescriptionDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
