/*
 * Empty marker attribute, hidden from editor completion, that tags the local IsReadOnly and
 * Nullable attribute classes.
 */
using System;
using System.ComponentModel;

namespace Microsoft.CodeAnalysis
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class EmbeddedAttribute : Attribute
    {
    }
}
