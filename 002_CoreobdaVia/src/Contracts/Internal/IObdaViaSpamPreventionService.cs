/*
 * Contract that registers a title and answers with a boolean.
 */
namespace Core.obdaVia.Contracts.Internal
{
    public interface IObdaViaSpamPreventionService
    {
        bool Register(string title);
    }
}
