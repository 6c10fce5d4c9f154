/*
 * Holds one shared SQLite EF Core context and a fixed set of repositories built on it, handed out
 * as a single instance per application domain. The private constructor creates the context with
 * change auto-detection and lazy loading on, then reads every repository property so each one is
 * built on that context, and records it. SetConnection replaces the context with one opened on a
 * given path and passes the new context to every recorded repository, so repository references
 * taken earlier keep working. Revert undoes tracked changes in memory only, while Commit and
 * CommitAsync write them through the shared context. Every caller shares this context and its
 * tracked state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Shared.MeterDatabase.Repositories;

namespace Shared.MeterDatabase
{
    /// <summary>
    /// Because Instance always returns this same object, disposing it disposes the context that
    /// every caller is using.
    /// </summary>
    public sealed class SQLiteUnitOfWork : IDisposable
    {
        #region Fields

        // To detect redundant calls
        private bool _disposed;

        /// <summary>
        /// Filled once in the constructor and read only by SetConnection. A repository missing from
        /// this list would keep pointing at the old, disposed context after a connection switch.
        /// </summary>
        private readonly List<IRepository> _repositories = new List<IRepository>();
        /// <summary>
        /// Not readonly because SetConnection replaces it.
        /// </summary>
        private SQLiteDbContext _dbContext;

        #endregion

        #region Repositories

        /// <summary>
        /// Each property creates its repository on first read, using the context current at that
        /// moment. The constructor reads all of them, so they are all created against the initial
        /// context. Later context changes reach them only through Update.
        /// </summary>
        public ConnectionLayerRepository ConnectionLayerRepository => _connectionLayerRepository ?? (_connectionLayerRepository = new ConnectionLayerRepository(_dbContext));
        private ConnectionLayerRepository _connectionLayerRepository;
        public ConnectionPropertyRepository ConnectionPropertyRepository => _connectionPropertyRepository ?? (_connectionPropertyRepository = new ConnectionPropertyRepository(_dbContext));
        private ConnectionPropertyRepository _connectionPropertyRepository;
        public ConnectionStackRepository ConnectionStackRepository => _connectionStackRepository ?? (_connectionStackRepository = new ConnectionStackRepository(_dbContext));
        private ConnectionStackRepository _connectionStackRepository;
        public ErrorCodeRepository ErrorCodeRepository => _errorCodeRepository ?? (_errorCodeRepository = new ErrorCodeRepository(_dbContext));
        private ErrorCodeRepository _errorCodeRepository;
        public MeterActionRepository MeterActionRepository => _meterActionRepository ?? (_meterActionRepository = new MeterActionRepository(_dbContext));
        private MeterActionRepository _meterActionRepository;
        public MeterActionTypeRepository MeterActionTypeRepository => _meterActionTypeRepository ?? (_meterActionTypeRepository = new MeterActionTypeRepository(_dbContext));
        private MeterActionTypeRepository _meterActionTypeRepository;
        public DatabaseVersionRepository DatabaseVersionRepository => _databaseVersionRepository ?? (_databaseVersionRepository = new DatabaseVersionRepository(_dbContext));
        private DatabaseVersionRepository _databaseVersionRepository;
        public MeterFunctionImageRepository MeterFunctionImageRepository => _meterFunctionImageRepository ?? (_meterFunctionImageRepository = new MeterFunctionImageRepository(_dbContext));
        private MeterFunctionImageRepository _meterFunctionImageRepository;
        public MeterFunctionRepository MeterFunctionRepository => _meterFunctionRepository ?? (_meterFunctionRepository = new MeterFunctionRepository(_dbContext));
        private MeterFunctionRepository _meterFunctionRepository;
        public MeterObject_has_MeterTypeVersionRepository MeterObject_has_MeterTypeVersionRepository => _meterObject_has_MeterTypeVersionRepository ?? (_meterObject_has_MeterTypeVersionRepository = new MeterObject_has_MeterTypeVersionRepository(_dbContext));
        private MeterObject_has_MeterTypeVersionRepository _meterObject_has_MeterTypeVersionRepository;
        public MeterObjectCategoryRepository MeterObjectCategoryRepository => _meterObjectCategoryRepository ?? (_meterObjectCategoryRepository = new MeterObjectCategoryRepository(_dbContext));
        private MeterObjectCategoryRepository _meterObjectCategoryRepository;
        public MeterObjectDescriptionRepository MeterObjectDescriptionRepository => _meterObjectDescriptionRepository ?? (_meterObjectDescriptionRepository = new MeterObjectDescriptionRepository(_dbContext));
        private MeterObjectDescriptionRepository _meterObjectDescriptionRepository;
        public MeterObjectIntervalRepository MeterObjectIntervalRepository => _meterObjectIntervalRepository ?? (_meterObjectIntervalRepository = new MeterObjectIntervalRepository(_dbContext));
        private MeterObjectIntervalRepository _meterObjectIntervalRepository;
        public MeterObjectPasswordRepository MeterObjectPasswordRepository => _meterObjectPasswordRepository ?? (_meterObjectPasswordRepository = new MeterObjectPasswordRepository(_dbContext));
        private MeterObjectPasswordRepository _meterObjectPasswordRepository;
        public MeterObjectRepository MeterObjectRepository => _meterObjectRepository ?? (_meterObjectRepository = new MeterObjectRepository(_dbContext));
        private MeterObjectRepository _meterObjectRepository;
        public MeterObjectUnusualFormatRepository MeterObjectUnusualFormatRepository => _meterObjectUnusualFormatRepository ?? (_meterObjectUnusualFormatRepository = new MeterObjectUnusualFormatRepository(_dbContext));
        private MeterObjectUnusualFormatRepository _meterObjectUnusualFormatRepository;
        public MeterType_has_MeterObjectRepository MeterType_has_MeterObjectRepository => _meterType_has_MeterObjectRepository ?? (_meterType_has_MeterObjectRepository = new MeterType_has_MeterObjectRepository(_dbContext));
        private MeterType_has_MeterObjectRepository _meterType_has_MeterObjectRepository;
        public MeterTypeGroupDescriptionRepository MeterTypeGroupDescriptionRepository => _meterTypeGroupDescriptionRepository ?? (_meterTypeGroupDescriptionRepository = new MeterTypeGroupDescriptionRepository(_dbContext));
        private MeterTypeGroupDescriptionRepository _meterTypeGroupDescriptionRepository;
        public MeterTypeGroupRepository MeterTypeGroupRepository => _meterTypeGroupRepository ?? (_meterTypeGroupRepository = new MeterTypeGroupRepository(_dbContext));
        private MeterTypeGroupRepository _meterTypeGroupRepository;
        public MeterTypeRepository MeterTypeRepository => _meterTypeRepository ?? (_meterTypeRepository = new MeterTypeRepository(_dbContext));
        private MeterTypeRepository _meterTypeRepository;
        public ModbusRepository ModbusRepository => _modbusRepository ?? (_modbusRepository = new ModbusRepository(_dbContext));
        private ModbusRepository _modbusRepository;
        public TypeEnumerationRepository TypeEnumerationRepository => _typeEnumerationRepository ?? (_typeEnumerationRepository = new TypeEnumerationRepository(_dbContext));
        private TypeEnumerationRepository _typeEnumerationRepository;
        public TypeEnumerationValueRepository TypeEnumerationValueRepository => _typeEnumerationValueRepository ?? (_typeEnumerationValueRepository = new TypeEnumerationValueRepository(_dbContext));
        private TypeEnumerationValueRepository _typeEnumerationValueRepository;
        public UniprogMeterObjectRepository UniprogMeterObjectRepository => _uniprogMeterObjectRepository ?? (_uniprogMeterObjectRepository = new UniprogMeterObjectRepository(_dbContext));
        private UniprogMeterObjectRepository _uniprogMeterObjectRepository;
        public UserRepository UserRepository => _userRepository ?? (_userRepository = new UserRepository(_dbContext));
        private UserRepository _userRepository;

        #endregion

        #region Singleton

        /// <summary>
        /// The context must be assigned before any repository property is read, because each
        /// property passes _dbContext to the repository it creates.
        /// </summary>
        private SQLiteUnitOfWork()
        {
            _dbContext = new SQLiteDbContext();
            // With auto-detection on, HasChanges and SaveChanges compare tracked entities against
            // their snapshots. Edits made directly on loaded objects are therefore picked up
            // without calling Update.
            _dbContext.ChangeTracker.AutoDetectChangesEnabled = true;
            _dbContext.ChangeTracker.LazyLoadingEnabled = true;

            // Reading each property here forces its lazy creation. All 25 repositories then exist
            // and are listed for SetConnection.
            _repositories.Add(ConnectionLayerRepository);
            _repositories.Add(ConnectionPropertyRepository);
            _repositories.Add(ConnectionStackRepository);
            _repositories.Add(ErrorCodeRepository);
            _repositories.Add(MeterActionRepository);
            _repositories.Add(MeterActionTypeRepository);
            _repositories.Add(DatabaseVersionRepository);
            _repositories.Add(MeterFunctionImageRepository);
            _repositories.Add(MeterFunctionRepository);
            _repositories.Add(MeterObject_has_MeterTypeVersionRepository);
            _repositories.Add(MeterObjectCategoryRepository);
            _repositories.Add(MeterObjectDescriptionRepository);
            _repositories.Add(MeterObjectIntervalRepository);
            _repositories.Add(MeterObjectPasswordRepository);
            _repositories.Add(MeterObjectRepository);
            _repositories.Add(MeterObjectUnusualFormatRepository);
            _repositories.Add(MeterType_has_MeterObjectRepository);
            _repositories.Add(MeterTypeGroupDescriptionRepository);
            _repositories.Add(MeterTypeGroupRepository);
            _repositories.Add(MeterTypeRepository);
            _repositories.Add(ModbusRepository);
            _repositories.Add(TypeEnumerationRepository);
            _repositories.Add(TypeEnumerationValueRepository);
            _repositories.Add(UniprogMeterObjectRepository);
            _repositories.Add(UserRepository);
        }

        /// <summary>
        /// The first read of Instance triggers Nested's type initialization, which builds the
        /// single unit of work.
        /// </summary>
        public static SQLiteUnitOfWork Instance => Nested.SQLiteUnitOfWork;

        private class Nested
        {
            /// <summary>
            /// An explicit static constructor keeps the type from being marked beforefieldinit. The
            /// field below is then initialized only when Nested is first accessed, not earlier.
            /// </summary>
            static Nested() { }

            // ReSharper disable once EmptyConstructor
            public Nested() { }

            /// <summary>
            /// A static readonly initializer runs once under the runtime's type-initialization
            /// lock, so the constructor runs a single time.
            /// </summary>
            internal static readonly SQLiteUnitOfWork SQLiteUnitOfWork = new SQLiteUnitOfWork();
        }

        #endregion

        /// <summary>
        /// The old context is disposed before the new one exists, so its tracked entities and any
        /// uncommitted changes are dropped. Language lives on the context and is not copied across,
        /// so SetActiveLanguage must be called again after switching.
        /// </summary>
        public void SetConnection(string path)
        {
            _dbContext.Dispose();
            _dbContext = new SQLiteDbContext(path);
            _dbContext.ChangeTracker.AutoDetectChangesEnabled = true;
            _dbContext.ChangeTracker.LazyLoadingEnabled = true;

            // Rebinding every listed repository keeps each one on the current context. Otherwise a
            // repository would still query the disposed one.
            foreach (var x in _repositories)
            {
                x.Update(_dbContext);
            }
        }

        /// <summary>
        /// A null argument throws on Trim. The trimmed value is stored on the current context only,
        /// for example " en " becomes "en".
        /// </summary>
        public void SetActiveLanguage(string language)
        {
            _dbContext.Language = language.Trim();
        }

        public string GetActiveLanguage()
        {
            return _dbContext.Language;
        }

        public void Revert()
        {
            // The entries are copied into a list first because detaching Added entries below
            // changes the tracker's entry set while it is being walked.
            var removedEntries = _dbContext.ChangeTracker.Entries().Where(x => x.State != EntityState.Unchanged).ToList();

            foreach (var entityEntry in removedEntries)
            {
                switch (entityEntry.State)
                {
                    case EntityState.Modified:
                        // Copying the snapshot back restores the loaded values before the entry is
                        // marked Unchanged. For example, if Name was changed from "A" to "B", it
                        // becomes "A" again.
                        entityEntry.CurrentValues.SetValues(entityEntry.OriginalValues);
                        entityEntry.State = EntityState.Unchanged;
                        break;
                    case EntityState.Deleted:
                        // The object is still in memory, so marking it Unchanged just cancels the
                        // pending DELETE.
                        entityEntry.State = EntityState.Unchanged;
                        break;
                    case EntityState.Added:
                        // An added entity has no database row to restore. Detaching it means it
                        // will not be inserted on the next commit.
                        entityEntry.State = EntityState.Detached;
                        break;
                    case EntityState.Detached:
                        break;
                    case EntityState.Unchanged:
                        break;
                }
            }
        }

        /// <summary>
        /// HasChanges runs change detection first. Returning early skips a SaveChanges call when
        /// nothing would be written.
        /// </summary>
        public void Commit()
        {
            if (!_dbContext.ChangeTracker.HasChanges())
                return;

            _dbContext.SaveChanges();
        }

        /// <summary>
        /// Unlike Commit there is no HasChanges check. The caller should await the returned task
        /// before using the shared context again, since an EF Core context does not allow
        /// overlapping operations.
        /// </summary>
        public Task CommitAsync()
        {
            return _dbContext.SaveChangesAsync();
        }

        /// <summary>
        /// Called only from Dispose() with true. _disposed stops a second call from disposing the
        /// context again.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _dbContext.Dispose();
                }
            }

            _disposed = true;
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
