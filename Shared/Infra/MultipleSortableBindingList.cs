using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;

namespace Shared.Infra
{
    /// <summary>
    /// A binding list over the given list that a grid can sort.
    /// </summary>
    public class MultipleSortableBindingList<T> : SortableBindingList<T>
    {
        public MultipleSortableBindingList(List<T> list) : base(list)
        {
        }
    }
}
