/*
 * Holds the per-user registry state of one file extension under Software\\Classes: its default
 * ProgId and the set of ProgIds listed under OpenWithProgIds. The constructor loads that state.
 * AddOpenWith and RemoveOpenWith only queue changes, and Write applies the default ProgId and both
 * queues to the registry, then folds them into the loaded set. Reads and writes are retried a few
 * times on system errors before the error is let through.
 */
using miriNex.Setup.Diagnostic;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace miriNex.Setup.Registry
{
    public class FileAssociationSection : IFileAssociationSection, IRegistrySection
    {
        /// <summary>
        /// Read and write each try up to five times with 100 ms sleeps between tries, so a lasting
        /// failure costs four sleeps, or 400 ms, before the fifth error propagates.
        /// </summary>
        private const int MaxAttempts = 5;
        private const int AttemptTimeout = 100;
        private const string ClassesRegistryPath = "Software\\Classes";
        private const string OpenWithProgIdsSubKey = "OpenWithProgIds";

        private static readonly ISetupLogger Logger = SetupLoggerFactory.GetClassLogger(nameof(FileAssociationSection));
        /// <summary>
        /// Names read from or written to OpenWithProgIds, compared ignoring case as registry value
        /// names are.
        /// </summary>
        private readonly HashSet<string> _openWithSet;
        /// <summary>
        /// Queued additions and deletions are kept apart until Write. A name queued in both ends up
        /// deleted, because deletions are applied after additions.
        /// </summary>
        private readonly HashSet<string> _openWithToAddSet;
        private readonly HashSet<string> _openWithToDeleteSet;
        private readonly IFileAssociationProvider _provider;
        private readonly string _sectionSubKey;

        public FileAssociationSection(string extension, IFileAssociationProvider provider)
        {
            _provider = provider;
            // For the extension .xyz the key is Software\\Classes\\.xyz under the current user,
            // because the extension is appended as given.
            _sectionSubKey = $"{ClassesRegistryPath}\\{extension}";

            _openWithSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            _openWithToAddSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            _openWithToDeleteSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // Loading here means the constructor itself throws once all read attempts fail.
            Reload();
        }

        /// <summary>
        /// Written only when it is not null, so setting it to null leaves the registry's default
        /// value unchanged.
        /// </summary>
        public IProgIdSection DefaultProgId { get; set; }

        public bool ContainsOpenWith(IProgIdSection progIdSection)
        {
            return _openWithSet.Contains(progIdSection.ProgId);
        }

        /// <summary>
        /// Only queued, so ContainsOpenWith does not see the name until Write has run.
        /// </summary>
        public void AddOpenWith(IProgIdSection progIdSection)
        {
            _openWithToAddSet.Add(progIdSection.ProgId);
        }

        public void RemoveOpenWith(IProgIdSection progIdSection)
        {
            _openWithToDeleteSet.Add(progIdSection.ProgId);
        }

        public bool Exists { get; private set; }

        public void Write()
        {
            var attempt = 0;

            while (true)
            {
                try
                {
                    // CreateSubKey opens the key when it already exists, so repeated writes reuse
                    // it.
                    using var registryKey = Microsoft.Win32.Registry.CurrentUser.CreateWritableSubKey(_sectionSubKey);
                    WriteInternal(registryKey);

                    Exists = true;
                    break;
                }
                catch (SystemException ex) when (++attempt < MaxAttempts)
                {
                    // The filter counts the attempt before it compares. Errors one to four are
                    // logged and retried, while the fifth skips this block and propagates out of
                    // Write. Only SystemException and its subclasses are retried.
                    Logger.Warn(ex, $"Attempt #{attempt}");
                }

                // Reached only after a logged failure, because success leaves the loop through
                // break.
                Thread.Sleep(AttemptTimeout);
            }
        }

        public void Remove()
        {
            // A missing key or a failed delete does not throw here, so the section is reset and
            // marked absent either way.
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTreeSafely(_sectionSubKey);

            ResetInternal();

            Exists = false;
        }

        public void Reload()
        {
            var attempt = 0;

            while (true)
            {
                try
                {
                    using var registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(_sectionSubKey);
                    // The current set and the queued changes are dropped first, so values deleted
                    // from the registry by others do not remain in the set.
                    ResetInternal();
                    Exists = ReadInternal(registryKey);

                    break;
                }
                catch (SystemException ex) when (++attempt < MaxAttempts)
                {
                    Logger.Warn(ex, $"Attempt #{attempt}");
                }

                Thread.Sleep(AttemptTimeout);
            }
        }

        /// <summary>
        /// Shared by Reload and Remove, and it also drops queued changes that were never written.
        /// </summary>
        private void ResetInternal()
        {
            DefaultProgId = null;
            _openWithSet.Clear();
            _openWithToAddSet.Clear();
            _openWithToDeleteSet.Clear();
        }

        /// <summary>
        /// If this throws partway, the queues stay intact and the next attempt applies them all
        /// again. Setting or deleting the same values twice gives the same result.
        /// </summary>
        private void WriteInternal(RegistryKey registryKey)
        {
            if (DefaultProgId is not null)
            {
                registryKey.SetString(string.Empty, DefaultProgId.ProgId);
            }

            using (var openWithKey = registryKey.CreateWritableSubKey(OpenWithProgIdsSubKey))
            {
                foreach (var openWithItem in _openWithToAddSet)
                {
                    // Only the value name carries the ProgId, and its data is left empty.
                    openWithKey.SetString(openWithItem, string.Empty);
                }

                foreach (var openWithItem in _openWithToDeleteSet)
                {
                    // Passing false makes deleting an absent name a no-op instead of an error.
                    openWithKey.DeleteValue(openWithItem, false);
                }
            }

            // The queues are cleared once applied, so a later Write does not apply them again.
            _openWithSet.UnionWith(_openWithToAddSet);
            // Example: with {A} loaded, {B, C} queued to add and {C} queued to delete, the
            // registry and the set both end as {A, B}.
            _openWithSet.ExceptWith(_openWithToDeleteSet);
            _openWithToAddSet.Clear();
            _openWithToDeleteSet.Clear();
        }

        private bool ReadInternal(RegistryKey registryKey)
        {
            // A missing extension key is not an error; it reports Exists as false with an empty
            // state.
            if (registryKey is null)
            {
                return false;
            }

            // The default value is read as a string; if it is missing or another kind,
            // DefaultProgId stays null.
            if (registryKey.TryGetString(string.Empty, out var defaultProgId))
            {
                // With FileAssociationProvider, this builds a ProgIdSection that reads that
                // ProgId's own key.
                DefaultProgId = _provider.ResolveProgId(defaultProgId);
            }

            using (var openWithKey = registryKey.OpenSubKey(OpenWithProgIdsSubKey))
            {
                // A missing OpenWithProgIds subkey yields no names instead of throwing.
                foreach (var valueName in openWithKey?.GetValueNames() ?? Enumerable.Empty<string>())
                {
                    _openWithSet.Add(valueName);
                }
            }

            return true;
        }
    }
}
