/*
 * Gives data access for ConnectionLayer records with int keys. Its behavior comes from GenericDao,
 * and the constructor only passes along the session factory config path.
 */
using Fenrinor.UserDatabase.Business;
using Fenrinor.GenericDatabase.Data;

namespace Fenrinor.UserDatabase
{
    public class ConnectionLayerDao : GenericDao<ConnectionLayer, int>, IConnectionLayerDao
    {
        #region Constructors and Destructor
        public ConnectionLayerDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {

        }
        #endregion
    }
}
