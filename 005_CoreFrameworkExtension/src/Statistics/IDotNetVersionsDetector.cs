/*
 * Reports the newest .NET version it detects, as a DotNetVersion.
 */
namespace Core.Framework.Extension.Statistics
{
    public interface IDotNetVersionsDetector
    {
        DotNetVersion GetLatestVersion();
    }
}
