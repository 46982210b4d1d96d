/*
 * Contract reporting process working set and total device memory, in megabytes.
 */
namespace Core.obdaVia.Contracts.Internal
{
    public interface IObdaViaMemoryStatusService
    {
        long GetWorkingSetInMegabytes();
        long GetTotalDeviceMemoryInMegabytes();
    }
}
