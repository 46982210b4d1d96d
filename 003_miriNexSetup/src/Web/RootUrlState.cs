/*
 * Verdict on a root URL; Indeterminate is the zero default value.
 */
namespace miriNex.Setup.Web
{
    internal enum RootUrlState
    {
        Indeterminate,
        Bad,
        Good
    }
}
