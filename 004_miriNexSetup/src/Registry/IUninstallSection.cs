/*
 * Describes one registry uninstall entry: display and publisher details, uninstall commands,
 * install location and date, shortcut names, bitness and startup profiles. It also lets callers
 * back up and restore the underlying key.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace miriNex.Setup.Registry
{
    public interface IUninstallSection : IRegistrySection
    {
        string? DisplayIcon { get; set; }

        string DisplayName { get; set; }

        Version DisplayVersion { get; set; }

        int EstimatedSize { get; set; }

        string? UninstallString { get; set; }

        string? QuietUninstallString { get; set; }

        string? OriginalUninstallString { get; set; }

        string Publisher { get; set; }

        string? HelpLink { get; set; }

        string? AboutLink { get; set; }

        bool NoModify { get; set; }

        bool NoRepair { get; set; }

        string InstallLocation { get; set; }

        DateTime InstallDate { get; set; }

        string? ShortcutFolderName { get; set; }

        string? ShortcutSuiteName { get; set; }

        string? ShortcutFileName { get; set; }

        string? SupportShortcutFileName { get; set; }

        string? ShortcutAppId { get; set; }
        
        /// <summary>
        /// Nullable, so a section can leave bitness unset.
        /// </summary>
        bool? Is64Bit { get; set; }

        IEnumerable<UninstallSectionStartupProfileRecord> GetStartupProfiles();

        void SetStartupProfiles(IEnumerable<UninstallSectionStartupProfileRecord> startupProfiles);

        RegistryKey OpenRegistryKey();

        /// <summary>
        /// Three calls manage a backup of the registry key: make one, restore it, and remove it.
        /// </summary>
        void BackupRegistryKey();

        void RestoreBackupRegistryKey();

        void RemoveBackupRegistryKey();
    }
}
