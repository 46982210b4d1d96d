using System.Threading;

namespace Core.Framework.Extension.Threading
{
    /// <summary>
    /// A boolean flag read and written atomically from any thread.
    /// </summary>
    public sealed class InterlockedBoolean
    {
        private int _value;

        public InterlockedBoolean(bool value)
        {
            _value = value ? 1 : 0;
        }

        public bool Value => Volatile.Read(ref _value) == 1;

        /// <summary>
        /// Returns the value the flag held before.
        /// </summary>
        public bool Set(bool value)
        {
            return Interlocked.Exchange(ref _value, value ? 1 : 0) == 1;
        }
    }
}
