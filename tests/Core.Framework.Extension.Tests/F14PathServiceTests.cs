/*
 * Checks PathService's temporary names, sanitising and relative paths. A path with no relative
 * form comes back unchanged, while a base-relative string that is not an absolute URI fails with
 * UriFormatException. A separate class points HOME at a temporary folder to check that the legacy
 * special-folder service returns HOME's Documents only once it exists. That class is in the
 * ProcessWide collection so it does not run at the same time as other tests that change process
 * state.
 */
using Core.Framework.Extension.Implementation.FileManagement;

namespace Core.Framework.Extension.Tests;

public sealed class F14PathServiceTests
{
    private readonly PathService _paths = new();

    [Fact]
    public void PathServiceBuildsTempNamesSanitisesAndRelativises()
    {
        Assert.True(_paths.TryGetTempRandomFileName(".txt", out var temp, out _));
        // The name lies directly in the temp folder, and only the name is built: no file is
        // created.
        Assert.Equal(Path.TrimEndingDirectorySeparator(Path.GetTempPath()), Path.GetDirectoryName(temp));
        Assert.EndsWith(".txt", temp);
        Assert.False(File.Exists(temp));
        Assert.True(_paths.TrySanitize("a/b\0c", "_", out var sanitized, out _));
        // Both the '/' separator and the NUL character become "_".
        Assert.Equal("a_b_c", sanitized);
        Assert.True(_paths.TryGetRelativePathIfPossible("/x/a b/c.txt", "/x/", out var relative, out _));
        // The relative result keeps the space as a literal space, not an escaped %20.
        Assert.Equal("a b/c.txt", relative);
    }

    /// <summary>
    /// A base without a trailing slash, such as "/x/a", counts as a file, so the result is relative
    /// to /x and starts with "a/". A URL with another scheme has no relative form and is returned
    /// as given.
    /// </summary>
    [Theory]
    [InlineData("/x/a/c.txt", "/x/a", "a/c.txt")]
    [InlineData("http://host/c.txt", "/x/", "http://host/c.txt")]
    public void RelativePathsFollowTheBaseFolderAndKeepWhatHasNoRelativeForm(string path, string basePath, string expected)
    {
        Assert.True(_paths.TryGetRelativePathIfPossible(path, basePath, out var relative, out _));
        Assert.Equal(expected, relative);
    }

    [Fact]
    public void TryFormsReturnTheExceptionInsteadOfThrowing()
    {
        // "c.txt" is not an absolute URI, so parsing fails and the out value is null.
        Assert.False(_paths.TryGetRelativePathIfPossible("c.txt", "/x/", out var relative, out var uriError));
        Assert.Null(relative);
        Assert.IsType<UriFormatException>(uriError);
        // A null third part surfaces as ArgumentNullException through the out error.
        Assert.False(_paths.TryCombine("a", "b", null!, out _, out var combineError));
        Assert.IsType<ArgumentNullException>(combineError);
    }
}

[Collection("ProcessWide")]
public sealed class F14PersonalFolderTests
{
    [Fact]
    public void LegacySpecialFolderPathServiceGivesTheDocumentsFolderOfHome()
    {
        var home = Environment.GetEnvironmentVariable("HOME");
        var temporaryHome = Directory.CreateTempSubdirectory("f14").FullName;
        try
        {
            Environment.SetEnvironmentVariable("HOME", temporaryHome);
            // Before Documents exists under HOME, the service returns an empty string.
            Assert.Equal("", new LegacySpecialFolderPathService().GetPersonalFolder());
            var documents = Directory.CreateDirectory(Path.Combine(temporaryHome, "Documents")).FullName;
            Assert.Equal(documents, new LegacySpecialFolderPathService().GetPersonalFolder());
        }
        finally
        {
            // HOME is restored even when an assertion fails, since it is process-wide.
            Environment.SetEnvironmentVariable("HOME", home);
            Directory.Delete(temporaryHome, true);
        }
    }
}
