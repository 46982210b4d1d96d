/*
 * Local declaration of NullableAttribute: an Embedded attribute carrying a byte array of
 * nullability flags.
 */
namespace System.Runtime.CompilerServices
{
    [Microsoft.CodeAnalysis.Embedded]
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Property | AttributeTargets.Field |
        AttributeTargets.ReturnValue | AttributeTargets.Parameter | AttributeTargets.GenericParameter,
        AllowMultiple = false, Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte flag)
        {
            // A single flag is wrapped in a one-element array, so readers always see NullableFlags
            // as an array.
            NullableFlags = new[] { flag };
        }

        public NullableAttribute(byte[] flags)
        {
            // The array reference is stored as is; it is not copied.
            NullableFlags = flags;
        }
    }
}
