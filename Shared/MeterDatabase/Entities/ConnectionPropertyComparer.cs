/*
 * Treats two ConnectionProperty entities as equal when their cpId keys match, so that collections
 * and LINQ set operations taking an IEqualityComparer can tell rows apart by key.
 */
using System.Collections.Generic;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Entities
{
    public class ConnectionPropertyComparer : IEqualityComparer<ConnectionProperty>
    {

        #region IEqualityComparer<Project> Members

        bool IEqualityComparer<ConnectionProperty>.Equals(ConnectionProperty x, ConnectionProperty y)
        {
            // A null on either side gives false, even when both arguments are null.
            if (y != null && x != null)
            {
                return x.cpId.Equals(y.cpId);
            }
            else
            {
                return false;
            }
        }

        int IEqualityComparer<ConnectionProperty>.GetHashCode(ConnectionProperty obj)
        {
            // A nonzero key such as 5 gives 5 + 5 = 10, so the hash is 0 and every lookup falls
            // back to Equals. A key of 0 sums to 0 and gets a random Guid hash instead.
            if (obj.cpId.GetHashCode() + obj.cpId != 0)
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
