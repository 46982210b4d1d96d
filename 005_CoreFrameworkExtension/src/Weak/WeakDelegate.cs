using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Core.Framework.Extension.Weak;

/// <summary>
/// A delegate that does not keep its target alive: the target is held by a weak reference, the
/// method and delegate type strongly. A static delegate has no target and is kept as it is.
/// </summary>
public sealed class WeakDelegate
{
    private readonly Type _delegateType;
    private readonly MethodInfo _method;
    private readonly WeakReference _target;
    private readonly Delegate _staticDelegate;

    internal WeakDelegate(Delegate source)
    {
        _delegateType = source.GetType();
        _method = source.Method;
        TargetIdentityHashCode = GetTargetIdentityHashCode(source.Target);

        if (source.Target is null)
        {
            _staticDelegate = source;
        }
        else
        {
            _target = new WeakReference(source.Target);
        }
    }

    public int TargetIdentityHashCode { get; }

    public bool IsAlive => _target is null || _target.IsAlive;

    /// <summary>
    /// Identity hash, so a target that overrides GetHashCode still keys by instance; static
    /// delegates share 0.
    /// </summary>
    public static int GetTargetIdentityHashCode(object target)
    {
        return target is null ? 0 : RuntimeHelpers.GetHashCode(target);
    }

    /// <summary>
    /// True when source has this delegate's type, method and very target, as delegate equality
    /// has it.
    /// </summary>
    public bool Matches(Delegate source, object target, int targetHashCode)
    {
        if (targetHashCode != TargetIdentityHashCode || source.GetType() != _delegateType || source.Method != _method)
        {
            return false;
        }

        return _target is null ? target is null : ReferenceEquals(_target.Target, target);
    }

    /// <summary>
    /// The delegate bound to its live target, or null once the target has been collected.
    /// </summary>
    public Delegate GetDelegate()
    {
        if (_staticDelegate is not null)
        {
            return _staticDelegate;
        }

        var target = _target.Target;

        return target is null ? null : Delegate.CreateDelegate(_delegateType, target, _method);
    }
}

public static class WeakDelegateFactory
{
    public static WeakDelegate Create(Delegate source)
    {
        return new WeakDelegate(source);
    }
}
