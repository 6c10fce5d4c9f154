using System.Collections.Generic;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Entities
{
    /// <summary>
    /// Treats TypeEnumeration records as equal when their teId values are equal.
    /// </summary>
    public class TypeEnumerationComparer : IEqualityComparer<TypeEnumeration>
    {

        #region IEqualityComparer<Project> Members

        /// <summary>
        /// A null on either side gives false, even when both are null.
        /// </summary>
        bool IEqualityComparer<TypeEnumeration>.Equals(TypeEnumeration x, TypeEnumeration y)
        {
            if (y != null && x != null)
            {
                return x.teId.Equals(y.teId);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Every nonzero teId hashes to 0, so Equals decides. Id 0 gets a fresh random hash on each
        /// call.
        /// </summary>
        int IEqualityComparer<TypeEnumeration>.GetHashCode(TypeEnumeration obj)
        {
            if (obj.teId.GetHashCode() + obj.teId != 0)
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
