/*
 * Display queries: the parameters of all monitors, the monitor for a window handle as a nullable
 * MonitorParameters, the display count, and the scaling of each monitor.
 */
using System.Collections.Generic;

namespace Core.Framework.Extension.Environments.Display
{
    public interface IDisplayService
    {
        IReadOnlyCollection<MonitorParameters> GetMonitorInfos();

        MonitorParameters? GetMonitorInfo(System.IntPtr windowHandle);

        int GetDisplayCount();

        IEnumerable<double> GetAllMonitorsScaling();
    }
}
