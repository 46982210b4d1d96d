using System;
using System.Collections.Generic;
using Core.Autofac.Extension;
using Core.Framework.Extension.Time;

namespace Core.Framework.Extension.Implementation.Time
{
    /// <summary>
    /// The zones installed on the machine, read once and kept; PreloadTimeZones reads them ahead of
    /// the first caller.
    /// </summary>
    [Export(InstanceKind.Singleton, typeof(ITimeZonesProvider), typeof(ISystemTimeZonesProvider))]
    public sealed class TimeZonesProvider : ITimeZonesProvider, ISystemTimeZonesProvider
    {
        private IReadOnlyCollection<TimeZoneInfo>? _systemTimeZones;

        public IEnumerable<TimeZoneInfo> SystemTimeZones => _systemTimeZones ??= TimeZoneInfo.GetSystemTimeZones();

        public void PreloadTimeZones() => _ = SystemTimeZones;
    }
}
