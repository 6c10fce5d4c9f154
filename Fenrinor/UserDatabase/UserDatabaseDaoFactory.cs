/*
 * Builds the five user database DAOs and hands every one the session factory config path stored at
 * construction. Each Get call creates a new DAO instance, so two calls return separate objects
 * that share only the path.
 */
namespace Fenrinor.UserDatabase
{
    public class UserDatabaseDaoFactory : IUserDatabaseDaoFactory
    {
        #region Constructors and Destructor
        /// <summary>
        /// The path is stored as given, with no check here for null or empty values.
        /// </summary>
        public UserDatabaseDaoFactory(string sessionFactoryConfigPath)
        {
            this.sessionFactoryConfigPath = sessionFactoryConfigPath;
        }
        #endregion

        #region Public Methods and Operators
        public IConnectionStackDao GetConnectionStackDao()
        {
            return new ConnectionStackDao(sessionFactoryConfigPath);
        }

        public IConnectionLayerDao GetConnectionLayerDao()
        {
            return new ConnectionLayerDao(sessionFactoryConfigPath);
        }

        public IConnectionPropertyDao GetConnectionPropertyDao()
        {
            return new ConnectionPropertyDao(sessionFactoryConfigPath);
        }

        public IUserSessionDao GetUserSessionDao()
        {
            return new UserSessionDao(sessionFactoryConfigPath);
        }

        public IModbusDao GetModbusDao()
        {
            return new ModbusDao(sessionFactoryConfigPath);
        }
        #endregion

        #region Fields
        /// <summary>
        /// Set only in the constructor and passed unchanged to every DAO this factory creates.
        /// </summary>
        private string sessionFactoryConfigPath;
        #endregion
    }
}
