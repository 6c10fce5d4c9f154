using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Repositories
{
	/// <summary>
	///     Holds all the <see cref="MeterType_has_MeterObject" />s
	/// </summary>
	public class MeterType_has_MeterObjectRepository : Repository<MeterType_has_MeterObject>
	{
		/// <summary>
		///     CONSTRUCTOR
		/// </summary>
		internal MeterType_has_MeterObjectRepository(SQLiteDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		///     Get all the stored <see cref="MeterType_has_MeterObject" />s
		/// </summary>
		public override List<MeterType_has_MeterObject> GetAll()
		{
			// Serializes this join-table read with every other access to the shared context.
			lock (MyLock.Instance)
			{
				// Loads the object, its actions and each action's mop in one query, alongside the
				// meter type.
				return DbContext.MeterType_has_MeterObject
					.Include(mtXmo => mtXmo.mo).ThenInclude(ma => ma.MeterAction).ThenInclude(mop => mop.mop)
					.Include(mtXmo => mtXmo.mt).ToList();
			}
		}
	}
}
