/*
 * Holds one memory reading of the system and the process; the physical fields count only when
 * Source is SystemPhysical.
 */
namespace Renbevia.Data.Analysis
{
    public readonly record struct MemorySnapshot(
        ulong TotalPhysicalBytes,
        ulong AvailablePhysicalBytes,
        double HeadroomPercent,
        ulong ProcessWorkingSetBytes,
        ulong ManagedHeapBytes,
        MemorySnapshotSource Source = MemorySnapshotSource.Unknown)
    {
        /// <summary>
        /// Zeroes the system fields, so HasPhysicalMemoryInfo is false.
        /// </summary>
        public static MemorySnapshot Unknown(ulong processWorkingSetBytes, ulong managedHeapBytes) =>
            new(0, 0, 0, processWorkingSetBytes, managedHeapBytes, MemorySnapshotSource.Unknown);

        public bool HasPhysicalMemoryInfo => Source == MemorySnapshotSource.SystemPhysical;
    }
}
