/*
 * Returns every ErrorCode with its ErrorCodeDescription navigation loaded eagerly, under the lock
 * shared with the other repositories.
 */
using Microsoft.EntityFrameworkCore;
using Shared.MeterDatabase.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Shared.MeterDatabase.Repositories
{
    /// <inheritdoc />
    /// <summary>
    ///     Abstraction of ErrorCode Table with Read and Write functionality
    /// </summary>
    public class ErrorCodeRepository : Repository<ErrorCode>
    {
        internal ErrorCodeRepository(SQLiteDbContext dbContext) : base(dbContext)
        {
        }

        public override List<ErrorCode> GetAll()
        {
            // The Include brings the descriptions in with the same query, so they are already
            // filled in when the list is returned.
            lock (MyLock.Instance)
                return DbContext.ErrorCode
                    .Include(e => e.ErrorCodeDescription)
                    .ToList();
        }
    }
}
