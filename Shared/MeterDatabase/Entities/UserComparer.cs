using System.Collections.Generic;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Entities
{
    /// <summary>
    /// Treats User records as equal when their userId values are equal.
    /// </summary>
    public class UserComparer : IEqualityComparer<User>
    {

        #region IEqualityComparer<Project> Members

        /// <summary>
        /// A null on either side gives false, even when both are null.
        /// </summary>
        bool IEqualityComparer<User>.Equals(User x, User y)
        {
            if (x != null && y != null)
            {
                return x.userId.Equals(y.userId);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Every nonzero userId hashes to 0, so Equals decides. Id 0 gets a fresh random hash on
        /// each call.
        /// </summary>
        int IEqualityComparer<User>.GetHashCode(User obj)
        {
            if (obj.userId.GetHashCode() + obj.userId != 0)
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
