/*
 * Exercises FileService in a fresh temporary folder per test, which Dispose deletes with
 * everything in it. Each Try method returns false and hands back the exception instead of
 * throwing. The exclusive forms wait on a per-path mutex from the MutexService. When the read or
 * the wait fails, they report an IOException with their own message. Further tests cover moving
 * with overwrite, numbered unique names and a write from an unseekable stream, plus the small
 * WriteFileService and MemoryStreamService helpers.
 */
using System.IO.Compression;
using System.Text;
using Core.Framework.Extension.Implementation.FileManagement;

namespace Core.Framework.Extension.Tests;

public sealed class F12FileServiceTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with its own empty folder.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("f12").FullName;
    /// <summary>
    /// The tests and each FileService share this one MutexService, so a mutex taken in a test is
    /// the one the service waits on.
    /// </summary>
    private readonly MutexService _mutexService = new();

    public void Dispose() => Directory.Delete(_folder, true);

    private string PathOf(string name) => Path.Combine(_folder, name);

    [Fact]
    public void FileServiceWritesAppendsCopiesMovesReadsAndDeletes()
    {
        var files = new FileService(_mutexService);
        var a = PathOf("a.txt");

        Assert.True(files.TryWrite(a, "one", Encoding.UTF8, out _));
        Assert.True(files.TryAppendText(a, " two", out _));
        Assert.True(files.TryCopy(a, PathOf("b.txt"), out _));
        // After the move, b.txt is gone and c.txt holds the appended text "one two".
        Assert.True(files.TryMove(PathOf("b.txt"), PathOf("c.txt"), out _));
        Assert.True(files.TryReadAllText(PathOf("c.txt"), Encoding.UTF8, out var text, out _));
        Assert.Equal("one two", text);
        Assert.False(File.Exists(PathOf("b.txt")));

        Assert.True(files.TryWriteTextExclusive(a, "locked", Encoding.UTF8, out _));
        Assert.True(files.TryReadAllTextExclusive(a, Encoding.UTF8, out var exclusiveText, out _));
        Assert.Equal("locked", exclusiveText);
        Assert.True(files.TryWriteBytesExclusive(a, [1, 2, 3], out _));
        Assert.True(files.TryReadAllBytesExclusive(a, out var bytes, out _));
        Assert.Equal([1, 2, 3], bytes);

        // TryDelete takes several paths at once, and both files are removed.
        Assert.True(files.TryDelete([a, PathOf("c.txt")], out _));
        Assert.Empty(Directory.GetFiles(_folder));

        new WriteFileService().WriteAllBytes(a, [7, 8]);
        Assert.Equal([7, 8], File.ReadAllBytes(a));
        var memory = new MemoryStream(16);
        memory.Write([5, 6]);
        // GetBuffer returns the whole backing array, whose capacity is 16, not just the 2 bytes
        // written.
        Assert.Equal(16, new MemoryStreamService().GetBuffer(memory).Length);
    }

    [Fact]
    public void TryFormsReturnTheExceptionInsteadOfThrowing()
    {
        var files = new FileService(_mutexService);
        var missing = PathOf("missing.txt");
        File.WriteAllText(PathOf("a.txt"), "a");
        File.WriteAllText(PathOf("b.txt"), "b");

        Assert.False(files.TryReadAllText(missing, out var text, out var readError));
        Assert.Null(text);
        Assert.IsType<FileNotFoundException>(readError);
        // Copying onto an existing file without overwrite fails with an IOException.
        Assert.False(files.TryCopy(PathOf("a.txt"), PathOf("b.txt"), out var copyError));
        Assert.IsType<IOException>(copyError);
        Assert.False(files.TryMove(missing, PathOf("c.txt"), out var moveError));
        Assert.IsType<FileNotFoundException>(moveError);
        // The exclusive read reports a failed read as its own IOException.
        Assert.False(files.TryReadAllBytesExclusive(missing, out _, out var exclusiveError));
        Assert.Equal($"Cannot read file {missing}", exclusiveError.Message);
    }

    [Fact]
    public void WritingAStreamThatCannotSeekLeavesTheExistingFileAsItWas()
    {
        var files = new FileService(_mutexService);
        var a = PathOf("a.txt");
        File.WriteAllText(a, "old");
        // A decompressing GZipStream cannot seek, so TryWrite fails with NotSupportedException and
        // "old" remains in the file.
        using var unseekable = new GZipStream(new MemoryStream(), CompressionMode.Decompress);

        Assert.False(files.TryWrite(a, unseekable, out var error));
        Assert.IsType<NotSupportedException>(error);
        Assert.Equal("old", File.ReadAllText(a));
    }

    [Fact]
    public void MoveWithOverwriteReplacesTheTargetAndUniqueNamesCountFromOne()
    {
        var files = new FileService(_mutexService);
        File.WriteAllText(PathOf("a.txt"), "new");
        File.WriteAllText(PathOf("b.txt"), "old");
        // b(1).txt is already taken, so the next free numbered name is b(2).txt.
        File.WriteAllText(PathOf("b(1).txt"), "");

        // The overload with true replaces the existing b.txt with the content of a.txt.
        Assert.True(files.TryMove(PathOf("a.txt"), PathOf("b.txt"), true, out _));
        Assert.Equal("new", File.ReadAllText(PathOf("b.txt")));
        Assert.True(files.TryGetUniqueName(PathOf("b.txt"), out var unique, out _));
        Assert.Equal(PathOf("b(2).txt"), unique);
    }

    [Fact]
    public void ExclusiveAccessWaitsForTheFilesMutexAndFailsWhileAnotherHoldsIt()
    {
        var files = new FileService(_mutexService);
        var a = PathOf("a.txt");
        File.WriteAllText(a, "a");

        // The mutex is owned by this thread for the whole block, which is why ReleaseMutex below
        // may be called from here.
        using (var held = _mutexService.GetMutex(true, a))
        {
            // Another thread cannot get the held mutex within the service's five seconds.
            Exception written = null;
            // The attempt runs on another thread because a mutex lets its owning thread enter
            // again; on this thread the wait would succeed.
            var other = new Thread(() => files.TryWriteBytesExclusive(a, [1], out written));
            other.Start();
            other.Join();
            Assert.Equal($"Cannot write file {a}", written?.Message);
            held.ReleaseMutex();
        }

        // The failed attempt left the file as it was, and once the mutex is released the same call
        // succeeds.
        Assert.Equal("a", File.ReadAllText(a));
        Assert.True(files.TryWriteBytesExclusive(a, [1], out _));
    }
}
