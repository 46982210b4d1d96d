/*
 * Checks that DebugToolsProvider turns its flags on from user-scope environment variables, and
 * that a flag is on only when its variable's value is exactly "1", with the name compared without
 * case.
 */
using System.Reflection;
using Core.Framework.Extension.Application.Configuration;
using Core.Framework.Extension.Application.Instrumentation;

namespace Core.Framework.Extension.Tests;

public class F04DebugFlagsTests
{
    [Fact]
    public void DebugToolsProviderFlagsFollowTheUserScopeVariables()
    {
        var userVariables = EnvironmentVariablesReader.GetVariables(EnvironmentVariableTarget.User).ToArray();
        // The expected values come from the same user variables, so the test holds whatever this
        // machine has set.
        bool IsOn(string name) => userVariables.Any(variable => variable.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && variable.Value == "1");
        IDebugToolsProvider provider = new DebugToolsProvider();

        Assert.Equal(IsOn("mirinex-test-tools"), provider.ShowTestTools);
        Assert.Equal(IsOn("mirinex-logs"), provider.WriteLogs);
        Assert.Equal(IsOn("mirinex-algo-logs"), provider.WriteAlgoLogs);
    }

    [Theory]
    [InlineData("MIRINEX-TEST-TOOLS", "1", true)]
    [InlineData("mirinex-test-tools", "true", false)]
    [InlineData("mirinex-logs", "1", false)]
    public void AFlagIsOnOnlyWhenItsVariableIsOne(string name, string value, bool expected)
    {
        // The private static GetEnvironmentVariable is called by reflection with a variable list
        // and a flag name. It is expected to return whether that flag is on: true for an
        // upper-case name with "1", and false for "true" or for another name.
        var read = typeof(DebugToolsProvider).GetMethod("GetEnvironmentVariable", BindingFlags.NonPublic | BindingFlags.Static);
        var variables = new IEnvironmentVariable[] { new EnvironmentVariable(name, value, EnvironmentVariableTarget.User) };

        Assert.Equal(expected, (bool)read!.Invoke(null, new object[] { variables, "mirinex-test-tools" })!);
    }
}
