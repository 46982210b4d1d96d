/*
 * A setup scenario has two parameterless phases, Prepare and Run, neither returning a result.
 */
namespace miriNex.Setup.Scenarios
{
    public interface ISetupScenario
    {
        void Prepare();

        void Run();
    }
}
