/*
 * Reports the process working set and the memory the GC sees as available, both in whole
 * megabytes.
 */
using System;
using Core.obdaVia.Contracts.Internal;

namespace Core.obdaVia
{
    public class ObdaViaMemoryStatusService : IObdaViaMemoryStatusService
    {
        private const long BytesInMegabyte = 1024 * 1024;

        public long GetWorkingSetInMegabytes()
        {
            // Integer division rounds down: 1,572,864 bytes gives 1.
            return Environment.WorkingSet / BytesInMegabyte;
        }

        public long GetTotalDeviceMemoryInMegabytes()
        {
            return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / BytesInMegabyte;
        }
    }
}
