/*
 * Loads every ConnectionStack row with its ConnectionLayer navigation and, under each of those
 * layers, its ConnectionProperty, all in one eager-loaded query.
 */
using Microsoft.EntityFrameworkCore;
using Shared.MeterDatabase.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Shared.MeterDatabase.Repositories
{
    /// <inheritdoc />
    /// <summary>
    ///     Abstraction of ConnectionStack Table with Read and Write functionality
    /// </summary>
    public class ConnectionStackRepository : Repository<ConnectionStack>
    {
        internal ConnectionStackRepository(SQLiteDbContext dbContext) : base(dbContext)
        {
        }

        public override List<ConnectionStack> GetAll()
        {
            // ThenInclude starts from the layers reached through each stack, so properties are
            // loaded only for those layers; the lock serializes use of the shared context.
            lock (MyLock.Instance)
                return DbContext.ConnectionStack
                    .Include(cs => cs.ConnectionLayer)
                    .ThenInclude(cl => cl.ConnectionProperty)
                    .ToList();
        }
    }
}
