using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Repositories
{
	/// <summary>
	///     Holds all the <see cref="User" />s
	/// </summary>
	public class UserRepository : Repository<User>
	{
		/// <summary>
		///     CONSTRUCTOR
		/// </summary>
		internal UserRepository(SQLiteDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		///     Get all the stored <see cref="User" />s
		/// </summary>
		public override List<User> GetAll()
		{
			// Holds the lock through a five-level eager load, blocking all other repositories
			// until it ends.
			lock (MyLock.Instance)
			{
				// Each ThenInclude goes one level deeper: user links, groups, meter types,
				// type-object links, then objects.
				return DbContext.User
				.Include(u => u.UserXMeterTypeGroup).ThenInclude(uxm => uxm.mtg).ThenInclude(mt => mt.MeterType).ThenInclude(mtXmo => mtXmo.MeterType_has_MeterObject).ThenInclude(mo => mo.mo).ToList();
			}
		}
	}
}
