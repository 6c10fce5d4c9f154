/*
 * Compares MeterFunctionImage entities by their mfiId key so that sets and LINQ operations treat
 * rows with the same key as one item.
 */
using System.Collections.Generic;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Entities
{
    public class MeterFunctionImageComparer : IEqualityComparer<MeterFunctionImage>
    {

        #region IEqualityComparer<Project> Members

        bool IEqualityComparer<MeterFunctionImage>.Equals(MeterFunctionImage x, MeterFunctionImage y)
        {
            // Both sides must be non-null; otherwise the result is false.
            if (y != null && x != null)
            {
                return x.mfiId.Equals(y.mfiId);
            }
            else
            {
                return false;
            }
        }

        int IEqualityComparer<MeterFunctionImage>.GetHashCode(MeterFunctionImage obj)
        {
            // mfiId 12 sums to 24, which is nonzero, so the hash is 0 and buckets collapse to
            // Equals. mfiId 0 sums to 0 and yields a random per-call hash.
            if (obj.mfiId.GetHashCode() + obj.mfiId != 0)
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
