/*
 * Checks how SetupArgs reads switches that have values and switches that don't, and how
 * EnvironmentVariablesProvider matches variable names. It also checks how
 * ApplicationCommandLineArgsProvider and TestToolsProvider read process data through the
 * environment interfaces, which this test class implements itself with fixed answers. The
 * ProcessWide collection keeps these tests from running alongside others that change process
 * state.
 */
using miriNex.Setup.Diagnostic;
using miriNex.Setup.Tools;

namespace miriNex.Setup.Core.Tests;

[Collection("ProcessWide")]
public class S13ArgsTests : IEnvironmentWrapper, IEnvironmentVariablesWrapper
{
    [Fact]
    public void SetupArgsReadEachSwitchAndValue()
    {
        // Prefixes vary among "/", "-" and "--". The three flags carry no value, while
        // log-output-path, culture and broker each take the argument that follows them.
        var args = new SetupArgs(["/S", "--logs", "-arch86", "--log-output-path", "/tmp/setup.log", "/culture", "de-DE", "-broker", "acme"], SetupLoggerFactory.GetClassLogger("S13"));

        Assert.True(args.IsSilent && args.IsLoggingEnabled && args.Arch86);
        Assert.Equal(("/tmp/setup.log", "de-DE", "acme"), (args.LogOutputPath, args.CultureName, args.ImmutableSimplifiedBrokerName));
    }

    [Theory]
    [InlineData("--culture")]
    [InlineData("--broker")]
    [InlineData("--log-output-path")]
    public void AKeyWithoutAValueGivesNull(string key)
    {
        // The key is the last argument, so no value follows it, and "-l" alone still turns logging
        // on.
        var args = new SetupArgs(["-l", key], SetupLoggerFactory.GetClassLogger("S13"));

        Assert.True(args.IsLoggingEnabled);
        Assert.False(args.IsSilent);
        // The ?? chain yields null only when all three values are null.
        Assert.Null(args.CultureName ?? args.ImmutableSimplifiedBrokerName ?? args.LogOutputPath);
    }

    [Fact]
    public void CommandLineSkipsTheProgramAndQuotesEachArgument()
    {
        var provider = new ApplicationCommandLineArgsProvider(this);

        // GetCommandLineArgs below returns the program name first. The provider drops it and
        // quotes each remaining argument, so the space inside the path survives.
        Assert.Equal(["/s", "C:\\My Files"], provider.GetArgs());
        Assert.Equal("\"/s\" \"C:\\My Files\"", provider.GetCommandLine());
    }

    [Fact]
    public void TestToolsProviderReadsItsUserVariables()
    {
        var testTools = new TestToolsProvider(new EnvironmentVariablesProvider(this));

        Assert.True(testTools.ShowTestTools);
        Assert.False(testTools.WriteLogs);
    }

    [Fact]
    public void EnvironmentVariablesProviderReadsTheProcessVariablesWithoutCase()
    {
        Environment.SetEnvironmentVariable("MIRINEX_S13", "value");
        try
        {
            // The variable is set in upper case and read back in lower case.
            Assert.Equal("value", new EnvironmentVariablesProvider(new EnvironmentVariablesWrapper()).Get("mirinex_s13", EnvironmentVariableTarget.Process));
        }
        finally
        {
            Environment.SetEnvironmentVariable("MIRINEX_S13", null);
        }
    }

    public string[] GetCommandLineArgs() => ["setup.exe", "/s", "C:\\My Files"];

    /// <summary>
    /// Only a request for exactly the User target gets values. With them, "MIRINEX-TEST-TOOLS" =
    /// "1" must turn ShowTestTools on, while "mirinex-logs" = "yes" must leave WriteLogs off.
    /// </summary>
    public Dictionary<string, string> GetEnvironmentVariables(EnvironmentVariableTarget[] sources) =>
        sources.SequenceEqual([EnvironmentVariableTarget.User]) ? new() { ["MIRINEX-TEST-TOOLS"] = "1", ["mirinex-logs"] = "yes" } : [];
}
