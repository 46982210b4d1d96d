/*
 * Tests ZipAlgorithm, which the factory builds with a tool file named 7zr.exe in a folder of its
 * own, run through a process factory. This test class is that process factory: it records the tool
 * path and can hand back a fake process. The tests cover round trips of a file and of a folder's
 * contents, the mapping of exit codes, and Dispose removing the tool's folder. An extra check
 * confirms that a started process sees end of input.
 */
using Core.Framework.Extension.Implementation.FileManagement;
using miriNex.Setup.FileSystem;
using miriNex.Setup.Tools;

namespace miriNex.Setup.Core.Tests;

public class S11ZipTests : IDisposable, ISetupExternalProcessFactory
{
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;
    private string _toolPath;
    private IExternalProcess _process;

    /// <summary>
    /// Records the requested executable; when _process is set, returns that fake instead of
    /// starting a real process.
    /// </summary>
    public IExternalProcess Create(string executableFile)
    {
        _toolPath = executableFile;
        return _process ?? new SetupExternalProcessFactory().Create(executableFile);
    }

    [Fact]
    public void ArchiveMadeByEncodeDecodesBackAndDisposeRemovesTheTool()
    {
        var input = Path.Combine(_folder, "app.dll");
        File.WriteAllText(input, "application");
        var archive = Path.Combine(_folder, "app" + ZipAlgorithm.DefaultFileExtension);
        var output = Path.Combine(_folder, "out");
        var zip = new ZipAlgorithmFactory(new SetupFileSystemService(), new PathService(), this).Create();

        Assert.Equal(0, zip.Encode(archive, input));
        Assert.Equal(0, zip.Decode(archive, output));

        Assert.Equal("application", File.ReadAllText(Path.Combine(output, "app.dll")));
        Assert.Equal("7zr.exe", Path.GetFileName(_toolPath));
        // The tool file is text that must contain "exec 7zr".
        Assert.Contains("exec 7zr", File.ReadAllText(_toolPath));
        zip.Dispose();
        // Dispose must delete the whole folder that holds the tool, not just the file.
        Assert.False(Directory.Exists(Path.GetDirectoryName(_toolPath)));
    }

    [Fact]
    public void ADirectoryContentPackedByEncodeDirectoryContentDecodesBack()
    {
        var input = Directory.CreateDirectory(Path.Combine(_folder, "in")).FullName;
        string[] names = ["a.txt", "b.txt", "c.txt"];
        foreach (var name in names)
            File.WriteAllText(Path.Combine(input, name), name);
        var archive = Path.Combine(_folder, "content" + ZipAlgorithm.DefaultFileExtension);
        var output = Path.Combine(_folder, "out");
        using var zip = new ZipAlgorithmFactory(new SetupFileSystemService(), new PathService(), this).Create();

        Assert.Equal(0, zip.EncodeDirectoryContent(archive, input));
        Assert.Equal(0, zip.Decode(archive, output));

        // The files sit at the top of the output, so the archive holds the folder's contents
        // without the folder itself.
        Assert.Equal(names, Directory.GetFiles(output).Select(Path.GetFileName).Order());
        Assert.All(names, name => Assert.Equal(name, File.ReadAllText(Path.Combine(output, name))));
    }

    [Theory]
    [InlineData(0, 0)]
    [InlineData(1, 0)]
    [InlineData(2, 2)]
    public void ExitCodesZeroAndOneMapToZero(int exitCode, int result)
    {
        _process = new ExitCodeProcess(exitCode);
        using var zip = new ZipAlgorithmFactory(new SetupFileSystemService(), new PathService(), this).Create();

        // The fake process ignores its arguments, so the archive name here never has to exist.
        Assert.Equal(result, zip.Decode("app.7z", _folder));
    }

    [Fact]
    public void AToolThatReadsItsInputGetsEndOfInput()
    {
        // cat with no arguments reads its input until it ends, so it exits only if the factory
        // gives it end of input. The ten-second wait turns a hang into a failure.
        var run = Task.Run(() => new SetupExternalProcessFactory().Create("cat").Run());

        Assert.True(run.Wait(10_000));
        Assert.Equal(0, run.Result);
    }

    public void Dispose() => Directory.Delete(_folder, true);

    /// <summary>
    /// Returns a fixed exit code from Run. RunInShell throws, so the decode path under test must
    /// use Run.
    /// </summary>
    private sealed class ExitCodeProcess(int exitCode) : IExternalProcess
    {
        public int Run(params string[] args) => exitCode;

        public bool RunInShell(string commandLine) => throw new NotSupportedException();
    }
}
