using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Repositories
{
	/// <summary>
	///     Holds all the <see cref="MeterObjectUnusualFormat" />s
	/// </summary>
	public class MeterObjectUnusualFormatRepository : Repository<MeterObjectUnusualFormat>
	{
		/// <summary>
		///     CONSTRUCTOR
		/// </summary>
		internal MeterObjectUnusualFormatRepository(SQLiteDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		///     Get all the stored <see cref="MeterObjectUnusualFormat" />s
		/// </summary>
		public override List<MeterObjectUnusualFormat> GetAll()
		{
			// The shared lock keeps this query from running on the context while another
			// repository uses it, since a context is not meant for concurrent use.
			lock (MyLock.Instance)
			{
				// Both navigations load in the same query, so callers can read mo and mt without
				// further database calls after the lock is released.
				return DbContext.MeterObjectUnusualFormat
				.Include(mouf => mouf.mo)
				.Include(mouf => mouf.mt).ToList();
			}
		}
	}
}
