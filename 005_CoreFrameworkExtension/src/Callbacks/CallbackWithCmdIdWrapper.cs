/*
 * Adapts a typed callback taking a response and a command id to an untyped Invoke, casting the
 * response to TResponse. Equality and hash code follow the wrapped delegate, so two wrappers
 * around equal delegates compare equal and can be found or removed in collections.
 */
using System;
using Core.Framework.Extension.Threading.Callbacks;

namespace Core.Framework.Extension.Callbacks;

public class CallbackWithCmdIdWrapper<TResponse> : ICallbackWithCmdIdWrapper
{
    private readonly Action<TResponse, string> _callback;

    public CallbackWithCmdIdWrapper(Action<TResponse, string> callback)
    {
        _callback = callback;
    }

    public void Invoke(object response, string cmdId)
    {
        // A response of another type throws InvalidCastException, and a null response for a
        // value-type TResponse throws NullReferenceException.
        var responseTyped = (TResponse)response;
        _callback.Invoke(responseTyped, cmdId);
    }

    public bool Equals(CallbackWithCmdIdWrapper<TResponse>? other)
    {
        if (other is null)
        {
            return false;
        }
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        return Equals(other._callback, _callback);
    }

    public override bool Equals(object? obj)
    {
        if (obj is null)
        {
            return false;
        }
        if (ReferenceEquals(this, obj))
        {
            return true;
        }
        if (obj.GetType() != typeof(CallbackWithCmdIdWrapper<TResponse>))
        {
            return false;
        }

        return Equals((CallbackWithCmdIdWrapper<TResponse>)obj);
    }

    public override int GetHashCode()
    {
        return _callback.GetHashCode();
    }
}
