/*
 * Loads every meter type from the database with its related data attached: unusual formats, group,
 * linked meter objects with their mf, descriptions, versions with their linked objects, and
 * Uniprog objects. It replaces the base GetAll, which returns the rows only.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Repositories
{
	/// <summary>
	///     Holds all the <see cref="MeterType" />s
	/// </summary>
	public class MeterTypeRepository : Repository<MeterType>
	{
        /// <summary>
        ///     CONSTRUCTOR
        /// </summary>
        internal MeterTypeRepository(SQLiteDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        ///     Get all the stored <see cref="MeterType" />s
        /// </summary>
        public override List<MeterType> GetAll()
		{
			// Takes the same lock the other repositories take, so this query never uses the
			// context at the same time as their calls.
			lock (MyLock.Instance)
			{
				// ToList runs the query while the lock is still held. Repeating Include on the
				// same collection with a different ThenInclude loads a second branch under it.
				return DbContext.MeterType
				.Include(mt => mt.MeterObjectUnusualFormat).ThenInclude(mo => mo.mo)
				.Include(mt => mt.MeterObjectUnusualFormat).ThenInclude(mtuf => mtuf.mt)
				.Include(mt => mt.mtg)
				.Include(mt => mt.MeterType_has_MeterObject).ThenInclude(mtXmo => mtXmo.mo).ThenInclude(mo => mo.mf)
				.Include(mt => mt.MeterTypeDescription)
				.Include(mt => mt.MeterTypeVersion).ThenInclude(mtv => mtv.MeterObject_has_MeterTypeVersion).ThenInclude(moXmtv => moXmtv.mo)
				.Include(mt => mt.UniprogMeterObject).ThenInclude(umo => umo.mo)
				.Include(mt => mt.UniprogMeterObject).ThenInclude(umo => umo.mt).ToList();
			}
		}
	}
}
