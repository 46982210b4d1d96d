/*
 * Locates, lists and removes installed product versions inside one product folder. A version can
 * appear as a versioned folder, as versioned desktop or CLI launcher files beside it, or as the
 * default launcher files whose embedded file version identifies it; GetExistingVersions merges all
 * of these. The path builders turn a Version into names through the ProductFormat extension and
 * shared format constants. RemoveVersion uses the Find helpers to decide whether the default
 * launcher or the versioned one belongs to the version being removed. Temp folders use a separate
 * prefix and have their own list and remove methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.Errors;
using miriNex.Setup.Extensions;

namespace miriNex.Setup.FileSystem
{
    public class ProductFolderManager : IProductFolderManager
    {
        #region Fields

        private readonly ISetupFileSystemService _fileSystemService;

        private readonly ISetupLogger _logger;
        private readonly string _productFolderPath;

        #endregion

        #region Construction

        public ProductFolderManager(ISetupFileSystem fileSystem)
        {
            // The logger is named after the runtime type, so a derived class logs under its own
            // name.
            _logger = SetupLoggerFactory.GetClassLogger(GetType().Name);

            _productFolderPath = fileSystem.ProductFolderPath;
            _fileSystemService = fileSystem.Service;

            // The default launcher paths are fixed at construction from the product folder.
            DefaultDesktopLauncherPath = Path.Combine(_productFolderPath, SetupFileSystemConstants.DesktopLauncherFile);
            DefaultCliLauncherPath = Path.Combine(_productFolderPath, SetupFileSystemConstants.CliLauncherFile);
        }

        #endregion

        #region IProductFolderManager Members

        #region Properties

        public string DefaultDesktopLauncherPath { get; }
        public string DefaultCliLauncherPath { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Only the versioned folder counts here; a version present solely as launcher files
        /// reports false.
        /// </summary>
        public bool ExistsVersion(Version version)
        {
            if (version == null)
            {
                throw new ArgumentNullException(nameof(version));
            }

            var versionFolderPath = GetVersionFolderPath(version);
            return _fileSystemService.ExistsFolder(versionFolderPath);
        }

        /// <summary>
        /// Null when the default launcher is missing or its file version is empty or unparseable,
        /// as GetFileVersion returns.
        /// </summary>
        public Version GetDefaultDesktopLauncherVersion()
        {
            if (!_fileSystemService.ExistsFile(DefaultDesktopLauncherPath))
            {
                return null;
            }

            return _fileSystemService.GetFileVersion(DefaultDesktopLauncherPath);
        }

        /// <summary>
        /// An absent product folder gives an empty array, so the Directory enumerations below never
        /// run on a missing folder.
        /// </summary>
        public Version[] GetExistingVersions()
        {
            if (!_fileSystemService.ExistsFolder(_productFolderPath))
            {
                return new Version[0];
            }

            var versions = new HashSet<Version>();

            // Probe default product version folders
            var versionFolders = Directory
                                 .EnumerateDirectories(_productFolderPath, SetupFileSystemConstants.ProductVersionFolderSearchPattern, SearchOption.TopDirectoryOnly)
                                 .Select(p => ParseVersionFromFolderPath(p, SetupFileSystemConstants.ProductVersionFolderPrefix));
            foreach (var version in versionFolders)
            {
                if (version != null)
                {
                    versions.Add(version);
                }
            }

            // Probe default launchers
            var desktopLaunchers = Directory
                                   .EnumerateFiles(_productFolderPath, SetupFileSystemConstants.DesktopLauncherVersionFileSearchPattern, SearchOption.TopDirectoryOnly)
                                   .Select(ParseVersionFromDesktopLauncherPath);
            foreach (var version in desktopLaunchers)
            {
                if (version != null)
                {
                    versions.Add(version);
                }
            }

            var cliLaunchers = Directory
                               .EnumerateFiles(_productFolderPath, SetupFileSystemConstants.CliLauncherVersionFileSearchPattern, SearchOption.TopDirectoryOnly)
                               .Select(ParseVersionFromCliLauncherPath);
            foreach (var version in cliLaunchers)
            {
                if (version != null)
                {
                    versions.Add(version);
                }
            }

            // Probe default product desktop launcher
            var defaultDesktopLauncherVersion = GetDefaultDesktopLauncherVersion();
            if (defaultDesktopLauncherVersion != null)
            {
                versions.Add(defaultDesktopLauncherVersion);
            }

            // Probe default product cli launcher
            var defaultCliLauncherVersion = GetDefaultCliLauncherVersion();
            if (defaultCliLauncherVersion != null)
            {
                versions.Add(defaultCliLauncherVersion);
            }

            // Sorted ascending by Version's component-wise comparison, so 2.1.9 comes before
            // 2.1.10, unlike a string sort.
            return versions
                   .OrderBy(v => v)
                   .ToArray();
        }

        /// <summary>
        /// Reads versions only from temp-prefixed folders; launcher files are not consulted, and
        /// names that fail to parse are dropped.
        /// </summary>
        public Version[] GetExistingVersionsTemp()
        {
            if (!_fileSystemService.ExistsFolder(_productFolderPath))
            {
                return new Version[0];
            }

            return Directory
                   .EnumerateDirectories(_productFolderPath, SetupFileSystemConstants.ProductVersionTempFolderSearchPattern, SearchOption.TopDirectoryOnly)
                   .Select(p => ParseVersionFromFolderPath(p, SetupFileSystemConstants.ProductVersionTempFolderPrefix))
                   .Where(v => v != null)
                   .OrderBy(v => v)
                   .ToArray();
        }

        /// <summary>
        /// Builds the path whether or not the file exists; FindInstalledDesktopLauncherPath is what
        /// checks existence.
        /// </summary>
        public string GetVersionDesktopLauncherPath(Version version)
        {
            if (version == null)
            {
                throw new ArgumentNullException(nameof(version));
            }

            var fileName = string.Format(SetupFileSystemConstants.DesktopLauncherVersionFileFormat, version.ProductFormat());
            return Path.Combine(_productFolderPath, fileName);
        }

        public string GetVersionCliLauncherPath(Version version)
        {
            if (version == null)
            {
                throw new ArgumentNullException(nameof(version));
            }

            var fileName = string.Format(SetupFileSystemConstants.CliLauncherVersionFileFormat, version.ProductFormat());
            return Path.Combine(_productFolderPath, fileName);
        }

        /// <summary>
        /// All four path builders follow one scheme: the version's ProductFormat text goes into a
        /// constant name format and is joined to the product folder. A null version throws before
        /// any formatting.
        /// </summary>
        public string GetVersionFolderPath(Version version)
        {
            if (version == null)
            {
                throw new ArgumentNullException(nameof(version));
            }

            var folderName = string.Format(SetupFileSystemConstants.ProductVersionFolderFormat, version.ProductFormat());
            return Path.Combine(_productFolderPath, folderName);
        }

        public string GetVersionTempFolderPath(Version version)
        {
            if (version == null)
            {
                throw new ArgumentNullException(nameof(version));
            }

            var folderName = string.Format(SetupFileSystemConstants.ProductVersionTempFolderFormat, version.ProductFormat());
            return Path.Combine(_productFolderPath, folderName);
        }

        /// <summary>
        /// Order is desktop launcher, CLI launcher, then version folder. Both launcher lookups run
        /// before the try block, so an exception from them propagates even when throwOnError is
        /// false. Inside the try, the first failure stops the remaining deletions; with
        /// throwOnError false it is only logged.
        /// </summary>
        public void RemoveVersion(Version version, bool throwOnError)
        {
            var versionFolderPath = GetVersionFolderPath(version);

            var foundDesktopLauncherPath = FindInstalledDesktopLauncherPath(version);
            var foundCliLauncherPath = FindInstalledCliLauncherPath(version);

            _logger.Info($"Removing version \"{version.ProductFormat()}\". throwOnError: {throwOnError}");
            try
            {
                if (foundDesktopLauncherPath != null)
                {
                    _logger.Info($"Removing version desktop launcher: \"{foundDesktopLauncherPath}\"");
                    _fileSystemService.DeleteFile(foundDesktopLauncherPath, true);
                    _logger.Info($"Version desktop launcher \"{foundDesktopLauncherPath}\" successfully removed");
                }

                if (foundCliLauncherPath != null)
                {
                    _logger.Info($"Removing version cli launcher: \"{foundCliLauncherPath}\"");
                    _fileSystemService.DeleteFile(foundCliLauncherPath, true);
                    _logger.Info($"Version cli launcher \"{foundCliLauncherPath}\" successfully removed");
                }

                // The folder is deleted recursively with DeleteFolder's throwOnError set to true.
                // Failures therefore reach the catch below and are handled by this method's own
                // throwOnError.
                if (_fileSystemService.ExistsFolder(versionFolderPath))
                {
                    _logger.Info($"Removing version \"{version.ProductFormat()}\" from folder \"{versionFolderPath}\"");
                    _fileSystemService.DeleteFolder(versionFolderPath, true, true);
                    _logger.Info($"Version \"{version.ProductFormat()}\" successfully removed");
                }

                _logger.Info($"Removing version \"{version.ProductFormat()}\" completed");
            }
            catch (Exception exception)
            {
                _logger.Warn(exception);
                if (throwOnError)
                {
                    // Wrapping in SetupException with UnableToRemoveApplicationFiles gives callers
                    // one error kind, whichever deletion failed.
                    throw new SetupException(SetupError.UnableToRemoveApplicationFiles, exception);
                }
            }
        }

        /// <summary>
        /// A missing temp folder is ignored. Unlike RemoveVersion, failures go straight to
        /// DeleteFolder's throwOnError instead of being wrapped.
        /// </summary>
        public void RemoveVersionTemp(Version version, bool throwOnError)
        {
            var versionFolderPath = GetVersionTempFolderPath(version);

            if (!_fileSystemService.ExistsFolder(versionFolderPath))
            {
                return;
            }

            _fileSystemService.DeleteFolder(versionFolderPath, true, throwOnError);
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// CLI counterpart of GetDefaultDesktopLauncherVersion: null when the file is missing or
        /// has no parseable file version.
        /// </summary>
        public Version GetDefaultCliLauncherVersion()
        {
            if (!_fileSystemService.ExistsFile(DefaultCliLauncherPath))
            {
                return null;
            }

            return _fileSystemService.GetFileVersion(DefaultCliLauncherPath);
        }

        private static Version ParseVersionFromFolderPath(string folderPath, string prefix)
        {
            if (prefix == null)
            {
                throw new ArgumentNullException(nameof(prefix));
            }

            if (string.IsNullOrWhiteSpace(folderPath))
            {
                return null;
            }

            // Only the last path segment is tested, so the parent path cannot affect the match.
            var folderName = Path.GetFileName(folderPath);
            if (!folderName.StartsWith(prefix))
            {
                return null;
            }

            var versionPart = folderName.Substring(prefix.Length);
            if (string.IsNullOrWhiteSpace(versionPart) || !Version.TryParse(versionPart, out var version))
            {
                return null;
            }

            return version;
        }

        private static Version ParseVersionFromDesktopLauncherPath(string launcherPath)
        {
            if (string.IsNullOrWhiteSpace(launcherPath))
            {
                return null;
            }

            // The extension is stripped first, so a name made of the prefix plus 2.1.32.350.exe
            // parses as 2.1.32.350. Names that fail TryParse give null instead of throwing.
            var fileName = Path.GetFileNameWithoutExtension(launcherPath);
            if (!fileName.StartsWith(SetupFileSystemConstants.DesktopLauncherVersionFilePrefix))
            {
                return null;
            }

            var versionPart = fileName.Substring(SetupFileSystemConstants.DesktopLauncherVersionFilePrefix.Length);
            if (string.IsNullOrWhiteSpace(versionPart) || !Version.TryParse(versionPart, out var version))
            {
                return null;
            }

            return version;
        }

        /// <summary>
        /// Same rules as the desktop parser, using the CLI launcher prefix.
        /// </summary>
        private static Version ParseVersionFromCliLauncherPath(string launcherPath)
        {
            if (string.IsNullOrWhiteSpace(launcherPath))
            {
                return null;
            }

            var fileName = Path.GetFileNameWithoutExtension(launcherPath);
            if (!fileName.StartsWith(SetupFileSystemConstants.CliLauncherVersionFilePrefix))
            {
                return null;
            }

            var versionPart = fileName.Substring(SetupFileSystemConstants.CliLauncherVersionFilePrefix.Length);
            if (string.IsNullOrWhiteSpace(versionPart) || !Version.TryParse(versionPart, out var version))
            {
                return null;
            }

            return version;
        }

        /// <summary>
        /// The default launcher wins only when its file version equals the requested one by Version
        /// value equality. Otherwise the versioned launcher path is returned if that file exists,
        /// else null.
        /// </summary>
        private string FindInstalledDesktopLauncherPath(Version version)
        {
            if (version == null)
            {
                throw new ArgumentNullException(nameof(version));
            }

            // Look for default desktop launcher
            var defaultVersion = GetDefaultDesktopLauncherVersion();
            if (defaultVersion != null && defaultVersion == version)
            {
                return DefaultDesktopLauncherPath;
            }

            // Look for version desktop launcher
            var versionDesktopLauncherPath = GetVersionDesktopLauncherPath(version);
            if (!_fileSystemService.ExistsFile(versionDesktopLauncherPath))
            {
                return null;
            }

            return versionDesktopLauncherPath;
        }

        /// <summary>
        /// Same lookup order as FindInstalledDesktopLauncherPath, applied to CLI launchers.
        /// </summary>
        private string FindInstalledCliLauncherPath(Version version)
        {
            if (version == null)
            {
                throw new ArgumentNullException(nameof(version));
            }

            // Look for default cli launcher
            var defaultVersion = GetDefaultCliLauncherVersion();
            if (defaultVersion != null && defaultVersion == version)
            {
                return DefaultCliLauncherPath;
            }

            // Look for version cli launcher
            var versionCliLauncherPath = GetVersionCliLauncherPath(version);
            if (!_fileSystemService.ExistsFile(versionCliLauncherPath))
            {
                return null;
            }

            return versionCliLauncherPath;
        }

        #endregion
    }
}
