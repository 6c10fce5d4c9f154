/*
 * Binds GenericDao to ErrorCode entities with int keys behind IErrorCodeDao; the constructor only
 * forwards the configuration path.
 */
using NHibernate;
using NHibernate.Criterion;
using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class ErrorCodeDao : GenericDao<ErrorCode, int>, IErrorCodeDao
    {
        public ErrorCodeDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
