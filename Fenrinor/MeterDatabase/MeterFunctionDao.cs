/*
 * Binds GenericDao to MeterFunction entities with int keys behind IMeterFunctionDao; the
 * constructor only forwards the configuration path.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class MeterFunctionDao : GenericDao<MeterFunction, int>, IMeterFunctionDao
    {
        public MeterFunctionDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
