/*
 * Checks that an ErrorScenario, once prepared, fails when run with a SetupException that carries
 * the error it was created with.
 */
extern alias setup;
using miriNex.Setup.Errors;
using miriNex.Setup.Scenarios;

namespace miriNex.Setup.Tests;

using SetupException = setup::miriNex.Setup.SetupException;

public class U08ErrorScenarioTests
{
    [Fact]
    public void RunThrowsTheSetupExceptionThatCarriesTheError()
    {
        ISetupScenario scenario = new ErrorScenario(SetupError.HigherVersionInstalled, null, null);

        scenario.Prepare();

        Assert.Equal(SetupError.HigherVersionInstalled, Assert.Throws<SetupException>(scenario.Run).Error);
    }
}
