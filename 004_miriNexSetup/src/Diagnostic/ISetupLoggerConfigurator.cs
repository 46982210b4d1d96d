/*
 * Hands out loggers by name and exposes the report engine used to send setup reports.
 */
namespace miriNex.Setup.Diagnostic
{
    public interface ISetupLoggerConfigurator
    {
        ISetupReportEngine ReportEngine { get; }

        ISetupLogger CreateLoggerInstance(string name);
    }
}
