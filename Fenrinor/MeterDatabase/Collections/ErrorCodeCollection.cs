/*
 * A named list type for ErrorCode items, built on SortableBindingList and adding no members beyond
 * its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class ErrorCodeCollection : SortableBindingList<ErrorCode>
    {
        public ErrorCodeCollection()
            : base()
        {
        }

        public ErrorCodeCollection(IList<ErrorCode> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
