/*
 * Holds the process-wide performance measurer. It is a DummyPerformanceMeasurer until Initialize
 * swaps in another instance, and later reads of Instance return that instance.
 */
namespace Core.Framework.Extension.Application.Instrumentation.Performance
{
    public static class StartupPerformanceService
    {
        static StartupPerformanceService()
        {
            Instance = new DummyPerformanceMeasurer();
        }
        public static IPerformanceMeasurer Instance { get; private set; }
        public static void Initialize(IPerformanceMeasurer instance)
        {
            Instance = instance;
        }
    }
}
