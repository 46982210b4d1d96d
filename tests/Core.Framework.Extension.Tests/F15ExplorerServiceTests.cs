/*
 * Checks that FileExplorerService and FolderExplorerService start "explorer" with the expected
 * arguments. This covers opening a folder, showing a file in its folder and opening a file. Both
 * services throw IOException for a missing file or for a folder passed as a document. Each call
 * sets EXPLORER_ARGUMENTS_FILE to a fresh path and waits for the started process to write its
 * argument lines there. Dispose restores PATH and clears that variable.
 */
using Core.Framework.Extension.Implementation.FileManagement;

namespace Core.Framework.Extension.Tests;

// Puts the explorer.exe stand-in (stubs/explorer) first on PATH and names the file it writes.
[Collection("ProcessWide")]
public sealed class F15ExplorerServiceTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("f15").FullName;
    /// <summary>
    /// The original PATH is kept so Dispose can put it back.
    /// </summary>
    private readonly string _path = Environment.GetEnvironmentVariable("PATH");

    public F15ExplorerServiceTests()
    {
        var root = AppContext.BaseDirectory;
        // Walks up from the test output folder until a parent contains stubs/explorer.
        while (!Directory.Exists(Path.Combine(root, "stubs", "explorer")))
        {
            root = Path.GetDirectoryName(root);
        }

        Environment.SetEnvironmentVariable("PATH", Path.Combine(root, "stubs", "explorer") + Path.PathSeparator + _path);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("PATH", _path);
        Environment.SetEnvironmentVariable("EXPLORER_ARGUMENTS_FILE", null);
        Directory.Delete(_folder, true);
    }

    private string[] ArgumentsExplorerGot(Action<string> start, string path)
    {
        // A random file name per call means a file left by an earlier call cannot end the wait.
        var output = Path.Combine(_folder, Path.GetRandomFileName());
        Environment.SetEnvironmentVariable("EXPLORER_ARGUMENTS_FILE", output);
        start(path);
        // The process runs on its own, so the test polls for up to 30 seconds until the file
        // appears.
        Assert.True(SpinWait.SpinUntil(() => File.Exists(output), TimeSpan.FromSeconds(30)));
        return File.ReadAllLines(output);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ExplorerServicesStartExplorerWithTheArgumentsTheyBuild(bool folderService)
    {
        var file = new FileExplorerService();
        var folder = new FolderExplorerService();
        Action<string>[] services = folderService
            ? [folder.OpenFolder, folder.ShowInFolder, folder.OpenInDefaultApplication]
            : [file.OpenFolder, file.ShowInFolder, file.OpenInDefaultApplication];
        var document = Path.Combine(_folder, "a b.txt");
        File.WriteAllText(document, "");

        Assert.Equal([_folder], ArgumentsExplorerGot(services[0], _folder));
        // ShowInFolder passes one argument, "/select," joined directly to the path, even though
        // the file name contains a space.
        Assert.Equal(["/select," + document], ArgumentsExplorerGot(services[1], document));
        Assert.Equal([document], ArgumentsExplorerGot(services[2], document));

        // Showing a missing file throws IOException.
        Assert.Throws<IOException>(() => services[1](Path.Combine(_folder, "missing")));
        // Passing a folder to OpenInDefaultApplication also throws IOException.
        Assert.Throws<IOException>(() => services[2](_folder));
    }
}
