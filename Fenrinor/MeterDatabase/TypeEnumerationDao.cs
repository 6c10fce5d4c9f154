/*
 * Binds GenericDao to TypeEnumeration entities with int keys behind ITypeEnumerationDao; the
 * constructor only forwards the configuration path.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class TypeEnumerationDao : GenericDao<TypeEnumeration, int>, ITypeEnumerationDao
    {
        public TypeEnumerationDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
