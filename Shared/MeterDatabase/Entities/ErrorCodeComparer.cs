using System.Collections.Generic;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Entities
{
    /// <summary>
    /// Treats ErrorCode records as equal when their ecId values are equal.
    /// </summary>
    public class ErrorCodeComparer : IEqualityComparer<ErrorCode>
    {

        #region IEqualityComparer<Project> Members

        /// <summary>
        /// A null on either side gives false, even when both are null.
        /// </summary>
        bool IEqualityComparer<ErrorCode>.Equals(ErrorCode x, ErrorCode y)
        {
            if (y != null && x != null)
            {
                return x.ecId.Equals(y.ecId);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Every nonzero ecId hashes to 0, so Equals decides. Id 0 gets a new random hash on every
        /// call.
        /// </summary>
        int IEqualityComparer<ErrorCode>.GetHashCode(ErrorCode obj)
        {
            if (obj.ecId.GetHashCode() + obj.ecId != 0)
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
