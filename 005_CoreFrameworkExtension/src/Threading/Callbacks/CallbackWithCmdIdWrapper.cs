/*
 * Adapts a callback that takes a typed response and a command id to an untyped Invoke. Wrappers
 * compare by their delegate, so two wrappers around equal delegates are equal.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Core.Framework.Extension.Threading.Callbacks;

public class CallbackWithCmdIdWrapper<TResponse> : ICallbackWithCmdIdWrapper
{
    private readonly Action<TResponse, string> _callback;

    public CallbackWithCmdIdWrapper(Action<TResponse, string> callback)
    {
        _callback = callback;
    }

    public void Invoke(object response, string cmdId)
    {
        // A response of another type throws InvalidCastException, and a null throws when TResponse
        // is a value type.
        var typedResponse = (TResponse)response;

        _callback(typedResponse, cmdId);
    }

    public bool Equals(CallbackWithCmdIdWrapper<TResponse> other)
    {
        if (other is null) return false;

        if (ReferenceEquals(this, other)) return true;

        return Equals(other._callback, _callback);
    }

    public override bool Equals(object obj)
    {
        if (obj is null) return false;

        if (ReferenceEquals(this, obj)) return true;

        // Requires the exact closed type, so a subclass or a wrapper with another TResponse never
        // compares equal.
        if (obj.GetType() != typeof(CallbackWithCmdIdWrapper<TResponse>))
            return false;

        return Equals((CallbackWithCmdIdWrapper<TResponse>)obj);
    }

    [SuppressMessage("Maintainability",
                     "CA1065:Do not raise exceptions in unexpected locations",
                     Justification = "GetHashCode shouldn't be called.")]
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override int GetHashCode()
    {
        // Hashes the delegate so that equal wrappers hash alike.
        return _callback.GetHashCode();
    }
}
