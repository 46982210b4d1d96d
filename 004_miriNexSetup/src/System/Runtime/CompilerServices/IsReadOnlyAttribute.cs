/*
 * Local declaration of IsReadOnlyAttribute, tagged Embedded and hidden from editor completion.
 */
using System;
using System.ComponentModel;

namespace System.Runtime.CompilerServices
{
    [Microsoft.CodeAnalysis.Embedded]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class IsReadOnlyAttribute : Attribute
    {
    }
}
