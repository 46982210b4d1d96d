namespace miriNex.Setup.FileSystem
{
    public static class PackedRuntimeFileUriPathProvider
    {
        #region Methods

        public static string GetUriPath(bool is64BitOperatingSystem, string netVersion)
        {
            var packageFileName = $"dotnet-{netVersion}-{(is64BitOperatingSystem ? "x64" : "x86")}.7z";
            return $"dotnet/{netVersion}/{packageFileName}";
        }

        #endregion
    }
}
