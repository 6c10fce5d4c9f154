/*
 * Returns all MeterObjectPassword rows with their MeterObjectPasswordDescription navigation
 * included; the lock on MyLock.Instance, with ToList inside it, keeps the query within the
 * critical section these repositories share.
 */
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;

namespace Shared.MeterDatabase.Repositories
{
    public class MeterObjectPasswordRepository : Repository<Entities.MeterObjectPassword>
    {
        internal MeterObjectPasswordRepository(SQLiteDbContext dbContext) : base(dbContext)
        {
        }

        public override List<Entities.MeterObjectPassword> GetAll()
        {
            lock (MyLock.Instance)
                return DbContext.MeterObjectPassword
                    .Include(mop => mop.MeterObjectPasswordDescription)
                    .ToList();
        }
    }
}
