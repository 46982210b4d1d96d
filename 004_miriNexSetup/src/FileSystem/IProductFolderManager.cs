/*
 * Maps product versions to their installed and temporary folders and to their launcher paths. It
 * also lists which versions exist in either place and removes them.
 */
using System;

namespace miriNex.Setup.FileSystem
{
    public interface IProductFolderManager
    {
        string DefaultDesktopLauncherPath { get; }

        string DefaultCliLauncherPath { get; }

        bool ExistsVersion(Version version);

        Version GetDefaultDesktopLauncherVersion();

        Version[] GetExistingVersions();

        /// <summary>
        /// The Temp variants mirror their plain counterparts for temporary version folders.
        /// </summary>
        Version[] GetExistingVersionsTemp();

        string GetVersionDesktopLauncherPath(Version version);

        string GetVersionCliLauncherPath(Version version);

        string GetVersionFolderPath(Version version);

        string GetVersionTempFolderPath(Version version);

        void RemoveVersion(Version version, bool throwOnError);

        void RemoveVersionTemp(Version version, bool throwOnError);

        Version GetDefaultCliLauncherVersion();
    }
}
