/*
 * Reads every ConnectionProperty row together with its related cl entity and that entity's cs, so
 * callers get the whole chain in one list.
 */
using Microsoft.EntityFrameworkCore;
using Shared.MeterDatabase.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Shared.MeterDatabase.Repositories
{
    /// <inheritdoc />
    /// <summary>
    ///     Abstraction of ConnectionProperty Table with Read and Write functionality
    /// </summary>
    public class ConnectionPropertyRepository : Repository<ConnectionProperty>
    {
        internal ConnectionPropertyRepository(SQLiteDbContext dbContext) : base(dbContext)
        {
        }

        public override List<ConnectionProperty> GetAll()
        {
            // Taking the same shared lock as the other repositories keeps queries on the common
            // context from running at once, and ToList finishes the query before the lock is
            // released.
            lock (MyLock.Instance)
                return DbContext.ConnectionProperty
                    .Include(cp => cp.cl)
                    .ThenInclude(cl => cl.cs)
                    .ToList();
        }
    }
}
