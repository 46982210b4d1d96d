/*
 * Holds three process-wide asserts, for the main, UI and arena threads, each a single shared
 * instance. Each forwards its checks to the strategy set by its static Initialize. Until
 * Initialize runs, AssertThread passes, and a later Initialize call replaces the strategy.
 */
namespace Core.Framework.Extension.Threading.Asserts
{
    /// <summary>
    /// An application thread's assert: checks nothing, and knows no thread (id -1), until its
    /// strategy is given by Initialize.
    /// </summary>
    public abstract class ApplicationThreadAssert : IThreadAssert
    {
        private IThreadAssert _strategy;

        protected void SetStrategy(IThreadAssert strategy) => _strategy = strategy;

        /// <summary>
        /// The ?. turns a missing strategy into a no-op instead of a NullReferenceException.
        /// </summary>
        public void AssertThread() => _strategy?.AssertThread();

        public int ThreadId() => _strategy?.ThreadId() ?? -1;
    }

    public sealed class MainThreadAssert : ApplicationThreadAssert
    {
        public static MainThreadAssert Instance { get; } = new();

        public static void Initialize(IThreadAssert strategy) => Instance.SetStrategy(strategy);
    }

    public sealed class UIThreadAssert : ApplicationThreadAssert
    {
        public static UIThreadAssert Instance { get; } = new();

        public static void Initialize(IThreadAssert strategy) => Instance.SetStrategy(strategy);
    }

    public sealed class ArenaThreadAssert : ApplicationThreadAssert
    {
        public static ArenaThreadAssert Instance { get; } = new();

        public static void Initialize(IThreadAssert strategy) => Instance.SetStrategy(strategy);
    }
}
