using Fenrinor.UserDatabase.Business;
using Fenrinor.GenericDatabase.Data;

namespace Fenrinor.UserDatabase
{
    /// <summary>
    /// 通信階層Daoインターフェイスクラスです
    /// </summary>
    public interface IConnectionLayerDao : IGenericDao<ConnectionLayer, int>
    {
        
    }
}
