namespace Core.Framework.Extension.Time
{
    public static class TimesSpanHelper
    {
        /// <summary>
        /// Seconds from the start of the week (Sunday 00:00, as DayOfWeek counts) to the given time
        /// of day on the given day.
        /// </summary>
        public static int ToSeconds(DayOfWeek dayOfWeek, TimeSpan timeOfDay) =>
            (int)TimeSpan.FromDays((int)dayOfWeek).Add(timeOfDay).TotalSeconds;
    }
}
