/*
 * Reads and writes one ProgId key under the current user's Software\\Classes: its open command and
 * its default icon, each stored as the default value of its own subkey. The constructor loads the
 * current values, callers change the properties, and Write creates the key and writes each
 * property that is not null. Exists tracks whether the key is known to be present, and it decides
 * what Write cleans up after a failure.
 */
using Microsoft.Win32;

namespace miriNex.Setup.Registry
{
    public class ProgIdSection : IProgIdSection, IRegistrySection
    {
        private const string ClassesRegistryPath = "Software\\Classes";
        /// <summary>
        /// For ProgId P, the command lives in Software\\Classes\\P\\shell\\open\\command and the
        /// icon in Software\\Classes\\P\\DefaultIcon.
        /// </summary>
        private const string OpenCommandSubKey = "shell\\open\\command";
        private const string DefaultIconSubKey = "DefaultIcon";

        private readonly string _sectionSubKey;

        public ProgIdSection(string progId)
        {
            _sectionSubKey = $"{ClassesRegistryPath}\\{progId}";
            ProgId = progId;

            Reload();
        }

        public string ProgId { get; }

        /// <summary>
        /// Null means the subkey is not written, not that it is deleted. Reload sets null when the
        /// value is missing or is not a string.
        /// </summary>
        public string OpenCommand { get; set; }

        public string DefaultIcon { get; set; }

        public bool Exists { get; private set; }

        public void Write()
        {
            try
            {
                using var registryKey = Microsoft.Win32.Registry.CurrentUser.CreateWritableSubKey(_sectionSubKey);

                if (OpenCommand is not null)
                {
                    using var openCommandKey = registryKey.CreateWritableSubKey(OpenCommandSubKey);
                    openCommandKey.SetString(string.Empty, OpenCommand);
                }

                if (DefaultIcon is not null)
                {
                    using var defaultIconKey = registryKey.CreateWritableSubKey(DefaultIconSubKey);
                    defaultIconKey.SetString(string.Empty, DefaultIcon);
                }

                // Set only after every requested value is written, so a failure before this point
                // still sees the state from Reload or from the last successful Write.
                Exists = true;
            }
            catch
            {
                // On any failure a ProgId key that did not exist before is deleted; an existing one
                // keeps the values it held. The exception is then rethrown.
                if (!Exists)
                    Remove();
                throw;
            }
        }

        /// <summary>
        /// Exists becomes false even if deletion failed, because DeleteSubKeyTreeSafely logs the
        /// failure and does not throw.
        /// </summary>
        public void Remove()
        {
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTreeSafely(_sectionSubKey);

            Exists = false;
        }

        public void Reload()
        {
            using var registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(_sectionSubKey);
            ReloadInternal(registryKey);
        }

        private void ReloadInternal(RegistryKey registryKey)
        {
            // Cleared first so that values from an earlier read do not survive a reload that finds
            // them gone.
            OpenCommand = null;
            DefaultIcon = null;

            if (registryKey is null)
            {
                Exists = false;
                return;
            }

            Exists = true;

            using (var openCommandKey = registryKey.OpenSubKey(OpenCommandSubKey))
            {
                // The null-conditional call yields null for a missing subkey, and the comparison
                // with true treats that as absent.
                if (openCommandKey?.TryGetString(string.Empty, out var openCommand) == true)
                {
                    OpenCommand = openCommand;
                }
            }

            using (var defaultIconKey = registryKey.OpenSubKey(DefaultIconSubKey))
            {
                if (defaultIconKey?.TryGetString(string.Empty, out var defaultIcon) == true)
                {
                    DefaultIcon = defaultIcon;
                }
            }
        }
    }
}
