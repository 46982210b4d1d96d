/*
 * Tests runtime folder management and the Transaction helper. A fake runtime folder holds two
 * versions under three shared framework folders. An app folder's runtimeconfig names the version
 * in use, the other one is reported as obsolete, and a transaction removes it and can be rolled
 * back or committed. Another test traces the order of begin, rollback and commit steps when one
 * step fails. A parser test reads the framework version from runtimeconfig JSON.
 */
using miriNex.Setup.FileSystem;

namespace miriNex.Setup.Core.Tests;

[Collection("ProcessWide")]
public class S06RuntimeFolderTests : IDisposable
{
    private static readonly string[] SharedFolders = [@"shared\Microsoft.NETCore.App", @"shared\Microsoft.AspNetCore.App", @"shared\Microsoft.WindowsDesktop.App"];
    /// <summary>
    /// The framework version here marks 8.0.11 as in use, which leaves 6.0.5 as the only obsolete
    /// runtime.
    /// </summary>
    private const string RuntimeConfig = """
        {
          "runtimeOptions": {
            "tfm": "net8.0",
            "framework": {
              "name": "Microsoft.WindowsDesktop.App",
              "version": "8.0.11"
            }
          }
        }
        """;

    private readonly TempHome _home = new();

    [Fact]
    public void RuntimeFolderManagerTellsRuntimesAndCleansOneInATransaction()
    {
        var fileSystem = new SetupFileSystem("Product");
        var manager = new RuntimeFolderManager(fileSystem);
        // Builds six folders, both versions under each shared folder, each holding one empty file.
        foreach (var folder in SharedFolders.SelectMany(shared => new[] { "8.0.11", "6.0.5" }, (shared, version) => Path.Combine(fileSystem.RuntimeFolderPath, shared, version)))
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "System.Runtime.dll"), string.Empty);
        }

        var appFolder = Directory.CreateDirectory(Path.Combine(fileSystem.ProductFolderPath, "app_1.2.3.4")).FullName;
        File.WriteAllText(Path.Combine(appFolder, "miriNex.runtimeconfig.json"), RuntimeConfig);

        Assert.True(manager.IsRuntimeInstalled("8.0.11"));
        Assert.False(manager.IsRuntimeInstalled("7.0.0"));
        Assert.Equal(["6.0.5"], manager.GetObsoleteRuntimeVersions());

        // Rolling back right after Begin must leave 6.0.5 in place.
        manager.BeginCleanRuntimeTransaction("6.0.5", out var exception).Rollback();
        Assert.Null(exception);
        Assert.True(manager.IsRuntimeInstalled("6.0.5"));

        // Commit removes 6.0.5 from all three shared folders, leaving 8.0.11 alone.
        manager.BeginCleanRuntimeTransaction("6.0.5", out exception).Commit();
        Assert.Null(exception);
        Assert.All(SharedFolders, shared => Assert.Equal(["8.0.11"], Directory.GetDirectories(Path.Combine(fileSystem.RuntimeFolderPath, shared)).Select(Path.GetFileName)));
    }

    [Fact]
    public void FailedBeginRollsBackOnlyTheBegunStepsInReverseAndCommitRethrows()
    {
        var log = new List<string>();
        // Each step logs "begin" plus its state, or throws IOException with the state as message
        // when fails is set. Its rollback and commit actions log in the same way.
        TransactionStep<string> Step(string name, bool fails = false) => TransactionStep<string>.Create(name,
            state => log.Add(fails ? throw new IOException(state) : "begin " + state), state => log.Add("rollback " + state), state => log.Add("commit " + state));

        // Begin stops at the failing step c and hands its exception back through out instead of
        // throwing, so d never begins.
        var transaction = Transaction<string>.CreateTransaction(Step("a")).CombineStep(Step("b")).CombineStep(Step("c", true)).CombineStep(Step("d")).Begin(out var exception);

        // Commit rethrows that same exception object and runs no commit step, since the log has no
        // commit lines.
        Assert.Same(exception, Assert.Throws<IOException>(transaction.Commit));
        transaction.Rollback();
        // Only a and b roll back, last first. Step c threw before logging, so it has no rollback.
        Assert.Equal(["begin a", "begin b", "rollback b", "rollback a"], log);
        // A transaction that has begun once cannot begin again.
        Assert.Throws<InvalidOperationException>(() => transaction.Begin(out _));
    }

    [Theory]
    [InlineData(RuntimeConfig, "8.0.11")]
    [InlineData("""{ "runtimeOptions": { "tfm": "net8.0" } }""", null)]
    public void RuntimeConfigParserReadsTheFrameworkVersion(string json, string version)
    {
        Assert.Equal(version, new RuntimeConfigParser(json).GetVersion());
    }

    public void Dispose() => _home.Dispose();
}
