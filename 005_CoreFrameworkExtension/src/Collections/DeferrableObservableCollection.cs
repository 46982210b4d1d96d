/*
 * Batches change notifications. DeferNotifications raises a count of open deferrals. While that
 * count is above zero, OnCollectionChanged drops every event and only records that one happened.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Core.Framework.Extension.Disposables;

namespace Core.Framework.Extension.Collections
{
    /// <summary>
    /// While a deferral is open, changes raise no CollectionChanged; closing the last one raises a
    /// single Reset if anything changed meanwhile.
    /// </summary>
    public class DeferrableObservableCollection<T> : ObservableEnumerableCollection<T>
    {
        /// <summary>
        /// Deferrals nest: while any handle is still open, events stay held back.
        /// </summary>
        private int _deferrals;
        private bool _changedWhileDeferred;

        public DeferrableObservableCollection()
        {
        }

        public DeferrableObservableCollection(List<T> list) : base(list)
        {
        }

        public DeferrableObservableCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        public IDisposable DeferNotifications()
        {
            _deferrals++;
            return new RelayDisposable(() =>
            {
                // Each handle runs this once, because RelayDisposable ignores repeated Dispose
                // calls, so the count cannot be driven below zero. Example: open two deferrals,
                // add an item, and close one; the count is 1 and nothing is raised. Close the
                // second; the count is 0 and one Reset is raised.
                if (--_deferrals == 0 && _changedWhileDeferred)
                {
                    // The flag is cleared first so that the next batch starts clean. At count zero
                    // the Reset passes through the override to the base.
                    _changedWhileDeferred = false;
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            });
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_deferrals > 0)
            {
                _changedWhileDeferred = true;
                return;
            }

            base.OnCollectionChanged(e);
        }
    }
}
