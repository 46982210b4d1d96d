#if NETSTANDARD2_0
using System;

namespace Microsoft.CodeAnalysis
{
    [AttributeUsage(AttributeTargets.Module
        | AttributeTargets.Class
        | AttributeTargets.Interface
        | AttributeTargets.Delegate
        | AttributeTargets.Struct
        | AttributeTargets.Enum,
        Inherited = false)]
    internal sealed class EmbeddedAttribute : Attribute
    {
    }
}
#endif
