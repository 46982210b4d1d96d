/*
 * Creates an external process wrapper bound to one executable file.
 */
namespace miriNex.Setup.Tools
{
    public interface ISetupExternalProcessFactory
    {
        IExternalProcess Create(string executableFile);
    }
}
