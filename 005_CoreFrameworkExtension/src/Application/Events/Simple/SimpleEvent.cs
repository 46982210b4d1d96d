/*
 * Simple events raise by handing a static callback to the base class's ForEachListener, which
 * invokes it per listener. The generic version passes the value alongside the callback, so the
 * callback captures nothing.
 */
using Core.Framework.Extension.Threading;

namespace Core.Framework.Extension.Application.Events.Simple
{
    public class SimpleEvent : Event<ISimpleEventListener>, ISimpleEvent
    {
        /// <summary>
        /// The thread kind is passed through unchanged to the base event.
        /// </summary>
        public SimpleEvent(ThreadKind threadKind)
            : base(threadKind) { }

        public SimpleEvent() { }

        public void Raise()
        {
            ForEachListener(RaiseEvent);
        }

        private static void RaiseEvent(ISimpleEventListener l)
        {
            l.OnEvent();
        }
    }

    public class SimpleEvent<T> : Event<ISimpleEventListener<T>>, ISimpleEvent<T>
    {
        public SimpleEvent(ThreadKind threadKind)
            : base(threadKind) { }

        public SimpleEvent() { }

        public void Raise(T value)
        {
            this.ForEachListener(RaiseEvent, value);
        }

        private static void RaiseEvent(T value, ISimpleEventListener<T> l)
        {
            l.OnEvent(value);
        }
    }
}
