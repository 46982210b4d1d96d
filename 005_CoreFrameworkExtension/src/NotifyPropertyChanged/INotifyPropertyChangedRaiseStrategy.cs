/*
 * Decides how a PropertyChanged handler is called for an object and its arguments.
 */
using System.ComponentModel;

namespace Core.Framework.Extension.NotifyPropertyChanged
{
    public interface INotifyPropertyChangedRaiseStrategy
    {
        void Raise(PropertyChangedEventHandler handler, INotifyPropertyChanged obj, PropertyChangedEventArgs args);
    }
}
