using System;
using System.Collections.Generic;

namespace MelroTia.UI
{
    // A list kept in its items' CompareTo order: Add puts an item after those that compare equal or lower.
    public class SortedList<T> : List<T> where T : IComparable<T>
    {
        public new void Add(T item)
        {
            Insert(FindLastIndex(x => x.CompareTo(item) <= 0) + 1, item);
        }
    }
}
