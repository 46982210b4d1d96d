/*
 * Calendar helpers on DateTime: week boundaries that treat Monday as the first day, day and second
 * boundaries, clamped tick arithmetic, month counting and year replacement. Several helpers build
 * on ThisWeekMonday or EndOfTheDay. Some results keep the input Kind and others drop it to
 * Unspecified, as noted per method.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Core.Framework.Extension.Time;

namespace Core.Framework.Extension.Extensions
{
    public static class DateTimeExtensions
    {
        public static DateTime LastWeekMonday(this DateTime dateTime)
        {
            return ThisWeekMonday(dateTime).AddDays(-7);
        }

        /// <summary>
        /// Walks back one day at a time from midnight of the input, at most six steps. A Sunday
        /// returns the Monday six days earlier, so the week runs Monday to Sunday. A Monday returns
        /// its own midnight.
        /// </summary>
        public static DateTime ThisWeekMonday(this DateTime dateTime)
        {
            var now = dateTime.Date;
            while (now.DayOfWeek != DayOfWeek.Monday)
            {
                now = now.AddDays(-1);
            }

            return now;
        }

        public static DateTime NextWeekMonday(this DateTime dateTime)
        {
            return ThisWeekMonday(dateTime).AddDays(7);
        }

        public static DateTime Yesterday(this DateTime dateTime)
        {
            return dateTime.Date.AddDays(-1);
        }

        public static DateTime Tomorrow(this DateTime dateTime)
        {
            return dateTime.Date.AddDays(1);
        }

        public static DateTime EndOfTheDay(
            this DateTime dateTime)
        {
            // Gives 23:59:59.999 of the same day: next midnight minus one millisecond.
            return dateTime.Date.AddDays(1).AddMilliseconds(-1);
        }

        public static DateTime EndOfTheWeek(
            this DateTime dateTime)
        {
            // Sunday 23:59:59.999 of the Monday-based week that contains the input.
            return dateTime.ThisWeekMonday()
                .AddDays(7)
                .AddMilliseconds(-1);
        }

        /// <summary>
        /// Moves forward to the next Sunday, or stays put if the input is already a Sunday, then
        /// adds a week. A Wednesday therefore lands 11 days later, and a Sunday lands 7 days later,
        /// both at 23:59:59.999.
        /// </summary>
        public static DateTime NextWeekSunday(this DateTime dateTime)
        {
            var now = dateTime.Date;
            while (now.DayOfWeek != DayOfWeek.Sunday)
            {
                now = now.AddDays(1);
            }

            now = now.AddDays(7);

            return now.EndOfTheDay();
        }

        public static DateTime Min(
            DateTime first,
            DateTime second)
        {
            return first < second
                ? first
                : second;
        }

        public static DateTime Max(
            DateTime first,
            DateTime second)
        {
            return first > second
                ? first
                : second;
        }

        /// <summary>
        /// The checked sum throws OverflowException only if the long addition overflows. A sum
        /// outside the DateTimeUtc tick range is clamped to its MinValue or MaxValue ticks. The
        /// result is rebuilt from ticks alone, so its Kind is Unspecified.
        /// </summary>
        public static DateTime AddTicksSafely(
            this DateTime dateTime,
            long ticks)
        {
            var timeTicks = checked(dateTime.Ticks + ticks);
            var value = timeTicks > DateTimeUtc.MaxValue.Ticks
                ? DateTimeUtc.MaxValue.Ticks
                : timeTicks < DateTimeUtc.MinValue.Ticks
                    ? DateTimeUtc.MinValue.Ticks
                    : timeTicks;
            return new DateTime(value);
        }

        public static DateTime TruncateToMinutes(this DateTime dateTime)
        {
            // This constructor takes no kind, so the result is Unspecified even for a Utc input;
            // TruncateToMilliseconds below keeps the Kind instead.
            return new DateTime(
                dateTime.Year, dateTime.Month, dateTime.Day,
                dateTime.Hour, dateTime.Minute, 0);
        }

        public static DateTime TruncateToMilliseconds(this DateTime dateTime)
        {
            var kind = dateTime.Kind;
            return DateTime.SpecifyKind(new DateTime(
                    dateTime.Year, dateTime.Month, dateTime.Day,
                    dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond), kind);
        }

        /// <summary>
        /// Counts the calendar months touched from startDate's month up to endDate. Example: Jan 15
        /// to Mar 10 moves start to Feb 1 (count 1), then to Mar 1 (2), then to Apr 1 (3); Apr 1 is
        /// not before Mar 10, so the result is 3. An endDate not after the first of the next month
        /// gives 1.
        /// </summary>
        public static int GetMonthsCount(DateTime startDate, DateTime endDate)
        {
            var count = 1;
            // Counting starts at the first day of the next month, so the start month counts once.
            startDate = startDate.Date.AddDays(1 - startDate.Day).AddMonths(1);
            while (startDate < endDate)
            {
                startDate = startDate.AddMonths(1);
                count += 1;
            }
            return count;
        }
        
        public static DateTime EndOfDay(this DateTime dateTime)
            => dateTime.Date.AddDays(1).AddMilliseconds(-1);

        /// <summary>
        /// Keeps the sub-millisecond ticks. For example, 12:00:00.250 becomes 12:00:00.999 plus
        /// whatever ticks followed .250.
        /// </summary>
        public static DateTime EndOfSecond(this DateTime dateTime)
            => dateTime.AddMilliseconds(999 - dateTime.Millisecond);

        public static DateTime BeginningOfDay(this DateTime dateTime)
            => dateTime.Date;

        /// <summary>
        /// Converts given DateTime to the dateTime with Utc kind
        /// </summary>
        /// <param name="dateTime">Datetime to convert</param>
        public static DateTime ToUtcKind(this DateTime dateTime) => DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);

        public static int GetSecondsFromStartOfTheWeek(this DateTime dateTime) =>
            TimesSpanHelper.ToSeconds(dateTime.DayOfWeek, dateTime.TimeOfDay);

        /// <summary>
        /// Inclusive at both ends.
        /// </summary>
        public static bool IsBetween(this DateTime dateTime, DateTime from, DateTime to) => from <= dateTime && dateTime <= to;

        /// <summary>
        /// AddYears keeps month and day when it can. Feb 29 moved to a non-leap year becomes Feb
        /// 28.
        /// </summary>
        public static DateTime WithYear(this DateTime dateTime, int year) => dateTime.AddYears(year - dateTime.Year);

        /// <summary>
        /// Converts DateTime to the specified year and checks if day of month is the same
        /// <br/>
        /// Example 2024-01-01.TryWithYearExact(2021) returns true with new DateTime(2021, 01, 01) (successful)
        /// <br/>
        /// Example 2024-02-29.TryWithYearExact(2021) returns false with null (unsuccessful)
        /// </summary>
        /// <param name="dateTime">dateTime value</param>
        public static bool TryWithYearExact(this DateTime dateTime, int year, [NotNullWhen(true)] out DateTime? result)
        {
            var newDateTime = dateTime.WithYear(year);

            // A changed month or day can only come from that Feb 29 to Feb 28 clamp in WithYear,
            // which this check detects and rejects.
            if (newDateTime.Month == dateTime.Month && newDateTime.Day == dateTime.Day)
            {
                result = newDateTime;
                return true;
            }

            result = null;
            return false;
        }
    }
}
