/*
 * Turns a wrapping 32-bit millisecond counter into a 64-bit running total. Each read of
 * MillisecondsCount fetches the current int count and adds its forward distance from the previous
 * read, correcting for a wrap. It then stores that count for the next read. The total stays
 * correct only if the int counter wraps at most once between two reads, because a wrap is
 * recognised only by the current value being smaller than the previous one.
 */
using Core.Autofac.Extension;
using Core.Framework.Extension.Time.Ticks;

namespace Core.Framework.Extension.Implementation.Time.Tics {

    [Export(InstanceKind.Default, typeof(ILongTickProvider), typeof(LongTickProvider))]
    public class LongTickProvider: ILongTickProvider {
        private readonly IIntTickProvider _intTickProvider;
        private long _longTickCount;
        private int _previousIntTickCount;

        /// <summary>
        /// Equals 2^32, the number of distinct int values; adding it to a negative raw delta gives
        /// the forward distance across one wrap.
        /// </summary>
        private const long IntRange = (long)int.MaxValue - int.MinValue + 1;

        public LongTickProvider(IIntTickProvider intTickProvider) {
            this._intTickProvider = intTickProvider;
            var initialIntTickCount = intTickProvider.MillisecondsCount;
            this._previousIntTickCount = initialIntTickCount;
            // Starts the total at the distance from 0 to the initial count, so an initial count of
            // -5 gives -5 + 2^32 = 4294967291 and the total begins non-negative.
            this._longTickCount = CalculateDelta(initialIntTickCount, 0);
        }

        public long MillisecondsCount {
            get {
                var currentIntTickCount = this._intTickProvider.MillisecondsCount;

                this._longTickCount = this._longTickCount + CalculateDelta(currentIntTickCount, this._previousIntTickCount);

                this._previousIntTickCount = currentIntTickCount;

                return this._longTickCount;
            }
        }

        private static long CalculateDelta(int currentTickCount, int previousTickCount) {
            // For example, previous int.MaxValue and current int.MinValue + 9 give a raw delta of
            // -2^32 + 10, which becomes 10 after the correction below.
            var delta = (long)currentTickCount - previousTickCount;
            // Compensate for int rollover
            if (currentTickCount < previousTickCount) {
                delta += IntRange;
            }
            return delta;
        }
    }
}
