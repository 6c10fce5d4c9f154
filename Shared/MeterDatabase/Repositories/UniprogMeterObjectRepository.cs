using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Repositories
{
    /// <summary>
    ///     Holds all the <see cref="UniprogMeterObject" />s
    /// </summary>
    public class UniprogMeterObjectRepository : Repository<UniprogMeterObject>
    {
        /// <summary>
        ///     CONSTRUCTOR
        /// </summary>
        internal UniprogMeterObjectRepository(SQLiteDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        ///     Get all the stored <see cref="UniprogMeterObject" />s
        /// </summary>
        public override List<UniprogMeterObject> GetAll()
        {
            // Taken so this read cannot overlap another repository's use of the context.
            lock (MyLock.Instance)
            {
                // Loads both the meter object and meter type of each entry in a single query.
                return DbContext.UniprogMeterObject.Include(umo => umo.mo).Include(umo => umo.mt).ToList();
            }
        }
    }
}
