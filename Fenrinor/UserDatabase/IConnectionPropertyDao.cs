using Fenrinor.UserDatabase.Business;
using Fenrinor.GenericDatabase.Data;

namespace Fenrinor.UserDatabase
{
    /// <summary>
    /// 通信プロパティDaoインターフェイスクラスです
    /// </summary>
    public interface IConnectionPropertyDao : IGenericDao<ConnectionProperty, int>
    {

    }
}
