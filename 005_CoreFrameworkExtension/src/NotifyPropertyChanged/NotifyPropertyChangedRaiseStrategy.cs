/*
 * Holds a process-wide raise strategy, which starts as the direct one. SetInstance replaces it for
 * every later caller that reads Instance.
 */
namespace Core.Framework.Extension.NotifyPropertyChanged
{
    public static class NotifyPropertyChangedRaiseStrategy
    {
        public static INotifyPropertyChangedRaiseStrategy Instance { get; private set; } = new DirectNotifyPropertyChangedRaiseStrategy();

        public static void SetInstance(INotifyPropertyChangedRaiseStrategy strategy)
        {
            Instance = strategy;
        }
    }
}
