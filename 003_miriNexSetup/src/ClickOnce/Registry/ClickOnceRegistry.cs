/*
 * Reads the ClickOnce side-by-side store under the current user's registry hive into a map of Mark
 * objects keyed by subkey name. The constructor takes a single snapshot. For each mark it records
 * the appid and identity values, whether a Components subkey of the same name exists, and the
 * names of its "implication!" values with the prefix removed. The path constants are also used by
 * the uninstall step that opens these keys for writing. A missing Marks key gives an empty map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using miriNex.Setup.Registry;

namespace miriNex.Setup.ClickOnce.Registry
{
    /* Software\Classes\Software\Microsoft\Windows\CurrentVersion\Deployment\SideBySide\2.0  */
    internal class ClickOnceRegistry
    {
        public const string ComponentsRegistryPath = @"Software\Classes\Software\Microsoft\Windows\CurrentVersion\Deployment\SideBySide\2.0\Components";
        public const string MarksRegistryPath = @"Software\Classes\Software\Microsoft\Windows\CurrentVersion\Deployment\SideBySide\2.0\Marks";
        public const string PackageMetadataRegistryPath = @"Software\Classes\Software\Microsoft\Windows\CurrentVersion\Deployment\SideBySide\2.0\PackageMetadata";
        public const string ApplicationsRegistryPath = @"Software\Classes\Software\Microsoft\Windows\CurrentVersion\Deployment\SideBySide\2.0\StateManager\Applications";
        public const string FamiliesRegistryPath = @"Software\Classes\Software\Microsoft\Windows\CurrentVersion\Deployment\SideBySide\2.0\StateManager\Families";
        public const string VisibilityRegistryPath = @"Software\Classes\Software\Microsoft\Windows\CurrentVersion\Deployment\SideBySide\2.0\Visibility";

        /// <summary>
        /// Value-name prefix; RemoveRegistryKeys matches the remainder of such a name against other
        /// marks' keys.
        /// </summary>
        public const string ImplicationHeader = "implication!";

        internal ClickOnceRegistry()
        {
            // ReadMarks is lazy; ToDictionary runs it to the end, so every registry handle it
            // opens is closed before the constructor returns.
            Marks = ReadMarks().ToDictionary(mark => mark.Key);
        }

        internal Dictionary<string, Mark> Marks { get; }

        private static IEnumerable<Mark> ReadMarks()
        {
            using (var marksKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(MarksRegistryPath))
            {
                if (marksKey == null)
                {
                    yield break;
                }

                HashSet<string> componentsSubKeyNames;

                using (var componentsKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ComponentsRegistryPath))
                {
                    // Component names are read once into a set, so each mark's existence check is
                    // a set lookup rather than a registry open. A missing Components key counts as
                    // no components.
                    componentsSubKeyNames = new HashSet<string>(componentsKey?.GetSubKeyNames() ?? new string[0]);
                }

                foreach (var markKeyName in marksKey.GetSubKeyNames())
                {
                    using (var markKey = marksKey.OpenSubKey(markKeyName))
                    {
                        if (markKey == null)
                            continue;

                        // A missing or unreadable value leaves AppId null, and FindRootMarks skips
                        // marks with a null AppId.
                        if (!markKey.TryGetAsciiString("appid", out string appId))
                            appId = default;

                        if (!markKey.TryGetAsciiString("identity", out string identity))
                            identity = default;

                        var mark = new Mark(markKeyName, appId, identity, componentExists: componentsSubKeyNames.Contains(markKeyName));

                        // A value named "implication!abc" adds "abc" to the mark's set. Only the
                        // value names are used, not their data.
                        var markImplications = markKey.GetValueNames().Where(n => n.StartsWith(ImplicationHeader));
                        foreach (var markImplication in markImplications)
                        {
                            mark.Implications.Add(markImplication.Substring(ImplicationHeader.Length));
                        }

                        yield return mark;
                    }
                }
            }
        }
    }
}
