namespace Core.Framework.Extension.Extensions
{
    /// <summary>
    /// Empty methods whose only purpose is to mark a value as deliberately used or unused.
    /// </summary>
    public static class PropertyExtension
    {
        /// <summary>
        /// Execute property getter
        /// IgnoreMethodResult in for attribute [MustUseReturnValue]
        /// </summary>
        public static void ForcePropertyGetter<T>(this T value)
        {
        }

        public static void IgnoreMethodResult<T>(this T value)
        {
        }
    }
}
