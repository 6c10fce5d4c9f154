/*
 * A named list type for MeterFunctionImage items, built on SortableBindingList and adding no
 * members beyond its two constructors.
 */
using System.Collections.Generic;

using Fenrinor.MeterDatabase.Business;
using Fenrinor.GenericDatabase.Collections;

namespace Fenrinor.MeterDatabase.Collections
{
    public class MeterFunctionImageCollection : SortableBindingList<MeterFunctionImage>
    {
        public MeterFunctionImageCollection()
            : base()
        {
        }

        public MeterFunctionImageCollection(IList<MeterFunctionImage> list)
            : base()
        {
            // Starts empty, then passes the given list to AddRange.
            this.AddRange(list);
        }
    }
}
