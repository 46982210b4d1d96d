/*
 * Inspects and removes .NET runtime versions kept in the runtime folder under the company folder
 * rather than in a product folder. IsRuntimeInstalled counts a version as present only when its
 * core, ASP.NET Core and Windows Desktop framework folders all hold files.
 * BeginCleanRuntimeTransaction bundles removal of those three folders into one Transaction whose
 * steps move each folder aside, move it back, or delete the moved copy. GetObsoleteRuntimeVersions
 * reads the runtime version from each installed product's runtime config and reports installed
 * framework versions that no product references.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;

namespace miriNex.Setup.FileSystem
{
    public class RuntimeFolderManager : IRuntimeFolderManager
    {
        #region Fields

        private readonly ISetupFileSystem _fileSystem;

        private readonly ISetupFileSystemService _fileSystemService;

        #endregion

        #region Construction

        public RuntimeFolderManager(ISetupFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
            _fileSystemService = fileSystem.Service;
        }

        #endregion

        #region IRuntimeFolderManager Members

        public bool IsRuntimeInstalled(string netVersion)
        {
            // >> Runtime folder structure:
            // -Teldalio/ <- company folder
            // --dotnet/ <- runtime folder
            // ---host/
            // ---shared/
            // ----Microsoft.NETCore.App/1.1.9/ <- netVersion
            // ----Microsoft.AspNetCore.App/1.1.6/ <- netVersion
            // ----Microsoft.WindowsDesktop.App/1.1.9/ <- netVersion

            var portableRuntime = Path.Combine(_fileSystem.RuntimeFolderPath, SetupFileSystemConstants.CoreRuntimeFolderRelativePath, netVersion);
            var aspNetCoreRuntime = Path.Combine(_fileSystem.RuntimeFolderPath, SetupFileSystemConstants.AspNetRuntimeFolderRelativePath, netVersion);
            var windowsDesktopRuntime = Path.Combine(_fileSystem.RuntimeFolderPath, SetupFileSystemConstants.DesktopRuntimeFolderRelativePath, netVersion);

            // All three folders must exist and contain at least one file at any depth; an empty
            // leftover folder for the version counts as not installed.
            return ContainAnyFile(portableRuntime) && ContainAnyFile(aspNetCoreRuntime) &&
                   ContainAnyFile(windowsDesktopRuntime);
        }

        /// <summary>
        /// Steps are combined in the order core, desktop, ASP.NET Core. Their temp paths are chosen
        /// now, before Begin runs, and exception is filled by Begin.
        /// </summary>
        public ITransaction BeginCleanRuntimeTransaction(string netVersion, [NotNullWhen(false)] out Exception exception)
        {
            return
                Transaction<TransactionRemoveStepState>.CreateTransaction(CreateRemoveStep(SetupFileSystemConstants.CoreRuntimeFolderRelativePath, netVersion))
                                                       .CombineStep(CreateRemoveStep(SetupFileSystemConstants.DesktopRuntimeFolderRelativePath, netVersion))
                                                       .CombineStep(CreateRemoveStep(SetupFileSystemConstants.AspNetRuntimeFolderRelativePath, netVersion))
                                                       .Begin(out exception);
        }

        private TransactionStep<TransactionRemoveStepState> CreateRemoveStep(string libsRelativePath, string netVersion)
        {
            // The temp path is a sibling such as <core folder>/6.0.0-old-0, picked so that no file
            // or folder had that name when the step was created.
            var directoryPathToRemove = Path.Combine(_fileSystem.RuntimeFolderPath, libsRelativePath, netVersion);
            var tempPath = _fileSystemService.CreateTempPathFromPath(directoryPathToRemove, "old");
            // Approve deletes the moved copy recursively with throwOnError false, so a temp folder
            // left behind only produces a logged warning.
            return TransactionStep<TransactionRemoveStepState>.Create(new TransactionRemoveStepState(directoryPathToRemove, tempPath),
                state =>
                {
                    // remove
                    if (_fileSystemService.ExistsFolder(state.DirectoryPathToRemove))
                    {
                        // The remove step moves rather than deletes, which keeps the files for the
                        // revert step. Overwrite is false, so an existing target makes the move
                        // fail.
                        _fileSystemService.MoveFolder(state.DirectoryPathToRemove, state.TempPath, false);
                    }
                },
                state =>
                {
                    // revert
                    if (_fileSystemService.ExistsFolder(state.TempPath))
                    {
                        // Revert acts only if the move happened, so a step whose folder never
                        // existed has nothing to restore.
                        _fileSystemService.MoveFolder(state.TempPath, state.DirectoryPathToRemove, false);
                    }
                },
                state =>
                {
                    // approve
                    _fileSystemService.DeleteFolder(state.TempPath, true, false);
                });
        }

        /// <summary>
        /// Walks the product family folder, then each product folder, then each of its subfolders,
        /// and collects their runtime config files. Any failure, whether a missing folder, an
        /// unreadable config or a config without a version, makes the whole method return an empty
        /// array.
        /// </summary>
        public string[] GetObsoleteRuntimeVersions()
        {
            try
            {
                var runtimeVersions = Directory.EnumerateDirectories(_fileSystem.ProductFamilyFolderPath)
                                               .SelectMany(Directory.EnumerateDirectories)
                                               .SelectMany(dir => Directory.EnumerateFiles(dir, SetupFileSystemConstants.DesktopLauncherRuntimeConfigFile))
                                               .Select(ParseVersionFromRuntimeConfig)
                                               .ToArray();

                // Installed versions are the distinct folder names under the three framework
                // folders, minus those referenced. With 5.0.1 and 6.0.0 installed and only 6.0.0
                // referenced, the result is [5.0.1]. Names are compared as exact strings.
                var allInstalledRuntimeVersions = Directory.EnumerateDirectories(Path.Combine(_fileSystem.RuntimeFolderPath, SetupFileSystemConstants.CoreRuntimeFolderRelativePath))
                                                   .Concat(Directory.EnumerateDirectories(Path.Combine(_fileSystem.RuntimeFolderPath, SetupFileSystemConstants.DesktopRuntimeFolderRelativePath)))
                                                   .Concat(Directory.EnumerateDirectories(Path.Combine(_fileSystem.RuntimeFolderPath, SetupFileSystemConstants.AspNetRuntimeFolderRelativePath)))
                                                   .Select(Path.GetFileName)
                                                   .Distinct()
                                                   .Except(runtimeVersions)
                                                   .ToArray();

                return allInstalledRuntimeVersions;
            }
            catch (Exception)
            {
                return new string[0];
            }
        }

        /// <summary>
        /// Throwing instead of returning null aborts the whole scan. Otherwise one unreadable
        /// config would exclude nothing, and its runtime could be reported as obsolete.
        /// </summary>
        private string ParseVersionFromRuntimeConfig(string runtimeConfigPath)
        {
            var runtimeConfigJson = _fileSystemService.ReadAllText(runtimeConfigPath, Encoding.UTF8);
            var version = new RuntimeConfigParser(runtimeConfigJson)
                          .GetVersion();
            if (version == null)
            {
                throw new Exception($"Couldn't read runtime version from file: \"{runtimeConfigPath}\"");
            }

            return version;
        }

        #endregion

        /// <summary>
        /// Searches all subdirectories and stops at the first file found.
        /// </summary>
        private bool ContainAnyFile(string directoryPath)
        {
            if (!_fileSystemService.ExistsFolder(directoryPath))
            {
                return false;
            }

            return Directory.EnumerateFiles(directoryPath, "*", SearchOption.AllDirectories).Any();
        }

        #region Nested types

        private class TransactionRemoveStepState
        {
            public TransactionRemoveStepState(string directoryPathToRemove, string tempPath)
            {
                DirectoryPathToRemove = directoryPathToRemove;
                TempPath = tempPath;
            }

            #region Properties

            public string DirectoryPathToRemove { get; }

            public string TempPath { get; }

            #endregion
        }

        #endregion
    }
}
