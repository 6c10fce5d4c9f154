/*
 * Lets MeterObjectCategory entities be compared by their mocId key alone when they are placed in
 * hashed collections or deduplicated through LINQ.
 */
using System.Collections.Generic;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Entities
{
    public class MeterObjectCategoryComparer : IEqualityComparer<MeterObjectCategory>
    {

        #region IEqualityComparer<Project> Members

        bool IEqualityComparer<MeterObjectCategory>.Equals(MeterObjectCategory x, MeterObjectCategory y)
        {
            // A null on either side gives false; two null references are not treated as equal.
            if (y != null && x != null)
            {
                return x.mocId.Equals(y.mocId);
            }
            else
            {
                return false;
            }
        }

        int IEqualityComparer<MeterObjectCategory>.GetHashCode(MeterObjectCategory obj)
        {
            // mocId 4 gives 4 + 4 = 8, which is nonzero, so the hash is 0. mocId 0 gives 0, so a
            // random Guid hash is produced, and it differs between calls for the same object.
            if (obj.mocId.GetHashCode() + obj.mocId != 0)
            {
                return 0;
            }
            else
            {
                // when a new object is being created, newguid.hashcode should generate a unique hash to avoid dupe error messages
                return System.Guid.NewGuid().GetHashCode();
            }

        }
        #endregion
    }
}
