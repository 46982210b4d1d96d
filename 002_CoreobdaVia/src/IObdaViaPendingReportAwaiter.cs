using System;

namespace Core.obdaVia
{
    public interface IObdaViaPendingReportAwaiter
    {
        /// <summary>
        /// Waits at most the given timeout; callers pick how long to block.
        /// </summary>
        void WaitForPendingReports(TimeSpan timeout);
    }
}
