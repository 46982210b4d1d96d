/*
 * Immutable description of a trading time zone that pairs an IANA identifier with a TimeZoneInfo,
 * standard and daylight names, and an exchanges string.
 */
using System;

namespace Core.Framework.Extension.Time
{
    public sealed class TradingTimeZone
    {
        public TradingTimeZone(string ianaTimeZone,
                               TimeZoneInfo windowsTimeZone,
                               string standardName,
                               string daylightName,
                               string exchanges)
        {
            IanaTimeZone = ianaTimeZone;
            WindowsTimeZone = windowsTimeZone;
            StandardName = standardName;
            DaylightName = daylightName;
            Exchanges = exchanges;
            // DST support is inferred only from a non-null daylight name. An empty string still
            // counts as supported, and the rules of WindowsTimeZone are not consulted.
            SupportsDst = DaylightName != null;
        }

        public string IanaTimeZone
        {
            get;
        }

        public TimeZoneInfo WindowsTimeZone
        {
            get;
        }

        public string StandardName
        {
            get;
        }

        public string DaylightName
        {
            get;
        }

        /// <summary>
        /// Holds the exchanges as one string, stored exactly as passed.
        /// </summary>
        public string Exchanges
        {
            get;
        }

        public bool SupportsDst
        {
            get;
        }
    }
}
