/*
 * Adapts a typed Action<TResponse> to the untyped ICallbackWrapper so callbacks for different
 * message types can share one list. Equality and hash code follow the wrapped delegate, so a new
 * wrapper around an equal delegate matches a stored one, which lets a list remove an entry by
 * value.
 */
using System;
using Core.Framework.Extension.Threading.Callbacks;

namespace Core.Framework.Extension.Callbacks
{
    public class CallbackWrapper<TResponse> : ICallbackWrapper
    {
        private readonly Action<TResponse> _callback;

        public CallbackWrapper(Action<TResponse> callback)
        {
            _callback = callback;
        }

        public void Invoke(object response)
        {
            // The cast throws InvalidCastException when response is not a TResponse.
            _callback((TResponse) response);
        }

        public bool Equals(CallbackWrapper<TResponse> other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Delegate equality compares target and method, so two delegates made from the same
            // method on the same object are equal.
            return Equals(other._callback, _callback);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Exact type match: a wrapper with another TResponse or a derived wrapper type is
            // never equal.
            if (obj.GetType() != typeof (CallbackWrapper<TResponse>))
            {
                return false;
            }
            return Equals((CallbackWrapper<TResponse>) obj);
        }

        public override int GetHashCode()
        {
            return _callback != null ? _callback.GetHashCode() : 0;
        }
    }
}
