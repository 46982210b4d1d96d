/*
 * Static front that forwards CreateLeak and Dispose to one replaceable IMemoryLeakStrategy shared
 * by the whole process. Until Initialize is called, a private strategy that ignores both calls is
 * used.
 */
namespace Core.Framework.Extension.Utils
{
    public class MemoryLeakHelper
    {
        public static void CreateLeak(object o)
        {
            _memoryLeakStrategy.CreateLeak(o);
        }

        static IMemoryLeakStrategy _memoryLeakStrategy = new EmptyMemoryLeakStrategy();

        public static void Initialize(IMemoryLeakStrategy strategy)
        {
            // Replaces the shared strategy for all later calls. Passing null makes later
            // CreateLeak and Dispose calls throw NullReferenceException.
            _memoryLeakStrategy = strategy;
        }

        private class EmptyMemoryLeakStrategy : IMemoryLeakStrategy
        {
            public void CreateLeak(object o)
            {
            }

            public void Dispose(object o)
            {
            }
        }

        public static void Dispose(object o)
        {
            _memoryLeakStrategy.Dispose(o);
        }
    }
}
