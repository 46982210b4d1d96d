/*
 * One action of an uninstall sequence, run by Execute with no arguments and no result.
 */
namespace miriNex.Setup.ClickOnce.Steps
{
    internal interface IUninstallStep
    {
        void Execute();
    }
}
