/*
 * Gives data access for ConnectionStack records with int keys. Its behavior comes from GenericDao,
 * and the constructor only passes along the config path.
 */
using Fenrinor.UserDatabase.Business;
using Fenrinor.GenericDatabase.Data;

namespace Fenrinor.UserDatabase
{
    public class ConnectionStackDao : GenericDao<ConnectionStack, int>, IConnectionStackDao
    {
        #region Constructors and Destructor
        public ConnectionStackDao(string sessionFactoryConfigPath) : base(sessionFactoryConfigPath)
        {

        }
        #endregion
    }
}
