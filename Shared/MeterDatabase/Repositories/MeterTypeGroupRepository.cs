using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Repositories
{
    /// <summary>
    ///     Holds all the <see cref="MeterTypeGroup" />s
    /// </summary>
    public class MeterTypeGroupRepository : Repository<MeterTypeGroup>
    {
        /// <summary>
        ///     CONSTRUCTOR
        /// </summary>
        internal MeterTypeGroupRepository(SQLiteDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        ///     Get all the stored <see cref="MeterTypeGroup" />s
        /// </summary>
        public override List<MeterTypeGroup> GetAll()
        {
			// Same process-wide lock as every other repository, so groups are read while no other
			// query runs.
			lock (MyLock.Instance)
			{
				// MeterType and the group description load eagerly so the returned groups are
				// complete once the lock is gone.
				return DbContext.MeterTypeGroup
                        .Include(mtg => mtg.MeterType)
                        .Include(mtg => mtg.MeterTypeGroupDescription).ToList();
			}
        }
    }
}
