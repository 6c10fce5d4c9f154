/*
 * Reads MeterObjectDescription rows, either all of them or only the set of languages they use,
 * each under the shared MyLock.Instance lock.
 */
using System.Collections.Generic;
using System.Linq;

namespace Shared.MeterDatabase.Repositories
{
    public class MeterObjectDescriptionRepository : Repository<Entities.MeterObjectDescription>
    {
        internal MeterObjectDescriptionRepository(SQLiteDbContext dbContext) : base(dbContext)
        {
        }

        public override List<Entities.MeterObjectDescription> GetAll()
        {
            lock (MyLock.Instance)
                return DbContext.MeterObjectDescription.ToList();
        }

        /// <summary>
        /// Distinct comes before OrderBy, so each modLanguage appears once, in ascending order; an
        /// empty table gives an empty list.
        /// </summary>
        public IList<string> GetLanguages()
        {
            lock (MyLock.Instance)
                return DbContext.MeterObjectDescription
                    .Select(d => d.modLanguage)
                    .Distinct()
                    .OrderBy(x => x)
                    .ToList();
        }
    }
}
