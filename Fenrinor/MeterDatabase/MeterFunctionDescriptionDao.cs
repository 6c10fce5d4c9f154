/*
 * Binds GenericDao to MeterFunctionDescription entities with int keys behind
 * IMeterFunctionDescriptionDao; the constructor only forwards the configuration path.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class MeterFunctionDescriptionDao : GenericDao<MeterFunctionDescription, int>, IMeterFunctionDescriptionDao
    {
        public MeterFunctionDescriptionDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
