/*
 * Returns every MeterFunctionImage with its MeterFunction navigation loaded in the same query, so
 * callers can read the related function without a second lookup.
 */
using Microsoft.EntityFrameworkCore;
using Shared.MeterDatabase.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Shared.MeterDatabase.Repositories
{
    /// <inheritdoc />
    /// <summary>
    ///     Abstraction of MeterFunctionImage Table with Read and Write functionality
    /// </summary>
    public class MeterFunctionImageRepository : Repository<MeterFunctionImage>
    {
        internal MeterFunctionImageRepository(SQLiteDbContext dbContext) : base(dbContext)
        {
        }

        public override List<MeterFunctionImage> GetAll()
        {
            // Holding the shared lock for the whole query and ToList keeps this read from
            // overlapping with the other repositories' reads.
            lock (MyLock.Instance)
                return DbContext.MeterFunctionImage
                    .Include(mfi => mfi.MeterFunction)
                    .ToList();
        }
    }
}
