/*
 * Tests product folder handling inside a temporary home folder. This covers finding installed
 * versions by their folders or launchers, keeping temp versions apart, removing both kinds,
 * copying and moving folders, and picking free temp names. FolderInUse is a DispatchProxy that
 * passes every call to a real file system except folder deletion, which fails. That lets removal
 * errors be tested without a locked folder.
 */
using System.Reflection;
using miriNex.Setup.FileSystem;

namespace miriNex.Setup.Core.Tests;

[Collection("ProcessWide")]
public class S05ProductFolderTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own home, which Dispose
    /// removes.
    /// </summary>
    private readonly TempHome _home = new();

    [Fact]
    public void ProductFolderManagerFindsListsAndRemovesVersions()
    {
        var fileSystem = new SetupFileSystem("Product");
        var manager = new ProductFolderManager(fileSystem);
        // Four distinct versions, each created in a different form below, so the lists show which
        // forms count.
        Version folderVersion = new(1, 2, 3, 4), desktopVersion = new(1, 2, 3, 5), cliVersion = new(1, 2, 3, 6), tempVersion = new(1, 2, 3, 7);
        fileSystem.Service.CreateFolder(Path.Combine(manager.GetVersionFolderPath(folderVersion), "bin"));
        fileSystem.Service.CreateFolder(manager.GetVersionTempFolderPath(tempVersion));
        // A folder without a version in its name, which neither list may include.
        fileSystem.Service.CreateFolder(Path.Combine(fileSystem.ProductFolderPath, "app_latest"));
        File.WriteAllText(manager.GetVersionDesktopLauncherPath(desktopVersion), string.Empty);
        File.WriteAllText(manager.GetVersionCliLauncherPath(cliVersion), string.Empty);

        Assert.StartsWith(_home.Path, fileSystem.ProductFolderPath);
        // A version counts as installed when it has a version folder, a desktop launcher or a CLI
        // launcher. The temp folder version appears only in the temp list.
        Assert.Equal([folderVersion, desktopVersion, cliVersion], manager.GetExistingVersions());
        Assert.Equal([tempVersion], manager.GetExistingVersionsTemp());
        Assert.True(manager.ExistsVersion(folderVersion));

        // The version that has only a desktop launcher also disappears once removed, while the
        // CLI-launcher version stays.
        manager.RemoveVersion(folderVersion, true);
        manager.RemoveVersion(desktopVersion, true);
        manager.RemoveVersionTemp(tempVersion, true);

        Assert.Equal([cliVersion], manager.GetExistingVersions());
        Assert.Empty(manager.GetExistingVersionsTemp());
        // With true and a runtime version, the expected archive path repeats the version in both
        // the folder and the file name.
        Assert.Equal("dotnet/8.0.11/dotnet-8.0.11-x64.7z", PackedRuntimeFileUriPathProvider.GetUriPath(true, "8.0.11"));
    }

    [Fact]
    public void NoProductFolderMeansNoTempVersions()
    {
        // Here the product folder was never created, and listing temp versions still gives an
        // empty list rather than throwing.
        Assert.Empty(new ProductFolderManager(new SetupFileSystem("Product")).GetExistingVersionsTemp());
    }

    [Fact]
    public void AVersionFolderThatCannotBeDeletedFailsTheRemoval()
    {
        var fileSystem = new SetupFileSystem("Product");
        // The manager sees the wrapped file system, while the folder is created through the
        // unwrapped one.
        var manager = new ProductFolderManager(FolderInUse.Wrap<ISetupFileSystem>(fileSystem));
        var version = new Version(1, 2, 3, 4);
        fileSystem.Service.CreateFolder(manager.GetVersionFolderPath(version));

        // With true, a failed delete surfaces as SetupException. With false, the proxy returns
        // false without throwing, and the removal passes.
        Assert.Throws<SetupException>(() => manager.RemoveVersion(version, true));
        manager.RemoveVersion(version, false);
    }

    [Fact]
    public void FileOperationsCopyDeeplyAndMoveOnlyOntoAFreeFolder()
    {
        var fileSystem = new SetupFileSystem("Product");
        var source = Path.Combine(fileSystem.ProductFolderPath, "_apptemp_1.0.0.0");
        Directory.CreateDirectory(Path.Combine(source, "sub"));
        File.WriteAllText(Path.Combine(source, "sub", "a.dll"), "a");
        var copy = Path.Combine(fileSystem.ProductFolderPath, "copy");
        var moved = Path.Combine(fileSystem.ProductFolderPath, "app_1.0.0.0");

        fileSystem.FileOperations.CopyFolder(source, copy);

        Assert.Equal("a", File.ReadAllText(Path.Combine(copy, "sub", "a.dll")));
        // Moving onto a free path succeeds. Moving copy onto the same path then fails because it
        // now exists, and copy stays in place.
        Assert.True(fileSystem.FileOperations.TryToMoveFolder(source, moved));
        Assert.False(fileSystem.FileOperations.TryToMoveFolder(copy, moved));
        Assert.True(Directory.Exists(copy));
        Assert.True(fileSystem.FileOperations.TryDeleteFolder(copy));
        Assert.False(Directory.Exists(copy));
    }

    /// <summary>
    /// A name that already ends in "-old-3" moves on to "-old-4" rather than gaining a second
    /// suffix. When "-old-0" and "-old-1" exist, "-old-2" is chosen.
    /// </summary>
    [Theory]
    [InlineData("runtime", new string[0], "runtime-old-0")]
    [InlineData("runtime", new[] { "runtime-old-0", "runtime-old-1" }, "runtime-old-2")]
    [InlineData("runtime-old-3", new string[0], "runtime-old-4")]
    public void TempPathsTakeTheNextFreeNumber(string name, string[] existing, string expected)
    {
        foreach (var folder in existing)
            Directory.CreateDirectory(Path.Combine(_home.Path, folder));

        Assert.Equal(Path.Combine(_home.Path, expected), new SetupFileSystemService().CreateTempPathFromPath(Path.Combine(_home.Path, name), "old"));
    }

    public void Dispose() => _home.Dispose();

    /// <summary>
    /// The file system, except that deleting a folder fails as it does for a folder in use.
    /// </summary>
    public class FolderInUse : DispatchProxy
    {
        private object _inner;

        /// <summary>
        /// DispatchProxy needs a parameterless constructor, so the inner object is set right after
        /// Create builds the proxy.
        /// </summary>
        public static T Wrap<T>(object inner)
        {
            var proxy = Create<T, FolderInUse>();
            ((FolderInUse)(object)proxy)._inner = inner;
            return proxy;
        }

        /// <summary>
        /// The Service getter returns a wrapped service, so deletes made through it are caught too.
        /// DeleteFolder throws IOException when its third argument is true and returns false
        /// otherwise. Every other call is forwarded to the inner object.
        /// </summary>
        protected override object Invoke(MethodInfo targetMethod, object[] args) => targetMethod.Name switch
        {
            "get_Service" => Wrap<ISetupFileSystemService>(((ISetupFileSystem)_inner).Service),
            nameof(ISetupFileSystemService.DeleteFolder) => (bool)args[2] ? throw new IOException("The folder is in use.") : false,
            _ => targetMethod.Invoke(_inner, args),
        };
    }
}
