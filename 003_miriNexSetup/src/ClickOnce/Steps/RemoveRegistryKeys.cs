/*
 * Uninstall step that deletes one ClickOnce application's registration from the current user's
 * side-by-side store. The constructor snapshots every mark through ClickOnceRegistry. Execute
 * resolves the assembly name from the uninstall section and removes marks and components first. It
 * then removes the PackageMetadata, Applications, Families and Visibility entries whose
 * identifying value parses to the same name. Each stage opens its own writable key and quietly
 * returns when that key is absent.
 */
using System;
using System.Linq;
using miriNex.Setup.ClickOnce.Registry;
using miriNex.Setup.Registry;
using Microsoft.Win32;

namespace miriNex.Setup.ClickOnce.Steps
{
    internal class RemoveRegistryKeys : IUninstallStep
    {
        private readonly ClickOnceRegistry _registry;
        private readonly IUninstallSection _uninstallSection;

        public RemoveRegistryKeys(IUninstallSection uninstallSection)
        {
            _uninstallSection = uninstallSection;

            // The snapshot is taken here, so registry changes made between construction and
            // Execute are not seen.
            _registry = new ClickOnceRegistry();
        }

        public void Execute()
        {
            // If no assembly name can be resolved, nothing in the registry is touched.
            if (!ClickOnceAssemblyName.TryGetAssemblyName(_uninstallSection, out string assemblyName))
            {
                return;
            }

            RemoveMarksAndComponents(assemblyName);
            RemovePackageMetadata(assemblyName);
            RemoveStateManagerApplications(assemblyName);
            RemoveStateManagerFamilies(assemblyName);
            RemoveStateManagerVisibility(assemblyName);
        }

        private static void RemoveStateManagerVisibility(string assemblyName)
        {
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ClickOnceRegistry.VisibilityRegistryPath, writable: true))
            {
                if (key == null)
                {
                    return;
                }

                RemoveSubKeysWithAssemblyName(key, "identity", assemblyName);
            }
        }

        private static void RemoveStateManagerFamilies(string assemblyName)
        {
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ClickOnceRegistry.FamiliesRegistryPath, writable: true))
            {
                if (key == null)
                {
                    return;
                }

                // Families entries are matched on their LastRunVersion value rather than on
                // identity.
                RemoveSubKeysWithAssemblyName(key, "LastRunVersion", assemblyName);
            }
        }

        private static void RemoveStateManagerApplications(string assemblyName)
        {
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ClickOnceRegistry.ApplicationsRegistryPath, writable: true))
            {
                if (key == null)
                {
                    return;
                }

                RemoveSubKeysWithAssemblyName(key, "identity", assemblyName);
            }
        }

        /// <summary>
        /// PackageMetadata has one extra level of subkeys, so the appid match runs inside each
        /// child instead of directly under this key.
        /// </summary>
        private static void RemovePackageMetadata(string assemblyName)
        {
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ClickOnceRegistry.PackageMetadataRegistryPath, writable: true))
            {
                if (key == null)
                {
                    return;
                }

                foreach (string versionKeyName in key.GetSubKeyNames())
                {
                    using (var versionKey = key.OpenSubKey(versionKeyName, writable: true))
                    {
                        if (versionKey == null)
                        {
                            continue;
                        }

                        RemoveSubKeysWithAssemblyName(versionKey, "appid", assemblyName);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes each direct child of parentKey whose propertyName value reads as an ASCII string
        /// and parses to exactly assemblyName, using ordinal, case-sensitive equality. Children
        /// missing the value, or holding one that does not parse, are kept. Deleting while looping
        /// is possible because GetSubKeyNames returns the full name array before the loop starts.
        /// </summary>
        private static void RemoveSubKeysWithAssemblyName(RegistryKey parentKey, string propertyName, string assemblyName)
        {
            string propertyValue = default;

            foreach (string keyName in parentKey.GetSubKeyNames())
            {
                using (var key = parentKey.OpenSubKey(keyName, writable: true))
                {
                    if (key == null)
                    {
                        continue;
                    }

                    if (key.TryGetAsciiString(propertyName, out propertyValue) && ClickOnceAssemblyName.TryParseAssemblyName(propertyValue, out string existingAssemblyName)
                        && existingAssemblyName == assemblyName)
                    {
                        parentKey.DeleteSubKeyTree(keyName);
                    }
                }
            }
        }

        /// <summary>
        /// Root marks are those with no implications whose appid names this assembly. For each
        /// root, every mark implying it drops that implication. If such a mark still implies
        /// something else, only its value for the root is deleted; otherwise the whole mark and its
        /// component go. The root and its component are deleted last. Example: A implies {R, S} and
        /// B implies {R}. A keeps its key but loses "implication!R", B and its component are
        /// deleted, then R is deleted.
        /// </summary>
        private void RemoveMarksAndComponents(string assemblyName)
        {
            using (var marksKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ClickOnceRegistry.MarksRegistryPath, writable: true))
            {
                using (var componentsKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ClickOnceRegistry.ComponentsRegistryPath, writable: true))
                {
                    // Both keys are required; if either is missing, no mark or component is
                    // deleted.
                    if (marksKey == null || componentsKey == null)
                    {
                        return;
                    }

                    foreach (Mark rootMark in FindRootMarks(assemblyName))
                    {
                        foreach (Mark dependedMark in FindDependedMarks(rootMark))
                        {
                            // Updating the in-memory set matters when one mark implies two roots.
                            // With A implying {R1, R2}, the pass for R1 only deletes A's R1 value,
                            // and the pass for R2 finds the set empty and deletes A.
                            dependedMark.Implications.Remove(rootMark.Key);

                            if (dependedMark.Implications.Count > 0)
                            {
                                using (var dependedMarkKey = marksKey.OpenSubKey(dependedMark.Key, writable: true))
                                {
                                    if (dependedMarkKey == null)
                                    {
                                        continue;
                                    }

                                    dependedMarkKey.DeleteValue(ClickOnceRegistry.ImplicationHeader + rootMark.Key);
                                }

                                continue;
                            }

                            // DeleteSubKeyTree throws when the key is missing, so a component is
                            // deleted only where the mark has one.
                            marksKey.DeleteSubKeyTree(dependedMark.Key);
                            if (dependedMark.ComponentExists)
                                componentsKey.DeleteSubKeyTree(dependedMark.Key);
                        }

                        marksKey.DeleteSubKeyTree(rootMark.Key);
                        if (rootMark.ComponentExists)
                            componentsKey.DeleteSubKeyTree(rootMark.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Materialized when called, so a mark whose implications are emptied during removal is not
        /// later picked up as a root.
        /// </summary>
        private System.Collections.Generic.IEnumerable<Mark> FindRootMarks(string assemblyName)
        {
            return _registry.Marks.Values.Where(m => m.Implications.Count == 0 && m.AppId != null && ClickOnceAssemblyName.TryParseAssemblyName(m.AppId, out string existingAssemblyName) && existingAssemblyName == assemblyName).ToArray();
        }

        /// <summary>
        /// Returns every snapshot mark that lists the root among its implications, fixed as an
        /// array before the caller changes those sets.
        /// </summary>
        private System.Collections.Generic.IEnumerable<Mark> FindDependedMarks(Mark rootMark)
        {
            return _registry.Marks.Values.Where(m => m.Implications.Contains(rootMark.Key)).ToArray();
        }
    }
}
