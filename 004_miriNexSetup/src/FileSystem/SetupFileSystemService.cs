/*
 * Performs the setup's file and folder operations on the local disk. Each mutating step is logged,
 * and most operations go through ExecuteUntilSuccessTool tagged with the operation name. Move,
 * delete and copy methods take overwrite and throwOnError flags: these decide whether an existing
 * target is replaced, and whether a failure is rethrown or logged as a warning with a false
 * result. CreateTempPathFromPath generates free sibling names ending in -suffix-N and reuses the
 * counter of a path that already has such an ending.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.Tools;

namespace miriNex.Setup.FileSystem
{
    public class SetupFileSystemService : ISetupFileSystemService
    {
        #region Fields

        private readonly ISetupLogger _logger = SetupLoggerFactory.GetClassLogger("SetupFileSystemService");

        #endregion

        #region Construction

        #endregion

        #region ISetupFileSystemService Members

        /// <summary>
        /// Returns null for a missing file, an empty file version resource, or text that Version
        /// cannot parse, so callers treat all three alike.
        /// </summary>
        public Version GetFileVersion(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return null;
            }

            var fileVersionInfo = FileVersionInfo.GetVersionInfo(filePath);
            if (string.IsNullOrWhiteSpace(fileVersionInfo.FileVersion))
            {
                return null;
            }

            if (!Version.TryParse(fileVersionInfo.FileVersion, out var version))
            {
                return null;
            }

            return version;
        }

        public bool ExistsFolder(string path)
        {
            return Directory.Exists(path);
        }

        public bool ExistsFile(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// The returned wrapper owns the new stream, and the caller must dispose it. File.Create
        /// truncates an existing file.
        /// </summary>
        public IFileStreamWrapper CreateFile(string path)
        {
            var fileStream = ExecuteUntilSuccessTool.Execute(File.Create, path, nameof(CreateFile));
            return new FileStreamWrapper(fileStream);
        }

        public string ReadAllText(string path, Encoding encoding)
        {
            return ExecuteUntilSuccessTool.Execute(File.ReadAllText, path, encoding, nameof(ReadAllText));
        }

        public void CreateFolder(string path)
        {
            _logger.Info($"Trying to create folder {path}");
            ExecuteUntilSuccessTool.Execute(Directory.CreateDirectory, path, nameof(CreateFolder));
            _logger.Info($"Folder {path} successfully created");
        }

        /// <summary>
        /// Success is logged only after the wrapped move returns. Failures propagate, since there
        /// is no throwOnError flag here.
        /// </summary>
        public void MoveFolder(string sourcePath, string targetPath, bool overwrite)
        {
            _logger.Info($"Trying to move folder from {sourcePath} to {targetPath}");
            ExecuteUntilSuccessTool.Execute(MoveFolderInternal, sourcePath, targetPath, overwrite, nameof(MoveFolder));
            _logger.Info($"Folder successfully moved from {sourcePath} to {targetPath}");
        }

        private void MoveFolderInternal(string sourcePath, string targetPath, bool overwrite)
        {
            // When the target exists and overwrite is false, nothing is deleted, and
            // Directory.Move then fails with an IOException.
            if (Directory.Exists(targetPath))
            {
                _logger.Info($"Folder {targetPath} already exists");
                _logger.Info($"{nameof(overwrite)} parameter is '{overwrite}'");

                if (overwrite)
                {
                    _logger.Info($"Trying to recursive delete folder {targetPath}");
                    Directory.Delete(targetPath, true);
                    _logger.Info($"Folder {targetPath} successfully deleted");
                }
            }

            Directory.Move(sourcePath, targetPath);
        }

        /// <summary>
        /// With throwOnError false, a failed move is logged as a warning and the method returns
        /// normally, with no result for the caller to check.
        /// </summary>
        public void MoveFile(string sourcePath, string targetPath, bool overwrite, bool throwOnError)
        {
            _logger.Info($"Trying to move file from {sourcePath} to {targetPath}");

            try
            {
                ExecuteUntilSuccessTool.Execute(MoveFileInternal, sourcePath, targetPath, overwrite, nameof(MoveFile));
            }
            catch (Exception exception)
            {
                if (throwOnError)
                {
                    throw;
                }
                _logger.Warn(exception);
            }
        }

        private void MoveFileInternal(string sourcePath, string targetPath, bool overwrite)
        {
            // Same overwrite rule as for folders: without overwrite, an existing target makes
            // File.Move throw.
            if (File.Exists(targetPath))
            {
                _logger.Info($"File {targetPath} already exists");
                _logger.Info($"{nameof(overwrite)} parameter is '{overwrite}'");

                if (overwrite)
                {
                    _logger.Info($"Trying to delete file {targetPath}");
                    File.Delete(targetPath);
                    _logger.Info($"File {targetPath} successfully deleted");
                }
            }

            File.Move(sourcePath, targetPath);
        }

        public void CopyFile(string sourcePath, string targetPath, bool overwrite)
        {
            _logger.Info($"Trying to copy file from {sourcePath} to {targetPath}");

            // An existing target with overwrite false is skipped before any copy is attempted, so
            // the source is not even looked at.
            if (!overwrite && ExistsFile(targetPath))
            {
                _logger.Info($"File {targetPath} already exists");
                return;
            }

            ExecuteUntilSuccessTool.Execute(File.Copy, sourcePath, targetPath, overwrite, nameof(CopyFile));
            _logger.Info($"File successfully copied from {sourcePath} to {targetPath}");
        }

        /// <summary>
        /// Returns true on success, and false only when a failure is swallowed because throwOnError
        /// is false.
        /// </summary>
        public bool DeleteFile(string path, bool throwOnError)
        {
            _logger.Info($"Trying to delete file {path} with params: {nameof(throwOnError)}={throwOnError}");
            try
            {
                ExecuteUntilSuccessTool.Execute(File.Delete, path, nameof(DeleteFile));
                _logger.Info($"File {path} successfully deleted");
                return true;
            }
            catch (Exception exception)
            {
                if (throwOnError)
                {
                    throw;
                }
                _logger.Warn(exception);
                return false;
            }
        }

        /// <summary>
        /// A non-recursive delete fails on a non-empty folder. As with DeleteFile, false means a
        /// failure was logged rather than thrown.
        /// </summary>
        public bool DeleteFolder(string path, bool recursive, bool throwOnError)
        {
            _logger.Info($"Trying to delete folder {path} with params: {nameof(recursive)}={recursive}, {nameof(throwOnError)}={throwOnError}");
            try
            {
                ExecuteUntilSuccessTool.Execute(Directory.Delete, path, recursive, nameof(DeleteFolder));
                _logger.Info($"Folder {path} successfully deleted");
                return true;
            }
            catch (Exception exception)
            {
                if (throwOnError)
                {
                    throw;
                }
                _logger.Warn(exception);
                return false;
            }
        }

        /// <summary>
        /// Returns the parent folder of a file path, creating it first when missing. A root path
        /// has no parent and throws InvalidOperationException.
        /// </summary>
        public string GetOrCreateDirectory(string targetFilePath)
        {
            var filePath = Path.GetDirectoryName(targetFilePath) ?? throw new InvalidOperationException();
            if (!ExistsFolder(filePath))
            {
                CreateFolder(filePath);
            }

            return filePath;
        }

        /// <summary>
        /// For C:\x\6.0.0 and suffix old, the first candidate is C:\x\6.0.0-old-0, then -old-1 and
        /// so on, until no file or folder has that name.
        /// </summary>
        public string CreateTempPathFromPath(string path, string suffix)
        {
            string uniquePath;
            var attemptCounter = 0;

            // If the path already ends in -old-3, this rewrites it to C:\x\6.0.0 and starts the
            // counter at 4, so repeated calls don't stack suffixes.
            UpdateTempPathParameters(ref path, ref attemptCounter, suffix);

            do
            {
                uniquePath = $"{path}-{suffix}-{attemptCounter}";
                // The counter is incremented after the candidate is built, so the loop condition
                // tests the candidate just formed.
                Interlocked.Increment(ref attemptCounter);
            } while (Directory.Exists(uniquePath) || File.Exists(uniquePath));

            return uniquePath;
        }

        public IEnumerable<string> EnumerateFiles(string folderPath, string searchPattern, SearchOption searchOption)
        {
            return Directory.EnumerateFiles(folderPath, searchPattern, searchOption);
        }

        public IEnumerable<string> EnumerateDirectories(string folderPath, string searchPattern, SearchOption searchOption)
        {
            return Directory.EnumerateDirectories(folderPath, searchPattern, searchOption);
        }

        /// <summary>
        /// Matches only the last path segment and keeps the last successful match. The greedy (.*)
        /// takes everything before the final -suffix-digits run.
        /// </summary>
        private static void UpdateTempPathParameters(ref string path, ref int attemptCounter, string suffix)
        {
            var name = new DirectoryInfo(path).Name;
            var regex = new Regex($@"\b(.*)-{suffix}-(\d+)\b");

            Match lastMatch = null;
            foreach (Match match in regex.Matches(name))
            {
                if (match.Success)
                {
                    lastMatch = match;
                }
            }

            if (lastMatch == null)
            {
                return;
            }

            // Any parse or overflow failure leaves path and counter untouched. An ending of
            // -old-2147483647 overflows on +1, so the full name gets a fresh -old-0 appended.
            try
            {
                var pathToCreate = lastMatch.Groups[1].Value ?? throw new NullReferenceException();
                var postfix = Convert.ToInt32(lastMatch.Groups[2].Value);
                var directoryName = Path.GetDirectoryName(path) ?? throw new NullReferenceException();

                attemptCounter = checked(postfix + 1);
                path = Path.Combine(directoryName, pathToCreate);
            }
            catch (Exception)
            {
                /*ignore*/
            }
        }

        #endregion
    }
}
