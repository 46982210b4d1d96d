/*
 * Mirrors one uninstall entry under HKCU\...\Uninstall\<sectionName> as in-memory properties. The
 * constructor loads the properties at once through Reload. Write stores only the values that are
 * set, and Remove deletes the key. Startup profile links are read and written straight from the
 * registry without touching the properties. Backup and restore copy raw values between the section
 * key and a sibling key whose name ends in "_backup".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Framework.Extension.Application.Instrumentation.Log;
using Microsoft.Win32;

namespace miriNex.Setup.Registry
{
    public class UninstallSection : IUninstallSection, IRegistrySection
    {
        /// <summary>
        /// Every access in this class opens this path under HKEY_CURRENT_USER, never under the
        /// local machine hive.
        /// </summary>
        public const string UninstallRegistryPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";

        public const string StartupProfileLinksKey = "StartupProfileLinks";

        private const string DisplayIconKey = @"DisplayIcon";
        private const string DisplayNameKey = @"DisplayName";
        private const string DisplayVersionKey = @"DisplayVersion";
        private const string EstimatedSizeKey = @"EstimatedSize";
        private const string UninstallStringKey = @"UninstallString";
        private const string QuietUninstallStringKey = @"QuietUninstallString";
        private const string OriginalUninstallStringKey = @"OriginalUninstallString";
        private const string PublisherKey = @"Publisher";
        private const string HelpLinkKey = @"HelpLink";
        private const string AboutLinkKey = @"URLInfoAbout";
        private const string NoModifyKey = @"NoModify";
        private const string NoRepairKey = @"NoRepair";
        private const string InstallLocationKey = @"InstallLocation";
        private const string InstallDateKey = @"InstallDate";
        private const string ShortcutFolderNameKey = @"ShortcutFolderName";
        private const string ShortcutSuiteNameKey = @"ShortcutSuiteName";
        private const string ShortcutFileNameKey = @"ShortcutFileName";
        private const string ShortcutAppIdKey = @"ShortcutAppId";
        private const string Is64BitKey = @"Is64Bit";
        private const string SupportShortcutFileNameKey = @"SupportShortcutFileName";

        /// <summary>
        /// Each startup profile is stored as "key|path", for example "main|C:\x.lnk" gives ("main",
        /// "C:\x.lnk"). A key or path that itself contains '|' splits into more than two parts and
        /// is dropped on the next read.
        /// </summary>
        private const char StartupProfilePartSeparator = '|';

        private readonly string _sectionSubKey;
        /// <summary>
        /// Example: section "App" backs up to ...\Uninstall\App_backup, a sibling of the section
        /// key, not a child of it.
        /// </summary>
        private readonly string _backupRegistryKey;

        public UninstallSection(string sectionName)
        {
            _sectionSubKey = UninstallRegistryPath + @"\" + sectionName;
            _backupRegistryKey = _sectionSubKey + "_backup";

            Reload();
        }

        /// <summary>
        /// Updated only by Reload, Write, Remove and RestoreBackupRegistryKey; the registry is not
        /// checked again between those calls.
        /// </summary>
        public bool Exists { get; private set; }

        public string DisplayIcon { get; set; }

        public string DisplayName { get; set; }

        public Version DisplayVersion { get; set; }

        /// <summary>
        /// Holds 1024 times the stored registry value. Example: 5,000,000 is written as 4882
        /// (integer division) and read back as 4,999,168.
        /// </summary>
        public int EstimatedSize { get; set; }

        public string UninstallString { get; set; }

        public string QuietUninstallString { get; set; }

        /// <summary>
        /// Loaded by Reload, but Write never stores it.
        /// </summary>
        public string OriginalUninstallString { get; set; }

        public string Publisher { get; set; }

        public string HelpLink { get; set; }

        public string AboutLink { get; set; }

        public bool NoModify { get; set; }

        public bool NoRepair { get; set; }

        public string InstallLocation { get; set; }

        public DateTime InstallDate { get; set; }

        public string ShortcutFolderName { get; set; }

        public string ShortcutSuiteName { get; set; }

        public string ShortcutFileName { get; set; }

        public string SupportShortcutFileName { get; set; }

        public string ShortcutAppId { get; set; }

        public bool? Is64Bit { get; set; }

        /// <summary>
        /// Returns an empty list when the key or the value is missing. Stored items that do not
        /// split into exactly two parts are skipped.
        /// </summary>
        public IEnumerable<UninstallSectionStartupProfileRecord> GetStartupProfiles()
        {
            using (var registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(_sectionSubKey))
            {
                var startupProfiles = new List<UninstallSectionStartupProfileRecord>();
                if (registryKey != null && registryKey.TryGetMultiString(StartupProfileLinksKey, out var rawValues))
                {
                    foreach (var rawValue in rawValues)
                    {
                        var parts = rawValue.Split(StartupProfilePartSeparator);
                        if (parts.Length == 2)
                            startupProfiles.Add(new UninstallSectionStartupProfileRecord(parts[0], parts[1]));
                    }
                }

                return startupProfiles;
            }
        }

        /// <summary>
        /// The section key must already exist, otherwise this throws with the key path as the
        /// message. The whole multi-string value is replaced, so this call holds the complete set
        /// of profiles.
        /// </summary>
        public void SetStartupProfiles(IEnumerable<UninstallSectionStartupProfileRecord> startupProfiles)
        {
            using (var registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(_sectionSubKey, true))
            {
                if (registryKey == null)
                    throw new InvalidOperationException(_sectionSubKey);

                var rawValues =
                    startupProfiles.Select(r => $"{r.ProfileKey}{StartupProfilePartSeparator}{r.LinkPath}").ToArray();
                registryKey.SetMultiString(StartupProfileLinksKey, rawValues);
            }
        }

        /// <summary>
        /// Only values that are set (non-null, true or positive) are written, and none are deleted.
        /// Setting a property back to null or false therefore leaves its earlier registry value in
        /// place.
        /// </summary>
        public void Write()
        {
            try
            {
                using (var registryKey = Microsoft.Win32.Registry.CurrentUser.CreateWritableSubKey(_sectionSubKey))
                {
                    if (DisplayIcon != null)
                        registryKey.SetString(DisplayIconKey, DisplayIcon);

                    if (DisplayName != null)
                        registryKey.SetString(DisplayNameKey, DisplayName);

                    if (DisplayVersion != null)
                        registryKey.SetVersion(DisplayVersionKey, DisplayVersion);

                    if (EstimatedSize > 0)
                        registryKey.SetInt(EstimatedSizeKey, EstimatedSize / 1024);

                    if (UninstallString != null)
                        registryKey.SetString(UninstallStringKey, UninstallString);

                    if (QuietUninstallString != null)
                        registryKey.SetString(QuietUninstallStringKey, QuietUninstallString);

                    if (Publisher != null)
                        registryKey.SetString(PublisherKey, Publisher);

                    if (HelpLink != null)
                        registryKey.SetString(HelpLinkKey, HelpLink);

                    if (AboutLink != null)
                        registryKey.SetString(AboutLinkKey, AboutLink);

                    if (NoModify)
                        registryKey.SetBool(NoModifyKey, NoModify);

                    if (NoRepair)
                        registryKey.SetBool(NoRepairKey, NoRepair);

                    if (InstallLocation != null)
                        registryKey.SetString(InstallLocationKey, InstallLocation);

                    // DateTime.MinValue is the reset value from Reload, so it means "no install
                    // date" and is not written.
                    if (InstallDate > DateTime.MinValue)
                        registryKey.SetDate(InstallDateKey, InstallDate);

                    if (ShortcutFolderName != null)
                        registryKey.SetString(ShortcutFolderNameKey, ShortcutFolderName);

                    if (ShortcutSuiteName != null)
                        registryKey.SetString(ShortcutSuiteNameKey, ShortcutSuiteName);

                    if (ShortcutFileName != null)
                        registryKey.SetString(ShortcutFileNameKey, ShortcutFileName);

                    if (SupportShortcutFileName != null)
                        registryKey.SetString(SupportShortcutFileNameKey, SupportShortcutFileName);

                    if (ShortcutAppId != null)
                        registryKey.SetString(ShortcutAppIdKey, ShortcutAppId);

                    if (Is64Bit != null)
                        registryKey.SetBool(Is64BitKey, Is64Bit.Value);

                    // Set only after every value has been written, so the catch block below still
                    // sees whether the key existed before this call.
                    Exists = true;
                }
            }
            catch
            {
                // A failed write deletes the whole key only when it did not exist before; an entry
                // that existed keeps its values. The original exception is then rethrown.
                if (!Exists)
                    Remove();
                throw;
            }
        }

        public void Remove()
        {
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTreeSafely(_sectionSubKey);
            // Cleared even though the in-memory properties keep their values; call Reload to reset
            // them.
            Exists = false;
        }

        /// <summary>
        /// A missing key gives null, which resets every property and sets Exists to false.
        /// </summary>
        public void Reload()
        {
            using (var registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(_sectionSubKey))
            {
                ReloadInternal(registryKey);
            }
        }

        /// <summary>
        /// Returns a writable key, or null when the section is missing. The caller owns the key and
        /// must dispose it.
        /// </summary>
        public RegistryKey OpenRegistryKey()
        {
            return Microsoft.Win32.Registry.CurrentUser.OpenSubKey(_sectionSubKey, true);
        }

        /// <summary>
        ///     Copy the current registry uninstall section to a backup registry key.
        ///     If the backup fails, restore the uninstall section from the backup registry key.
        /// </summary>
        public void BackupRegistryKey()
        {
            // Values are copied over whatever the backup key already holds, so backup values whose
            // names are no longer in the section remain. On failure the section is rebuilt from
            // that possibly older backup.
            try
            {
                using (var currentKey =
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey(_sectionSubKey))
                {
                    // With no section there is nothing to back up, and any existing backup is left
                    // as it is.
                    if (currentKey == null)
                        return;

                    using (var backupKey =
                        Microsoft.Win32.Registry.CurrentUser.CreateWritableSubKey(_backupRegistryKey))
                    {
                        CopyRegistryKey(currentKey, backupKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Failed to backup registry key.", false);
                RestoreBackupRegistryKey();
            }
        }

        /// <summary>
        ///     Copy registry backup values to the current registry uninstall section.
        /// </summary>
        public void RestoreBackupRegistryKey()
        {
            // With no backup there is nothing to restore from, so the section is left as it is.
            using (var backupKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(_backupRegistryKey))
            {
                if (backupKey == null)
                    return;
            }

            // The section is deleted before copying, so values not in the backup do not survive.
            // The in-memory properties are not reloaded and still show the old state.
            Remove();
            try
            {
                using (var currentKey =
                    Microsoft.Win32.Registry.CurrentUser.CreateWritableSubKey(_sectionSubKey))
                using (var backupKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(_backupRegistryKey))
                {
                    // Reached only when the backup was removed since the check above: this return
                    // still leaves an empty section key behind, created by the using statement
                    // above. Exists stays false even though that key is there.
                    if (backupKey == null)
                        return;
                    CopyRegistryKey(backupKey, currentKey);
                    Exists = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Failed to restore backup registry key.", false);
                // On failure the half-copied section is deleted again, so Exists ends false and no
                // partial entry is left behind.
                Remove();
            }
        }

        /// <summary>
        /// Deletes only the backup; the section and Exists are not changed.
        /// </summary>
        public void RemoveBackupRegistryKey()
        {
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTreeSafely(_backupRegistryKey);
        }

        /// <summary>
        /// Copies values only; subkeys are not copied. GetValue expands REG_EXPAND_SZ text by
        /// default, so such a copy holds the expanded text, still marked as expandable.
        /// </summary>
        private static void CopyRegistryKey(RegistryKey sourceKey, RegistryKey destinationKey)
        {
            foreach (var valueName in sourceKey.GetValueNames())
            {
                var value = sourceKey.GetValue(valueName);
                if (value is null)
                    continue;
                var valueKind = sourceKey.GetValueKind(valueName);
                destinationKey.SetValue(valueName, value, valueKind);
            }
        }

        /// <summary>
        /// Resetting every property first ensures that a value missing from the registry does not
        /// keep the state of an earlier load.
        /// </summary>
        private void ReloadInternal(RegistryKey registryKey)
        {
            DisplayIcon = null;
            DisplayName = null;
            DisplayVersion = null;
            EstimatedSize = 0;
            UninstallString = null;
            QuietUninstallString = null;
            OriginalUninstallString = null;
            Publisher = null;
            HelpLink = null;
            AboutLink = null;
            NoModify = false;
            NoRepair = false;
            InstallLocation = null;
            InstallDate = DateTime.MinValue;
            ShortcutFolderName = null;
            ShortcutSuiteName = null;
            ShortcutFileName = null;
            SupportShortcutFileName = null;
            ShortcutAppId = null;
            Is64Bit = null;

            if (registryKey == null)
            {
                Exists = false;
                return;
            }

            // True whenever the key exists, even if it holds none of the values read below.
            Exists = true;

            if (registryKey.TryGetString(DisplayIconKey, out var displayIcon))
                DisplayIcon = displayIcon;

            if (registryKey.TryGetString(DisplayNameKey, out var displayName))
                DisplayName = displayName;

            if (registryKey.TryGetVersion(DisplayVersionKey, out var displayVersion))
                DisplayVersion = displayVersion;

            // Inverse of the division by 1024 in Write, so the property is in the same unit as the
            // value that was assigned before writing.
            if (registryKey.TryGetInt(EstimatedSizeKey, out var estimatedSize))
                EstimatedSize = estimatedSize * 1024;

            if (registryKey.TryGetString(UninstallStringKey, out var uninstallString))
                UninstallString = uninstallString;

            if (registryKey.TryGetString(QuietUninstallStringKey, out var quietUninstallString))
                QuietUninstallString = quietUninstallString;

            if (registryKey.TryGetString(OriginalUninstallStringKey, out var originalUninstallString))
                OriginalUninstallString = originalUninstallString;

            if (registryKey.TryGetString(PublisherKey, out var publisher))
                Publisher = publisher;

            if (registryKey.TryGetString(HelpLinkKey, out var helpLink))
                HelpLink = helpLink;

            if (registryKey.TryGetString(AboutLinkKey, out var aboutLink))
                AboutLink = aboutLink;

            if (registryKey.TryGetBool(NoModifyKey, out var noModify))
                NoModify = noModify;

            if (registryKey.TryGetBool(NoRepairKey, out var noRepair))
                NoRepair = noRepair;

            if (registryKey.TryGetString(InstallLocationKey, out var installLocation))
                InstallLocation = installLocation;

            if (registryKey.TryGetDate(InstallDateKey, out var installDate))
                InstallDate = installDate;

            if (registryKey.TryGetString(ShortcutFolderNameKey, out var shortcutFolderName))
                ShortcutFolderName = shortcutFolderName;

            if (registryKey.TryGetString(ShortcutSuiteNameKey, out var shortcutSuiteName))
                ShortcutSuiteName = shortcutSuiteName;

            if (registryKey.TryGetString(ShortcutFileNameKey, out var shortcutFileName))
                ShortcutFileName = shortcutFileName;

            if (registryKey.TryGetString(SupportShortcutFileNameKey, out var supportShortcutFileName))
                SupportShortcutFileName = supportShortcutFileName;

            if (registryKey.TryGetString(ShortcutAppIdKey, out var shortcutAppId))
                ShortcutAppId = shortcutAppId;

            if (registryKey.TryGetBool(Is64BitKey, out var is64Bit))
                Is64Bit = is64Bit;
        }

        private static readonly ILogger Logger = LoggerFactory.GetClassLogger("UninstallSection");
    }

    /// <summary>
    /// Immutable pair read from and written to the StartupProfileLinks multi-string value by the
    /// section methods above.
    /// </summary>
    public class UninstallSectionStartupProfileRecord
    {
        public UninstallSectionStartupProfileRecord(string profileKey, string linkPath)
        {
            ProfileKey = profileKey;
            LinkPath = linkPath;
        }

        public string ProfileKey { get; }
        public string LinkPath { get; }
    }
}
