using System;

namespace Core.Framework.Extension.Threading.Timers
{
    /// <summary>
    /// The dispatcher priority at which a timer's ticks are raised.
    /// </summary>
    public enum TimerPriority
    {
        Normal
    }

    public static class TimerPriorityExtensions
    {
        public static DispatcherPriority ToDispatcherPriority(this TimerPriority priority)
        {
            return priority switch
            {
                TimerPriority.Normal => DispatcherPriority.Middle,
                _ => throw new ArgumentOutOfRangeException(nameof(priority), priority, null)
            };
        }
    }
}
