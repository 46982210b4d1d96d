/*
 * Single-argument counterpart of the command-id wrapper: Invoke casts the untyped response to
 * TResponse and calls the delegate, and equality follows that delegate.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Core.Framework.Extension.Threading.Callbacks;

public class CallbackWrapper<TResponse> : ICallbackWrapper
{
    private readonly Action<TResponse> _callback;

    public CallbackWrapper(Action<TResponse> callback)
    {
        _callback = callback;
    }

    public void Invoke(object response)
    {
        _callback((TResponse)response);
    }

    public bool Equals(CallbackWrapper<TResponse> other)
    {
        if (other is null) return false;

        if (ReferenceEquals(this, other)) return true;

        // Delegates are equal when they share method and target, so two wrappers built from the
        // same instance method of one object are equal.
        return Equals(other._callback, _callback);
    }

    public override bool Equals(object obj)
    {
        if (obj is null) return false;

        if (ReferenceEquals(this, obj)) return true;

        if (obj.GetType() != typeof(CallbackWrapper<TResponse>))
            return false;

        return Equals((CallbackWrapper<TResponse>)obj);
    }

    [SuppressMessage("Maintainability",
                     "CA1065:Do not raise exceptions in unexpected locations",
                     Justification = "GetHashCode shouldn't be called.")]
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override int GetHashCode()
    {
        // A null callback hashes to 0, which matches Equals, where two null callbacks compare
        // equal.
        return _callback == null ? 0 : _callback.GetHashCode();
    }
}
