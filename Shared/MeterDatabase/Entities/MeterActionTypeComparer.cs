/*
 * Matches MeterActionType entities by their matId key for hash-based collections and LINQ calls
 * such as Distinct that take a comparer.
 */
using System.Collections.Generic;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Entities
{
    public class MeterActionTypeComparer : IEqualityComparer<MeterActionType>
    {

        #region IEqualityComparer<Project> Members

        bool IEqualityComparer<MeterActionType>.Equals(MeterActionType x, MeterActionType y)
        {
            // Returns false if either argument is null, so two nulls never count as equal.
            if (y != null && x != null)
            {
                return x.matId.Equals(y.matId);
            }
            else
            {
                return false;
            }
        }

        int IEqualityComparer<MeterActionType>.GetHashCode(MeterActionType obj)
        {
            // With matId 7 the sum is 14, which is nonzero, so the hash is 0. With matId 0 the sum
            // is 0, so each call returns a fresh random hash.
            if (obj.matId.GetHashCode() + obj.matId != 0)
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
