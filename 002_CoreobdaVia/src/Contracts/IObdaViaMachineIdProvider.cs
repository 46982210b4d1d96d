/*
 * Contract exposing a single string identifier for the machine.
 */
namespace Core.obdaVia.Contracts
{
    public interface IObdaViaMachineIdProvider
    {
        string Id { get; }
    }
}
