/*
 * Presents a ScopeMemory buffer as a read-only list of doubles whose length is fixed when the list
 * is created. The indexer and the enumerator read one sample at a time through
 * ScopeMemory.GetValue. CopyRangeTo clips the request to Count and then hands it to the buffer's
 * locked bulk copy. Because Count is a snapshot, reads still go through ScopeMemory's own size and
 * disposal checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Renbevia.Data.Analysis
{
    /// <summary>
    /// Read-only list view over the samples of a native ScopeMemory buffer,
    /// exposing an exact logical count without copying the data into a managed array.
    /// </summary>
    internal sealed class ScopeMemoryReadOnlyDoubleList : IReadOnlyList<double>, IBulkCopyReadOnlyDoubleList
    {
        private readonly ScopeMemory _scope;

        public ScopeMemoryReadOnlyDoubleList(ScopeMemory scope, int count)
        {
            _scope = scope ?? throw new ArgumentNullException(nameof(scope));
            if (count < 0)
                throw new ArgumentOutOfRangeException(nameof(count));
            Count = count;
        }

        public int Count { get; }

        public double this[int index]
        {
            get
            {
                // The uint cast also rejects negatives: -1 becomes 4294967295, which is never
                // below Count.
                if ((uint)index >= (uint)Count)
                    throw new ArgumentOutOfRangeException(nameof(index));
                return _scope.GetValue(index);
            }
        }

        public IEnumerator<double> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }

        public int CopyRangeTo(int sourceIndex, double[] destination, int destinationIndex, int count)
        {
            if (sourceIndex < 0)
                throw new ArgumentOutOfRangeException(nameof(sourceIndex));
            if (count < 0)
                throw new ArgumentOutOfRangeException(nameof(count));
            if (sourceIndex >= Count || count == 0)
                return 0;
            // Example: with Count 10, sourceIndex 8 and count 5, actual is 2. ScopeMemory may clip
            // the copy further to its published size.
            int actual = Math.Min(count, Count - sourceIndex);
            return _scope.CopyRangeTo(sourceIndex, destination, destinationIndex, actual);
        }

        public int GetLogicalCount() => Count;

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
