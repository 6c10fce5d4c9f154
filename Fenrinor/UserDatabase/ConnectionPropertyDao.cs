/*
 * Gives data access for ConnectionProperty records with int keys. Its behavior comes from
 * GenericDao, and the constructor only passes along the session factory config path.
 */
using Fenrinor.UserDatabase.Business;
using Fenrinor.GenericDatabase.Data;

namespace Fenrinor.UserDatabase
{
    public class ConnectionPropertyDao : GenericDao<ConnectionProperty, int>, IConnectionPropertyDao
    {
        #region Constructors and Destructor
        public ConnectionPropertyDao(string sessionFactoryConfigPath)
            : base(sessionFactoryConfigPath)
        {

        }
        #endregion
    }
}
