/*
 * Loads every MeterObjectCategory with its MeterObject and MeterObjectCategoryDescription
 * navigations included, under the shared MyLock.Instance lock.
 */
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Repositories
{
    public class MeterObjectCategoryRepository : Repository<Entities.MeterObjectCategory>
    {
        internal MeterObjectCategoryRepository(SQLiteDbContext dbContext) : base(dbContext)
        {
        }

        public override List<Entities.MeterObjectCategory> GetAll()
        {
            // Include loads the related rows before ToList returns, so callers can read them after
            // the lock is released.
            lock (MyLock.Instance)
                return DbContext.MeterObjectCategory
                    .Include(moc => moc.MeterObject)
                    .Include(moc => moc.MeterObjectCategoryDescription)
                    .ToList();
        }
    }
}
