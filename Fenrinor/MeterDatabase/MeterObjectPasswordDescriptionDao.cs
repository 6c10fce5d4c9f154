/*
 * Binds GenericDao to MeterObjectPasswordDescription entities with int keys behind
 * IMeterObjectPasswordDescriptionDao; the constructor only forwards the configuration path to the
 * base.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class MeterObjectPasswordDescriptionDao : GenericDao<MeterObjectPasswordDescription, int>, IMeterObjectPasswordDescriptionDao
    {
        public MeterObjectPasswordDescriptionDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
