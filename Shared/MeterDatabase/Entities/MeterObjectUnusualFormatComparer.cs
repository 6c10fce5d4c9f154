/*
 * Identifies a MeterObjectUnusualFormat by the pair of mtId and moId rather than by its own key,
 * so two rows linking the same meter type and meter object count as one.
 */
using System.Collections.Generic;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Entities
{
    public class MeterObjectUnusualFormatComparer : IEqualityComparer<MeterObjectUnusualFormat>
    {

        #region IEqualityComparer<Project> Members

        bool IEqualityComparer<MeterObjectUnusualFormat>.Equals(MeterObjectUnusualFormat x, MeterObjectUnusualFormat y)
        {
            // Both must be non-null, and mtId must match before moId is checked; any other path
            // falls through to false.
            if (x != null && y != null)
            {
                if (x.mtId.Equals(y.mtId))
                {
                    return x.moId.Equals(y.moId);
                }
            }

            return false;
        }

        int IEqualityComparer<MeterObjectUnusualFormat>.GetHashCode(MeterObjectUnusualFormat obj)
        {
            // The + terms bind before != and ||. Pair (3, 0) sums to 3 + 0 + 3 = 6, so the hash is
            // 0. Pair (0, 0) has a zero sum and a zero moId, so a random hash is returned.
            if (obj.mtId.GetHashCode() + obj.moId.GetHashCode() + obj.mtId != 0 || obj.moId != 0)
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
