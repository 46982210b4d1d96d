/*
 * Contract for opening folders and files and revealing items in Explorer.
 */
namespace Core.Framework.Extension.FileManagement
{
	public interface IFolderExplorerService
	{
		void OpenFolder(string folderFullName);
		void ShowInFolder(string fullName);
		void OpenInDefaultApplication(string fullName);
	}
}
