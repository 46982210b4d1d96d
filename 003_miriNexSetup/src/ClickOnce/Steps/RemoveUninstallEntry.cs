/*
 * Uninstall step that removes the uninstall entry by delegating entirely to the section's own
 * Remove method.
 */
using miriNex.Setup.Registry;

namespace miriNex.Setup.ClickOnce.Steps
{
    internal class RemoveUninstallEntry : IUninstallStep
    {
        private readonly IUninstallSection _uninstallInfo;

        public RemoveUninstallEntry(IUninstallSection uninstallInfo)
        {
            _uninstallInfo = uninstallInfo;
        }

        public void Execute()
        {
            _uninstallInfo.Remove();
        }
    }
}
