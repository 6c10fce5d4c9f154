using Fenrinor.UserDatabase.Business;
using Fenrinor.GenericDatabase.Data;

namespace Fenrinor.UserDatabase
{
    /// <summary>
    /// 通信スタックDaoインターフェイスクラスです
    /// </summary>
    public interface IConnectionStackDao : IGenericDao<ConnectionStack, int>
    {

    }
}
