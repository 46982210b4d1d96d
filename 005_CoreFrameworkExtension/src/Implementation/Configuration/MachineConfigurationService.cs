/*
 * Reports facts about the current machine and process straight from System.Environment: processor
 * count, process bitness and the Windows folder path, read again on each access.
 */
namespace Core.Framework.Extension.Implementation.Configuration
{
    using System;

    using Core.Autofac.Extension;
    using Core.Framework.Extension.Configuration;

    [Export(typeof(IMachineConfigurationService))]
    public class MachineConfigurationService : IMachineConfigurationService
    {
        #region Public Properties

        public int ProcessorCount => Environment.ProcessorCount;

        public bool Is64BitProcess => Environment.Is64BitProcess;

        public string WindowsDirectory => Environment.GetFolderPath(Environment.SpecialFolder.Windows);

        #endregion
    }
}
