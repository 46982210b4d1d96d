/*
 * Tests the setup logger. Class loggers set up by the factory write rendered lines both to a log
 * file and to a memory target. The memory target keeps only a bounded tail of lines. The engine's
 * Close waits for pending writes and still returns when a target fails. Tests in the same xUnit
 * collection never run in parallel, which keeps the static logger factory from being shared by two
 * tests at once.
 */
using System.Text;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.Diagnostic.Targets;
using miriNex.Setup.Metadata;
using miriNex.Setup.Tools;

namespace miriNex.Setup.Core.Tests;

[Collection("ProcessWide")]
public class S01LoggingTests
{
    [Fact]
    public void ClassLoggersWriteRenderedLinesToFileAndMemoryAndCloseFlushes()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        try
        {
            var logFile = Path.Combine(folder, "setup.log");
            var manifest = Manifest.GetFromExecutingAssembly();
            var testTools = new TestToolsProvider(new EnvironmentVariablesProvider(new EnvironmentVariablesWrapper()));
            var memoryTarget = new SetupLoggerMemoryTarget();
            // The log path reaches the logger through the --log-output-path argument, so file
            // output lands in the temporary folder.
            var args = new SetupArgs(["--log-output-path", logFile], SetupLoggerFactory.GetClassLogger("Args"));
            SetupLoggerFactory.Configure(manifest, args, SetupIntelligenceServiceFactory.Create(manifest, memoryTarget, testTools), memoryTarget, testTools);

            var logger = SetupLoggerFactory.GetClassLogger("S1");
            // The Debug line must not appear: only two lines of logger S1 are found later.
            logger.Debug("below the minimum level");
            logger.Info("installing");
            logger.Warn(new IOException("disk full"), "retrying");
            // Close comes before reading the file so that buffered lines are written. The finally
            // block calls Close again, so a second Close must not throw.
            SetupLoggerFactory.Close();

            var fileLog = File.ReadAllText(logFile);
            // The memory target must hold exactly one log, and its UTF-8 content must equal the
            // whole file.
            Assert.Equal(fileLog, Encoding.UTF8.GetString(Assert.Single(memoryTarget.GetLogs()).Content));
            // The Args logger also writes to the same file, so only lines of logger S1 are
            // counted.
            var lines = fileLog.Split(Environment.NewLine).Where(line => line.Contains("|S1|")).ToArray();
            Assert.Equal(2, lines.Length);
            // Each line holds a timestamp with milliseconds, the level, a thread id of eight hex
            // digits with an optional suffix, the logger name and the message, separated by pipes.
            Assert.Matches(@"^\d{4}\.\d\d\.\d\d \d\d\.\d\d\.\d\d\.\d{3}\|Info\|TID:[0-9a-f]{8}(:[^|]*)?\|S1\|installing$", lines[0]);
            Assert.EndsWith("|S1|retrying", lines[1]);
            // The exception passed to Warn is rendered after a marker line, with its full type
            // name and message.
            Assert.Contains("--- EXCEPTION ---", fileLog);
            Assert.Contains("System.IO.IOException: disk full", fileLog);
        }
        finally
        {
            SetupLoggerFactory.Close();
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void MemoryTargetDropsTheOldestLinesWhenFull()
    {
        var target = new SetupLoggerMemoryTarget(10, 3, 1);

        target.Push("first");
        target.Push("second");
        target.Push("third");
        target.Push(new string('x', 40));
        target.Push("fourth-line");

        // Of the five pushes, only "third" and "fourth-line" remain, each followed by a newline;
        // the earlier lines and the 40-character line are gone.
        Assert.Equal("third\nfourth-line\n", Encoding.UTF8.GetString(target.GetLogs()[0].Content));
    }

    [Fact]
    public void CloseEndsWhileATargetFailsAndALaterPushCompletes()
    {
        // The folder of this log path is a new Guid name that the test never creates.
        var engine = new SetupLoggerEngine([new SetupLoggerFileTarget(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "setup.log"))]);
        engine.PushAsync("installing").Wait();

        // Close runs on a pool thread with a five-second limit, so a hang fails the test instead
        // of blocking the run.
        Assert.True(Task.Run(engine.Close).Wait(5_000));
        // A push made after Close must still complete its task rather than wait forever.
        Assert.True(engine.PushAsync("after close").Wait(5_000));
    }

    [Fact]
    public void CloseReturnsOnlyAfterTheLastMessageIsWritten()
    {
        var target = new SlowTarget();
        var engine = new SetupLoggerEngine([target]);

        // The push task is not awaited, so only Close can make the test wait for the slow target.
        engine.PushAsync("last");
        engine.Close();

        Assert.Equal(["last"], target.Lines);
    }

    /// <summary>
    /// Takes 300 ms per message, so a Close that returned early would leave Lines empty at the
    /// assertion.
    /// </summary>
    private sealed class SlowTarget : ISetupLoggerTarget
    {
        public List<string> Lines { get; } = [];

        public void Push(string message)
        {
            Thread.Sleep(300);
            Lines.Add(message);
        }
    }
}
