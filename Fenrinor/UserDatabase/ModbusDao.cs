/*
 * Gives data access for Modbus records with int keys. Its behavior comes from GenericDao, and the
 * constructor only passes along the config path.
 */
using Fenrinor.UserDatabase.Business;
using Fenrinor.GenericDatabase.Data;

namespace Fenrinor.UserDatabase
{
    public class ModbusDao : GenericDao<Modbus, int>, IModbusDao
    {
        #region Constructors and Destructor
        public ModbusDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {

        }
        #endregion
    }
}
