/*
 * Binds GenericDao to TypeEnumerationValueDescription entities with int keys behind
 * ITypeEnumerationValueDescriptionDao; the constructor only forwards the configuration path to the
 * base.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class TypeEnumerationValueDescriptionDao : GenericDao<TypeEnumerationValueDescription, int>, ITypeEnumerationValueDescriptionDao
    {
        public TypeEnumerationValueDescriptionDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
