/*
 * An event that does nothing: adding or removing a listener has no effect, so nothing is ever held
 * or raised.
 */
using System;

namespace Core.Framework.Extension.Application.Events
{
    [Serializable]
    public record struct VoidEvent<TListener> : IEvent<TListener>
    {
        public void AddListener(TListener listener, bool verifyListenerIsUnique = true) { }

        public void RemoveListener(TListener listener) { }
    }
}
