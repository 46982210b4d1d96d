/*
 * Runs an archiver executable that ships as an embedded resource, to extract archives and to build
 * archives from files or from a folder's contents. Each public operation first calls
 * EnsureToolRestored. On the first call it picks a random folder under the temp path, creates the
 * process wrapper for the tool path, and writes the resource there if the file is missing. The
 * operations then run that process with quoted paths and report exit codes of 1 or lower as 0.
 * Dispose deletes the temp folder, so each instance owns its own extracted copy of the tool.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.FileSystem;
using Core.Framework.Extension.Application.Instrumentation.Log;
using JetBrains.Annotations;
using Core.Framework.Extension.FileManagement;
using Core.Framework.Extension.Exceptions;
using Core.Framework.Extension.Extensions;

namespace miriNex.Setup.Tools;
/// <summary>
/// Provides functionality of an archive algorithm (zip).
/// </summary>
public class ZipAlgorithm : IZipAlgorithm
{
    #region Private Fields

    private static readonly ILogger Logger = LoggerFactory.GetClassLogger("ZipAlgorithm");
    private const string ToolFileName = "7zr.exe";

    /// <summary>
    /// Manifest resource name the tool bytes are read from during extraction; if no resource has
    /// this name, extraction throws.
    /// </summary>
    private const string ZipToolResourceName = "miriNex.Setup.Tools.7zr.exe";


    public const string DefaultFileExtension = ".7z";

    private readonly ISetupExternalProcessFactory _externalProcessFactory;
    private readonly ISetupFileSystemService _fileSystemService;
    private readonly IPathService _pathService;

    /// <summary>
    /// Guards lazy initialization and extraction, so two concurrent operations on one instance
    /// cannot both write the tool file.
    /// </summary>
    private readonly object _syncObject = new();

    /// <summary>
    /// These three fields are set together by InitializeToolPath and stay null until the first
    /// operation; a non-empty _toolPath marks initialization as done.
    /// </summary>
    private IExternalProcess _externalProcess;
    private string _toolFolderPath;
    private string _toolPath;

    #endregion

    public ZipAlgorithm(ISetupFileSystemService fileSystemService, IPathService pathService, ISetupExternalProcessFactory externalProcessFactory)
    {
        _fileSystemService = fileSystemService;
        _pathService = pathService;
        _externalProcessFactory = externalProcessFactory;
    }
    /// <inheritdoc />
    public int Decode(string archiveFilePath, string outputDirectory)
    {
        EnsureToolRestored();
        var exitCode = _externalProcess.NotNull().Run("x", "-o" + WrapWithQuotes(outputDirectory), "-aoa", WrapWithQuotes(archiveFilePath));
        // Codes above 1 are returned unchanged, and anything else, including negative codes,
        // becomes 0; for example, 1 → 0 and 2 → 2.
        return exitCode > 1 ? exitCode : 0;
    }

    /// <inheritdoc />
    public int Encode(string archiveFilePath, params string[] inputFiles)
    {
        EnsureToolRestored();
        var exitCode = _externalProcess.NotNull().Run(
            "a", "-m0=lzma -mx=9", WrapWithQuotes(archiveFilePath), string.Join(" ", inputFiles.Select(WrapWithQuotes))
        );
        return exitCode > 1 ? exitCode : 0;
    }

    /// <inheritdoc />
    public int EncodeDirectoryContent(string archiveFilePath, string directoryPath)
    {
        EnsureToolRestored();
        var exitCode = _externalProcess.NotNull().Run(
                "a", "-m0=lzma -mx=9", WrapWithQuotes(archiveFilePath), WrapWithQuotes(directoryPath + "\\*")
        );
        return exitCode > 1 ? exitCode : 0;
    }

    #region Private Methods

    /// <summary>
    /// Each Try step runs only if the previous one succeeded, and the first failure throws the
    /// exception that step reported. The folder is the temp path plus a random name, and the tool
    /// path is that folder plus the tool file name. The process wrapper is created here once, for
    /// that fixed path.
    /// </summary>
    private string InitializeToolPath()
    {
        var toolPath = _pathService.TryGetTempPath(out var tempPath, out var exception) &&
                       _pathService.TryGetRandomFileName(out var random, out exception) &&
                       _pathService.TryCombine(tempPath, random, out _toolFolderPath, out exception) &&
                       _pathService.TryCombine(_toolFolderPath, ToolFileName, out _toolPath, out exception)
                ? _toolPath
                : throw exception;

        _externalProcess = _externalProcessFactory.Create(_toolPath);

        return toolPath;
    }

    /// <summary>
    /// No escaping is applied; the path is only surrounded by double quotes, so C:\a b.7z becomes
    /// "C:\a b.7z".
    /// </summary>
    private static string WrapWithQuotes(string path)
    {
        return "\"" + path + "\"";
    }

    private void EnsureToolRestored()
    {
        lock (_syncObject)
        {
            // Only the first call picks the random folder; later calls reuse the stored path.
            var toolPath = _toolPath.HasChars() ? _toolPath : InitializeToolPath();

            // The existence check runs on every call, so a tool file deleted between operations is
            // extracted again.
            if (_fileSystemService.ExistsFile(toolPath))
            {
                return;
            }

            string folderPath = _toolFolderPath.NotNull();
            if (!_fileSystemService.ExistsFolder(folderPath))
            {
                _fileSystemService.CreateFolder(folderPath);
            }

            // A missing resource or a failed copy leaves no partial tool behind, so the next call
            // extracts it again.
            try
            {
                using (var toolStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ZipToolResourceName))
                using (var fileStreamWrapper = _fileSystemService.CreateFile(toolPath))
                {
                    // CreateFile has already run at this point, so this throw reaches the catch,
                    // which deletes the empty file.
                    if (toolStream == null)
                    {
                        throw new InvalidOperationException();
                    }

                    toolStream.CopyTo(fileStreamWrapper.Stream);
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

    #endregion

    #region IDisposable

    /// <inheritdoc />
    public void Dispose()
    {
        // Deletion is attempted only if initialization ran and the folder still exists, and errors
        // are logged at info level rather than propagated.
        try
        {
            if (_toolFolderPath.HasChars() && _fileSystemService.ExistsFolder(_toolFolderPath))
            {
                _fileSystemService.DeleteFolder(_toolFolderPath, true, true);
            }
        }
        catch (Exception ex)
        {
            Logger.Info(ex, null);
        }
    }
    #endregion
}


/// <summary>
/// Each Create returns a new ZipAlgorithm that shares this factory's services; the caller disposes
/// it to remove that instance's temp folder.
/// </summary>
public class ZipAlgorithmFactory : IZipAlgorithmFactory
{
    private readonly ISetupFileSystemService _fileSystemService;
    private readonly IPathService _pathService;

    private readonly ISetupExternalProcessFactory _externalProcessFactory;

    public ZipAlgorithmFactory(ISetupFileSystemService fileSystemService, IPathService pathService, ISetupExternalProcessFactory externalProcessFactory)
    {
        _pathService = pathService;
        _fileSystemService = fileSystemService;
        _externalProcessFactory = externalProcessFactory;
    }
    public IZipAlgorithm Create()
    {
        return new ZipAlgorithm(_fileSystemService, _pathService, _externalProcessFactory);
    }
}
