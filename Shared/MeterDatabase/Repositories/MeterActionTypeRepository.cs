/*
 * Lists every MeterActionType with its MeterAction navigation loaded eagerly, under the lock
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
    ///     Abstraction of MeterActionType Table with Read and Write functionality
    /// </summary>
    public class MeterActionTypeRepository : Repository<MeterActionType>
    {
        internal MeterActionTypeRepository(SQLiteDbContext dbContext) : base(dbContext)
        {
        }

        public override List<MeterActionType> GetAll()
        {
            // ToList runs the query while the lock is held, so the list is fully built before any
            // other repository can use the context.
            lock (MyLock.Instance)
                return DbContext.MeterActionType.Include(mat => mat.MeterAction).ToList();
        }
    }
}
