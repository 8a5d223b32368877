/*
 * Tells where a memory snapshot came from: unknown, a managed fallback, or system physical memory.
 */
#nullable enable

namespace Renbevia.Data.Analysis;

public enum MemorySnapshotSource
{
    Unknown,
    ManagedFallback,
    SystemPhysical
}
