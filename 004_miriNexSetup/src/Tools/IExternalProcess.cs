/*
 * Runs a program with arguments and returns an int, or runs a shell command line and returns a
 * bool.
 */
namespace miriNex.Setup.Tools
{
    public interface IExternalProcess
    {
        int Run(params string[] args);

        bool RunInShell(string commandLine);
    }
}
