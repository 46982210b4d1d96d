/*
 * Disposable bundle of what a setup run needs: the manifest, the 64-bit flag, the uninstall
 * section, the file system, the report engine and the build type provider. ProbeInstallerRootUrls
 * runs asynchronously. The two factory methods create web clients that write into the given
 * temporary folder and take a cancellation token. The product client also takes an alternative
 * source folder.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using miriNex.Setup.Configuration;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.FileSystem;
using miriNex.Setup.Metadata;
using miriNex.Setup.Registry;
using miriNex.Setup.Web;

namespace miriNex.Setup
{
    public interface ISetupContext : IDisposable
    {
        Manifest Manifest { get; }

        bool Is64Bit { get; }

        IUninstallSection UninstallSection { get; }

        ISetupFileSystem FileSystem { get; }

        ISetupReportEngine ReportEngine { get; }

        IBuildTypeProvider BuildTypeProvider { get; }

        Task ProbeInstallerRootUrls();
        
        IRuntimeWebClient CreateRuntimeWebClient(string outputTempFolder, CancellationToken cancellationToken);

        IProductWebClient CreateProductWebClient(string outputTempFolder, string alternativeSourceFolder, CancellationToken cancellationToken);
    }
}
