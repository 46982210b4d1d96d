using System;
using miriNex.Setup.ClickOnce.Steps;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.FileSystem;
using miriNex.Setup.Registry;

namespace miriNex.Setup.ClickOnce
{
    /// <summary>
    /// Removes a ClickOnce installation: its registry records, its start-menu and desktop entries,
    /// then its uninstall entry. The steps are independent, so a step that throws is logged and
    /// the steps after it still run.
    /// </summary>
    public class ClickOnceUninstaller
    {
        private static readonly ISetupLogger Logger = SetupLoggerFactory.GetClassLogger(nameof(ClickOnceUninstaller));

        private readonly IUninstallSection _uninstallSection;
        private readonly ISetupFileSystem _fileSystem;

        public ClickOnceUninstaller(IUninstallSection uninstallSection, ISetupFileSystem fileSystem)
        {
            _uninstallSection = uninstallSection;
            _fileSystem = fileSystem;
        }

        public void Uninstall()
        {
            // Each step is created when its turn comes, so RemoveRegistryKeys reads the registry
            // inside its own try; RemoveUninstallEntry goes last, as the others read its section.
            var steps = new Func<IUninstallStep>[]
            {
                () => new RemoveRegistryKeys(_uninstallSection),
                () => new RemoveStartMenuEntry(_uninstallSection, _fileSystem),
                () => new RemoveUninstallEntry(_uninstallSection)
            };

            foreach (var createStep in steps)
            {
                try
                {
                    createStep().Execute();
                }
                catch (Exception exception)
                {
                    Logger.Error(exception, "A ClickOnce uninstall step failed.");
                }
            }
        }
    }
}
