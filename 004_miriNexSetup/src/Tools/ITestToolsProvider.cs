/*
 * Two flags: whether test tools are shown and whether logs are written.
 */
namespace miriNex.Setup.Tools
{
    public interface ITestToolsProvider
    {
        bool ShowTestTools { get; }

        bool WriteLogs { get; }
    }
}
