/*
 * Creates a new ExternalProcess for the given executable on every call; nothing is cached.
 */
namespace miriNex.Setup.Tools
{
    public class SetupExternalProcessFactory : ISetupExternalProcessFactory
    {
        public IExternalProcess Create(string executableFile)
        {
            return new ExternalProcess(executableFile);
        }
    }
}
