using System.Collections.Generic;
using System.Linq;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Repositories
{
    /// <summary>
    ///     Holds all the <see cref="MeterObject_has_MeterTypeVersion" />s
    /// </summary>
    public class MeterObject_has_MeterTypeVersionRepository : Repository<MeterObject_has_MeterTypeVersion>
    {
        /// <summary>
        ///     CONSTRUCTOR
        /// </summary>
        internal MeterObject_has_MeterTypeVersionRepository(SQLiteDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        ///     Get all the stored <see cref="MeterObject_has_MeterTypeVersion" />s
        /// </summary>
        public override List<MeterObject_has_MeterTypeVersion> GetAll()
        {
            // Serializes this read against every other repository that shares the same context
            // through the same lock.
            lock (MyLock.Instance)
            {
                // No Include here, so navigations are left unloaded unless the context already
                // tracks the related rows.
                return DbContext.MeterObject_has_MeterTypeVersion.ToList();
            }
        }
    }
}
