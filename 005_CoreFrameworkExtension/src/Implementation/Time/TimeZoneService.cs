using System;
using System.Diagnostics.CodeAnalysis;
using Core.Autofac.Extension;
using Core.Framework.Extension.Time;

namespace Core.Framework.Extension.Implementation.Time
{
    /// <summary>
    /// Zones are found by Windows or IANA id. A zone's id is its Windows id where the machine names
    /// zones by IANA id and the zone is the default one for that Windows id (or has the rules of a
    /// default the machine lists under another name, as Asia/Calcutta under Asia/Kolkata), so each
    /// id stays unique and matches the Windows ids the trading table holds; any other zone keeps its
    /// own id.
    /// </summary>
    [Export(InstanceKind.Singleton, typeof(ITimeZoneService))]
    public sealed class TimeZoneService : ITimeZoneService
    {
        public TimeZoneInfo GetTimeZoneInfoById(string timeZoneId) => TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);

        public bool TryGetTimeZoneInfoById(string timeZoneId, [NotNullWhen(true)] out TimeZoneInfo timeZoneInfo) =>
            TimeZoneInfo.TryFindSystemTimeZoneById(timeZoneId, out timeZoneInfo!);

        public string GetIdFromTimeZoneInfo(TimeZoneInfo timeZoneInfo) =>
            timeZoneInfo.HasIanaId
            && TimeZoneInfo.TryConvertIanaIdToWindowsId(timeZoneInfo.Id, out var windowsId)
            && TimeZoneInfo.TryConvertWindowsIdToIanaId(windowsId, out var defaultIanaId)
            && (defaultIanaId == timeZoneInfo.Id || IsUnlistedNameOf(defaultIanaId, timeZoneInfo))
                ? windowsId
                : timeZoneInfo.Id;

        private static bool IsUnlistedNameOf(string ianaId, TimeZoneInfo timeZoneInfo) =>
            TimeZoneInfo.GetSystemTimeZones().All(zone => zone.Id != ianaId)
            && TimeZoneInfo.TryFindSystemTimeZoneById(ianaId, out var named)
            && named.HasSameRules(timeZoneInfo);
    }
}
