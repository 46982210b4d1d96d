/*
 * Hands out process-wide increasing ids, starting at 1, using an atomic increment.
 */
using System.Threading;

namespace Core.Framework.Extension.Instrumentation
{
    public static class RuntimeIdProvider
    {
        private static long _lastUsedId;

        public static long GenerateId()
        {
            return Interlocked.Increment(ref _lastUsedId);
        }
    }
}
