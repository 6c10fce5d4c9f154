using System.Collections.Generic;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Entities
{
    /// <summary>
    /// Treats MeterTypeVersion records as equal when their mtvId values are equal.
    /// </summary>
    public class MeterTypeVersionComparer : IEqualityComparer<MeterTypeVersion>
    {

        #region IEqualityComparer<Project> Members

        /// <summary>
        /// A null on either side gives false, even when both are null.
        /// </summary>
        bool IEqualityComparer<MeterTypeVersion>.Equals(MeterTypeVersion x, MeterTypeVersion y)
        {
            if (y != null && x != null)
            {
                return x.mtvId.Equals(y.mtvId);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Every nonzero mtvId hashes to 0, so Equals decides. Id 0 gets a fresh random hash on
        /// each call.
        /// </summary>
        int IEqualityComparer<MeterTypeVersion>.GetHashCode(MeterTypeVersion obj)
        {
            if (obj.mtvId.GetHashCode() + obj.mtvId != 0)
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
