/*
 * Contract exposing the local computer's time zone as a string.
 */
namespace Core.obdaVia.Contracts.Internal
{
    public interface IObdaViaTimeZoneInfoProvider
    {
        string LocalComputerTimeZone { get; }
    }
}
