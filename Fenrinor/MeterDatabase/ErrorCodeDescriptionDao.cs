/*
 * Binds GenericDao to ErrorCodeDescription entities with int keys behind IErrorCodeDescriptionDao;
 * the constructor only forwards the configuration path to the base.
 */
using NHibernate;
using NHibernate.Criterion;
using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class ErrorCodeDescriptionDao : GenericDao<ErrorCodeDescription, int>, IErrorCodeDescriptionDao
    {
        public ErrorCodeDescriptionDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
