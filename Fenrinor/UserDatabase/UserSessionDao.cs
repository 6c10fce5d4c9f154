/*
 * Gives data access for UserSession records with int keys. Its behavior comes from GenericDao, and
 * the constructor only passes along the config path.
 */
using Fenrinor.UserDatabase.Business;
using Fenrinor.GenericDatabase.Data;

namespace Fenrinor.UserDatabase
{
    public class UserSessionDao : GenericDao<UserSession, int>, IUserSessionDao
    {
        #region Constructors and Destructor
        public UserSessionDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {

        }
        #endregion
    }
}
