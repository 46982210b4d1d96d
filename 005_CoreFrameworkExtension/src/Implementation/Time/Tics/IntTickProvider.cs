/*
 * Returns Environment.TickCount, the milliseconds since system start as a 32-bit value that wraps
 * around. It is registered under both the interface and the concrete type.
 */
using Core.Autofac.Extension;
using Core.Framework.Extension.Time.Ticks;

namespace Core.Framework.Extension.Implementation.Time.Tics
{
    [Export(typeof(IIntTickProvider))]
    [Export(typeof(IntTickProvider))]
    public class IntTickProvider : IIntTickProvider
    {
        public int MillisecondsCount => System.Environment.TickCount;
    }
}
