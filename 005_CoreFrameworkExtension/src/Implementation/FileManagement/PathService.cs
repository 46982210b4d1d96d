/*
 * Puts System.IO.Path behind an instance service in two layers: plain methods that call Path (or
 * Uri for relative paths) and throw as it does, and Try methods that call those plain methods,
 * catch any exception, log it through the shared class logger, and report failure as a false
 * return with the exception in an out parameter. The TryCombine overloads for three to seven paths
 * pack their arguments into an array and reuse the array overload. Sanitize relies on a regex
 * built once in the constructor from the platform's invalid file name characters.
 */
namespace Core.Framework.Extension.Implementation.FileManagement
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Text.RegularExpressions;

    using Core.Autofac.Extension;
    using Core.Framework.Extension.Application.Instrumentation.Log;
    using Core.Framework.Extension.Extensions;
    using Core.Framework.Extension.FileManagement;

    [Export(typeof(IPathService))]
    public sealed class PathService : IPathService
    {
        #region Constants and Fields

        /// <summary>
        /// Shared by all instances; HandleException writes every exception caught by the Try
        /// methods to it.
        /// </summary>
        private static readonly ILogger Logger = LoggerFactory.GetClassLogger("PathService");

        /// <summary>
        /// Character class matching any single character that Path.GetInvalidFileNameChars reports
        /// for the current platform; built once per instance and used only by Sanitize.
        /// </summary>
        private readonly Regex _invalidFileNameCharsRegex;

        #endregion

        #region Constructors and Destructors

        public PathService()
        {
            // The characters are joined via JoinToString with an empty separator, then
            // Regex.Escape turns characters such as \, |, * and ? into escaped forms so that,
            // placed between brackets, each one is matched literally.
            string invalidFileNameChars = Regex.Escape(Path.GetInvalidFileNameChars().JoinToString(string.Empty));
            // Example: where the invalid characters are NUL and '/', the pattern matches either
            // one, so Sanitize("a/b", "_") gives "a_b".
            this._invalidFileNameCharsRegex = new Regex("[" + invalidFileNameChars + "]");
        }

        #endregion
        /// <summary>
        /// Separator characters: '\' and '/' on Windows, both '/' on Unix-like systems.
        /// </summary>
        public char DirectorySeparatorChar => Path.DirectorySeparatorChar;

        public char AltDirectorySeparatorChar => Path.AltDirectorySeparatorChar;

        public char[] InvalidPathChars => Path.GetInvalidPathChars();

        /// <summary>
        /// On success the result is set and exception is null; on any exception the result is null,
        /// exception holds it and false is returned, nothing is rethrown, and every Try method
        /// below follows this shape.
        /// </summary>
        public bool TryGetRandomFileName([NotNullWhen(true)] out string? fileName, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                fileName = this.GetRandomFileName();
            }
            catch (Exception ex)
            {
                // Logging runs before the out values are set, so if the logger itself throws, that
                // exception leaves this method instead of a false return.
                HandleException(ex);
                exception = ex;

                fileName = null;
                return false;
            }

            exception = null;

            return true;
        }

        public bool TryGetRandomFileName(string extension, [NotNullWhen(true)] out string? fileName, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                fileName = this.GetRandomFileName(extension);
            }
            catch (Exception ex)
            {
                HandleException(ex);
                exception = ex;

                fileName = null;
                return false;
            }

            exception = null;

            return true;
        }

        public bool TryGetTempPath([NotNullWhen(true)] out string? path, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                path = this.GetTempPath();
            }
            catch (Exception ex)
            {
                HandleException(ex);
                exception = ex;

                path = null;
                return false;
            }

            exception = null;

            return true;
        }

        public bool TryGetTempRandomFileName([NotNullWhen(true)] out string? fileName, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                fileName = this.GetTempRandomFileName();
            }
            catch (Exception ex)
            {
                HandleException(ex);
                exception = ex;

                fileName = null;
                return false;
            }

            exception = null;

            return true;
        }

        public bool TryGetTempRandomFileName(string extension, [NotNullWhen(true)] out string? fileName, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                fileName = this.GetTempRandomFileName(extension);
            }
            catch (Exception ex)
            {
                HandleException(ex);
                exception = ex;

                fileName = null;
                return false;
            }

            exception = null;

            return true;
        }

        /// <summary>
        /// Path.Combine throws ArgumentNullException when either path is null, which comes back
        /// here as false; when path2 is rooted it replaces path1 rather than being appended.
        /// </summary>
        public bool TryCombine(string path1, string path2, [NotNullWhen(true)] out string? combinedPath, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                combinedPath = this.Combine(path1, path2);
            }
            catch (Exception ex)
            {
                HandleException(ex);
                exception = ex;

                combinedPath = null;
                return false;
            }

            exception = null;

            return true;
        }

        /// <summary>
        /// Arguments keep their order in the array, so a null in any position makes the whole
        /// combine fail with false.
        /// </summary>
        public bool TryCombine(string path1, string path2, string path3, [NotNullWhen(true)] out string? combinedPath, [NotNullWhen(false)] out Exception? exception)
        {
            string[] paths = new[] { path1, path2, path3 };
            return this.TryCombine(paths, out combinedPath, out exception);
        }

        public bool TryCombine(string path1, string path2, string path3, string path4, [NotNullWhen(true)] out string? combinedPath, [NotNullWhen(false)] out Exception? exception)
        {
            string[] paths = new[] { path1, path2, path3, path4 };
            return this.TryCombine(paths, out combinedPath, out exception);
        }

        public bool TryCombine(string path1, string path2, string path3, string path4, string path5, [NotNullWhen(true)] out string? combinedPath, [NotNullWhen(false)] out Exception? exception)
        {
            string[] paths = new[] { path1, path2, path3, path4, path5 };
            return this.TryCombine(paths, out combinedPath, out exception);
        }

        public bool TryCombine(string path1, string path2, string path3, string path4, string path5, string path6, [NotNullWhen(true)] out string? combinedPath, [NotNullWhen(false)] out Exception? exception)
        {
            string[] paths = new[] { path1, path2, path3, path4, path5, path6 };
            return this.TryCombine(paths, out combinedPath, out exception);
        }

        public bool TryCombine(string path1, string path2, string path3, string path4, string path5, string path6, string path7, [NotNullWhen(true)] out string? combinedPath, [NotNullWhen(false)] out Exception? exception)
        {
            string[] paths = new[] { path1, path2, path3, path4, path5, path6, path7 };
            return this.TryCombine(paths, out combinedPath, out exception);
        }

        /// <summary>
        /// A null array or a null element makes Path.Combine throw, reported as false. Example: {
        /// "root", "sub", "file.txt" } yields the three parts joined by DirectorySeparatorChar.
        /// </summary>
        public bool TryCombine(string[] paths, [NotNullWhen(true)] out string? combinedPath, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                combinedPath = this.Combine(paths);
            }
            catch (Exception ex)
            {
                HandleException(ex);
                exception = ex;

                combinedPath = null;
                return false;
            }

            exception = null;

            return true;
        }

        /// <summary>
        /// Only the regex replacement can fail; a null fileName or replacement makes Regex.Replace
        /// throw ArgumentNullException, which is returned here as false.
        /// </summary>
        public bool TrySanitize(string fileName, string invalidCharReplacement, [NotNullWhen(true)] out string? sanitizedFileName, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                sanitizedFileName = this.Sanitize(fileName, invalidCharReplacement);
            }
            catch (Exception ex)
            {
                HandleException(ex);
                exception = ex;

                sanitizedFileName = null;
                return false;
            }

            exception = null;

            return true;
        }

        /// <summary>
        /// directoryName is not tied to true, because Path.GetDirectoryName returns null for a root
        /// directory such as C:\ or a null path, so a true return can still carry null.
        /// </summary>
        public bool TryGetDirectoryName(string filePath, out string? directoryName, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                directoryName = this.GetDirectoryName(filePath);
            }
            catch (Exception ex)
            {
                HandleException(ex);
                exception = ex;

                directoryName = null;
                return false;
            }

            exception = null;

            return true;
        }

        public bool TryGetFileNameWithoutExtension(string path, [NotNullWhen(true)] out string? fileName, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                fileName = this.GetFileNameWithoutExtension(path);
            }
            catch (Exception ex)
            {
                HandleException(ex);
                exception = ex;

                fileName = null;
                return false;
            }

            exception = null;

            return true;
        }

        /// <summary>
        /// As with the directory name, rootPath can be null on a true return, since
        /// Path.GetPathRoot returns null for a null path; only exception is tied to false.
        /// </summary>
        public bool TryGetPathRoot(string path, out string? rootPath, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                rootPath = this.GetPathRoot(path);
            }
            catch (Exception ex)
            {
                HandleException(ex);
                exception = ex;

                rootPath = null;
                return false;
            }

            exception = null;

            return true;
        }

        /// <summary>
        /// Relative input is resolved against the process's current working directory, so the
        /// result depends on that state; an empty path makes Path.GetFullPath throw and gives
        /// false.
        /// </summary>
        public bool TryGetFullPath(string path, [NotNullWhen(true)] out string? fullPath, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                fullPath = this.GetFullPath(path);
            }
            catch (Exception ex)
            {
                HandleException(ex);
                exception = ex;

                fullPath = null;
                return false;
            }

            exception = null;

            return true;
        }

        /// <summary>
        /// The Uri constructor throws UriFormatException for relative inputs, so both paths must be
        /// absolute; such input ends up as a false return.
        /// </summary>
        public bool TryGetRelativePathIfPossible(string absolutePath, string basePath, [NotNullWhen(true)] out string? relativePath, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                relativePath = this.GetRelativePathIfPossible(absolutePath, basePath);
            }
            catch (Exception ex)
            {
                HandleException(ex);
                exception = ex;

                relativePath = null;
                return false;
            }

            exception = null;

            return true;
        }

        public bool TryGetFileName(string path, [NotNullWhen(true)] out string? fileName, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                fileName = this.GetFileName(path);
            }
            catch (Exception ex)
            {
                HandleException(ex);
                exception = ex;

                fileName = null;
                return false;
            }

            exception = null;

            return true;
        }

        public bool TryChangeExtension(string path, string? extension, [NotNullIfNotNull("path")] out string? newPath, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                newPath = this.ChangeExtension(path, extension);
            }
            catch (Exception ex)
            {
                HandleException(ex);
                exception = ex;

                newPath = null;
                return false;
            }

            exception = null;

            return true;
        }

        public bool TryGetExtension(string filePath, [NotNullWhen(true)] out string? extension, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                extension = this.GetExtension(filePath);
            }
            catch (Exception ex)
            {
                HandleException(ex);
                exception = ex;

                extension = null;
                return false;
            }

            exception = null;

            return true;
        }

        public bool TryGetInvalidFileNameChars([NotNullWhen(true)] out char[]? invalidFileNameChars, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                invalidFileNameChars = this.GetInvalidFileNameChars();
            }
            catch (Exception ex)
            {
                HandleException(ex);
                exception = ex;

                invalidFileNameChars = null;
                return false;
            }

            exception = null;

            return true;
        }
        public string GetRandomFileName()
        {
            // Path.GetRandomFileName gives a random 8.3-style name such as abcdefgh.ijk and
            // creates no file.
            return Path.GetRandomFileName();
        }

        public string GetRandomFileName(string extension)
        {
            // The extension is appended exactly as passed, so the caller supplies the dot: ".txt"
            // gives a name like abcdefgh.ijk.txt.
            return this.GetRandomFileName() + extension;
        }

        public string GetTempPath()
        {
            return Path.GetTempPath();
        }

        public string GetTempFileName()
        {
            // Unlike the other temp helpers, Path.GetTempFileName creates a zero-byte file on disk
            // and returns its full path; it is the only Get method here without a Try counterpart.
            return Path.GetTempFileName();
        }

        public string GetTempRandomFileName()
        {
            // Only a path is built and no file is created. Example: temp path /tmp/ and name
            // abcd1234.xyz combine to /tmp/abcd1234.xyz.
            string? tempPath = this.GetTempPath();
            string randomFileName = this.GetRandomFileName();

            return this.Combine(tempPath, randomFileName);
        }

        public string GetTempRandomFileName(string extension)
        {
            string? tempPath = this.GetTempPath();
            // The extension joins the random name before combining, so it ends up at the very end
            // of the full path.
            string randomFileName = this.GetRandomFileName(extension);

            return this.Combine(tempPath, randomFileName);
        }

        public string Sanitize(string fileName, string invalidCharReplacement)
        {
            // Each invalid character is replaced on its own, so "a:b?c" with "_" gives "a_b_c" on
            // Windows. Path separators count as invalid file name characters, so the input is
            // handled as one name, not a path.
            return this._invalidFileNameCharsRegex.Replace(fileName, invalidCharReplacement);
        }

        public string? GetDirectoryName(string path)
        {
            return Path.GetDirectoryName(path);
        }

        public string GetFileNameWithoutExtension(string path)
        {
            return Path.GetFileNameWithoutExtension(path);
        }

        public string? GetPathRoot(string path)
        {
            return Path.GetPathRoot(path);
        }

        public string GetFullPath(string path)
        {
            return Path.GetFullPath(path);
        }

        public string GetRelativePathIfPossible(string absolutePath, string basePath)
        {
            // MakeRelativeUri returns an absolute URI when no relative route exists, for example
            // across different drives or hosts, and then the absolute path is returned unchanged.
            var fromUri = new Uri(basePath);
            var toUri = new Uri(absolutePath);

            // The base counts as a directory only when it ends with a separator: base C:\data\ and
            // target C:\data\x\f.txt give x/f.txt, while base C:\data gives data/x/f.txt.
            var relativeUri = fromUri.MakeRelativeUri(toUri);
            if (relativeUri.IsAbsoluteUri)
            {
                return absolutePath;
            }

            // Unescaping turns sequences like %20 back into characters, and the forward slashes
            // become the platform separator, so the example above gives x\f.txt on Windows.
            return Uri.UnescapeDataString(relativeUri.ToString()).Replace('/', Path.DirectorySeparatorChar);
        }

        public string GetFileName(string path)
        {
            return Path.GetFileName(path);
        }

        /// <summary>
        /// Path.GetExtension includes the dot, so "report.pdf" gives ".pdf"; a null path gives
        /// null, as the attribute states.
        /// </summary>
        [return: NotNullIfNotNull("filePath")]
        public string? GetExtension(string? filePath)
        {
            return Path.GetExtension(filePath);
        }

        public char[] GetInvalidFileNameChars()
        {
            return Path.GetInvalidFileNameChars();
        }

        /// <summary>
        /// A null extension removes the current one, and a missing dot is added: ("a.txt", "md")
        /// gives "a.md", while ("a.txt", null) gives "a".
        /// </summary>
        [return: NotNullIfNotNull("path")]
        public string? ChangeExtension(string? path, string? extension)
        {
            return Path.ChangeExtension(path, extension);
        }

        #region Methods

        /// <summary>
        /// Static because it touches only the static Logger; the exception is logged at info level
        /// and then handed back to the caller by the Try method.
        /// </summary>
        private static void HandleException(Exception exception)
        {
            Logger.Info(exception);
        }

        #endregion

        #region Implementation of IPathService

        public string Combine(string path1, string path2)
        {
            // A rooted path2 drops path1, so ("a", "/b") gives "/b" on Unix-like systems.
            return Path.Combine(path1, path2);
        }

        public string Combine(params string[] paths)
        {
            // The null-forgiving operator only quiets the nullable warning; a null array or
            // element still makes Path.Combine throw ArgumentNullException.
            return Path.Combine(paths!);
        }

        #endregion
    }
}
