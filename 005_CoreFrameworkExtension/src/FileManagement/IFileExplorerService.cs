/*
 * Opens a folder, shows an item within its folder, or opens a file in its default application.
 */
namespace Core.Framework.Extension.FileManagement
{
    public interface IFileExplorerService
    {
        void OpenFolder(string folderFullName);

        void ShowInFolder(string fullName);

        void OpenInDefaultApplication(string fullName);
    }
}
