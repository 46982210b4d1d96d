#if NETSTANDARD2_0
using System.ComponentModel;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// https://github.com/dotnet/runtime/issues/34419
    /// Reserved to be used by the compiler for tracking metadata.
    /// </summary>
    [AttributeUsage(AttributeTargets.Struct | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, AllowMultiple = false, Inherited = false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class IsReadOnlyAttribute : Attribute
    {
    }
}
#endif
