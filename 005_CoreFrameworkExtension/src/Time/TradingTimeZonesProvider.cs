/*
 * Builds a lookup of trading time zones keyed by IANA name from a fixed table of Windows time zone
 * ids, IANA names, standard and daylight display names, and exchange lists. On the first read of
 * TradingTimeZones, the system time zones are indexed by the id the time zone service derives for
 * each. Every table row whose Windows id is found becomes a TradingTimeZone wrapping that system
 * TimeZoneInfo. Rows with no matching system zone are dropped, and the resulting dictionary is
 * cached for the life of the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Autofac.Extension;

namespace Core.Framework.Extension.Time
{
    /// <summary>
    /// Registers this class with the dependency injection container as the
    /// ITradingTimeZonesProvider implementation.
    /// </summary>
    [Export(InstanceKind.DependencyInjectionFrameworkManaged, typeof(ITradingTimeZonesProvider))]
    public sealed class TradingTimeZonesProvider : ITradingTimeZonesProvider
    {
        /// <summary>
        /// Source of the TimeZoneInfo objects that table rows are matched against.
        /// </summary>
        private readonly ITimeZonesProvider _timeZonesProvider;
        /// <summary>
        /// Maps each system TimeZoneInfo to the string used for matching WindowsTimeZoneId; a row
        /// survives only if some zone's result equals its id exactly.
        /// </summary>
        private readonly ITimeZoneService _timeZoneService;
        /// <summary>
        /// Cache for TradingTimeZones; null until the first read, then reused for every later read.
        /// </summary>
        private IDictionary<string, TradingTimeZone> _tradingTimeZones;

        /// <summary>
        /// Main rows come first, then the others. Union compares TradingTimeZoneRaw by reference
        /// because the class does not override Equals, so no row is removed as a duplicate even
        /// where values repeat. This instance initializer can read the static arrays declared below
        /// because static fields are set before any instance is built.
        /// </summary>
        private readonly TradingTimeZoneRaw[] _hardcodedTimeZones = MainTimeZones.Union(OtherTimeZones).ToArray();

        /// <summary>
        /// Rows for the main trading centres. Several rows share a Windows id: Asia/Hong_Kong and
        /// Asia/Shanghai both use China Standard Time, and UTC and GMT both use UTC, so one system
        /// zone can back several results.
        /// </summary>
        private static readonly TradingTimeZoneRaw[] MainTimeZones =
        {
            new TradingTimeZoneRaw("W. Europe Standard Time", "Europe/Berlin", "Central European Time (CET)",
                "Central European Summer Time (CEST)",
                "Euronext, SIX Swiss Exchange, Deutsche Borse, BME Spanish Exchange"),
            new TradingTimeZoneRaw("GMT Standard Time", "Europe/London", "Greenwich Mean Time (GMT)",
                "British Summer Time (BST)", "London Stock Exchange, London Metal Exchange"),
            new TradingTimeZoneRaw("Central Standard Time", "America/Chicago", "Central Standard Time (CST)",
                "Central Daylight Time (CDT)",
                "Chicago Mercantile Exchange (CME), Chicago Board of Trade (CBOT), Intercontinental Exchange Inc. (ICE)"),
            new TradingTimeZoneRaw("Eastern Standard Time", "America/New_York", "Eastern Standard Time (EST)",
                "Eastern Daylight Time (EDT)",
                "New York Mercantile Exchange (NYMEX), Intercontinental Exchange Inc. (ICE), NASDAQ, New York Stock Exchange, TMX Group"),
            new TradingTimeZoneRaw("AUS Eastern Standard Time", "Australia/Canberra",
                "Australian Eastern Standard Time (AEST)", "Australian Eastern Daylight Time (AEDT)",
                "Australian Securities Exchange"),
            new TradingTimeZoneRaw("China Standard Time", "Asia/Hong_Kong", "Hong Kong Time (HKT)", null,
                "Hong Kong Stock Exchange"),
            new TradingTimeZoneRaw("China Standard Time", "Asia/Shanghai", "China Standard Time (CST)", null,
                "Shenzhen Stock Exchange, Taiwan Stock Exchange, Shanghai Stock Exchange, GreTai Securities Market"),
            new TradingTimeZoneRaw("India Standard Time", "Asia/Colombo", "Indian Standard Time (IST)",
                null, "National Stock Exchange of India, Bombay Stock Exchange,Colombo Stock Exchange"),
            new TradingTimeZoneRaw("Korea Standard Time", "Asia/Seoul", "Korea Standard Time (KST)",
                null, "Korea Exchange, KOSDAQ"),
            new TradingTimeZoneRaw("Tokyo Standard Time", "Asia/Tokyo", "Japan Standard Time JST",
                null,
                "Japan Exchange Group – Tokyo, Fukuoka Stock Exchange, Hercules Stock Exchange, JASDAQ Securities Exchange, Nagoya Stock Exchange, Osaka Securities Exchange, Tokyo Stock Exchange"),
            new TradingTimeZoneRaw("E. Europe Standard Time", "Europe/Bucharest", "Eastern European Time (EET)",
                "Eastern European Summer Time (EEST)",
                "Bulgarian Stock Exchange, Cyprus Stock Exchange, OMX Baltic Exchange - Tallinn, OMX Nordic Exchange - Helsinki, Athens Exchange, OMX Baltic Exchange - Riga, OMX Baltic Exchange - Vilnius, Bucharest Stock Exchange, Sibex-Sibiu Stock Exchange, Istanbul Stock Exchange, Egyptian Stock Exchange, Cairo & Alexandria Stock Exchange, Amman Stock Exchange. Beirut Stock Exchange"),
            new TradingTimeZoneRaw("UTC", "UTC", "Coordinated Universal Time (UTC)", null, null),
            new TradingTimeZoneRaw("UTC", "GMT", "Greenwich Mean Time  (GMT)", null, null),
        };

        /// <summary>
        /// Further rows, many with a null exchange list. IANA names must stay unique across both
        /// arrays, since GetTradingTimeZones adds each one as a dictionary key and Add throws on a
        /// repeat.
        /// </summary>
        private static readonly TradingTimeZoneRaw[] OtherTimeZones =
        {
            new TradingTimeZoneRaw("Russian Standard Time", "Europe/Moscow", "Moscow Standard Time (MSK)",
                null, "Russian Trading System, Moscow Interbank Currency Exchange"),

            new TradingTimeZoneRaw("Atlantic Standard Time", "Atlantic/Bermuda", "Atlantic Standard Time Zone (AST)",
                "Atlantic Daylight Time (ADT)", "Bermuda Stock Exchange"),
            new TradingTimeZoneRaw("Arab Standard Time", "Asia/Bahrain", "Arabia Standard Time (AST)",
                null, "Bahrain Stock Exchange"),
            new TradingTimeZoneRaw("Israel Standard Time", "Asia/Tel_Aviv", "Israel Standard Time (IST)",
                "Israel Daylight Time (IDT)", "Tel Aviv Stock Exchange"),
            new TradingTimeZoneRaw("Arabian Standard Time", "Asia/Dubai", "Gulf Standard Time (GST)",
                null, "NASDAQ Dubai"),
            new TradingTimeZoneRaw("Bangladesh Standard Time", "Asia/Dhaka", "Bangladesh Time (BDT)",
                null, "Dhaka Stock Exchange"),
            new TradingTimeZoneRaw("SE Asia Standard Time", "Asia/Jakarta", "Indonesian Western Standard Time (WIB)",
                null, "Indonesia Stock Exchange"),
            new TradingTimeZoneRaw("Singapore Standard Time", "Asia/Kuala_Lumpur", "Malaysia Standard Time (MST)",
                null, "Malaysia Exchange"),
            new TradingTimeZoneRaw("New Zealand Standard Time", "Pacific/Auckland", "New Zealand Standard Time (NZST)",
                "New Zealand Daylight Time (NZDT)", "New Zealand Exchange"),
            new TradingTimeZoneRaw("Pakistan Standard Time", "Asia/Karachi", "Pakistan Standard Time (PKT)",
                null, "Karachi Stock Exchange, Lahore Stock Exchange"),
            new TradingTimeZoneRaw("Singapore Standard Time", "Asia/Manila", "Philippine Standard Time (PHT)",
                null, "Philippine Stock Exchange"),
            new TradingTimeZoneRaw("Singapore Standard Time", "Asia/Singapore", "Singapore Standard Time (SGT)",
                null, "Singapore Exchange"),
            new TradingTimeZoneRaw("SE Asia Standard Time", "Asia/Bangkok", "Indochina Standard Time (ICT)",
                null, "Stock Exchange of Thailan, Ho Chi Minh Stock Exchange"),
            new TradingTimeZoneRaw("GMT Standard Time", "Europe/Lisbon", "Western European Time (WET)",
                "Western European Summer Time (WEST)", null),
            new TradingTimeZoneRaw("Belarus Standard Time", "Europe/Minsk", "Further-Eastern European Time (FET)",
                null, null),
            new TradingTimeZoneRaw("South Africa Standard Time", "Africa/Johannesburg", "South Africa Standard Time (SAST)",
                null, null),
            new TradingTimeZoneRaw("Eastern Standard Time", "America/Toronto", "Eastern Standard Time (EST)",
                "Eastern Daylight Time (EDT)", null),
            new TradingTimeZoneRaw("India Standard Time", "Asia/Kolkata", "India Standard Time (IST)",
                null, null),
            new TradingTimeZoneRaw("Arab Standard Time", "Asia/Riyadh", "Arab Standard Time (AST)",
                null, null),
            new TradingTimeZoneRaw("Taipei Standard Time", "Asia/Taipei", "Taiwan Standard Time (TST)",
                null, null),
            new TradingTimeZoneRaw("Iran Standard Time", "Asia/Tehran", "Iran Standard Time (IRST)",
                null, null),
            new TradingTimeZoneRaw("AUS Eastern Standard Time", "Australia/ACT", "Australian Eastern Standard Time (AEST)",
                "Australian Eastern Daylight Time (AEDT)", null),
            new TradingTimeZoneRaw("AUS Eastern Standard Time", "Australia/Sydney", "Australian Eastern Standard Time (AEST)",
                "Australian Eastern Daylight Time (AEDT)", null),
            new TradingTimeZoneRaw("W. Europe Standard Time", "Europe/Amsterdam", "Central European Time (CET)",
                "Central European Summer Time (CEST)", null),
            new TradingTimeZoneRaw("Romance Standard Time", "Europe/Brussels", "Central European Time (CET)",
                "Central European Summer Time (CEST)", null),
            new TradingTimeZoneRaw("GMT Standard Time", "Europe/Dublin", "Greenwich Mean Time (GMT)",
                "Irish Standard Time (IST)", null),
            new TradingTimeZoneRaw("Romance Standard Time", "Europe/Madrid", "Central European Time (CET)",
                "Central European Summer Time (CEST)", null),
            new TradingTimeZoneRaw("Romance Standard Time", "Europe/Paris", "Central European Time (CET)",
                "Central European Summer Time (CEST)", null),
            new TradingTimeZoneRaw("W. Europe Standard Time", "Europe/Oslo", "Central European Time (CET)",
                "Central European Summer Time (CEST)", null),
            new TradingTimeZoneRaw("W. Europe Standard Time", "Europe/Zurich", "Central European Time (CET)",
                "Central European Summer Time (CEST)", null),
            new TradingTimeZoneRaw("Turkey Standard Time", "Europe/Istanbul", "Turkey Time (TRT)",
                null, null),
        };

        /// <summary>
        /// Immutable table row; DaylightName and Exchanges may be null. It keeps reference
        /// equality, which is why the Union above keeps every row.
        /// </summary>
        sealed class TradingTimeZoneRaw
        {
            public TradingTimeZoneRaw(string windowsTimeZoneId, string ianaTimeZoneName, string standardName,
                                      string daylightName, string exchanges)
            {
                WindowsTimeZoneId = windowsTimeZoneId;
                IanaTimeZoneName = ianaTimeZoneName;
                StandardName = standardName;
                DaylightName = daylightName;
                Exchanges = exchanges;
            }

            public string WindowsTimeZoneId { get; }
            public string IanaTimeZoneName { get; }
            public string StandardName { get; }
            public string DaylightName { get; }
            public string Exchanges { get; }
        }

        /// <summary>
        /// Only stores the services; no system zone is read until TradingTimeZones is first
        /// accessed.
        /// </summary>
        public TradingTimeZonesProvider(ITimeZonesProvider timeZonesProvider, ITimeZoneService timeZoneService)
        {
            _timeZonesProvider = timeZonesProvider;
            _timeZoneService = timeZoneService;
        }

        /// <summary>
        /// Builds the dictionary on first access and returns the same instance afterwards, so a
        /// caller that changes it changes what every later reader sees.
        /// </summary>
        public IDictionary<string, TradingTimeZone> TradingTimeZones =>
            _tradingTimeZones ?? (_tradingTimeZones = GetTradingTimeZones());

        /// <summary>
        /// Walks the table in order and keeps each row whose Windows id names a system zone.
        /// Example: if the index has a China Standard Time key, both Asia/Hong_Kong and
        /// Asia/Shanghai are added with that TimeZoneInfo but keep their own display names and
        /// exchanges. If it lacks Belarus Standard Time, Europe/Minsk is left out without error.
        /// </summary>
        private IDictionary<string, TradingTimeZone> GetTradingTimeZones()
        {
            // Index of system zones keyed by the service's id. ToDictionary throws if two system
            // zones yield the same id, so the whole build fails in that case.
            var timezones = _timeZonesProvider.SystemTimeZones.ToDictionary(tz => _timeZoneService.GetIdFromTimeZoneInfo(tz));
            var tradingTimeZones = new Dictionary<string, TradingTimeZone>();
            foreach (var tradingTimeZoneRaw in _hardcodedTimeZones)
            {
                TimeZoneInfo systemTimeZone;
                // The lookup is exact and case-sensitive under the default string comparer; rows
                // with no match are skipped rather than reported.
                if (timezones.TryGetValue(tradingTimeZoneRaw.WindowsTimeZoneId, out systemTimeZone))
                {
                    // Display names and the exchange list come from the row; only the TimeZoneInfo
                    // comes from the system, so offsets and daylight rules are the system's own.
                    var timeZone = new TradingTimeZone(
                        tradingTimeZoneRaw.IanaTimeZoneName,
                        systemTimeZone,
                        tradingTimeZoneRaw.StandardName,
                        tradingTimeZoneRaw.DaylightName,
                        tradingTimeZoneRaw.Exchanges);
                    // Keyed by IANA name rather than Windows id, so rows that share a Windows id
                    // do not collide here.
                    tradingTimeZones.Add(tradingTimeZoneRaw.IanaTimeZoneName, timeZone);
                }
            }
            // May be empty if no Windows id matches; the empty result is still cached.
            return tradingTimeZones;
        }
    }
}
