/*
 * Immutable record of per-type object counts plus managed, used and total memory in megabytes,
 * exactly as passed in. MemoryMonitorService fills the type counts with an array.
 */
using System.Collections.Generic;

namespace Core.Framework.Extension.MemoryProfiling;

public class MemorySnapshot
{
    public MemorySnapshot(IEnumerable<TypeSummary> typeSummaries, long managedUsedMemoryInMegabytes, long totalUsedMemoryInMegabytes, long totalPhoneMemoryInMegabytes)
    {
        TypeSummaries = typeSummaries;
        ManagedUsedMemoryInMegabytes = managedUsedMemoryInMegabytes;
        TotalUsedMemoryInMegabytes = totalUsedMemoryInMegabytes;
        TotalPhoneMemoryInMegabytes = totalPhoneMemoryInMegabytes;
    }

    public IEnumerable<TypeSummary> TypeSummaries { get; }
    public long ManagedUsedMemoryInMegabytes { get; }
    public long TotalUsedMemoryInMegabytes { get; }
    public long TotalPhoneMemoryInMegabytes { get; }
}
