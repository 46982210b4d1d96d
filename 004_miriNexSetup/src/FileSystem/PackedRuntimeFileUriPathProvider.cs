/*
 * Builds the relative download path of a packed runtime. A shared format is filled with the
 * runtime version and an x64 or x86 tag, and the result is placed under dotnet/<version>/.
 */
namespace miriNex.Setup.FileSystem
{
    public static class PackedRuntimeFileUriPathProvider
    {
        #region Methods

        public static string GetUriPath(bool is64BitOperatingSystem, string netVersion)
        {
            var packageFileName = string.Format(SetupFileSystemConstants.PackedRuntimeFileNameFormat, netVersion, is64BitOperatingSystem ? SetupFileSystemConstants.X64 : SetupFileSystemConstants.X86);
            return $"dotnet/{netVersion}/{packageFileName}";
        }

        #endregion
    }
}
