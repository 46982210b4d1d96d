/*
 * Represents a setup scenario that needs no preparation and whose run always fails by rethrowing,
 * as a SetupException, the SetupError it was built with.
 */
namespace miriNex.Setup.Scenarios
{
    using Errors;

    using Engines;

    public class ErrorScenario : SetupScenarioBase
    {
        #region Initialization

        public ErrorScenario(SetupError error, ISetupContext setupContext, ISetupEngine setupEngine)
            : base(setupContext, setupEngine)
        {
            _error = error;
        }

        #endregion

        #region ISetupScenario implementation

        public override void Prepare()
        {
        }

        public override void Run()
        {
            // Callers of Run get the stored error as an exception and never a normal return.
            throw new SetupException(_error);
        }

        #endregion

        #region Private members

        private readonly SetupError _error;

        #endregion
    }
}
