/*
 * Binds GenericDao to UniprogMeterObject entities with int keys behind IUniprogMeterObjectDao; the
 * constructor only forwards the configuration path.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class UniprogMeterObjectDao : GenericDao<UniprogMeterObject, int>, IUniprogMeterObjectDao
    {
        public UniprogMeterObjectDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
