/*
 * Read-only switches for showing test tools and for writing general and algorithm logs.
 */
namespace Core.Framework.Extension.Application.Configuration
{
    public interface IDebugToolsProvider
    {
        bool ShowTestTools { get; }

        bool WriteLogs { get; }

        bool WriteAlgoLogs { get; }
    }
}
