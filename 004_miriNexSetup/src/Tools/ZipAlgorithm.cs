/*
 * Extracts and creates archives by running a 7-Zip tool carried as an embedded resource. Before
 * each operation the tool is written to a randomly named folder under the temp path, and later
 * calls reuse the file while it exists. Exit codes above 1 are returned unchanged, and every other
 * code, 1 included, as 0. Dispose deletes the temp folder, so an instance leaves files behind
 * until it is disposed.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.FileSystem;
using Core.Framework.Extension.Application.Instrumentation.Log;
using Core.Framework.Extension.Exceptions;
using Core.Framework.Extension.Extensions;
using Core.Framework.Extension.FileManagement;

namespace miriNex.Setup.Tools
{
    public class ZipAlgorithm : IZipAlgorithm, IDisposable
    {
        public const string DefaultFileExtension = ".7z";

        private const string ToolFileName = "7zr.exe";
        private const string ZipToolResourceName = "miriNex.Setup.Tools.7zr.exe";

        private static readonly ILogger Logger = LoggerFactory.GetClassLogger("ZipAlgorithm");

        /// <summary>
        /// Serializes path setup and extraction so concurrent calls don't write the tool at the
        /// same time; the tool itself runs outside the lock.
        /// </summary>
        private readonly object _syncObject = new object();

        private readonly ISetupExternalProcessFactory _externalProcessFactory;
        private readonly ISetupFileSystemService _fileSystemService;
        private readonly IPathService _pathService;

        /// <summary>
        /// These three stay null until the first EnsureToolRestored call, which sets them through
        /// InitializeToolPath.
        /// </summary>
        private IExternalProcess _externalProcess;
        private string _toolFolderPath;
        private string _toolPath;

        public ZipAlgorithm(ISetupFileSystemService fileSystemService, IPathService pathService, ISetupExternalProcessFactory externalProcessFactory)
        {
            _fileSystemService = fileSystemService;
            _pathService = pathService;
            _externalProcessFactory = externalProcessFactory;
        }

        public int Decode(string archiveFilePath, string outputDirectory)
        {
            EnsureToolRestored();
            // ExternalProcess joins arguments with spaces, so the paths are quoted to keep spaces
            // in them; "-o" and the output folder form one token with no space between.
            var exitCode = _externalProcess.NotNull().Run("x", "-o" + WrapWithQuotes(outputDirectory), "-aoa", WrapWithQuotes(archiveFilePath));
            return exitCode > 1 ? exitCode : 0;
        }

        public int Encode(string archiveFilePath, params string[] inputFiles)
        {
            EnsureToolRestored();
            // The compression switches are one element but become two switches once joined with
            // spaces; each input file is quoted separately.
            var exitCode = _externalProcess.NotNull().Run("a", "-m0=lzma -mx=9", WrapWithQuotes(archiveFilePath), string.Join(" ", inputFiles.Select(WrapWithQuotes)));
            return exitCode > 1 ? exitCode : 0;
        }

        public int EncodeDirectoryContent(string archiveFilePath, string directoryPath)
        {
            EnsureToolRestored();
            // The trailing \* makes the folder's entries the input instead of the folder itself.
            var exitCode = _externalProcess.NotNull().Run("a", "-m0=lzma -mx=9", WrapWithQuotes(archiveFilePath), WrapWithQuotes(directoryPath + "\\*"));
            return exitCode > 1 ? exitCode : 0;
        }

        private string InitializeToolPath()
        {
            // Builds <temp>\<random name>\7zr.exe, with the out parameters writing straight into
            // the fields; the first Try step that fails ends the chain, and the exception it
            // reported is thrown.
            if (!_pathService.TryGetTempPath(out var tempPath, out var exception) || !_pathService.TryGetRandomFileName(out var tempFileName, out exception) ||
                !_pathService.TryCombine(tempPath, tempFileName, out _toolFolderPath, out exception) || !_pathService.TryCombine(_toolFolderPath, ToolFileName, out _toolPath, out exception))
            {
                throw exception;
            }

            // This process wrapper is bound to the tool path once and reused by every later
            // operation.
            _externalProcess = _externalProcessFactory.Create(_toolPath);

            return _toolPath;
        }

        /// <summary>
        /// Adds quotes as they are; a quote inside the path is not escaped.
        /// </summary>
        private static string WrapWithQuotes(string path)
        {
            return "\"" + path + "\"";
        }

        private void EnsureToolRestored()
        {
            lock (_syncObject)
            {
                // After the first call the stored path is reused, so every operation of one
                // instance uses the same folder.
                var toolPath = _toolPath.HasChars() ? _toolPath : InitializeToolPath();

                // Any existing file is taken as the tool without checking its content.
                if (_fileSystemService.ExistsFile(toolPath))
                {
                    return;
                }

                var toolFolderPath = _toolFolderPath.NotNull();

                if (!_fileSystemService.ExistsFolder(toolFolderPath))
                {
                    _fileSystemService.CreateFolder(toolFolderPath);
                }

                // A missing resource or a failed copy leaves no partial tool behind, so the next call
                // extracts it again.
                try
                {
                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ZipToolResourceName))
                    using (var fileStreamWrapper = _fileSystemService.CreateFile(toolPath))
                    {
                        // CreateFile has already run by this point, so a missing resource still
                        // leaves an empty file, which the catch deletes.
                        if (stream == null)
                        {
                            throw new InvalidOperationException();
                        }

                        stream.CopyTo(fileStreamWrapper.Stream);
                        fileStreamWrapper.Flush(true);
                    }
                }
                catch
                {
                    _fileSystemService.DeleteFile(toolPath, false);
                    throw;
                }

                // A file written off Windows has no run bit, so the user's is set before the tool runs.
                if (!OperatingSystem.IsWindows())
                {
                    File.SetUnixFileMode(toolPath, File.GetUnixFileMode(toolPath) | UnixFileMode.UserExecute);
                }
            }
        }

        /// <summary>
        /// Deletion failures are logged and swallowed, so Dispose does not throw; if no folder path
        /// was set, nothing is deleted.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_toolFolderPath.HasChars() && _fileSystemService.ExistsFolder(_toolFolderPath))
                {
                    _fileSystemService.DeleteFolder(_toolFolderPath, true, true);
                }
            }
            catch (Exception exception)
            {
                Logger.Info(exception);
            }
        }
    }
}
