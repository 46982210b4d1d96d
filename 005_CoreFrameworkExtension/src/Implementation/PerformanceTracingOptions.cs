/*
 * Holds process-wide performance tracing switches; tracing is hard-coded off.
 */
namespace Core.Framework.Extension.Implementation
{
    public static class PerformanceTracingOptions
    {
        public static bool IsTracingEnabled => false;
        public const int WarningThresholdMilliseconds = 20;
    }
}
