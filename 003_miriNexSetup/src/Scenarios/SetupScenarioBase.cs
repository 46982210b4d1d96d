namespace miriNex.Setup.Scenarios
{
    using Engines;

    /// <summary>
    /// Holds the run's context and engine for the scenario that derives from it.
    /// </summary>
    public abstract class SetupScenarioBase : ISetupScenario
    {
        protected SetupScenarioBase(ISetupContext setupContext, ISetupEngine setupEngine)
        {
            SetupContext = setupContext;
            SetupEngine = setupEngine;
        }

        protected ISetupContext SetupContext { get; }

        protected ISetupEngine SetupEngine { get; }

        public abstract void Prepare();

        public abstract void Run();
    }
}
