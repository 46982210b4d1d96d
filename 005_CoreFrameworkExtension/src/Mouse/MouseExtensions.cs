/*
 * Returns a fixed 350 ms double-click window, not a system setting.
 */
using System;

namespace Core.Framework.Extension.Mouse
{
    public static class MouseExtensions
    {
        public static TimeSpan GetDoubleClickDelay()
        {
            return TimeSpan.FromMilliseconds(350);
        }
    }
}
