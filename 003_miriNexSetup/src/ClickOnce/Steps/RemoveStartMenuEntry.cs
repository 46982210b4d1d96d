/*
 * Uninstall step that deletes the application's shortcuts and then their folders. The shortcuts
 * are name.appref-ms and a support .url in Programs\folder\suite, plus name.appref-ms on the
 * desktop, all named from the uninstall section. Every deletion goes through the file system
 * service with throwOnError set to false, so a file that cannot be removed does not stop the
 * remaining ones.
 */
using System.IO;
using miriNex.Setup.FileSystem;
using miriNex.Setup.Registry;

namespace miriNex.Setup.ClickOnce.Steps
{
    internal class RemoveStartMenuEntry : IUninstallStep
    {
        private readonly IUninstallSection _uninstallSection;
        private readonly string _userProgramsFolderPath;
        private readonly string _userDesktopFolderPath;
        private readonly ISetupFileSystemService _fileSystemService;

        public RemoveStartMenuEntry(IUninstallSection uninstallSection, ISetupFileSystem fileSystem)
        {
            _uninstallSection = uninstallSection;
            _userProgramsFolderPath = fileSystem.UserProgramsFolderPath;
            _userDesktopFolderPath = fileSystem.UserDesktopFolderPath;
            _fileSystemService = fileSystem.Service;
        }

        public void Execute()
        {
            // A null folder or suite name combines as an empty segment, which leaves the path at
            // its parent. With no suite name, for example, the shortcuts are looked up directly in
            // the shortcut folder.
            string shortcutFolderPath = Path.Combine(_userProgramsFolderPath, _uninstallSection.ShortcutFolderName ?? string.Empty);
            string suiteFolderPath = Path.Combine(shortcutFolderPath, _uninstallSection.ShortcutSuiteName ?? string.Empty);
            string shortcutPath = Path.Combine(suiteFolderPath, $"{_uninstallSection.ShortcutFileName}.appref-ms");
            string supportShortcutPath = Path.Combine(suiteFolderPath, $"{_uninstallSection.SupportShortcutFileName}.url");
            string desktopShortcutPath = Path.Combine(_userDesktopFolderPath, $"{_uninstallSection.ShortcutFileName}.appref-ms");

            if (_fileSystemService.ExistsFile(shortcutPath))
            {
                _fileSystemService.DeleteFile(shortcutPath, throwOnError: false);
            }

            if (_fileSystemService.ExistsFile(supportShortcutPath))
            {
                _fileSystemService.DeleteFile(supportShortcutPath, throwOnError: false);
            }

            if (_fileSystemService.ExistsFile(desktopShortcutPath))
            {
                _fileSystemService.DeleteFile(desktopShortcutPath, throwOnError: false);
            }

            // With an empty name, the folder path equals its parent. Without these checks, a
            // missing suite name would recursively delete the whole shortcut folder, and a missing
            // folder name would delete the user's Programs folder.
            if (!string.IsNullOrEmpty(_uninstallSection.ShortcutSuiteName) && _fileSystemService.ExistsFolder(suiteFolderPath))
            {
                _fileSystemService.DeleteFolder(suiteFolderPath, recursive: true, throwOnError: false);
            }

            if (!string.IsNullOrEmpty(_uninstallSection.ShortcutFolderName) && _fileSystemService.ExistsFolder(shortcutFolderPath))
            {
                _fileSystemService.DeleteFolder(shortcutFolderPath, recursive: true, throwOnError: false);
            }
        }
    }
}
