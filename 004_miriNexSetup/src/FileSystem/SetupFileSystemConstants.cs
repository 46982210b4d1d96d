/*
 * Central names, patterns and relative paths for the product's files and folders. Prefixes, format
 * strings and search patterns are built from shared constants, so related values stay consistent.
 */
namespace miriNex.Setup.FileSystem
{
    public static class SetupFileSystemConstants
    {
        public const string RuntimeFolderName = "dotnet";

        public const string CompanyFolderName = "Teldalio";
        public const string ProductFamilyFolderName = "miriNex";
        public const string DesktopLauncherFileWithoutExtension = "miriNex";
        /// <summary>
        /// Versioned launchers add a prefix and version, so version 4.8.1 gives miriNex_4.8.1.exe.
        /// </summary>
        public const string DesktopLauncherFile = DesktopLauncherFileWithoutExtension + ".exe";
        public const string DesktopLauncherRuntimeConfigFile = DesktopLauncherFileWithoutExtension + ".runtimeconfig.json";
        public const string DesktopLauncherVersionFilePrefix = "miriNex_";
        /// <summary>
        /// string.Format with a version fills the placeholder. The search pattern replaces it with
        /// *, so enumeration finds every versioned desktop launcher.
        /// </summary>
        public const string DesktopLauncherVersionFileFormat = DesktopLauncherVersionFilePrefix + "{0}.exe";
        public const string DesktopLauncherVersionFileSearchPattern = DesktopLauncherVersionFilePrefix + "*.exe";

        public const string CliLauncherFile = "mirinex-cli.exe";
        /// <summary>
        /// Version 4.8.1 gives mirinex-cli_4.8.1.exe; prefix, format and pattern must stay in step.
        /// </summary>
        public const string CliLauncherVersionFileFormat = "mirinex-cli_{0}.exe";
        public const string CliLauncherVersionFileSearchPattern = "mirinex-cli_*.exe";
        public const string CliLauncherVersionFilePrefix = "mirinex-cli_";

        /// <summary>
        /// Has two placeholders: {0} follows mirinex- and {1} sits right before .exe.
        /// </summary>
        public const string SetupFileNameFormat = "mirinex-{0}-setup{1}.exe";

        public const string NoUpdatesFileName = "no_updates";

        /// <summary>
        /// Resolves to miriNex.version.
        /// </summary>
        public const string VersionFileName = ProductFamilyFolderName + ".version";

        public const string IconFile = "icon.ico";

        public const string UninstallFile = "uninstall.exe";

        public const string InstallFile = "install.exe";

        public const string AlgoExtension = ".algo";

        public const string LnkExtension = ".lnk";

        public const string X64 = "x64";
        public const string X86 = "x86";

        public const string ProductVersionFolderPrefix = "app_";

        /// <summary>
        /// Version 4.8.1 gives app_4.8.1. Temporary folders use the _apptemp_ prefix instead, so
        /// neither search pattern matches the other kind of folder.
        /// </summary>
        public const string ProductVersionFolderFormat = ProductVersionFolderPrefix + "{0}";

        public const string ProductVersionFolderSearchPattern = ProductVersionFolderPrefix + "*";

        public const string ProductVersionTempFolderPrefix = "_apptemp_";

        public const string ProductVersionTempFolderFormat = ProductVersionTempFolderPrefix + "{0}";

        public const string ProductVersionTempFolderSearchPattern = ProductVersionTempFolderPrefix + "*";

        public const string ProductSettings = "Settings";

        /// <summary>
        /// These relative paths are written with Windows backslash separators.
        /// </summary>
        public const string CoreRuntimeRefFolderRelativePath = "packs\\Microsoft.NETCore.App.Ref";
        public const string CoreRuntimeFolderRelativePath = "shared\\Microsoft.NETCore.App";

        public const string AspNetRuntimeFolderRelativePath = "shared\\Microsoft.AspNetCore.App";

        public const string DesktopRuntimeFolderRelativePath = "shared\\Microsoft.WindowsDesktop.App";

        /// <summary>
        /// Formatting with 4.8.1 and x64 gives dotnet-4.8.1-x64.7z.
        /// </summary>
        public const string PackedRuntimeFileNameFormat = "dotnet-{0}-{1}.7z";
    }
}
