using System.Collections.Generic;
using System.Linq;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Repositories
{
    /// <summary>
    ///     Holds all the <see cref="MeterTypeGroupDescription" />s
    /// </summary>
    public class MeterTypeGroupDescriptionRepository : Repository<MeterTypeGroupDescription>
    {
        /// <summary>
        ///     CONSTRUCTOR
        /// </summary>
        internal MeterTypeGroupDescriptionRepository(SQLiteDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        ///     Get all the stored <see cref="MeterTypeGroupDescription" />s
        /// </summary>
        public override List<MeterTypeGroupDescription> GetAll()
        {
            // Taken so this read never overlaps with another repository's query or change on the
            // shared context.
            lock (MyLock.Instance)
            {
                // Returns a fresh list each call; an empty table gives an empty list, not null.
                return DbContext.MeterTypeGroupDescription.ToList();
            }
        }
    }
}
