/*
 * Exercises DirectoryService, built on FileService and PathService, in a fresh temporary folder
 * per test. A small tree is listed, measured, cleaned, moved and deleted; it holds two files, a
 * 100-byte dot-file and a subfolder with one file. The copy result types are checked after that.
 * Failures come back through the out exception. The exceptions are TryGetSize, which gives 0 for a
 * missing folder, and Clean, which throws.
 */
using Core.Framework.Extension.FileManagement;
using Core.Framework.Extension.Implementation.FileManagement;
using SearchOption = Core.Framework.Extension.FileManagement.SearchOption;

namespace Core.Framework.Extension.Tests;

public sealed class F13DirectoryServiceTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("f13").FullName;
    private readonly DirectoryService _directories = new(new FileService(new MutexService()), new PathService());

    public void Dispose() => Directory.Delete(_folder, true);

    private string PathOf(string name) => Path.Combine(_folder, name);

    [Fact]
    public void DirectoryServiceListsEnsuresMeasuresCleansMovesAndDeletes()
    {
        var tree = PathOf("tree");
        Assert.True(_directories.TryEnsureExists(Path.Combine(tree, "sub"), out _));
        File.WriteAllBytes(Path.Combine(tree, "a.txt"), new byte[3]);
        File.WriteAllBytes(Path.Combine(tree, "b.log"), new byte[5]);
        File.WriteAllBytes(Path.Combine(tree, ".hidden"), new byte[100]);
        File.WriteAllBytes(Path.Combine(tree, "sub", "c.txt"), new byte[7]);

        // An empty pattern list lists the top level only, leaving out the dot-file and the file in
        // sub.
        Assert.True(_directories.TryGetFiles(tree, [], out var top, out _));
        Assert.Equal(["a.txt", "b.log"], top.Select(Path.GetFileName).Order());
        // The "*.txt" pattern with AllDirectories finds both a.txt and sub/c.txt.
        Assert.True(_directories.TryGetFiles(tree, SearchOption.AllDirectories, ["*.txt"], out var deep, out _));
        Assert.Equal(["a.txt", "c.txt"], deep.Select(Path.GetFileName).Order());
        Assert.True(_directories.TryGetDirectories(tree, out var folders, out _));
        Assert.Equal([Path.Combine(tree, "sub")], folders);
        // The hidden file's bytes are left out, as GetFiles skips it.
        Assert.True(_directories.TryGetSize(tree, out var size, out _));
        // The size is 3 + 5 + 7 = 15, so files in subfolders are counted.
        Assert.Equal(15, size);
        Assert.True(_directories.TryGetTotalSize([tree, Path.Combine(tree, ".hidden")], out var total, out _));
        // A file path is accepted next to a folder: 15 for the tree plus 100 for the dot-file
        // given directly makes 115.
        Assert.Equal(115, total);

        // The keep list matches without regard to case: "A.TXT" keeps a.txt, while b.log, the
        // dot-file and sub with its file are removed.
        Assert.True(_directories.TryClean(tree, ["A.TXT"], out _));
        Assert.Equal([Path.Combine(tree, "a.txt")], Directory.GetFileSystemEntries(tree));
        Assert.True(_directories.TryMove(tree, PathOf("moved"), out _));
        // The folder now holds "moved", so it is not empty.
        Assert.True(_directories.TryIsEmpty(_folder, out var empty, out _));
        Assert.False(empty);
        Assert.True(_directories.TryDelete(PathOf("moved"), out _));
        Assert.Empty(Directory.GetFileSystemEntries(_folder));

        var copied = CopyFilesToDirectoryResult.Success(["x"]);
        var failed = CopyFilesToDirectoryResult.Failed(new IOException(), ["y"]);
        Assert.True(copied.Succeeded);
        Assert.Equal(["x"], copied.FilePaths);
        Assert.False(failed.Succeeded);
        // A failed copy gives no successful paths, only FailedFilePaths.
        Assert.Null(failed.FilePaths);
        Assert.Equal(["y"], failed.FailedFilePaths);
        Assert.IsType<IOException>(CopyDirectoryResult.Failed(new IOException()).Exception);
    }

    [Fact]
    public void TryFormsReturnTheExceptionInsteadOfThrowing()
    {
        var missing = PathOf("missing");

        Assert.False(_directories.TryGetFiles(missing, [], out var files, out var listError));
        Assert.Null(files);
        Assert.IsType<DirectoryNotFoundException>(listError);
        Assert.False(_directories.TryClean(missing, out var cleanError));
        Assert.IsType<DirectoryNotFoundException>(cleanError);
        Assert.False(_directories.TryGetTotalSize([missing], out _, out var sizeError));
        // A missing entry in the list fails with FileNotFoundException, not
        // DirectoryNotFoundException.
        Assert.IsType<FileNotFoundException>(sizeError);
        // Unlike the other Try methods, TryGetSize succeeds on a missing folder and reports 0.
        Assert.True(_directories.TryGetSize(missing, out var size, out _));
        Assert.Equal(0, size);
        Assert.Throws<DirectoryNotFoundException>(() => _directories.Clean(missing, true));
    }
}
