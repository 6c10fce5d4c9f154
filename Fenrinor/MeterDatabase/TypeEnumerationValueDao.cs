/*
 * Binds GenericDao to TypeEnumerationValue entities with int keys behind ITypeEnumerationValueDao;
 * the constructor only forwards the configuration path to the base.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class TypeEnumerationValueDao : GenericDao<TypeEnumerationValue, int>, ITypeEnumerationValueDao
    {
        public TypeEnumerationValueDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
