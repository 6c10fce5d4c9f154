using System.Collections.Generic;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Entities
{
    /// <summary>
    /// Treats MeterAction records as equal when their maId values are equal.
    /// </summary>
    public class MeterActionComparer : IEqualityComparer<MeterAction>
    {

        #region IEqualityComparer<Project> Members

        /// <summary>
        /// A null on either side gives false, even when both are null.
        /// </summary>
        bool IEqualityComparer<MeterAction>.Equals(MeterAction x, MeterAction y)
        {
            if (y != null && x != null)
            {
                return x.maId.Equals(y.maId);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Every nonzero maId hashes to 0, so Equals decides. Id 0 gets a fresh random hash on
        /// every call.
        /// </summary>
        int IEqualityComparer<MeterAction>.GetHashCode(MeterAction obj)
        {
            if (obj.maId.GetHashCode() + obj.maId != 0)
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
