/*
 * Equality comparer for MeterFunction that decides identity only by the mfId key, ignoring every
 * other property.
 */
using System.Collections.Generic;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Entities
{
    public class MeterFunctionComparer : IEqualityComparer<MeterFunction>
    {

        #region IEqualityComparer<Project> Members

        bool IEqualityComparer<MeterFunction>.Equals(MeterFunction x, MeterFunction y)
        {
            // Any null input yields false, including the case where both are null.
            if (y != null && x != null)
            {
                return x.mfId.Equals(y.mfId);
            }
            else
            {
                return false;
            }
        }

        int IEqualityComparer<MeterFunction>.GetHashCode(MeterFunction obj)
        {
            // For mfId 3 the sum is 3 + 3 = 6, so the hash is 0 and Equals decides. For mfId 0 the
            // sum is 0, so a new Guid hash is returned on every call.
            if (obj.mfId.GetHashCode() + obj.mfId != 0)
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
