using System.Collections.Generic;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Entities
{
    /// <summary>
    /// Treats UniprogMeterObject records as equal when their umoId values are equal.
    /// </summary>
    public class UniprogMeterObjectComparer : IEqualityComparer<UniprogMeterObject>
    {

        #region IEqualityComparer<Project> Members

        /// <summary>
        /// A null on either side gives false, even when both are null.
        /// </summary>
        bool IEqualityComparer<UniprogMeterObject>.Equals(UniprogMeterObject x, UniprogMeterObject y)
        {
            if (y != null && x != null)
            {
                return x.umoId.Equals(y.umoId);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Every nonzero umoId hashes to 0, so Equals decides. Id 0 gets a fresh random hash on
        /// each call.
        /// </summary>
        int IEqualityComparer<UniprogMeterObject>.GetHashCode(UniprogMeterObject obj)
        {
            if (obj.umoId.GetHashCode() + obj.umoId != 0)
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
