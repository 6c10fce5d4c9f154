using Shared.MeterDatabase.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Shared.MeterDatabase.Repositories
{
    /// <inheritdoc />
    /// <summary>
    ///     Abstraction of ConnectionLayer Table with Read and Write functionality
    /// </summary>
    public class ConnectionLayerRepository : Repository<ConnectionLayer>
    {
        internal ConnectionLayerRepository(SQLiteDbContext dbContext) : base(dbContext)
        {
        }

        public override List<ConnectionLayer> GetAll()
        {
            // The lock is held while ToList materializes the rows, so no other repository read can
            // use the shared context during the query.
            lock (MyLock.Instance)
                return DbContext.ConnectionLayer.ToList();
        }
    }
}
