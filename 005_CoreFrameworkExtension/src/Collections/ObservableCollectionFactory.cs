/*
 * Factory for observable collections. It returns either plain ObservableEnumerableCollection or
 * DeferrableObservableCollection instances, empty or seeded with items.
 */
using System.Collections.Generic;
using Core.Autofac.Extension;

namespace Core.Framework.Extension.Collections
{
    [Export(InstanceKind.PerDependency, typeof(IObservableCollectionFactory))]
    public class ObservableCollectionFactory : IObservableCollectionFactory
    {
        /// <summary>
        /// Only this overload returns the interface; the seeded overloads return the concrete type.
        /// </summary>
        public IObservableCollection<T> Create<T>()
        {
            return new ObservableEnumerableCollection<T>();
        }

        /// <summary>
        /// The separate List overload maps a List argument to the collection's List constructor
        /// rather than its IEnumerable one.
        /// </summary>
        public ObservableEnumerableCollection<T> Create<T>(List<T> list)
        {
            return new ObservableEnumerableCollection<T>(list);
        }

        public ObservableEnumerableCollection<T> Create<T>(IEnumerable<T> collection)
        {
            return new ObservableEnumerableCollection<T>(collection);
        }

        /// <summary>
        /// The deferrable variants take the same three forms as the plain ones.
        /// </summary>
        public DeferrableObservableCollection<T> CreateDeferrable<T>()
        {
            return new DeferrableObservableCollection<T>();
        }

        public DeferrableObservableCollection<T> CreateDeferrable<T>(IEnumerable<T> collection)
        {
            return new DeferrableObservableCollection<T>(collection);
        }

        public DeferrableObservableCollection<T> CreateDeferrable<T>(List<T> list)
        {
            return new DeferrableObservableCollection<T>(list);
        }
    }
}
