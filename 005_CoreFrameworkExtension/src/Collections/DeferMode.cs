/*
 * Three deferral choices, where NoDefer, as the first member, is the default value.
 */
namespace Core.Framework.Extension.Collections
{
    public enum DeferMode
    {
        NoDefer,
        AlwaysDefer,
        DeferIfMany
    }
}
