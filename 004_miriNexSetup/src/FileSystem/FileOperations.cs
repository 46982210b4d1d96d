/*
 * Wraps an injected file-system service to delete, move or deep-copy a folder, and logs the start
 * and outcome of each operation. Deleting and moving report failure through a bool result, while
 * copying lets any exception from the service reach the caller. The copy walks the source tree
 * depth-first: it creates the target folder, copies the files at that level, then repeats the same
 * steps for each subfolder under a matching name.
 */
using miriNex.Setup.Diagnostic;
using System.IO;

namespace miriNex.Setup.FileSystem;

public class FileOperations(ISetupFileSystemService setupFileSystemService) : IFileOperations
{
    public bool TryDeleteFolder(string folder)
    {
        _logger.Info("Start to delete temp folder");
        // With throwOnError set to false, a failure is reported only through the return value.
        var result = setupFileSystemService.DeleteFolder(folder, recursive: true, throwOnError: false);
        if (result)
        {
            _logger.Info("Temp folder successfully deleted");
            return result;
        }

        _logger.Info("Temp folder deletion failed");
        return result;
    }

    /// <summary>
    /// Returns false only when an IOException escapes, such as when the target folder already
    /// exists; other failures are thrown.
    /// </summary>
    public bool TryToMoveFolder(string tempVersionFolder, string newVersionFolder)
    {
        _logger.Info("Start to move files from temp folder");
        try
        {
            setupFileSystemService.MoveFolder(tempVersionFolder, newVersionFolder, overwrite: false);
            _logger.Info("Files successfully moved");
        }
        catch (IOException)
        {
            _logger.Info("Files moving failed");
            return false;
        }

        return true;
    }

    /// <summary>
    /// The success message is logged only if the whole recursive copy finishes; any exception from
    /// the service skips it and reaches the caller.
    /// </summary>
    public void CopyFolder(string tempVersionFolder, string newVersionFolder)
    {
        _logger.Info("Start to make a deep copy of files from temp folder");
        CopyFolderInternal(tempVersionFolder, newVersionFolder);
        _logger.Info("Files successfully copied");
    }

    /// <summary>
    /// Example: origin holding a.txt and sub\b.txt gives targetFolder\a.txt, then targetFolder\sub
    /// is created and receives b.txt. Existing target files with the same name are overwritten;
    /// other files already in the target are left alone.
    /// </summary>
    private void CopyFolderInternal(string originFolder, string targetFolder)
    {
        setupFileSystemService.CreateFolder(targetFolder);
        foreach (var filePath in setupFileSystemService.EnumerateFiles(originFolder, "*.*",
                     SearchOption.TopDirectoryOnly))
        {
            // Only the file name is kept, so each file lands directly in targetFolder under its
            // original name.
            var fileName = Path.GetFileName(filePath);
            var targetDestination = Path.Combine(targetFolder, fileName);
            setupFileSystemService.CopyFile(filePath, targetDestination, overwrite: true);
        }

        foreach (var subfolder in setupFileSystemService.EnumerateDirectories(originFolder, "*.*",
                     SearchOption.TopDirectoryOnly))
        {
            // For a directory path, GetFileName returns its last segment, which names the matching
            // subfolder under targetFolder.
            var subfolderName = Path.GetFileName(subfolder);
            var targetDestinationFolder = Path.Combine(targetFolder, subfolderName);
            CopyFolderInternal(subfolder, targetDestinationFolder);
        }
    }

    private readonly ISetupLogger _logger = SetupLoggerFactory.GetClassLogger("FileOperations");
}
