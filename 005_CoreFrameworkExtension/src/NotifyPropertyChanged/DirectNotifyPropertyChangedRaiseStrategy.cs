/*
 * Raises PropertyChanged at once on the calling thread; with no subscribers it does nothing.
 */
using System.ComponentModel;

namespace Core.Framework.Extension.NotifyPropertyChanged
{
    public class DirectNotifyPropertyChangedRaiseStrategy : INotifyPropertyChangedRaiseStrategy
    {
        public void Raise(PropertyChangedEventHandler handler, INotifyPropertyChanged obj, PropertyChangedEventArgs args)
        {
            handler?.Invoke(obj, args);
        }
    }
}
