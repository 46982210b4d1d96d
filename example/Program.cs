/*
 * Points the executing assembly's manifest at the report server URL, builds the setup logger and
 * report engine, sends a troubleshooting report, then resolves a target framework moniker. It
 * exits with 2 when fewer than two arguments are given and with 0 otherwise. A failed report is
 * printed, not rethrown.
 */
using Core.Domain.Primitives;
using miriNex.Setup;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.Diagnostic.Targets;
using miriNex.Setup.Metadata;
using miriNex.Setup.Tools;

if (args.Length < 2)
{
    Console.WriteLine("Usage: Example <report server URL> <target framework moniker>");
    return 2;
}

var manifest = Manifest.GetFromExecutingAssembly();
manifest.ObdaViaUrl = args[0];
Console.WriteLine($"Manifest: {manifest.ProductName} {manifest.Version}, {manifest.Entries.Length} entries");

var testTools = new TestToolsProvider(new EnvironmentVariablesProvider(new EnvironmentVariablesWrapper()));
var memoryTarget = new SetupLoggerMemoryTarget();
var reports = SetupIntelligenceServiceFactory.Create(manifest, memoryTarget, testTools);
// The memory target and test-tools provider passed here are the same instances the report service
// got on the line above.
var reportEngine = SetupLoggerFactory.Configure(manifest, new SetupArgs([], SetupLoggerFactory.GetClassLogger("Args")), reports, memoryTarget, testTools);
var logger = SetupLoggerFactory.GetClassLogger("Example");
try
{
    logger.Info("The example starts.");
    logger.Info($"Reports go to {manifest.ObdaViaUrl}");
    await reportEngine.TroubleshootAsync("[Troubleshooting information] - Sent by the example", CancellationToken.None);
    Console.WriteLine($"Troubleshooting report sent to {manifest.ObdaViaUrl}");
}
catch (Exception e)
{
    Console.WriteLine($"The report server at {manifest.ObdaViaUrl} could not be reached: {e.Message}");
}
finally
{
    // Runs whether or not the report was sent, so the logger is closed before the moniker check.
    SetupLoggerFactory.Close();
}

if (TargetFramework.TryResolveByMoniker(args[1], out var framework))
    Console.WriteLine($"{args[1]} resolves to {framework.Format()} ({framework.Family})");
else
    Console.WriteLine($"{args[1]} is not a known target framework moniker.");
return 0;
