/*
 * Binding list with sorting for MeterFunctionImage entities; it can be created empty or seeded
 * with an existing list of images.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Collections
{
    /// <summary>
    /// Class Definition for MeterFunctionImageCollection
    /// </summary>

    public class MeterFunctionImageCollection : SortableBindingList<MeterFunctionImage>
    {
        public MeterFunctionImageCollection() : base(new List<MeterFunctionImage>())
        {
        }

        /// <summary>
        /// Seeds the base list with the caller's images.
        /// </summary>
        public MeterFunctionImageCollection(List<MeterFunctionImage> list) : base(list)
        {
        }
    }
}
