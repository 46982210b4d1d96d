/*
 * Reports process and device memory figures in megabytes, the main thread's queue length, and
 * arrays of RAM speeds and types.
 */
using Core.Autofac.Extension;

namespace Core.Framework.Extension.Instrumentation
{
    public interface IMemoryStatusService
    {
        long GetPrivateBytesInMegabytes();
        long GetWorkingSetInMegabytes();
        long GetManagedUsedMemoryInMegabytes();
        long GetTotalDeviceMemoryInMegabytes();
        long GetMainThreadQueueLength();
        int[] RamSpeeds { get; }
        int[] RamTypes { get; }
    }
}
