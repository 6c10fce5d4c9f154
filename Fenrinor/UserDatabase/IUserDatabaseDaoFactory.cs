/*
 * Declares one getter for each user database DAO, so callers can obtain any of them through this
 * interface without constructing them.
 */
namespace Fenrinor.UserDatabase
{
    /// <summary>
    /// インターフェイスです
    /// </summary>
    public interface IUserDatabaseDaoFactory
    {
        IConnectionStackDao GetConnectionStackDao();
        IConnectionLayerDao GetConnectionLayerDao();
        IConnectionPropertyDao GetConnectionPropertyDao();
        IUserSessionDao GetUserSessionDao();
        IModbusDao GetModbusDao();
    }
}
