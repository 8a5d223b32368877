using System;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace Renbevia.Data.Analysis
{
    /// <summary>
    /// Manual native memory pool for high-frequency signal sampling.
    ///
    /// Memory Layout:
    ///   data_ptr: Pointer to continuous byte block containing double array
    ///   size_ptr: Pointer to 32-bit integer (current count of valid samples)
    ///   allocated_size: Current capacity in samples (not bytes)
    ///
    /// Memory Safety:
    ///   Only read up to the value at size_ptr, never beyond allocated_size.
    ///   After a resize, data_ptr may change; previously obtained pointers are invalid.
    ///
    /// Thread Safety:
    ///   Resize operations are thread-safe via resizeLock.
    ///   Reads of data_ptr and allocated_size through GetValue and CopyRangeTo are protected by the same lock.
    /// </summary>
    public class ScopeMemory : IDisposable
    {
        /// <summary>
        /// Pointer to the start of continuous memory heap holding the double array.
        /// </summary>
        public IntPtr data_ptr;

        /// <summary>
        /// Pointer to a 32-bit integer representing current number of valid samples.
        /// </summary>
        public IntPtr size_ptr;

        /// <summary>
        /// Current capacity in samples (not bytes).
        /// </summary>
        public int allocated_size;

        /// <summary>
        /// Sampling time delta (in seconds) when using fixed-frequency sampling.
        /// </summary>
        public double? sampling_time;

        /// <summary>
        /// First-sample timestamp in absolute seconds when using fixed-frequency sampling.
        /// </summary>
        public double? first_sample_time;

        /// <summary>
        /// Guards data_ptr and allocated_size; size_ptr itself is read without it.
        /// </summary>
        private readonly object resizeLock = new object();

        /// <summary>
        /// Swappable allocator hooks; ResetAllocatorForTesting puts back the Marshal defaults.
        /// </summary>
        internal static Func<IntPtr, IntPtr> AllocateMemory = (size) =>
            Marshal.AllocHGlobal(size);

        internal static Func<IntPtr, IntPtr, IntPtr> ReallocateMemory = (ptr, size) =>
            Marshal.ReAllocHGlobal(ptr, size);

        internal static Action<IntPtr> FreeMemory = (ptr) =>
            Marshal.FreeHGlobal(ptr);

        /// <summary>
        /// Constructor initializes memory pool with specified capacity.
        /// Allocates the data buffer (only for a positive capacity) and the size pointer.
        /// </summary>
        public ScopeMemory(int initial_allocated_size)
        {
            allocated_size = initial_allocated_size;
            IntPtr initial_size = GetAllocationSizeInBytes(initial_allocated_size);
            // A zero capacity allocates no data block, so data_ptr stays zero until the first
            // Resize.
            data_ptr = initial_allocated_size > 0 ? AllocateMemory(initial_size) : IntPtr.Zero;
            size_ptr = AllocateMemory(sizeof(int));
            // Count starts at 0, so no sample can be read until a writer publishes one through
            // size_ptr.
            Marshal.WriteInt32(size_ptr, 0);
        }

        /// <summary>
        /// Grow memory to accommodate more samples. Smaller or equal sizes are ignored.
        /// Thread-safe: protected by resizeLock.
        /// Reallocates the memory block and updates data_ptr and allocated_size.
        /// </summary>
        public void Resize(int new_allocated_size)
        {
            lock (resizeLock)
            {
                // Only growth is done; shrinking would let readers index past the new end.
                if (new_allocated_size <= allocated_size)
                {
                    return;
                }

                IntPtr new_size = GetAllocationSizeInBytes(new_allocated_size);
                // The block may move, so any pointer taken before the resize is stale afterwards.
                IntPtr new_ptr = data_ptr == IntPtr.Zero ? AllocateMemory(new_size) : ReallocateMemory(data_ptr, new_size);

                data_ptr = new_ptr;
                allocated_size = new_allocated_size;
            }
        }

        /// <summary>
        /// Release all allocated memory. Call when ScopeMemory object is no longer needed.
        /// </summary>
        public void Dispose()
        {
            // Taking the lock makes readers wait instead of using freed memory; later reads see
            // zero pointers and throw.
            lock (resizeLock)
            {
                if (data_ptr != IntPtr.Zero)
                {
                    FreeMemory(data_ptr);
                    data_ptr = IntPtr.Zero;
                }
                if (size_ptr != IntPtr.Zero)
                {
                    FreeMemory(size_ptr);
                    size_ptr = IntPtr.Zero;
                }
            }
        }

        internal static void ResetAllocatorForTesting()
        {
            AllocateMemory = size => Marshal.AllocHGlobal(size);
            ReallocateMemory = (ptr, size) => Marshal.ReAllocHGlobal(ptr, size);
            FreeMemory = ptr => Marshal.FreeHGlobal(ptr);
        }

        private static IntPtr GetAllocationSizeInBytes(int elementCount)
        {
            // The long multiply with checked conversion catches counts too large for the
            // platform's IntPtr.
            if (elementCount < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(elementCount), "Allocation size must be non-negative.");
            }

            try
            {
                // Example: 1000 samples give 8000 bytes.
                return checked((IntPtr)(elementCount * (long)sizeof(double)));
            }
            catch (OverflowException)
            {
                throw new ArgumentOutOfRangeException(nameof(elementCount), elementCount, "Allocation size is too large.");
            }
        }

        /// <summary>
        /// Read current number of valid samples.
        /// </summary>
        public int GetSize()
        {
            // Reads without the lock and throws if size_ptr is already freed; the count can exceed
            // capacity, so callers clamp it.
            return Marshal.ReadInt32(size_ptr);
        }

        /// <summary>
        /// Execute action while holding resize lock.
        /// Use for operations that need atomic access to multiple fields.
        /// </summary>
        public void ExecuteInLock(Action action)
        {
            lock (resizeLock)
            {
                action();
            }
        }

        /// <summary>
        /// Read a single double value from the memory pool at specified index.
        /// Only indices below the current size (and capacity) are valid.
        /// Thread-safe: protected by resizeLock.
        /// </summary>
        public unsafe double GetValue(int index)
        {
            lock (resizeLock)
            {
                if (size_ptr == IntPtr.Zero)
                {
                    throw new ObjectDisposedException(nameof(ScopeMemory), "Scope memory has been released.");
                }

                // The count is clamped to capacity so a count written ahead of a resize never
                // reads past the block.
                int size = Math.Min(GetSize(), allocated_size);
                if (index < 0 || index >= size)
                {
                    throw new ArgumentOutOfRangeException(nameof(index), "Index is out of range.");
                }

                // A zero capacity leaves data_ptr zero while the count is also zero, so this is
                // reached only after release.
                if (data_ptr == IntPtr.Zero)
                {
                    throw new ObjectDisposedException(nameof(ScopeMemory), "Scope memory has been released.");
                }

                double* data = (double*)data_ptr;
                return data[index];
            }
        }

        /// <summary>
        /// Copies a contiguous run of already-published samples into the destination array.
        /// The copy is performed while holding the resize lock to avoid races with resizing.
        /// </summary>
        public int CopyRangeTo(int sourceIndex, double[] destination, int destinationIndex, int count)
        {
            if (destination == null)
                throw new ArgumentNullException(nameof(destination));
            if (sourceIndex < 0)
                throw new ArgumentOutOfRangeException(nameof(sourceIndex));
            if (destinationIndex < 0)
                throw new ArgumentOutOfRangeException(nameof(destinationIndex));
            if (count < 0)
                throw new ArgumentOutOfRangeException(nameof(count));
            // Written as a subtraction so destinationIndex + count cannot overflow.
            if (destinationIndex > destination.Length - count)
                throw new ArgumentException("Destination range exceeds the destination array bounds.", nameof(destinationIndex));
            if (count == 0)
                return 0;

            lock (resizeLock)
            {
                if (size_ptr == IntPtr.Zero || data_ptr == IntPtr.Zero)
                {
                    throw new ObjectDisposedException(nameof(ScopeMemory), "Scope memory has been released.");
                }

                int size = Math.Min(GetSize(), allocated_size);
                if (sourceIndex >= size)
                    return 0;

                // Short reads are allowed: the number copied may be less than requested when fewer
                // samples are published.
                int actualCount = Math.Min(count, size - sourceIndex);
                if (actualCount <= 0)
                    return 0;

                // Example: sourceIndex 3 starts the copy 24 bytes into the block.
                IntPtr sourcePtr = IntPtr.Add(data_ptr, sourceIndex * sizeof(double));
                Marshal.Copy(sourcePtr, destination, destinationIndex, actualCount);
                return actualCount;
            }
        }
    }
}
