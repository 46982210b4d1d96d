/*
 * Gives the path of the user's personal folder.
 */
namespace Core.Framework.Extension.FileManagement
{
    public interface ILegacySpecialFolderPathService
    {
        string GetPersonalFolder();
    }
}
