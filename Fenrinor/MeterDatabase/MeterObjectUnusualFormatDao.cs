/*
 * Binds GenericDao to MeterObjectUnusualFormat entities with int keys behind
 * IMeterObjectUnusualFormatDao; the constructor only forwards the configuration path.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class MeterObjectUnusualFormatDao : GenericDao<MeterObjectUnusualFormat, int>, IMeterObjectUnusualFormatDao
    {
        public MeterObjectUnusualFormatDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
