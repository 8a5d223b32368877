using System.Collections.Generic;

namespace Renbevia.Data
{
    /// <summary>
    /// Min-priority queue. Push returns an index that is later passed to Update after that item's
    /// priority changes.
    /// </summary>
    public interface IPriorityQueue<T>
    {
        /// <summary>
        /// Puts an item in the Priority Queue
        /// </summary>
        /// <param name="item"></param>
        /// <returns>The item index</returns>
        int Push(T item);

        /// <summary>
        /// Pops the smallest item out of the priority queue.
        /// </summary>
        /// <returns>The smallest item in the PriorityQueue</returns>
        T Pop();

        /// <summary>
        /// Peeks the smallest item in the PriorityQueue.
        /// </summary>
        /// <returns>The smallest item in the PriorityQueue</returns>
        T Peek();

        /// <summary>
        /// Updates the priority of a specific item.
        /// </summary>
        /// <param name="i">item index</param>
        void Update(int i);
    }
}
