using System.Collections.Generic;

namespace Renbevia.Data
{
    /// <summary>
    /// Binary min-heap over a List; the order is given by the comparer. Indices returned by Push
    /// are valid only until the next Push, Pop or Update moves items around.
    /// </summary>
    public class PriorityQueueB<T> : IPriorityQueue<T>
    {
        private readonly List<T> items = new List<T>();
        private readonly IComparer<T> comparer;

        /// <summary>
        /// Creates an empty queue ordered by comparer (smallest first).
        /// </summary>
        public PriorityQueueB(IComparer<T> comparer)
        {
            this.comparer = comparer ?? Comparer<T>.Default;
        }

        /// <summary>
        /// Number of items in the queue.
        /// </summary>
        public int Count => items.Count;

        /// <summary>
        /// The item at a heap index; after setting it, call Update with the same index.
        /// </summary>
        public T this[int index]
        {
            get => items[index];
            set => items[index] = value;
        }

        /// <summary>
        /// Adds an item and returns the index where it ended up.
        /// </summary>
        public int Push(T item)
        {
            items.Add(item);
            return SiftUp(items.Count - 1);
        }

        /// <summary>
        /// Removes and returns the smallest item.
        /// </summary>
        public T Pop()
        {
            var top = Peek();
            int last = items.Count - 1;
            items[0] = items[last];
            items.RemoveAt(last);
            if (items.Count > 0)
            {
                SiftDown(0);
            }
            return top;
        }

        /// <summary>
        /// Returns the smallest item without removing it.
        /// </summary>
        public T Peek()
        {
            if (items.Count == 0)
            {
                throw new InvalidOperationException("The priority queue is empty.");
            }
            return items[0];
        }

        /// <summary>
        /// Restores the heap order after the item at index i changed its priority.
        /// </summary>
        public void Update(int i) => SiftDown(SiftUp(i));

        /// <summary>
        /// Removes all items.
        /// </summary>
        public void Clear() => items.Clear();

        private int SiftUp(int i)
        {
            while (i > 0)
            {
                int p = (i - 1) / 2;
                if (comparer.Compare(items[i], items[p]) >= 0)
                {
                    break;
                }
                (items[i], items[p]) = (items[p], items[i]);
                i = p;
            }
            return i;
        }

        private int SiftDown(int i)
        {
            while (true)
            {
                int l = 2 * i + 1, r = l + 1, m = i;
                if (l < items.Count && comparer.Compare(items[l], items[m]) < 0)
                {
                    m = l;
                }
                if (r < items.Count && comparer.Compare(items[r], items[m]) < 0)
                {
                    m = r;
                }
                if (m == i)
                {
                    return i;
                }
                (items[i], items[m]) = (items[m], items[i]);
                i = m;
            }
        }
    }
}
