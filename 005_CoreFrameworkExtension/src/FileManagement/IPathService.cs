/*
 * Offers path handling in two parallel forms. Each Try method returns a bool and hands back either
 * its result or the caught exception through out parameters, while each plain method returns the
 * value directly. NotNullWhen(true) on a result and NotNullWhen(false) on the exception let
 * callers skip null checks once they have tested the bool. TryGetDirectoryName, TryGetPathRoot and
 * TryChangeExtension do not follow this rule.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Core.Framework.Extension.FileManagement
{
    /// <summary>
    /// System.IO.Path behind an interface. Each Try form returns false with the exception instead of throwing.
    /// </summary>
    public interface IPathService
    {
        char DirectorySeparatorChar { get; }
        char AltDirectorySeparatorChar { get; }
        /// <summary>
        /// This is the path-level set; file names have their own set through
        /// GetInvalidFileNameChars.
        /// </summary>
        char[] InvalidPathChars { get; }

        bool TryGetRandomFileName([NotNullWhen(true)] out string? fileName, [NotNullWhen(false)] out Exception? exception);
        bool TryGetRandomFileName(string extension, [NotNullWhen(true)] out string? fileName, [NotNullWhen(false)] out Exception? exception);
        bool TryGetTempPath([NotNullWhen(true)] out string? path, [NotNullWhen(false)] out Exception? exception);
        bool TryGetTempRandomFileName([NotNullWhen(true)] out string? fileName, [NotNullWhen(false)] out Exception? exception);
        bool TryGetTempRandomFileName(string extension, [NotNullWhen(true)] out string? fileName, [NotNullWhen(false)] out Exception? exception);
        bool TryCombine(string path1, string path2, [NotNullWhen(true)] out string? combinedPath, [NotNullWhen(false)] out Exception? exception);
        bool TryCombine(string path1, string path2, string path3, [NotNullWhen(true)] out string? combinedPath, [NotNullWhen(false)] out Exception? exception);
        bool TryCombine(string path1, string path2, string path3, string path4, [NotNullWhen(true)] out string? combinedPath, [NotNullWhen(false)] out Exception? exception);
        bool TryCombine(string path1, string path2, string path3, string path4, string path5, [NotNullWhen(true)] out string? combinedPath, [NotNullWhen(false)] out Exception? exception);
        bool TryCombine(string path1, string path2, string path3, string path4, string path5, string path6, [NotNullWhen(true)] out string? combinedPath, [NotNullWhen(false)] out Exception? exception);
        bool TryCombine(string path1, string path2, string path3, string path4, string path5, string path6, string path7, [NotNullWhen(true)] out string? combinedPath, [NotNullWhen(false)] out Exception? exception);
        /// <summary>
        /// The array form takes any number of parts; the fixed overloads cover two to seven.
        /// </summary>
        bool TryCombine(string[] paths, [NotNullWhen(true)] out string? combinedPath, [NotNullWhen(false)] out Exception? exception);
        /// <summary>
        /// The replacement is a string, not a char, so it need not be a single character long.
        /// </summary>
        bool TrySanitize(string fileName, string invalidCharReplacement, [NotNullWhen(true)] out string? sanitizedFileName, [NotNullWhen(false)] out Exception? exception);
        /// <summary>
        /// directoryName lacks NotNullWhen(true), so it can still be null after a true return, and
        /// callers must check it.
        /// </summary>
        bool TryGetDirectoryName(string filePath, out string? directoryName, [NotNullWhen(false)] out Exception? exception);
        bool TryGetFileNameWithoutExtension(string path, [NotNullWhen(true)] out string? fileName, [NotNullWhen(false)] out Exception? exception);
        /// <summary>
        /// rootPath can likewise be null after a true return.
        /// </summary>
        bool TryGetPathRoot(string path, out string? rootPath, [NotNullWhen(false)] out Exception? exception);
        bool TryGetFullPath(string path, [NotNullWhen(true)] out string? fullPath, [NotNullWhen(false)] out Exception? exception);
        bool TryGetRelativePathIfPossible(string absolutePath, string basePath, [NotNullWhen(true)] out string? relativePath, [NotNullWhen(false)] out Exception? exception);
        bool TryGetFileName(string path, [NotNullWhen(true)] out string? fileName, [NotNullWhen(false)] out Exception? exception);
        /// <summary>
        /// newPath is tied to path, not to the bool: it is non-null whenever path is non-null, even
        /// after a false return.
        /// </summary>
        bool TryChangeExtension(string path, string? extension, [NotNullIfNotNull("path")] out string? newPath, [NotNullWhen(false)] out Exception? exception);
        bool TryGetExtension(string filePath, [NotNullWhen(true)] out string? extension, [NotNullWhen(false)] out Exception? exception);
        bool TryGetInvalidFileNameChars([NotNullWhen(true)] out char[]? invalidFileNameChars, [NotNullWhen(false)] out Exception? exception);

        /// <summary>
        /// The plain forms have no exception out parameter, so they give the caller no bool to
        /// test.
        /// </summary>
        string GetRandomFileName();
        string GetRandomFileName(string extension);
        string GetTempPath();
        /// <summary>
        /// GetTempFileName is the only method here with no Try counterpart.
        /// </summary>
        string GetTempFileName();
        string GetTempRandomFileName();
        string GetTempRandomFileName(string extension);
        string Sanitize(string fileName, string invalidCharReplacement);
        string? GetDirectoryName(string path);
        string GetFileNameWithoutExtension(string path);
        string? GetPathRoot(string path);
        string GetFullPath(string path);
        string GetRelativePathIfPossible(string absolutePath, string basePath);
        string GetFileName(string path);
        /// <summary>
        /// This accepts null, unlike TryGetExtension, and returns null only for a null filePath.
        /// </summary>
        [return: NotNullIfNotNull("filePath")]
        string? GetExtension(string? filePath);
        char[] GetInvalidFileNameChars();
        /// <summary>
        /// Likewise, this returns null only when path is null.
        /// </summary>
        [return: NotNullIfNotNull("path")]
        string? ChangeExtension(string? path, string? extension);
        string Combine(string path1, string path2);
        /// <summary>
        /// Only two plain Combine forms exist here; any other count of parts goes through params.
        /// </summary>
        string Combine(params string[] paths);
    }
}
