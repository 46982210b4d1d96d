/*
 * Contract exposing operating system friendly and version names, either possibly null.
 */
namespace Core.obdaVia.Contracts.Internal
{
    public interface IObdaViaOperationSystemInfoProvider
    {
        string? FriendlyName { get; }
        string? VersionName { get; }
    }
}
