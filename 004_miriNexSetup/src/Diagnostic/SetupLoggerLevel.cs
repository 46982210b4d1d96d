/*
 * Log severities from Trace, the lowest, to Error, the highest; their implicit values run from 0
 * to 4 in this order.
 */
namespace miriNex.Setup.Diagnostic
{
    public enum SetupLoggerLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error
    }
}
