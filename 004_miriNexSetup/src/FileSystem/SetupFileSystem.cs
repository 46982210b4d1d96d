/*
 * Computes every path the setup works with once, at construction, together with the services that
 * act on them. Product and runtime folders sit under the company folder in local application data;
 * product settings go under the company folder in roaming application data. The file system
 * service is created before FileOperations, which receives it.
 */
using System;
using System.IO;
using System.Reflection;
using miriNex.Setup.Diagnostic;

namespace miriNex.Setup.FileSystem
{
    public class SetupFileSystem : ISetupFileSystem
    {
        public SetupFileSystem(string productFolderName)
        {
            // SpecialFolderOption.Create makes the local application data folder exist if it
            // doesn't yet, so the combined paths have a real root.
            var mirinexLocalAppDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                Environment.SpecialFolderOption.Create);

            CompanyFolderPath = Path.Combine(mirinexLocalAppDataFolderPath, SetupFileSystemConstants.CompanyFolderName);
            ProductFamilyFolderPath = Path.Combine(CompanyFolderPath, SetupFileSystemConstants.ProductFamilyFolderName);
            // Resulting layout: <LocalAppData>/<company>/<family>/<product> for the product, and
            // <LocalAppData>/<company>/<runtime> for runtimes beside the family folder.
            ProductFolderPath = Path.Combine(ProductFamilyFolderPath, productFolderName);
            RuntimeFolderPath = Path.Combine(CompanyFolderPath, SetupFileSystemConstants.RuntimeFolderName);
            UserDesktopFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory, Environment.SpecialFolderOption.Create);
            UserProgramsFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Programs, Environment.SpecialFolderOption.Create);
            EntryPath = GetEntryAssemblyLocation();
            UninstallPath = Path.Combine(ProductFolderPath, SetupFileSystemConstants.UninstallFile);

            Service = new SetupFileSystemService();
            FileOperations = new FileOperations(Service);

            ProductSettingsFolderPath = GetProductSettingsFolderPath(productFolderName);
        }

        public string CompanyFolderPath { get; }

        public string ProductFamilyFolderPath { get; }

        public string ProductFolderPath { get; }

        public string RuntimeFolderPath { get; }

        public string UserDesktopFolderPath { get; }

        public string UserProgramsFolderPath { get; }

        public string EntryPath { get; }

        public string UninstallPath { get; }

        public string ProductSettingsFolderPath { get; }

        public ISetupFileSystemService Service { get; }

        public IFileOperations FileOperations { get; }

        private static string GetProductSettingsFolderPath(string productFolderName)
        {
            // Uses roaming ApplicationData without the Create option, and the settings folder
            // itself is not created here.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), SetupFileSystemConstants.CompanyFolderName, SetupFileSystemConstants.ProductSettings, productFolderName);

        }

        /// <summary>
        /// Throws InvalidOperationException when there is no managed entry assembly, as when hosted
        /// from unmanaged code, so construction fails.
        /// </summary>
        private static string GetEntryAssemblyLocation()
        {
            var assembly = Assembly.GetEntryAssembly();
            if (assembly == null)
            {
                throw new InvalidOperationException();
            }

            return assembly.Location;
        }
    }
}
