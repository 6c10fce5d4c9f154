using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Repositories
{
	/// <summary>
	///     Holds all the <see cref="TypeEnumeration" />s
	/// </summary>
	public class TypeEnumerationRepository : Repository<TypeEnumeration>
	{
        /// <summary>
        ///     CONSTRUCTOR
        /// </summary>
        internal TypeEnumerationRepository(SQLiteDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        ///     Get all the stored <see cref="TypeEnumeration" />s and 
        ///     their respective <see cref="TypeEnumerationValue" />
        /// </summary>
        public override List<TypeEnumeration> GetAll()
		{
			// Holds the shared lock for the whole eager load of enumerations and their values.
			lock (MyLock.Instance)
			{
				// Values and their descriptions load in one query so each enumeration comes back
				// complete.
				return DbContext.TypeEnumeration
                        .Include(te => te.MeterObject)
                        .Include(te => te.TypeEnumerationValue).ThenInclude(tev => tev.TypeEnumerationValueDescription).ToList();
			}
		}
	}
}
