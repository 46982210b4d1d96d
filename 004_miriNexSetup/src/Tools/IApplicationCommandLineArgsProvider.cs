/*
 * Supplies the application's command line both as split arguments and as one string.
 */
namespace miriNex.Setup.Tools
{
    public interface IApplicationCommandLineArgsProvider
    {
        string[] GetArgs();

        string GetCommandLine();
    }
}
