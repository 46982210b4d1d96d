/*
 * Receives log text that is already rendered and writes it to one destination.
 */
namespace miriNex.Setup.Diagnostic
{
    public interface ISetupLoggerTarget
    {
        void Push(string message);
    }
}
