/*
 * Compares MeterObjectPassword entities by their mopId key, so hashed collections and LINQ
 * deduplication see rows with the same key as equal.
 */
using System.Collections.Generic;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Entities
{
    public class MeterObjectPasswordComparer : IEqualityComparer<MeterObjectPassword>
    {

        #region IEqualityComparer<Project> Members

        bool IEqualityComparer<MeterObjectPassword>.Equals(MeterObjectPassword x, MeterObjectPassword y)
        {
            // Null on either side gives false, so two nulls still compare unequal.
            if (y != null && x != null)
            {
                return x.mopId.Equals(y.mopId);
            }
            else
            {
                return false;
            }
        }

        int IEqualityComparer<MeterObjectPassword>.GetHashCode(MeterObjectPassword obj)
        {
            // mopId 2 sums to 4, which is nonzero, so the hash is 0 and Equals decides. mopId 0
            // sums to 0 and yields a fresh random hash each time, so the same object hashes
            // differently across calls.
            if (obj.mopId.GetHashCode() + obj.mopId != 0)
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
