/*
 * Empty marker type that the C# compiler requires for init-only setters.
 */
namespace System.Runtime.CompilerServices
{
    class IsExternalInit {}
}
