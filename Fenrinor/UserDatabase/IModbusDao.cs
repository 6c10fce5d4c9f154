using Fenrinor.UserDatabase.Business;
using Fenrinor.GenericDatabase.Data;

namespace Fenrinor.UserDatabase
{
    /// <summary>
    /// Modbus情報のDaoインターフェイスクラスです
    /// </summary>
    public interface IModbusDao : IGenericDao<Modbus, int>
    {

    }
}
