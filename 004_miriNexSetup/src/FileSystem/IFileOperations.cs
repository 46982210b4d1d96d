/*
 * Folder-level copy, delete and move operations; delete and move report success as a boolean.
 */
namespace miriNex.Setup.FileSystem
{
    public interface IFileOperations
    {
        void CopyFolder(string tempVersionFolder, string newVersionFolder);

        bool TryDeleteFolder(string folder);

        bool TryToMoveFolder(string tempVersionFolder, string newVersionFolder);
    }
}
