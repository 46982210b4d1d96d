/*
 * Returns the value as a nullable when the condition holds, otherwise null.
 */
namespace Core.Framework.Extension.Extensions
{
    public static class BooleanExtentions
    {
        public static T? ThenNullable<T>(bool condition, T value) where T : struct
        {
            return condition ? value : default(T?);
        }
    }
}
