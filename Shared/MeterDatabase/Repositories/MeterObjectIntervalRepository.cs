/*
 * Returns all MeterObjectInterval rows with no related data included, materialised by ToList while
 * MyLock.Instance is held so the query never runs outside the lock.
 */
using System.Collections.Generic;
using System.Linq;

namespace Shared.MeterDatabase.Repositories
{
    public class MeterObjectIntervalRepository : Repository<Entities.MeterObjectInterval>
    {
        internal MeterObjectIntervalRepository(SQLiteDbContext dbContext) : base(dbContext)
        {
        }

        public override List<Entities.MeterObjectInterval> GetAll()
        {
            lock (MyLock.Instance)
                return DbContext.MeterObjectInterval.ToList();
        }
    }
}
