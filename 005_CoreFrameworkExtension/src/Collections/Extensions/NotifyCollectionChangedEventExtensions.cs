/*
 * Raises a collection-changed event from a possibly null handler and does nothing when no handlers
 * are attached. DebuggerStepThrough keeps the debugger from stepping into it.
 */
using System.Collections.Specialized;
using System.Diagnostics;

namespace Core.Framework.Extension.Collections.Extensions
{
    public static class NotifyCollectionChangedEventExtensions
    {
        [DebuggerStepThrough]
        public static void Raise(this NotifyCollectionChangedEventHandler? action, INotifyCollectionChanged sender,
            NotifyCollectionChangedEventArgs propertyChangedEventArgs)
        {
            action?.Invoke(sender, propertyChangedEventArgs);
        }
    }
}
