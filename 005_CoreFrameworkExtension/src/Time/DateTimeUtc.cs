/*
 * Supplies UTC-kind DateTime bounds and an extension that swaps the minimum value for a 1970-01-01
 * substitute.
 */
using System;
using Core.Framework.Extension.Extensions;

namespace Core.Framework.Extension.Time
{
    public static class DateTimeUtc
    {
        public static readonly DateTime MinValue = DateTime.MinValue.ToUtcKind();
        public static readonly DateTime MaxValue = DateTime.MaxValue.ToUtcKind();

        /// <summary>
        /// Built without a DateTimeKind, so its Kind is Unspecified.
        /// </summary>
        public static readonly DateTime SafeMinValue = new DateTime(1970, 1, 1);

        public static DateTime CalendarSafe(this DateTime dateTime)
        {
            // DateTime equality compares ticks only and ignores Kind, so DateTime.MinValue of any
            // kind is replaced.
            return dateTime == MinValue ? SafeMinValue : dateTime;
        }
    }
}
