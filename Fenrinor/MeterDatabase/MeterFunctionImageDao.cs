/*
 * Binds GenericDao to MeterFunctionImage entities with int keys behind IMeterFunctionImageDao; the
 * constructor only forwards the configuration path.
 */
using NHibernate;

using Fenrinor.GenericDatabase.Data;
using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase
{
    public class MeterFunctionImageDao : GenericDao<MeterFunctionImage, int>, IMeterFunctionImageDao
    {
        public MeterFunctionImageDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {
        }
    }
}
