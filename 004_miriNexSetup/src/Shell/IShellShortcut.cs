/*
 * Loads a shortcut by path, exposing its target, working directory and arguments along with a Save
 * call.
 */
namespace miriNex.Setup.Shell
{
    public interface IShellShortcutLoader
    {
        IShellShortcut Load(string path);
    }

    public interface IShellShortcut
    {
        string Target { get; set; }

        string WorkingDirectory { get; set; }

        string Arguments { get; set; }

        void Save();
    }
}
