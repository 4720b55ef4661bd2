using System.Collections;
using System.Collections.Generic;

namespace Utilities
{
    /// <summary>
    /// A list kept sorted by the comparer given at construction, holding at most one of each
    /// entry: an entry that compares equal (0) to one already held is not added, so a comparer
    /// must break ties for entries that should both be kept. Index 0 is the entry the comparer
    /// ranks first, the set's "min", the one PopMin takes (PriorityQueue's comparer ranks the
    /// highest priority first, so Top and Dequeue agree).
    /// </summary>
    public class OrderedSet<T> : IEnumerable<T>
    {
        private readonly List<T> items = new List<T>();
        private readonly IComparer<T> comparer;

        public OrderedSet(IComparer<T> comparer)
        {
            this.comparer = comparer ?? Comparer<T>.Default;
        }

        public int Count {
            get { return items.Count; }
        }

        public T this[int index] {
            get { return items[index]; }
        }

        /// <summary>
        /// Inserts the entry at its sorted place; an entry equal to one already held is ignored.
        /// </summary>
        public void Add(T item)
        {
            int index = items.BinarySearch(item, comparer);
            if (index >= 0) return;

            items.Insert(~index, item);
        }

        /// <summary>
        /// Removes the given entry, or else the one the comparer finds equal to it; nothing
        /// happens when neither is held.
        /// </summary>
        public void Remove(T item)
        {
            // The entry itself is looked up first, since its sort key may have changed since it
            // was added.
            int index = items.IndexOf(item);
            if (index < 0)
            {
                index = items.BinarySearch(item, comparer);
            }
            if (index >= 0)
            {
                items.RemoveAt(index);
            }
        }

        public void Clear()
        {
            items.Clear();
        }

        /// <summary>
        /// Removes and returns the entry ranked first (index 0). Throws on an empty set.
        /// </summary>
        public T PopMin()
        {
            if (items.Count == 0)
            {
                throw new System.InvalidOperationException("The ordered set is empty.");
            }

            T min = items[0];
            items.RemoveAt(0);
            return min;
        }

        /// <summary>
        /// The set's own list, in order. Changing it changes the set.
        /// </summary>
        public List<T> GetList()
        {
            return items;
        }

        /// <summary>
        /// A copy of the entries in order, safe to keep while the set changes.
        /// </summary>
        public List<T> GetListCopy()
        {
            return new List<T>(items);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
