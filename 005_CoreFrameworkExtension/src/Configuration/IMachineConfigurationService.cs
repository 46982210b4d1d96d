/*
 * Machine facts: processor count, process bitness and the Windows directory.
 */
namespace Core.Framework.Extension.Configuration
{
    public interface IMachineConfigurationService
    {
        int ProcessorCount { get; }

        bool Is64BitProcess { get; }

        string WindowsDirectory { get; }
    }
}
