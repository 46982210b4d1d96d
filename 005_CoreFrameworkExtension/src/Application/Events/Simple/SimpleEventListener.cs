/*
 * Wraps plain Action delegates as simple-event listeners so that a lambda can be subscribed.
 * OnEvent invokes the stored delegate. Each wrapper compares by reference, so removing a listener
 * needs the same wrapper instance, not a new wrapper around the same delegate.
 */
using System;

using Core.Autofac.Extension;

namespace Core.Framework.Extension.Application.Events.Simple
{
    public class SimpleEventListener : ISimpleEventListener
    {
        private readonly Action _eventHandler;

        public SimpleEventListener(Action eventHandler)
        {
            _eventHandler = eventHandler;
        }

        public void OnEvent()
        {
            _eventHandler();
        }
    }

    public class SimpleEventListener<T> : ISimpleEventListener<T>
    {
        private readonly Action<T> _eventHandler;

        public SimpleEventListener(Action<T> eventHandler)
        {
            _eventHandler = eventHandler;
        }

        public void OnEvent(T value)
        {
            _eventHandler(value);
        }
    }
}
