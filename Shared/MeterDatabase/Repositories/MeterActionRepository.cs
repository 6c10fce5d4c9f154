using Microsoft.EntityFrameworkCore;
using Shared.MeterDatabase.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Shared.MeterDatabase.Repositories
{
    /// <inheritdoc />
    /// <summary>
    ///     Abstraction of MeterAction Table with Read and Write functionality
    /// </summary>
    public class MeterActionRepository : Repository<MeterAction>
    {
        internal MeterActionRepository(SQLiteDbContext dbContext) : base(dbContext)
        {
        }

        public override List<MeterAction> GetAll()
        {
            // Plain rows only; related records are not loaded here.
            lock (MyLock.Instance)
                return DbContext.MeterAction.ToList();
        }
    }
}
