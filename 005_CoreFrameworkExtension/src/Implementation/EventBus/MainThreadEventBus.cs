/*
 * Event bus that keeps callbacks per exact message type and delivers a sent message by queuing
 * every matching callback on the main-thread dispatcher. Subscribe, Unsubscribe and the lookup in
 * Send share one lock; Send copies the list under the lock and dispatches outside it, so changes
 * during dispatch affect only later sends. Unsubscribe relies on CallbackWrapper value equality to
 * find the stored entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Framework.Extension.Application.Instrumentation.Log;
using Core.Framework.Extension.Callbacks;
using Core.Framework.Extension.Threading;
using ICallbackWrapper = Core.Framework.Extension.Threading.Callbacks.ICallbackWrapper;

namespace Core.Framework.Extension.Implementation.EventBus
{
    public class MainThreadEventBus : Extension.EventBus.IEventBus
    {
        private readonly IMainThreadDispatcher _mainThreadDispatcher;
        private readonly Dictionary<Type, IList<ICallbackWrapper>> _registeredCallbacks = new Dictionary<Type, IList<ICallbackWrapper>>();
        private static readonly ILogger Logger = LoggerFactory.GetClassLogger("MainThreadEventBus");
        /// <summary>
        /// Static, so all bus instances share this one lock.
        /// </summary>
        private static readonly object SyncObject = new object();

        public MainThreadEventBus(IMainThreadDispatcher mainThreadDispatcher)
        {
            _mainThreadDispatcher = mainThreadDispatcher;
        }

        public void Subscribe<TMessage>(Action<TMessage> callback)
        {
            lock (SyncObject)
            {
                if (!_registeredCallbacks.ContainsKey(typeof (TMessage)))
                {
                    _registeredCallbacks.Add(typeof (TMessage), new List<ICallbackWrapper>());
                }
                // Duplicates are kept: subscribing the same callback twice gets it queued twice
                // per message.
                _registeredCallbacks[typeof (TMessage)].Add(new CallbackWrapper<TMessage>(callback));
            }
        }

        public void Send(object message)
        {
            ICallbackWrapper[] callbacks;
            lock (SyncObject)
            {
                IList<ICallbackWrapper> registeredCallbacks;
                // Lookup uses the exact runtime type, so subscribers to a base type or interface
                // are not reached; a null message throws here.
                if (!_registeredCallbacks.TryGetValue(message.GetType(), out registeredCallbacks)) return;
                callbacks = registeredCallbacks.ToArray();
            }
            foreach (var callbackWrapper in callbacks)
            {
                try
                {
                    // Each callback has its own try, so a failure while queuing one does not stop
                    // the rest.
                    _mainThreadDispatcher.ExecuteAsync(() => callbackWrapper.Invoke(message), DispatcherPriority.Middle, Cancellation.PublicCancellationToken.None);
                }
                catch (Exception ex)
                {
                    Logger.ErrorException("Can't publish response", ex);
                }
            }
        }

        public void Unsubscribe<TMessage>(Action<TMessage> callback)
        {
            lock (SyncObject)
            {
                IList<ICallbackWrapper> registeredCallbacks;
                if (_registeredCallbacks.TryGetValue(typeof (TMessage), out registeredCallbacks))
                {
                    // List.Remove drops only the first equal wrapper, and the list stays in the
                    // dictionary even when empty.
                    registeredCallbacks.Remove(new CallbackWrapper<TMessage>(callback));
                }
            }
        }
    }
}
