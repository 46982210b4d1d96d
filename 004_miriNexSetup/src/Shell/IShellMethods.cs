/*
 * Exposes a single call that signals file associations have changed.
 */
namespace miriNex.Setup.Shell
{
    public interface IShellMethods
    {
        void NotifyAssociationsChanged();
    }
}
