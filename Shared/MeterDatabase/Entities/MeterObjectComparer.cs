using System.Collections.Generic;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Entities
{
    /// <summary>
    /// Treats MeterObject records as equal when their moId values are equal.
    /// </summary>
    public class MeterObjectComparer : IEqualityComparer<MeterObject>
    {

        #region IEqualityComparer<Project> Members

        /// <summary>
        /// A null on either side gives false, even when both are null.
        /// </summary>
        bool IEqualityComparer<MeterObject>.Equals(MeterObject x, MeterObject y)
        {
            if (y != null && x != null)
            {
                return x.moId.Equals(y.moId);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Every nonzero moId hashes to 0, so Equals decides. Id 0 gets a fresh random hash on each
        /// call.
        /// </summary>
        int IEqualityComparer<MeterObject>.GetHashCode(MeterObject obj)
        {
            if (obj.moId.GetHashCode() + obj.moId != 0)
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
