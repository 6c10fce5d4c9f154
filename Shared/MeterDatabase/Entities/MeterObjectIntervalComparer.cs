/*
 * Equality for MeterObjectInterval rests on the moiId key only, for use by comparer-taking
 * collections and LINQ set operations.
 */
using System.Collections.Generic;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Entities
{
    public class MeterObjectIntervalComparer : IEqualityComparer<MeterObjectInterval>
    {

        #region IEqualityComparer<Project> Members

        bool IEqualityComparer<MeterObjectInterval>.Equals(MeterObjectInterval x, MeterObjectInterval y)
        {
            // If either interval is null the answer is false, even for two nulls.
            if (y != null && x != null)
            {
                return x.moiId.Equals(y.moiId);
            }
            else
            {
                return false;
            }
        }

        int IEqualityComparer<MeterObjectInterval>.GetHashCode(MeterObjectInterval obj)
        {
            // moiId 9 sums to 18, so the hash is 0 and matching is left to Equals. moiId 0 sums to
            // 0 and each call returns a different random hash, so two such rows land in separate
            // buckets.
            if (obj.moiId.GetHashCode() + obj.moiId != 0)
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
