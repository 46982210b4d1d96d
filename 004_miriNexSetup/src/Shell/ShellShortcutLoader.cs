/*
 * Opens an existing shortcut file and returns it as an IShellShortcut. It returns null when the
 * path is not an existing file with the shortcut extension, or when the link cannot be loaded.
 * Load errors are logged as warnings rather than thrown.
 */
using miriNex.Setup.Diagnostic;
using miriNex.Setup.FileSystem;
using System;
using System.IO;

namespace miriNex.Setup.Shell
{
    public class ShellShortcutLoader : IShellShortcutLoader
	{
        private readonly ISetupLogger _logger = SetupLoggerFactory.GetClassLogger(nameof(ShellShortcutLoader));
        private readonly ISetupFileSystemService _fileSystemService;

        public ShellShortcutLoader(ISetupFileSystemService fileSystemService)
        {
            _fileSystemService = fileSystemService;
        }

        public IShellShortcut Load(string path)
        {
            if (!IsShortcutFileExists(path))
            {
                return null;
            }

            _logger.Info($"Trying to load ShellShortcut from {path}");

            try
            {
				// Each load gets its own link object, so the shortcuts it returns do not share
				// state.
				var shortcut = new ShellShortcut(new ShellLink());
                shortcut.Load(path);

                _logger.Info($"ShellShortcut from {path} successfully loaded");

                return shortcut;
            }
            catch (Exception ex)
            {
                _logger.Warn(ex, "Unable to load ShellShortcut");
            }

            return null;
        }

        private bool IsShortcutFileExists(string path)
        {
            // The file check runs first, and the extension is compared with ==, so its case must
            // match the constant exactly.
            return _fileSystemService.ExistsFile(path) && Path.GetExtension(path) == SetupFileSystemConstants.LnkExtension;
        }
    }
}
