/*
 * Dispatcher priority levels; TimerPriority.Normal maps to Middle.
 */
namespace Core.Framework.Extension.Threading
{
    public enum DispatcherPriority
    {
        High,
        Middle,
        Low
    }
}
