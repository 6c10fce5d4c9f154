/*
 * Loads MeterFunction rows with their mfi, mfParent, InversemfParent, MeterFunctionDescription and
 * MeterObject navigations eagerly included, either all of them or only those matching an mfId.
 * Each query runs under MyLock.Instance, the lock every repository here takes.
 */
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Repositories
{
    public class MeterFunctionRepository : Repository<Entities.MeterFunction>
    {
        internal MeterFunctionRepository(SQLiteDbContext dbContext) : base(dbContext)
        {
        }

        public override List<Entities.MeterFunction> GetAll()
        {
            // ToList runs the query inside the lock; returning the IQueryable instead would defer
            // database access until after the lock is released.
            lock (MyLock.Instance)
                return DbContext.MeterFunction
                    .Include(mf => mf.mfi)
                    .Include(mf => mf.mfParent)
                    .Include(mf => mf.InversemfParent)
                    .Include(mf => mf.MeterFunctionDescription)
                    .Include(mf => mf.MeterObject)
                    .ToList();
        }

        /// <summary>
        /// Returns a list rather than one entity, so the list is empty when no row has this mfId.
        /// </summary>
        public List<MeterFunction> GetById(long id)
        {
            lock (MyLock.Instance)
                return DbContext.MeterFunction
                    .Include(mf => mf.mfi)
                    .Include(mf => mf.mfParent)
                    .Include(mf => mf.InversemfParent)
                    .Include(mf => mf.MeterFunctionDescription)
                    .Include(mf => mf.MeterObject)
                    .Where(mf => mf.mfId == id)
                    .ToList();
        }
    }
}
