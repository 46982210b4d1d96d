/*
 * Returns the process command-line arguments as an array.
 */
namespace miriNex.Setup.Tools
{
    public interface IEnvironmentWrapper
    {
        string[] GetCommandLineArgs();
    }
}
