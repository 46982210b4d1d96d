/*
 * Checks the time-zone providers. The hard-coded zone list loads from a file carried in the
 * library. The trading zones table maps IANA ids to system zones through their Windows ids. The
 * zone service gives back a Windows id only when the IANA zone is that id's default zone. A fixed
 * summer instant makes daylight saving show in the expected offsets.
 */
using System.Text.Json;
using Core.Framework.Extension.Implementation.Time;
using Core.Framework.Extension.Time;

namespace Core.Framework.Extension.Tests;

public sealed class F27TimeZonesTests
{
    /// <summary>
    /// On 1 July, Berlin and New York are on summer time, so their expected offsets are +2 and -4
    /// hours; Tehran's is +3.5.
    /// </summary>
    private static readonly DateTime Summer = new(2024, 7, 1, 12, 0, 0, DateTimeKind.Utc);

    [Fact]
    public void HardCodedZonesLoadFromTheEmbeddedFile()
    {
        // Keyed by id, so a duplicate id in the file would throw here.
        var zones = new HardCodedTimeZonesProvider().Items.ToDictionary(zone => zone.Id);

        Assert.Equal(27, zones.Count);
        Assert.Equal(TimeSpan.FromHours(2), zones["W. Europe Standard Time"].GetUtcOffset(Summer));
        Assert.Equal(TimeSpan.FromHours(-4), zones["Eastern Standard Time"].GetUtcOffset(Summer));
        Assert.Equal(TimeSpan.FromHours(3.5), zones["Iran Standard Time"].GetUtcOffset(Summer));
    }

    [Fact]
    public void TradingZonesMatchTheTableToTheSystemZonesByWindowsId()
    {
        var zones = new TradingTimeZonesProvider(new TimeZonesProvider(), new TimeZoneService()).TradingTimeZones;

        Assert.Equal(44, zones.Count);
        var berlin = zones["Europe/Berlin"];
        Assert.Equal(TimeSpan.FromHours(2), berlin.WindowsTimeZone.GetUtcOffset(Summer));
        Assert.True(berlin.SupportsDst);
        Assert.False(zones["Asia/Hong_Kong"].SupportsDst);
        // Hong Kong and Shanghai map to one Windows zone, and the table returns the same
        // TimeZoneInfo object for both rather than one per entry.
        Assert.Same(zones["Asia/Hong_Kong"].WindowsTimeZone, zones["Asia/Shanghai"].WindowsTimeZone);
    }

    /// <summary>
    /// Longyearbyen is not the default zone for any Windows id, so its IANA id comes back
    /// unchanged.
    /// </summary>
    [Theory]
    [InlineData("Europe/Berlin", "W. Europe Standard Time")]
    [InlineData("Asia/Kolkata", "India Standard Time")]
    [InlineData("Arctic/Longyearbyen", "Arctic/Longyearbyen")]
    public void SystemZonesTakeTheWindowsIdOnlyWhereTheyAreItsDefaultZone(string ianaId, string id)
    {
        Assert.Equal(id, new TimeZoneService().GetIdFromTimeZoneInfo(TimeZoneInfo.FindSystemTimeZoneById(ianaId)));
    }

    [Fact]
    public void TimeZonesRootWritesThroughItsJsonContext()
    {
        var root = new TimeZonesRoot { TimeZones = [TimeZoneInfo.Utc] };

        var json = JsonSerializer.Serialize(root, TimeZonesRootSerializationContext.Default.TimeZonesRoot);
        // The JSON context writes each zone with an Id property; the UTC zone's id is UTC.
        Assert.Contains("\"Id\":\"UTC\"", json);
    }
}
