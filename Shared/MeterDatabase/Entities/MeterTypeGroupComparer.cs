using System.Collections.Generic;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Entities
{
    /// <summary>
    /// Treats MeterTypeGroup records as equal when their mtgId values are equal.
    /// </summary>
    public class MeterTypeGroupComparer : IEqualityComparer<MeterTypeGroup>
    {

        #region IEqualityComparer<Project> Members

        /// <summary>
        /// A null on either side gives false, even when both are null.
        /// </summary>
        bool IEqualityComparer<MeterTypeGroup>.Equals(MeterTypeGroup x, MeterTypeGroup y)
        {
            if (x != null && y != null)
            {
                return x.mtgId.Equals(y.mtgId);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Every nonzero mtgId hashes to 0, so Equals decides. Id 0 gets a fresh random hash on
        /// each call.
        /// </summary>
        int IEqualityComparer<MeterTypeGroup>.GetHashCode(MeterTypeGroup obj)
        {
            if (obj.mtgId.GetHashCode() + obj.mtgId != 0)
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
