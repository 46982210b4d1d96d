/*
 * ObservableCollection<T> that also implements IObservableCollection<T>. Its three constructors
 * pass straight to the base, starting empty or with the given items.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Core.Framework.Extension.Collections
{
    public class ObservableEnumerableCollection<T> : ObservableCollection<T>, IObservableCollection<T>
    {
        public ObservableEnumerableCollection()
        {
        }

        public ObservableEnumerableCollection(List<T> list) : base(list)
        {
        }

        public ObservableEnumerableCollection(IEnumerable<T> collection) : base(collection)
        {
        }
    }
}
