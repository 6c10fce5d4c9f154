/*
 * Reads the DatabaseVersion table and tells whether the structure version stored in the database
 * matches the one this code expects.
 */
using Shared.MeterDatabase.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Shared.MeterDatabase.Repositories
{
    /// <inheritdoc />
    /// <summary>
    ///     Abstraction of MeterDatabaseVersion Table with Read and Write functionality
    /// </summary>
    public class DatabaseVersionRepository : Repository<DatabaseVersion>
    {
        /// <summary>
        /// Compared as an exact string, so a value such as "2.0.15" would count as a mismatch.
        /// </summary>
        private const string StructureVersion = "2.0.15.0";

        internal DatabaseVersionRepository(SQLiteDbContext dbContext) : base(dbContext)
        {
        }

        public override List<DatabaseVersion> GetAll()
        {
            lock (MyLock.Instance)
                return DbContext.DatabaseVersion.ToList();
        }

        public bool IsStructureVersionEqual()
        {
            lock (MyLock.Instance)
            {
                // Only the first row is checked; First throws InvalidOperationException if the
                // table has no rows.
                var structureVersion = DbContext.DatabaseVersion.First();

                return structureVersion.dvStructureVersion == StructureVersion;
            }
        }
    }
}
