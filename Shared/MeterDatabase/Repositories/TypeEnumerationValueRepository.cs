using System.Collections.Generic;
using System.Linq;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Repositories
{
	/// <summary>
	///     Holds all the <see cref="TypeEnumerationValue" />s
	/// </summary>
	public class TypeEnumerationValueRepository : Repository<TypeEnumerationValue>
	{
        /// <summary>
        ///     CONSTRUCTOR
        /// </summary>
        internal TypeEnumerationValueRepository(SQLiteDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        ///     Get all the stored <see cref="TypeEnumerationValue" />s
        /// </summary>
        public override List<TypeEnumerationValue> GetAll()
		{
			// Serializes this read with all other access to the shared context.
			lock (MyLock.Instance)
			{
				// Values return without their descriptions, unlike
				// TypeEnumerationRepository.GetAll.
				return DbContext.TypeEnumerationValue.ToList();
			}
		}
	}
}
