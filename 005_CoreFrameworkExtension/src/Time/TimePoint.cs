/*
 * Immutable pair of a DateTime and a double, shown in the debugger as X and Y.
 */
using System;
using System.Diagnostics;

namespace Core.Framework.Extension.Time
{
    [DebuggerDisplay("X={X}, Y={Y}")]
    public struct TimePoint
    {
        public TimePoint(DateTime x, double y) : this()
        {
            X = x;
            Y = y;
        }

        public DateTime X
        {
            get;
        }

        public double Y
        {
            get;
        }
    }
}
