/*
 * Hands out data access objects for the meter database entities behind their interfaces, so
 * callers can depend on IMeterDatabaseDaoFactory and the matching DAO interfaces instead of
 * concrete classes. The constructor captures one session factory configuration path. Every Get
 * method then builds a brand-new DAO and passes that same path to the DAO's constructor. Nothing
 * is cached or shared between calls, so two calls to the same method give two separate objects.
 */
using Fenrinor.MeterDatabase;

namespace Fenrinor.MeterDatabase
{
    public class MeterDatabaseDaoFactory : IMeterDatabaseDaoFactory
    {
        /// <summary>
        /// Set once in the constructor and never changed afterwards, so every DAO this factory
        /// builds receives exactly this value and points at the same configuration.
        /// </summary>
        private string sessionFactoryConfigPath;

        /// <summary>
        /// Stores the path as given, with no null or empty check here, so whatever is passed in
        /// reaches each DAO constructor unchanged.
        /// </summary>
        public MeterDatabaseDaoFactory(string sessionFactoryConfigPath)
        {
            this.sessionFactoryConfigPath = sessionFactoryConfigPath;
        }

        #region IMeterDatabaseDaoFactory Members

        /// <summary>
        /// Returns a fresh DatabaseVersionDao on each call; a caller that wants to reuse one
        /// instance must keep the returned reference itself.
        /// </summary>
        public IDatabaseVersionDao GetDatabaseVersionDao()
        {
            return new DatabaseVersionDao(sessionFactoryConfigPath);
        }

        public IMeterObjectDao GetMeterObjectDao()
        {
            return new MeterObjectDao(sessionFactoryConfigPath);
        }

        public IMeterObjectCategoryDao GetMeterObjectCategoryDao()
        {
            return new MeterObjectCategoryDao(sessionFactoryConfigPath);
        }

        public IMeterFunctionDao GetMeterFunctionDao()
        {
            return new MeterFunctionDao(sessionFactoryConfigPath);
        }

        public IMeterFunctionImageDao GetMeterFunctionImageDao()
        {
            return new MeterFunctionImageDao(sessionFactoryConfigPath);
        }

        public IMeterObjectIntervalDao GetMeterObjectIntervalDao()
        {
            return new MeterObjectIntervalDao(sessionFactoryConfigPath);
        }

        /// <summary>
        /// As with the other Get methods, the concrete MeterTypeDao is returned only as
        /// IMeterTypeDao, so callers see nothing beyond that interface.
        /// </summary>
        public IMeterTypeDao GetMeterTypeDao()
        {
            return new MeterTypeDao(sessionFactoryConfigPath);
        }

        public IMeterTypeGroupDao GetMeterTypeGroupDao()
        {
            return new MeterTypeGroupDao(sessionFactoryConfigPath);
        }

        public IMeterTypeGroupDescriptionDao GetMeterTypeGroupDescriptionDao()
        {
            return new MeterTypeGroupDescriptionDao(sessionFactoryConfigPath);
        }

        public IMeterActionDao GetMeterActionDao()
        {
            return new MeterActionDao(sessionFactoryConfigPath);
        }

        public IMeterObjectPasswordDao GetMeterObjectPasswordDao()
        {
            return new MeterObjectPasswordDao(sessionFactoryConfigPath);
        }

        public IMeterObjectPasswordDescriptionDao GetMeterObjectPasswordDescriptionDao()
        {
            return new MeterObjectPasswordDescriptionDao(sessionFactoryConfigPath);
        }

        public IMeterActionTypeDao GetMeterActionTypeDao()
        {
            return new MeterActionTypeDao(sessionFactoryConfigPath);
        }

        public ITypeEnumerationDao GetTypeEnumerationDao()
        {
            return new TypeEnumerationDao(sessionFactoryConfigPath);
        }

        public ITypeEnumerationValueDao GetTypeEnumerationValueDao()
        {
            return new TypeEnumerationValueDao(sessionFactoryConfigPath);
        }

        public IMeterType_has_MeterObjectDao GetMeterType_has_MeterObjectDao()
        {
            return new MeterType_has_MeterObjectDao(sessionFactoryConfigPath);
        }

        public IMeterObject_has_MeterTypeVersionDao GetMeterObject_has_MeterTypeVersionDao()
        {
            // Backed by the class MeterObject_has_MeterTypeVersionDoa, whose name ends in Doa
            // rather than Dao, so search for that spelling when tracing this interface.
            return new MeterObject_has_MeterTypeVersionDoa(sessionFactoryConfigPath);
        }

        public IMeterObjectUnusualFormatDao GetMeterObjectUnusualFormatDao()
        {
            return new MeterObjectUnusualFormatDao(sessionFactoryConfigPath);
        }

        public IUniprogMeterObjectDao GetUniprogMeterObjectDao()
        {
            return new UniprogMeterObjectDao(sessionFactoryConfigPath);
        }

        /// <summary>
        /// ErrorCode and ErrorCodeDescription get separate methods, and each method builds its own
        /// object with the same stored path.
        /// </summary>
        public IErrorCodeDao GetErrorCodeDao()
        {
            return new ErrorCodeDao(sessionFactoryConfigPath);
        }

        public IMeterObjectDescriptionDao GetMeterObjectDescriptionDao()
        {
            return new MeterObjectDescriptionDao(sessionFactoryConfigPath);
        }

        public IMeterObjectCategoryDescriptionDao GetMeterObjectCategoryDescriptionDao()
        {
            return new MeterObjectCategoryDescriptionDao(sessionFactoryConfigPath);
        }

        public IMeterFunctionDescriptionDao GetMeterFunctionDescriptionDao()
        {
            return new MeterFunctionDescriptionDao(sessionFactoryConfigPath);
        }

        public IErrorCodeDescriptionDao GetErrorCodeDescriptionDao()
        {
            return new ErrorCodeDescriptionDao(sessionFactoryConfigPath);
        }

        public IMeterTypeDescriptionDao GetMeterTypeDescriptionDao()
        {
            return new MeterTypeDescriptionDao(sessionFactoryConfigPath);
        }

        public IMeterTypeVersionDao GetMeterTypeVersionDao()
        {
            return new MeterTypeVersionDao(sessionFactoryConfigPath);
        }

        public ITypeEnumerationValueDescriptionDao GetTypeEnumerationValueDescriptionDao()
        {
            // These methods sit in the IMeterDatabaseDaoFactory region, so a newly added one is
            // reachable through the interface only after it is declared there as well.
            return new TypeEnumerationValueDescriptionDao(sessionFactoryConfigPath);
        }
        #endregion
    }
}
