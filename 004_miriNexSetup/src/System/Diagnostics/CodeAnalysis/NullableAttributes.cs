/*
 * Internal declarations of the nullable-analysis attributes. The compiler recognizes them by
 * namespace and name, so code in this assembly can use them in nullability annotations. They have
 * no runtime behaviour of their own. Some keep their constructor argument in a property; others
 * discard it.
 */
namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>
    /// Marks a parameter as non-null after the method returns the given ReturnValue.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    internal sealed class NotNullWhenAttribute : Attribute
    {
        public NotNullWhenAttribute(bool returnValue)
        {
            ReturnValue = returnValue;
        }

        public bool ReturnValue { get; }
    }

    /// <summary>
    /// Marks the target as non-null whenever the named parameter is non-null; a null name throws
    /// ArgumentNullException.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Parameter | AttributeTargets.ReturnValue, AllowMultiple = true)]
    internal sealed class NotNullIfNotNullAttribute : Attribute
    {
        public NotNullIfNotNullAttribute(string parameterName)
        {
            ParameterName = parameterName ?? throw new ArgumentNullException(nameof(parameterName));
        }

        public string ParameterName { get; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    internal sealed class AllowNullAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    internal sealed class DisallowNullAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a method that never returns normally, so flow analysis treats code after the call as
    /// unreachable.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class DoesNotReturnAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a bool parameter whose given value means the method does not return; the argument is
    /// not kept.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    internal sealed class DoesNotReturnIfAttribute : Attribute
    {
        public DoesNotReturnIfAttribute(bool parameterValue)
        {
        }

        /// <summary>
        /// Always throws NotSupportedException; the value exists only in the attribute's
        /// constructor argument.
        /// </summary>
        public bool ParameterValue
        {
            get { throw new NotSupportedException(); }
        }
    }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event, Inherited = false)]
    internal sealed class ExcludeFromCodeCoverageAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    internal sealed class MaybeNullAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a parameter as possibly null when the method returns the given value; the argument is
    /// discarded and ReturnValue throws.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    internal sealed class MaybeNullWhenAttribute : Attribute
    {
        public MaybeNullWhenAttribute(bool returnValue)
        {
        }

        public bool ReturnValue
        {
            get { throw new NotSupportedException(); }
        }
    }

    /// <summary>
    /// Names members that are non-null after the method or property returns; the names are not
    /// stored.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    internal sealed class MemberNotNullAttribute : Attribute
    {
        public MemberNotNullAttribute(params string[] members)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true, Inherited = false)]
    internal sealed class MemberNotNullWhenAttribute : Attribute
    {
        public MemberNotNullWhenAttribute(bool returnValue, params string[] members)
        {
        }
    }
}
