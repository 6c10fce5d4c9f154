using System.Collections.Generic;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Entities
{
    /// <summary>
    /// Treats MeterType records as equal when their mtId values are equal.
    /// </summary>
    public class MeterTypeComparer : IEqualityComparer<MeterType>
    {

        #region IEqualityComparer<Project> Members

        /// <summary>
        /// A null on either side gives false, even when both are null.
        /// </summary>
        bool IEqualityComparer<MeterType>.Equals(MeterType x, MeterType y)
        {
            if (y != null && x != null)
            {
                return x.mtId.Equals(y.mtId);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Every nonzero mtId hashes to 0, so Equals decides. Id 0 gets a fresh random hash on each
        /// call.
        /// </summary>
        int IEqualityComparer<MeterType>.GetHashCode(MeterType obj)
        {
            if (obj.mtId.GetHashCode() + obj.mtId != 0)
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
