/*
 * Reports whether a runtime version is installed, lists obsolete runtime versions, and opens a
 * cleanup transaction for a runtime version, with an out exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace miriNex.Setup.FileSystem
{
    public interface IRuntimeFolderManager
    {
        bool IsRuntimeInstalled(string netVersion);

        ITransaction BeginCleanRuntimeTransaction(string netVersion, [NotNullWhen(false)] out Exception? exception);

        string[] GetObsoleteRuntimeVersions();
    }
}
