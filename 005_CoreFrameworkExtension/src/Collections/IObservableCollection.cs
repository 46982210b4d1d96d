/*
 * IObservableCollection joins list access with collection and property change events. The factory
 * creates plain observable collections and deferrable ones, each of them empty, from a List, or
 * from any sequence.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Core.Framework.Extension.Collections
{
    public interface IObservableCollection<T> : IList<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
    }

    public interface IObservableCollectionFactory
    {
        IObservableCollection<T> Create<T>();

        ObservableEnumerableCollection<T> Create<T>(List<T> list);

        ObservableEnumerableCollection<T> Create<T>(IEnumerable<T> collection);

        DeferrableObservableCollection<T> CreateDeferrable<T>();

        DeferrableObservableCollection<T> CreateDeferrable<T>(IEnumerable<T> collection);

        DeferrableObservableCollection<T> CreateDeferrable<T>(List<T> list);
    }
}
