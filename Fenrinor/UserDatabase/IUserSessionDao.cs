using Fenrinor.UserDatabase.Business;
using Fenrinor.GenericDatabase.Data;

namespace Fenrinor.UserDatabase
{
    /// <summary>
    /// ユーザーログイン情報のDaoインターフェイスクラスです
    /// </summary>
    public interface IUserSessionDao : IGenericDao<UserSession, int>
    {

    }
}
