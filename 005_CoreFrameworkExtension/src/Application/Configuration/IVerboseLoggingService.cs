/*
 * Two views of the full-log switch: one can only read it, the other can also set it.
 */
namespace Core.Framework.Extension.Application.Configuration
{
    public interface IVerboseLoggingProvider
    {
        bool IsFullLogEnabled { get; }
    }

    public interface IVerboseLoggingService
    {
        bool IsFullLogEnabled { get; set; }
    }
}
