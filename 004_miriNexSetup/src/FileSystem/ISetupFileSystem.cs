/*
 * Gathers the folder and file paths an installation uses, from the company folder down to product
 * settings. It also carries the service and the folder operations that act on those paths.
 */
namespace miriNex.Setup.FileSystem
{
    public interface ISetupFileSystem
    {
        string CompanyFolderPath { get; }

        string ProductFamilyFolderPath { get; }

        string ProductFolderPath { get; }

        string RuntimeFolderPath { get; }

        string UserDesktopFolderPath { get; }

        string UserProgramsFolderPath { get; }

        string EntryPath { get; }

        string UninstallPath { get; }

        string ProductSettingsFolderPath { get; }

        ISetupFileSystemService Service { get; }

        IFileOperations FileOperations { get; }
    }
}
