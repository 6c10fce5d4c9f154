/*
 * Loads meter-object rows through Entity Framework Core, each query pulling a fixed set of related
 * navigation data in the same call. Each public read takes the shared MyLock.Instance lock and
 * materializes its results with ToList or FirstOrDefault before releasing it, so the database work
 * runs entirely under the lock. Four readers filter MeterObject directly and use one identical
 * include graph. GetByMeterType instead starts from a meter type, loads its linked objects through
 * a different include graph, and filters them by code in memory.
 */
using Microsoft.EntityFrameworkCore;
using Shared.MeterDatabase.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared.MeterDatabase.Repositories
{
    /// <summary>
    /// Specializes the generic repository for MeterObject. The DbContext it queries comes from the
    /// base class.
    /// </summary>
    public class MeterObjectRepository : Repository<MeterObject>
    {
        /// <summary>
        /// Internal, so only code in this assembly can create the repository and hand it a context.
        /// </summary>
        internal MeterObjectRepository(SQLiteDbContext dbContext) : base(dbContext) { }
        /// <summary>
        /// Returns every meter object with the full include graph, which is repeated in GetByCode,
        /// GetByCategory and GetByTypeEnumeration. A change to one copy should be made in all of
        /// them so callers see the same loaded shape.
        /// </summary>
        public override List<MeterObject> GetAll()
        {
            // The lock must cover ToList. The query is deferred until then, so releasing the lock
            // earlier would run the database access unlocked.
            lock (MyLock.Instance)
            {
                // Multi-level ThenInclude chains load nested collections, for example actions,
                // then their linked records, then those records' actions and their further links.
                // This can make the result set large.
                return DbContext.MeterObject
                    .Include(mt => mt.MeterType_has_MeterObject).ThenInclude(te => te.mt)
                    .Include(mo => mo.MeterObjectUnusualFormat)
                    .Include(mo => mo.MeterObjectInterval)
                    .Include(mo => mo.MeterObjectDescription)
                    .Include(mo => mo.MeterObject_has_MeterTypeVersion)
                    .Include(mo => mo.moc).ThenInclude(moc => moc.MeterObjectCategoryDescription)
                    .Include(mo => mo.te).ThenInclude(te => te.TypeEnumerationValue).ThenInclude(tev => tev.TypeEnumerationValueDescription)
                    .Include(mo => mo.mf)
                    .Include(mo => mo.MeterAction).ThenInclude(ma => ma.mat).ThenInclude(mat => mat.MeterAction).ThenInclude(ma => ma.mop)
                    .Include(mo => mo.UniprogMeterObject).ToList();
            }
        }

        /// <summary>
        /// Returns all rows whose moCode equals the argument. The result is a list, so more than
        /// one row can share a code, and an unmatched code gives an empty list.
        /// </summary>
        public List<MeterObject> GetByCode(string code)
        {
            lock (MyLock.Instance)
            {
                // The filter runs in the database before the includes are applied. Only matching
                // rows and their related data are loaded.
                return DbContext.MeterObject.Where(mo => mo.moCode == code)
                    .Include(mt => mt.MeterType_has_MeterObject).ThenInclude(te => te.mt)
                    .Include(mo => mo.MeterObjectUnusualFormat)
                    .Include(mo => mo.MeterObjectInterval)
                    .Include(mo => mo.MeterObjectDescription)
                    .Include(mo => mo.MeterObject_has_MeterTypeVersion)
                    .Include(mo => mo.moc).ThenInclude(moc => moc.MeterObjectCategoryDescription)
                    .Include(mo => mo.te).ThenInclude(te => te.TypeEnumerationValue).ThenInclude(tev => tev.TypeEnumerationValueDescription)
                    .Include(mo => mo.mf)
                    .Include(mo => mo.MeterAction).ThenInclude(ma => ma.mat).ThenInclude(mat => mat.MeterAction).ThenInclude(ma => ma.mop)
                    .Include(mo => mo.UniprogMeterObject).ToList();
            }
        }

        /// <summary>
        /// Filters on the mocId foreign key. Unknown ids yield an empty list, not an exception.
        /// </summary>
        public List<MeterObject> GetByCategory(long categoryId)
        {
            lock (MyLock.Instance)
            {
                return DbContext.MeterObject.Where(mo => mo.mocId == categoryId)
                    .Include(mt => mt.MeterType_has_MeterObject).ThenInclude(te => te.mt)
                    .Include(mo => mo.MeterObjectUnusualFormat)
                    .Include(mo => mo.MeterObjectInterval)
                    .Include(mo => mo.MeterObjectDescription)
                    .Include(mo => mo.MeterObject_has_MeterTypeVersion)
                    .Include(mo => mo.moc).ThenInclude(moc => moc.MeterObjectCategoryDescription)
                    .Include(mo => mo.te).ThenInclude(te => te.TypeEnumerationValue).ThenInclude(tev => tev.TypeEnumerationValueDescription)
                    .Include(mo => mo.mf)
                    .Include(mo => mo.MeterAction).ThenInclude(ma => ma.mat).ThenInclude(mat => mat.MeterAction).ThenInclude(ma => ma.mop)
                    .Include(mo => mo.UniprogMeterObject).ToList();
            }
        }

        /// <summary>
        /// Filters on the teId foreign key, using the same include graph as the other direct
        /// readers.
        /// </summary>
        public List<MeterObject> GetByTypeEnumeration(long typeEnumerationId)
        {
            lock (MyLock.Instance)
            {
                return DbContext.MeterObject.Where(mo => mo.teId == typeEnumerationId)
                    .Include(mt => mt.MeterType_has_MeterObject).ThenInclude(te => te.mt)
                    .Include(mo => mo.MeterObjectUnusualFormat)
                    .Include(mo => mo.MeterObjectInterval)
                    .Include(mo => mo.MeterObjectDescription)
                    .Include(mo => mo.MeterObject_has_MeterTypeVersion)
                    .Include(mo => mo.moc).ThenInclude(moc => moc.MeterObjectCategoryDescription)
                    .Include(mo => mo.te).ThenInclude(te => te.TypeEnumerationValue).ThenInclude(tev => tev.TypeEnumerationValueDescription)
                    .Include(mo => mo.mf)
                    .Include(mo => mo.MeterAction).ThenInclude(ma => ma.mat).ThenInclude(mat => mat.MeterAction).ThenInclude(ma => ma.mop)
                    .Include(mo => mo.UniprogMeterObject).ToList();
            }
        }

        /// <summary>
        /// Returns objects linked to the meter type with the given description whose moCode appears
        /// in codes. For example, codes ["A","B"] against a type linked to objects A and C returns
        /// [A].
        /// </summary>
        public List<MeterObject> GetByMeterType(string description, List<string> codes)
        {
            lock (MyLock.Instance)
            {
                // FirstOrDefault picks a single matching meter type. With duplicate descriptions
                // and no ordering, which one is chosen is not fixed. The per-object includes
                // differ from GetAll: object intervals and descriptions are not loaded, and
                // actions stop one level deep.
                var meterType = base.DbContext.MeterType.Where(mt => mt.mtDescription == description)
                    .Include(mt => mt.MeterType_has_MeterObject).ThenInclude(x => x.mo).ThenInclude(mo => mo.moc).ThenInclude(moc => moc.MeterObjectCategoryDescription)
                    .Include(mt => mt.MeterType_has_MeterObject).ThenInclude(x => x.mo).ThenInclude(mo => mo.te).ThenInclude(te => te.TypeEnumerationValue).ThenInclude(tev => tev.TypeEnumerationValueDescription)
                    .Include(mt => mt.MeterType_has_MeterObject).ThenInclude(x => x.mo).ThenInclude(mo => mo.mf).ThenInclude(mf => mf.MeterFunctionDescription)
                    .Include(mt => mt.mtg)
                    .Include(mt => mt.MeterTypeDescription)
                    .Include(mt => mt.MeterTypeVersion)
                    .Include(mt => mt.UniprogMeterObject)
                    .Include(mt => mt.MeterObjectUnusualFormat)
                    .Include(mt => mt.MeterType_has_MeterObject).ThenInclude(x => x.mo).ThenInclude(mo => mo.MeterObject_has_MeterTypeVersion)
                    .Include(mt => mt.MeterType_has_MeterObject).ThenInclude(x => x.mo).ThenInclude(mo => mo.MeterAction).ThenInclude(ma => ma.mat)
                    .FirstOrDefault();


                // Code filtering happens in memory on the loaded links. If no meter type matches,
                // an empty list is returned. codes must be non-null whenever the type has links.
                return meterType?.MeterType_has_MeterObject.Where(mhm => codes.Contains(mhm.mo.moCode)).Select(mhm => mhm.mo).ToList() ?? new List<MeterObject>();
            }
        }
    }
}
